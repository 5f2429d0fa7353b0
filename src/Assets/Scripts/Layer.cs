using UnityEngine;

/// <summary>
/// Class containing all the logic functions, attributes and methods about a layer.
/// </summary>
public class Layer : MonoBehaviour
{

    private static string[] TEXTS =
    {
        "You cannot\nrotate RED rings!",
        "Click on GREEN\nrings to rotate them!"
    };
    /// <summary>
    /// Indexed by layer number, so a level may hold at most as many layers as this array has
    /// entries.
    /// </summary>
    private static float[] SCALES = { 1f, 0.9225f, 0.725f, 0.95f, 1f, 1f, 1f, 1f };

    public static bool RotatedOnce = false;

    public static Font MenuFont;

    /// <summary>
    /// Determines if the layer is a red one.
    /// </summary>
    public bool Fixed;

    private CircleCollider2D m_thisCollider;
    private CircleCollider2D m_insideCollider;

    private Rect m_noRect, m_yesRect;
    private Sprite m_glow;

    private GUIStyle m_warningStyle;

    private SpriteRenderer m_spriteRenderer;
    private float m_fTargetAngle;

    /// <summary>
    /// Initializes the Layer.
    /// </summary>
    /// <param name="radius">The outer radius of the layer.</param>
    /// <param name="prevRadius">The radius of the previous (upper) layer, or 0.</param>
    /// <param name="index">The index of the layer. Always from top to bottom. </param>
    public void Init(float radius, float prevRadius, int index)
    {
        m_thisCollider = gameObject.AddComponent<CircleCollider2D>();
        m_thisCollider.radius = radius;
        m_thisCollider.isTrigger = true;

        // Hits inside prevRadius belong to the inner ring. MouseIn treats any hit on this collider
        // as outside this layer.
        m_insideCollider = gameObject.AddComponent<CircleCollider2D>();
        m_insideCollider.radius = prevRadius;
        m_insideCollider.isTrigger = true;

        // Expects sprites named layer1green, layer1red, layer2green and so on. Fixed must
        // therefore be set before Init.
        m_glow = Resources.Load<Sprite>("layers/layer" + (index + 1) + (Fixed ? "red" : "green"));

        float glowScale = SCALES[index];

        GameObject glow = new GameObject();
        glow.transform.parent = transform;

        m_spriteRenderer = glow.AddComponent<SpriteRenderer>();
        m_spriteRenderer.sprite = m_glow;
        m_spriteRenderer.transform.localScale = new Vector3(glowScale, glowScale, glowScale);

        m_spriteRenderer.sortingOrder = -100;
        m_spriteRenderer.enabled = false;

        glow.AddComponent<Pulsating>();

        m_noRect = new Rect(0, 0, Screen.width / 2, Screen.height);
        m_yesRect = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height);

        m_warningStyle = new GUIStyle();
        m_warningStyle.alignment = TextAnchor.MiddleCenter;
        m_warningStyle.fontSize = Menu.ResizeText(60);
        m_warningStyle.font = MenuFont;
        m_warningStyle.normal.textColor = m_warningStyle.hover.textColor = Color.white;


    }

    /// <summary>
    /// Updates the layer. Should be called in Update().
    /// </summary>
    public void UpdateLayer()
    {
        if (!Fixed && Input.GetMouseButtonDown(0))
        {
            if (MouseIn())
            {
                RotateLayer();
            }
        }

        // Turns one degree per call while the counter is 0 or more. From -1, adding 45 gives
        // exactly 45 steps, from 44 down to 0.
        if (m_fTargetAngle >= 0)
        {
            transform.Rotate(new Vector3(0, 0, 1));
            m_fTargetAngle--;
        }
    }

    /// <summary>
    /// Rotates the layer by 45°.
    /// </summary>
    public void RotateLayer()
    {
        SoundManager.GetInstance().PlayRandom("RotatinSound");

        // A new 45° is queued only in the last ten degrees of a turn. This ignores clicks for most
        // of a turn and stacks at most one extra.
        if (m_fTargetAngle < 10f)
        {
            m_fTargetAngle += 45;
        }

        RotatedOnce = true;
    }

    private bool MouseIn()
    {
        bool result = false;

        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(r);

        // The pointer counts as inside only within the ring between the two radii. A hit on the
        // inner collider overrides any outer hit.
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider == m_thisCollider)
            {
                result = true;
            }
            if (hit.collider == m_insideCollider)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Draws the layer. Must be called in OnGUI().
    /// </summary>
    public void Draw()
    {

        bool isMouseIn = MouseIn();

        m_spriteRenderer.enabled = isMouseIn;

        // The left or right hint appears only on the first level.
        if (m_glow != null && isMouseIn && Level.LevelIndex == 0)
        {
            GUI.color = Fixed ? Color.red : Color.green;
            GuiManager.ShadowLabel(Fixed ? m_noRect : m_yesRect, new GUIContent(TEXTS[Fixed ? 0 : 1]), m_warningStyle, GuiManager.ShadowType.Small);
            GUI.color = Color.white;
        }
    }
}
