/*
 * A player robot: each frame it either shrinks and spins while teleporting out, or jitters its x
 * scale, flips to its facing and leans its up vector away from the origin. MainLogic calls Face,
 * Jump, IsValidDirection and TeleportOut on it while it is selected.
 */
using UnityEngine;

public class Robot : MonoBehaviour
{
	public enum Polarity
	{
		Any,
		Red,
		Blue
	};

	static int		JUMP_COUNTER		= 40;
	static float	JITTER_INTENSITY	= 0.03f;
	static float	JITTER_FREQUENCY	= 10.0f;
	static float	SCALE				= 0.14f;

	public GameObject	ExplosionTemplate;
	public GameObject	PoofTemplate;
	public Polarity		RobotPolarity ;
	public CircleCollider2D MainCollider;

	private bool		m_bActive	= true;
	public bool			Disabled;

	private int			m_nJumpCounter = 0;

	private bool		m_bTeleporting	= false;
	private float		m_fXScale		= SCALE;
	private float		m_fYScale		= SCALE;
	private float		m_fDirection	= 1.0f;
	private float		m_fDirectionCounter = 0;

	void Awake()
	{
		// Keeps the circle collider whose transform is lowest, starting from any assigned one;
		// with none assigned, the first one found is taken.
		foreach( CircleCollider2D c in GetComponents<CircleCollider2D>() )
		{
			if( MainCollider == null || c.transform.position.y < MainCollider.transform.position.y )
				MainCollider = c;
		}
		
	}

	void Update()
	{
		if( m_bTeleporting )
		{
			// Scale drops to 80 percent each frame while the robot spins two degrees.
			transform.localScale = new Vector3( transform.localScale.x * 0.8f, transform.localScale.y * 0.8f );
			transform.Rotate( new Vector3(0, 0, 2) );
		}
		else
		{
			if( m_nJumpCounter > 0 )
				m_nJumpCounter--;
			
			m_fXScale = SCALE * (1.0f + JITTER_INTENSITY * Mathf.Sin(Time.time * JITTER_FREQUENCY));
			m_fYScale = SCALE;
		
			transform.localScale = new Vector3(m_fDirection * m_fXScale, m_fYScale, SCALE );
			// Up points outward from the origin, tilted sideways by the lean, which is clamped to
			// 0.7.
			transform.up = transform.position - Mathf.Clamp(m_fDirectionCounter * m_fDirection, -0.7f, 0.7f) * Vector3.left;
		}

	}
	public void TeleportOut()
	{
		SoundManager.GetInstance().PlaySound( "1PlayerFinish" );
		m_bTeleporting	= true;

		foreach( CircleCollider2D c in GetComponents<CircleCollider2D>() )
			c.enabled = false;
	}

	public void Jump()
	{
		// After a jump, 40 Update frames must pass before the next one; the impulse pushes against
		// the current gravity.
		if( m_nJumpCounter <= 0 )
		{
			m_nJumpCounter = JUMP_COUNTER;
			GetComponent<Rigidbody2D>().AddForce(-Physics2D.gravity.normalized * 400);
		}
	}

	public void Face(float direction)
	{
		// Zero input decays the lean by 0.3, but not below 0; holding the same direction grows it
		// by 0.2 per call; a reversal resets it to 0.
		if( Mathf.Abs(direction) < 0.01f )
		{
			m_fDirectionCounter = Mathf.Clamp01( m_fDirectionCounter - 0.3f );
			return;
		}

		if( m_fDirection == direction )
		{
			m_fDirectionCounter += 0.2f;
		}
		else
		{
			m_fDirectionCounter = 0;
			m_fDirection = direction;
		}

	}

	public bool IsValidDirection( Vector2 direction )
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, direction);

		foreach(RaycastHit2D hit in hits)
		{
			// A pillar hit within 0.4 units blocks movement and plays a sound unless its parent's
			// LevelElement polarity equals this robot's; Any counts as different from Red and from
			// Blue.
			if( hit.collider != null && hit.distance < 0.4f && hit.collider.name.Contains("pillar"))
			{
				Robot.Polarity polarity = hit.collider.transform.parent.gameObject.GetComponent<LevelElement>().Polarity;

				if( polarity != RobotPolarity )
				{
					SoundManager.GetInstance().PlaySound( "metalhit" );
					return false;
				}
			}
		}

		return true;
	}
}
