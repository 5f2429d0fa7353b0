/*
 * Pulses the sprite's alpha with a sine; with Min 0.8 it swings between 0.6 and 1 at Freq radians
 * per second.
 */
using UnityEngine;

public class Pulsating : MonoBehaviour
{
	public float Min			= 0.8f;
	public float Freq			= 10f;
	
	private float			m_fAlpha;

	private	SpriteRenderer	m_spriteRenderer;

	void Start()
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update ()
	{
		m_fAlpha = Min + Mathf.Sin(Time.time * Freq ) * (1.0f - Min);

		m_spriteRenderer.color = new Color(1f, 1f, 1f, m_fAlpha );
	}
}
