/*
 * Runs one level as a state machine. In Build the player rotates layers until Space; the first two
 * levels detour through a Tutorial screen; in Play one robot at a time is steered toward the
 * center against a countdown; Won, Finished or Lost end the level. Idle robots stay parented to
 * the level so they rotate with it, while the selected robot is swung to the top and then
 * reparented to this object. GameOverlay draws every state and calls back into StartPlaying,
 * ResumeTutorial, ExitGame and SelectChar.
 */
using UnityEngine;

public class MainLogic : MonoBehaviour
{
	public delegate void GenericCallback();
	public delegate void StringCallback(string s);

	public enum GameState
	{
		Build,
		Play,
		Paused,
		Won,
		Finished,
		Lost,
		Tutorial,

		None
	}

	public GameObject Center;
	public GameOverlay GameOverlay;
	public static int	START_COUNTER	= 99;

	public Level		Level;
	public SpriteRenderer Station;
	public GameObject Limiter;

	/// <summary>
	/// Static countdown that the overlay shows as an integer; Play starts it at START_COUNTER, and
	/// LoseGame runs once it drops below zero.
	/// </summary>
	public static float Counter = 0f;

	public Robot[]		Robots;
	/// <summary>
	/// -1 means no robot yet, and SelectedRobot then returns null.
	/// </summary>
	private int m_nSelectedRobot = -1;
	public Robot SelectedRobot { get { return (m_nSelectedRobot >= 0 && Robots.Length > m_nSelectedRobot) ? Robots[m_nSelectedRobot] : null; } }

	private bool		m_bTurning = false;
	private float		m_fTargetAngle;
	private float		m_fTargetSign;
	public GameState	CurrentState;

	public static float CAMERA_NEAR = 5.5f;
	public static float CAMERA_FAR = 7f;

	private Dimmer		m_dimmer;
	private Texture2D	m_texTutorial;
	private GameState	m_nextState;
	// Use this for initialization
	void Start ()
	{
		for( int i = 0; i < Robots.Length; i++ )
		{
			Robots[i].transform.parent = Level.transform;
			Robots[i].GetComponent<Rigidbody2D>().isKinematic= true;
		}

		// Init(true, true, false) keeps the screen black with the logo and no fade; HideLogo, half
		// a second later, re-inits it so it fades out.
		m_dimmer = gameObject.AddComponent<Dimmer>();
		m_dimmer.Init(true, true, false);
		Invoke( "HideLogo", 0.5f );

		SoundManager.GetInstance().PlayMusic( "ConstructionMenu" );

		if( Level.LayerCount == 5 )
		{
			Robots[0].transform.position = new Vector3(-6, 0, 0);
			Robots[1].transform.position = new Vector3(6, 0, 0);
			Limiter.transform.position = new Vector3(0, 8.2f, 0);
			Station.transform.localScale = new Vector2(0.72f, 0.72f);
		}
	}

	public void HideLogo()
	{
		m_dimmer.Init( true, true );

		if( Level.LevelIndex == 0 )
		{
			CurrentState = GameState.Tutorial;
			m_nextState = GameState.Build;
			m_texTutorial = Resources.Load<Texture2D>("tutorials/firstbuild");
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if( CurrentState == GameState.Build )
		{
			Level.UpdateLayerRotation();

			if( Input.GetKeyDown(KeyCode.Space) )
				StartPlaying();
		}
	    else if ( CurrentState == GameState.Play)
		{
			// Gravity points from the selected robot toward the origin with strength 5.
			Physics2D.gravity = -SelectedRobot.transform.position.normalized * 5;

			// At 60 fps each frame removes 0.02, so 99 lasts about 82 seconds. Clamp01 caps a slow
			// frame at the same 0.02, while at 30 fps only 0.01 is removed per frame.
			Counter -= Mathf.Clamp01(Time.smoothDeltaTime * 60) * 0.02f;
			if(Counter < 0)
				LoseGame();

		    UpdateSelection();
		    UpdateRotation();
		    UpdateRobots();

			if( Input.GetKeyDown(KeyCode.F) )
				WinGame();
		}

		UpdateCamera();
	}

	public void StartPlaying()
	{
		// The music changes on every call, even when the state check below rejects it.
		SoundManager.GetInstance().PlayMusic( "MainThemeV2" );

		if( CurrentState == GameState.Build )
		{
			if( Level.LevelIndex == 0 )
			{
				CurrentState = GameState.Tutorial;
				m_nextState = GameState.Play;
				m_texTutorial = Resources.Load<Texture2D>("tutorials/firstplay");
			}
			else if( Level.LevelIndex == 1 )
			{
				CurrentState = GameState.Tutorial;
				m_nextState = GameState.Play;
				m_texTutorial = Resources.Load<Texture2D>("tutorials/secondplay");
			}
			else
			{
				CurrentState = GameState.Play;
				Counter = START_COUNTER;
				NextRobot();
			}
		}
	}

	private void UpdateSelection()
	{
		if( Input.GetKeyDown(KeyCode.Space) )
		{
			SelectedRobot.GetComponent<SpriteRenderer>().color = Color.white;
			SelectedRobot.transform.parent = Level.transform;
            NextRobot();
		}
	}

	/// <summary>
	/// Steps cyclically to the next robot that is not Disabled and returns false if it comes back
	/// to the starting index. On success it sets up a turn: Atan2(x, y) is the angle from the +y
	/// axis, so a robot at (6, 0) gives 90 degrees with sign +1, and the level then turns
	/// counterclockwise until the robot sits at (0, 6).
	/// </summary>
	private bool NextRobot()
	{
		int old = m_nSelectedRobot;
		m_nSelectedRobot++;

		if( m_nSelectedRobot > Robots.Length - 1 )
			m_nSelectedRobot = 0;

		while(SelectedRobot.Disabled && old != m_nSelectedRobot)
		{
			m_nSelectedRobot++;

			if( m_nSelectedRobot > Robots.Length - 1 )
				m_nSelectedRobot = 0;
		}

		if(old == m_nSelectedRobot)
			return false;

		SoundManager.GetInstance().PlaySound( "SwapSound" );
		m_bTurning = true;
		m_fTargetAngle = Mathf.Rad2Deg * Mathf.Atan2(SelectedRobot.transform.position.x, SelectedRobot.transform.position.y);
		m_fTargetSign = Mathf.Sign(m_fTargetAngle);
		m_fTargetAngle = Mathf.Abs(m_fTargetAngle);

		return true;
	}

	private void UpdateRotation()
	{
		if( m_bTurning )
		{
			// Each frame turns 30 percent of the remaining angle, so 90 becomes 63, then 44.1, and
			// so on until under 0.1 degree; then the robot is detached from the level.
			float toAdd = m_fTargetAngle * 0.3f;
			Level.transform.Rotate(new Vector3(0, 0, toAdd * m_fTargetSign));
			m_fTargetAngle -= toAdd;

			if(m_fTargetAngle <= 0.1f)
			{
				m_fTargetAngle = Mathf.Rad2Deg * Mathf.Atan2(SelectedRobot.transform.position.x, SelectedRobot.transform.position.y);
				m_bTurning = false;
				SelectedRobot.transform.parent = transform;
			}
		}
		else if( Input.GetKey(KeyCode.LeftArrow) && SelectedRobot.IsValidDirection(Vector3.left) )
		{
			Level.transform.Rotate( new Vector3( 0, 0, -1 ) );
			if( SelectedRobot != null )
				SelectedRobot.Face( -1 );
		}
		else if( Input.GetKey(KeyCode.RightArrow) && SelectedRobot.IsValidDirection(Vector3.right) )
		{
			Level.transform.Rotate( new Vector3( 0, 0, 1 ) );
			if( SelectedRobot != null )
				SelectedRobot.Face( 1 );
		}
		else if( SelectedRobot != null )
		{
			SelectedRobot.Face( 0 );
		}
	}


	private void UpdateRobots()
	{
		// The active robot is dynamic, pinned to x = 0 and kept upright; every other robot is made
		// kinematic each frame.
		if( SelectedRobot != null && !m_bTurning )
		{
			SelectedRobot.GetComponent<Rigidbody2D>().isKinematic = false;
			SelectedRobot.transform.position = new Vector3( 0, SelectedRobot.transform.position.y );
			SelectedRobot.transform.rotation = Quaternion.Euler( Vector3.zero );

			if( HasWon(SelectedRobot) )
			{
				SelectedRobot.Disabled = true;
				SelectedRobot.TeleportOut();

				if( !NextRobot() )
					WinGame();
			}
		}

		foreach( Robot other in Robots )
		{
			if( other != SelectedRobot )
			{
				other.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}

		if( Input.GetKeyDown(KeyCode.UpArrow) && SelectedRobot != null )
		{
			SelectedRobot.Jump();
		}
	}

	private void UpdateCamera()
	{
		Vector3 position;
		float	fov;

		if(CurrentState == GameState.Play && SelectedRobot != null)
		{
			position = new Vector3(0, SelectedRobot.transform.position.y, -10);
			fov = CAMERA_NEAR;
		}
		else
		{
			position = new Vector3(0, 0, -10);
			fov = CAMERA_FAR;
		}

		// The camera moves at most one unit per frame and eases its orthographic size by 10
		// percent of the gap per frame; for example, 7 heading toward 5.5 becomes 6.85 first.
		Camera.main.transform.position = Vector3.MoveTowards( Camera.main.transform.position, position, 1 );
		Camera.main.orthographicSize += (fov - Camera.main.orthographicSize) * 0.1f;
	}

	private bool HasWon( Robot robot )
	{
		float x = Mathf.Abs(robot.transform.position.x);
		float y = Mathf.Abs(robot.transform.position.y);

		return x < 0.4f && y < 0.4f;
	}

	private void WinGame()
	{
		SoundManager.GetInstance().PlaySound( "WinSound" );

		// Won only when a text asset for the next level index exists; otherwise the game is
		// Finished.
		TextAsset textAsset = Resources.Load<TextAsset>("levels/level" + (Level.LevelIndex + 1));

		if (textAsset != null)
		{
			CurrentState = GameState.Won;
			return;
		}

		CurrentState = GameState.Finished;
	}

	private void LoseGame()
	{
		SoundManager.GetInstance().PlaySound( "LoseSoundEffect" );
		CurrentState = GameState.Lost;

		foreach (Robot r in Robots)
		{
			r.GetComponent<Rigidbody2D>().isKinematic = true;
			r.GetComponent<SpriteRenderer>().enabled = false;
		}

		// Runs after the robots are frozen and hidden; the explosion appears at this object's
		// position.
		GameObject.Instantiate( SoundManager.GetInstance().BoomObject, transform.position, Quaternion.identity );
		SoundManager.GetInstance().PlaySound( "Explosion" );

		Center.GetComponent<SpriteRenderer>().enabled = false;
	}

	public void OnGUI() 
	{
	    if (CurrentState == GameState.Build)
	    {
	        Level.DrawLayers();
	    }
		
		GameOverlay.Draw( CurrentState, SelectedRobot == null ? Robot.Polarity.Any : SelectedRobot.RobotPolarity, (int)Counter, StartPlaying, ResumeTutorial, ExitGame, SelectChar, m_texTutorial );
	}


	public void ResumeTutorial()
	{
		CurrentState = m_nextState;
		m_texTutorial = null;

		// Leaving a tutorial into Play starts the countdown and picks the first robot; returning
		// to Build needs nothing more.
		if( CurrentState == GameState.Play )
		{
			Counter = START_COUNTER;
			NextRobot();
		}
	}

	public void ExitGame( string level )
	{
		SoundManager.GetInstance().PlaySound( "TapSound" );

		m_dimmer.Init( false, true );
		// The scene loads only after the fade to black completes.
		m_dimmer.Callback = delegate {
			Application.LoadLevel(level);
		};
	}

	/// <summary>
	/// Compares the lowercased polarity name, such as "red" for Red, against enabled robots. The
	/// loop does not stop at a match, so the last match in Robots wins. It sets up the same turn as
	/// NextRobot, but without the sound.
	/// </summary>
	public void SelectChar( string character )
	{
		int c = 0;
		foreach( Robot r in Robots )
		{
			if( r != null && !r.Disabled && character == ("" + r.RobotPolarity).ToLower() )
			{
				if( SelectedRobot != null )
					SelectedRobot.transform.parent = Level.transform;
				m_nSelectedRobot = c;
				m_bTurning = true;
				m_fTargetAngle = Mathf.Rad2Deg * Mathf.Atan2(SelectedRobot.transform.position.x, SelectedRobot.transform.position.y);
				m_fTargetSign = Mathf.Sign(m_fTargetAngle);
				m_fTargetAngle = Mathf.Abs(m_fTargetAngle);
			}

			c++;
		}
	}
}
