/*
 * Checks GuiManager's shadow helpers and two fading components on a reset engine. A test-only
 * component runs the helpers inside the engine's OnGUI pass, a click lands on the OK button, and
 * the drawn items are compared in order. Then 60 frames check that a Dimmer calls back exactly
 * once and that a Pulsating sprite's alpha swings within set bounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests
{
    /// <summary>
    /// Lets a test supply its GUI calls as a delegate that runs in the engine's OnGUI pass.
    /// </summary>
    private class Panel : MonoBehaviour
    {
        public System.Action Draw;

        private void OnGUI()
        {
            Draw();
        }
    }

    [Fact]
    public void ShadowsAreDrawnBehindAtTheirOffsetAndFadesCallBackOnce()
    {
        Engine.Reset();
        GUIStyle style = new GUIStyle { fontSize = 20 };
        style.normal.textColor = Color.white;
        bool clicked = false;
        new GameObject("Panel").AddComponent<Panel>().Draw = () =>
        {
            // The mouse at (150, 120) lies inside this rect, from 100 to 300 across and 100 to 150
            // down, so with the click set for the frame the button returns true. The Big shadow is
            // drawn first, offset by 10 at alpha 0.5.
            clicked |= GuiManager.ShadowButton(new Rect(100, 100, 200, 50), new GUIContent("OK"), style, GuiManager.ShadowType.Big);
            GuiManager.ShadowLabel(new Rect(0, 0, 10, 10).Push(10).Move(new Vector2(5, 5)), new GUIContent("tiny"), style);
            // Layout items are stacked at the full 1920 width and 30 high, so the second starts at
            // y 30; its button comes before its shadow and label.
            GuiManager.DrawLayoutShadow(new GUIContent("layout"), style, Color.white, new Color(0, 0, 0, 0.5f), new Vector2(2, 2));
            clicked |= GuiManager.DrawLayoutButtonWithShadow(new GUIContent("go"), style, 0.5f, new Vector2(2, 2));
        };
        Engine.MoveMouse(new Vector2(150, 120));
        Engine.SetInput(null, null, true);
        Engine.Frame();
        Assert.True(clicked);
        Assert.Equal(new[]
        {
            "label \"OK\" 110,110 200x50 alpha 0.50", "button \"OK\" 100,100 200x50",
            "label \"tiny\" 2,2 20x20 alpha 0.50", "label \"tiny\" 0,0 20x20",
            "label \"layout\" 2,2 1920x30 alpha 0.50", "label \"layout\" 0,0 1920x30",
            "button \"go\" 0,30 1920x30", "label \"go\" 2,32 1920x30 alpha 0.50", "label \"go\" 0,30 1920x30"
        }, Engine.Drawn.Select(i => i.ToString()));

        int calls = 0;
        Dimmer dimmer = new GameObject("Dimmer").AddComponent<Dimmer>();
        dimmer.Init(false);
        dimmer.Callback = () => calls++;
        SpriteRenderer glow = new GameObject("Glow").AddComponent<SpriteRenderer>();
        glow.gameObject.AddComponent<Pulsating>();
        float least = 1, most = 0;
        // The count stays 0 for the first 55 frames and is 1 from the 56th to the 60th, so the
        // callback fires once in this window.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            least = System.Math.Min(least, glow.color.a);
            most = System.Math.Max(most, glow.color.a);
            Assert.Equal(i < 55 ? 0 : 1, calls);
        }
        Assert.InRange(least, 0.6f, 0.7f);
        Assert.InRange(most, 0.95f, 1f);
    }
}
