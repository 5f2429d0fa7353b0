/*
 * Draws a full-screen black overlay, optionally with the logo, whose alpha moves by a fixed step
 * on each OnGUI call. Once the fade overshoots either end it fires a one-shot Callback, so callers
 * call Init first and then set Callback.
 */
using UnityEngine;

public class Dimmer : MonoBehaviour
{
	private Rect		m_fullScreen;
	private Rect		m_loadingRect;
	
	//Animation status
	private float		m_fAlpha;	

	private Texture2D	m_texDimmer;
	private Texture2D	m_texIcon;

	private bool		m_bShowIcon	= true;
	private bool		m_bAnimate	= true;

	private float		m_fAlphaInc = 0.02f;
	public MainLogic.GenericCallback Callback;
    // Use this for initialization
    public void Awake()
	{
		m_fullScreen		= new Rect(0,0,Screen.width, Screen.height);
		m_loadingRect		= new Rect(Screen.width*0.1f, 0, Screen.width*0.8f, Screen.height * 0.8f );

		m_texDimmer			= Resources.Load<Texture2D>( "rect" );
		m_texIcon			= Resources.Load<Texture2D>("logo");
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
	}

	/// <summary>
	/// animateIn true starts opaque and fades out by 0.02 per step; false starts clear and fades to
	/// black. With animate false the alpha stays frozen and the screen stays covered.
	/// </summary>
	public void Init( bool animateIn, bool showIcon = true, bool animate = true ) 
	{
		m_bAnimate	= animate;

		if( animateIn )
		{
			m_fAlpha			= 1.0f;
			m_fAlphaInc			= -0.02f;
		}
		else
		{
			m_fAlpha			= 0;
			m_fAlphaInc			= 0.02f;
		}
		m_bShowIcon = showIcon;
	}

	public void OnGUI()
	{
		if( m_bAnimate )
			m_fAlpha	+= m_fAlphaInc;

		GUI.depth = -1000;
		GUI.color = new Color(0, 0, 0, Mathf.Clamp01(m_fAlpha));

		GUI.DrawTexture(m_fullScreen, m_texDimmer, ScaleMode.StretchToFill );

		if(m_bShowIcon)
		{
			GUI.color = new Color(1, 1, 1, m_fAlpha);
			GUI.DrawTexture(m_loadingRect, m_texIcon, ScaleMode.ScaleToFit);
		}

		// The 0.1 margin past each end adds about five steps after the fade looks done; clearing
		// Callback makes it run only once.
		if( m_fAlpha > 1.1f || m_fAlpha < -0.1f )
		{
			if( Callback != null )
			{
				Callback();
				Callback = null;
			}
		}
	}
}
