/*
 * Title screen that fades in from black and draws the logo, credit labels and a PLAY button; a
 * click fades to black before loading the Ingame scene. Text sizes scale from a 1920-pixel-high
 * reference through ResizeText.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	public Font			MenuFont;

	private Dimmer		m_dimmer;

	private Rect		m_bottomRect;
	private Rect		m_loadingRect;
	private Rect		m_teamRect;
	private Rect		m_nameRect;
	private Texture2D	m_texIcon;

	private GUIStyle	m_menuStyle;
	private GUIStyle	m_teamStyle;
	private GUIStyle	m_nameStyle;
	// Use this for initialization
	void Start ()
	{
		m_dimmer = gameObject.AddComponent<Dimmer>( );
		m_dimmer.Init(true, true);

		float fWidth = Screen.width * 0.23f;
		// The button is 23 percent of the screen width wide and 40 percent of that high, centered
		// horizontally, with its top 0.7 widths above the bottom edge.
		m_bottomRect = new Rect(Screen.width/2 - fWidth/2, Screen.height-fWidth*0.7f, fWidth, fWidth*0.4f);
		m_loadingRect = new Rect(Screen.width*0.1f, 0, Screen.width*0.8f, Screen.height * 0.8f );
		m_teamRect = new Rect(Screen.height * 0.03f, Screen.height * 0.83f, Screen.width, Screen.height * 0.1f );
		m_nameRect = new Rect(Screen.height * 0.03f, Screen.height * 0.85f, Screen.width, Screen.height * 0.1f );
		m_texIcon = Resources.Load<Texture2D>("logo");

		SoundManager.GetInstance().PlayMusic( "MenuSongManea2016Nou" );

		m_menuStyle = new GUIStyle();
		m_menuStyle.alignment = TextAnchor.MiddleCenter;
		m_menuStyle.fontSize = ResizeText(100);
		m_menuStyle.font = MenuFont;
		
		m_menuStyle.normal.textColor = Color.white;
		m_menuStyle.hover.textColor = Color.white;

		m_teamStyle = new GUIStyle( m_menuStyle );
		m_teamStyle.alignment = TextAnchor.LowerRight;
		m_teamStyle.fontSize = ResizeText( 60 );

		m_nameStyle = new GUIStyle( m_teamStyle );
		m_nameStyle.fontSize = ResizeText( 40 );

		m_menuStyle.normal.background = Resources.Load<Texture2D>("ui/button");
		m_menuStyle.hover.background = Resources.Load<Texture2D>("ui/buttonpressed");
		
		// Shares this font with Layer through a static field.
		Layer.MenuFont = this.MenuFont;
	}

	public static int ResizeText( int size )
	{
		// Scales a size meant for a 1920-pixel-high screen; at 1080 pixels, 100 becomes 56 after
		// truncation.
		return (int)(size * (float)Screen.height / 1920) ;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnGUI()
	{
		GUI.DrawTexture(m_loadingRect, m_texIcon, ScaleMode.ScaleToFit);

		GUI.Label( m_teamRect, "Studio Example", m_teamStyle );
		GUI.Label( m_nameRect, "Alex, Sam, Kim and Lee", m_nameStyle );

		if(GUI.Button(m_bottomRect, "PLAY", m_menuStyle))
		{
			SoundManager.GetInstance().PlaySound( "TapSound" );
			m_dimmer.Init( false, true );
			// Clicking again during the fade restarts it and replaces the callback, so the scene
			// still loads once.
			m_dimmer.Callback = delegate {
				Application.LoadLevel("Ingame");
			};
		}
	}

}
