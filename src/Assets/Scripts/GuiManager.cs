/*
 * Static helpers that draw GUI text and buttons with a drop shadow. ShadowButton and ShadowLabel
 * share one screen-scaled offset and intensity, darken the shadow by tinting GUI.color, and draw
 * nothing while EnableUI is false. DrawShadow and its layout and button variants instead take an
 * explicit shadow colour and direction, and recolour the text of the style passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiManager : GUI
{
    /// <summary>
    /// When false, ShadowButton returns false and ShadowLabel draws nothing.
    /// </summary>
    public static bool EnableUI = true;

    /// <summary>
    /// 8 pixels at a screen height of 800, evaluated once. The integer product is divided last, so
    /// a height of 1080 gives 8640 / 800 = 10.
    /// </summary>
    public static int ShadowOffset = 8 * Screen.height / 800;

    public static float ShadowIntensity = 0.5f;

    /// <summary>
    /// Scales ShadowOffset per shadow type; with an offset of 10, Big gives 10, Small 5 and Tiny
    /// (int)2.5 = 2.
    /// </summary>
    private static Dictionary<ShadowType, float> s_arrShadowMultipliers = new Dictionary<ShadowType, float>()
    {
        {ShadowType.Tiny, 0.25f},
        {ShadowType.Small, 0.5f},
        {ShadowType.Big, 1f}
    };

    public enum ShadowType
    {
        Tiny,
        Big,
        Small,
    }

    public static bool ShadowButton(Rect rect, GUIContent content, GUIStyle style, ShadowType shadowType = ShadowType.Tiny)
    {
        if (!EnableUI)
        {
            return false;
        }

        int shadowOffset = (int)(s_arrShadowMultipliers[shadowType] * ShadowOffset);

        Rect shadow = new Rect(rect.x + shadowOffset, rect.y + shadowOffset, rect.width, rect.height);

        Color previousColor = GUI.color;
        // Shadow alpha is relative to the current GUI alpha, so a faded GUI also fades its
        // shadows. The colour is restored before the real control is drawn.
        GUI.color = new Color(0f, 0f, 0f, ShadowIntensity * GUI.color.a);
        // The shadow is only a label, so only the unshifted button reacts to clicks.
        GUI.Label(shadow, content, style);
        GUI.color = previousColor;

        return GUI.Button(rect, content, style);
    }

    public static void ShadowLabel(Rect rect, GUIContent content, GUIStyle style, ShadowType shadowType = ShadowType.Tiny)
    {
        if (!EnableUI)
        {
            return;
        }

        int shadowOffset = (int)(s_arrShadowMultipliers[shadowType] * ShadowOffset);

        Rect shadow = new Rect(rect.x + shadowOffset, rect.y + shadowOffset, rect.width, rect.height);

        Color previousColor = GUI.color;
        GUI.color = new Color(0f, 0f, 0f, ShadowIntensity * GUI.color.a);
        GUI.Label(shadow, content, style);
        GUI.color = previousColor;

        GUI.Label(rect, content, style);
    }

    public static void DrawShadow(Rect rect, GUIContent content, GUIStyle style, Color txtColor, Color shadowColor, Vector2 direction)
    {
        // shadow style
        style.normal.textColor = shadowColor;

        // darw shadow
        rect.x += direction.x;
        rect.y += direction.y;
        GUI.Label(rect, content, style);

        // original style
        style.normal.textColor = txtColor;

        // draw original
        rect.x -= direction.x;
        rect.y -= direction.y;
        // The passed style is left with txtColor as its normal text colour after the call. rect is
        // a copy, so the caller's Rect is unchanged either way.
        GUI.Label(rect, content, style);
    }

    public static void DrawLayoutShadow(GUIContent content, GUIStyle style, Color txtColor, Color shadowColor, Vector2 direction, params GUILayoutOption[] options)
    {
        // GetRect reserves layout space sized for the content, and the shadowed text is drawn
        // there.
        DrawShadow(GUILayoutUtility.GetRect(content, style, options), content, style, txtColor, shadowColor, direction);
    }

    public static bool DrawButtonWithShadow(Rect r, GUIContent content, GUIStyle style, float shadowAlpha, Vector2 direction)
    {
        GUIStyle noBackgroundStyle = new GUIStyle(style);
        noBackgroundStyle.normal.background = null;
        noBackgroundStyle.hover.background = null;
        noBackgroundStyle.active.background = null;

        // The button draws its background and text first; the shadow and a second copy of the text
        // are then drawn on top with no background.
        bool result = GUI.Button(r, content, style);

        // The redrawn text follows the hover colour when the mouse lies inside the rect.
        Color text = r.Contains(Event.current.mousePosition) ? noBackgroundStyle.hover.textColor : noBackgroundStyle.normal.textColor;

        DrawShadow(r, content, noBackgroundStyle, text, new Color(0f, 0f, 0f, shadowAlpha), direction);

        return result;
    }

    public static bool DrawLayoutButtonWithShadow(GUIContent content, GUIStyle style, float shadowAlpha, Vector2 direction, params GUILayoutOption[] options)
    {
        return DrawButtonWithShadow(GUILayoutUtility.GetRect(content, style, options), content, style, shadowAlpha, direction);
    }
}
