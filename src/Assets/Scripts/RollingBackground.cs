/*
 * Builds one ParallaxedBackground per Background description at Start, loading each sprite from
 * the backgrounds resources, and ticks every one of them each frame. Each ParallaxedBackground
 * reads the static Speed as its base scroll step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background
{
    public float Offset;
    public float SpeedMultiplier;
    public float ParallaxEffect;
    public int Frequency;
    public string[] SpriteNames;

	public bool Above;

    /// <summary>
    /// Holds one layer's settings; RollingBackground copies all of them except Offset into a
    /// ParallaxedBackground.
    /// </summary>
    public Background(float _offset, float _speedMultiplier, float _parallaxEffect, int _frequency, string[] _spriteNames, bool _above)
    {
        Offset = _offset;
        SpeedMultiplier = _speedMultiplier;
        ParallaxEffect = _parallaxEffect;
        Frequency = _frequency;
        SpriteNames = _spriteNames;
		Above = _above;
    }
}

public class RollingBackground : MonoBehaviour
{
    public GameObject TemplateBackground;

    public const float BK_PARALLAX = 0.8f;
    public const float FG_PARALLAX = 1.6f;

    /// <summary>
    /// Moves 0.01 units up per frame before each layer's multiplier is applied, so -0.2 gives 0.002
    /// down.
    /// </summary>
    public static Vector3 Speed = new Vector3(0f, 0.01f, 0f);

    private List<Background> m_arrBackgrounds;
    private List<ParallaxedBackground> m_arrParallaxedBackgrounds;

    private float m_fRightScreenEdge;

    public void Start()
    {
        m_arrParallaxedBackgrounds = new List<ParallaxedBackground>();

        m_fRightScreenEdge = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;

        m_arrBackgrounds = new List<Background>()
        {
            new Background(1f, -0.2f, 1f, 1, new string[]{ "space_00_a", "space_00_b", "space_00_c"}, false),
            new Background(2f, -1.2f, 1f, 2, new string[]{ "space_01_a"}, false)
        };

        // Offsets count down from the list size, so the first layer gets 2 and the second 1, which
        // puts the first deeper on z.
        float defOffset = m_arrBackgrounds.Count;

        foreach (Background background in m_arrBackgrounds)
        {
            ParallaxedBackground parallaxedBackground = new ParallaxedBackground();
            parallaxedBackground.Offset = defOffset--;
            parallaxedBackground.SpeedMultiplier = background.SpeedMultiplier;
            parallaxedBackground.ParallaxEffect = background.ParallaxEffect;
            parallaxedBackground.TemplateBackground = TemplateBackground;
            parallaxedBackground.Frequency = background.Frequency;
            parallaxedBackground.Above = background.Above;
            foreach (string spriteName in background.SpriteNames)
            {
                Sprite sprite = Resources.Load<Sprite>("backgrounds/" + spriteName);
                parallaxedBackground.BackgroundSprites.Add(sprite);
            }

            m_arrParallaxedBackgrounds.Add(parallaxedBackground);
        }
    }

    public void OnDestroy()
    {
        // Speed is static, so zeroing it here stops scrolling for any background that runs after
        // this object is gone.
        Speed = Vector3.zero;
    }

    public void Update()
    {
        foreach (ParallaxedBackground background in m_arrParallaxedBackgrounds)
        {
            background.Update();
        }
    }
}
