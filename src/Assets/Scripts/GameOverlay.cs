/*
 * Draws the in-game HUD with Unity's immediate-mode GUI. Start fixes every rectangle as a fraction
 * of the screen size and loads textures and styles once. Draw, called with the current game state,
 * renders the panel for that state and reports presses through the callbacks it is given.
 * Tutorial, Won, Finished and Lost return early, while Play and Build go on to draw the two robot
 * selector buttons. Those buttons play a short push animation whenever the selected polarity
 * changes, using push fields that persist between Draw calls.
 */
using UnityEngine;

/// <summary>
/// Class used to catch and draw the player's logic and game overlay.
/// </summary>
public class GameOverlay : MonoBehaviour
{
    private Rect m_topRect;
    private Rect m_bottomRect;
    private Rect m_bottomTextRect;
    private Rect m_tutorialRect;
    private Rect m_tutorialButtonRect;

    private Rect m_leftRect;
    private Rect m_rightRect;

    private Rect m_centerRect;
    private Rect m_bottomButtonRect;
    public Font MenuFont;
    public Font TitleFont;

    private GUIStyle m_counterStyle;
    private GUIStyle m_textStyle;
    private GUIStyle m_menuStyle;
    private GUIStyle m_titleStyle;
    private GUIStyle m_smallMenuStyle;

    private GUIStyle m_buildStyle;

    private Texture2D m_texRed;
    private Texture2D m_texBlue;
    private Texture2D m_texBuild;

    private Texture2D m_texRedPressed;
    private Texture2D m_texBluePressed;

    private Texture2D m_texTv;

    private Texture2D m_texStar;
    private Texture2D m_texStarEmpty;

    private Rect m_tvRect;
    private Rect m_starRect;
    private Rect m_buildRect;
    private Rect m_levelRect;

    private Rect m_restartRect;

    private Rect m_starTextRect;
    private Rect m_starIconRect;

    /// <summary>
    /// Polarity the selector animation last reacted to; it only catches up with the real polarity
    /// while no push animation is running.
    /// </summary>
    private Robot.Polarity m_oldPolarity;
    /// <summary>
    /// Current offset passed to Rect.Push for the animated selector button; it rises from 0 to just
    /// past 40 and then falls back to 0.
    /// </summary>
    private float m_fPush = 0;
    private float m_fPushDirection = 1f;
    private bool m_bPushing = false;

    /// <summary>
    /// Hint shown during play, indexed by Level.LevelIndex; only the first two levels have one.
    /// </summary>
    string[] m_arrPlayTexts =
     {
         "Take both robots to the center!",
         "Scr3wy (red) pushes red buttons.\nRed buttons open red trapdoors!"
     };

    /// <summary>
    /// Build-phase hint indexed by Level.LevelIndex; the empty second entry draws a blank label on
    /// level 1.
    /// </summary>
    string[] m_arrBuildTexts =
    {
        "Click on rings to turn them around!\nClick PLAY to try to repair the station!",
        string.Empty
    };

    /// <summary>
    /// Indexed directly by Level.Stars in the Won state, so the four entries cover 0 to 3 stars.
    /// </summary>
    string[] m_arrWinTexts =
    {
        "Good!", "Great!", "Amazing!", "Incredible!"
    };

    /// <summary>
    /// Initializes all the GUI styles.
    /// </summary>
    public void Start()
    {
        // Rectangles are computed once from the screen size at Start, so a later resolution change
        // is not picked up. On a 1000-pixel-wide screen topRectWidth is 120, so m_topRect starts
        // at x 440, y 42 and is 120 by 72.
        float topRectWidth = Screen.width * 0.12f;
        m_topRect = new Rect(Screen.width / 2 - topRectWidth / 2f, topRectWidth * 0.35f, topRectWidth, topRectWidth * 0.6f);
        m_buildRect = new Rect(Screen.width / 2 - topRectWidth * 0.9f, 0, topRectWidth * 1.8f, topRectWidth * 0.6f);
        m_tvRect = new Rect(Screen.width / 2 - topRectWidth * 0.55f, 0, topRectWidth * 1.2f, topRectWidth * 1f);

        float bottomRectWidth = Screen.width * 0.17f;
        // The bottom button is centred, and its top sits one full bottomRectWidth above the screen
        // bottom while its height is only 40% of that width. This leaves room below for
        // m_bottomButtonRect and m_bottomTextRect.
        m_bottomRect = new Rect(Screen.width / 2 - bottomRectWidth / 2f, Screen.height - bottomRectWidth, bottomRectWidth, bottomRectWidth * 0.4f);

        float sideRectWidth = Screen.width * 0.15f;
        m_leftRect = new Rect(0, Screen.height - sideRectWidth * 1.1f, sideRectWidth, sideRectWidth);
        m_rightRect = new Rect(Screen.width - sideRectWidth, Screen.height - sideRectWidth * 1.1f, sideRectWidth, sideRectWidth);

        // The text strip runs between the two side buttons, from the bottom of m_bottomRect down
        // to the screen edge.
        m_bottomTextRect = new Rect(sideRectWidth, m_bottomRect.yMax, Screen.width - sideRectWidth * 2f, Screen.height - m_bottomRect.yMax);

        m_centerRect = new Rect(0, Screen.height * .3f, Screen.width, Screen.height * .3f);
        m_bottomButtonRect = new Rect(m_bottomRect.xMin, m_bottomRect.yMax, m_bottomRect.width, m_bottomRect.height);

        float btnRightWidth = Screen.width * 0.10f;

        m_restartRect = new Rect(Screen.width - btnRightWidth * 1.2f, btnRightWidth * 0.05f, btnRightWidth, btnRightWidth * 0.35f);
        m_levelRect = new Rect(Screen.width - btnRightWidth * 1.2f, btnRightWidth * 0.40f, btnRightWidth, btnRightWidth * 0.35f);

        // The star counter sits under the level label, with the number in the left half and the
        // icon in the right half.
        m_starTextRect = new Rect(m_levelRect.xMin, m_levelRect.yMax * 1.02f, m_levelRect.width / 2f, btnRightWidth * .6f);
        m_starIconRect = new Rect(m_levelRect.xMin + m_levelRect.width / 2f, m_levelRect.yMax, m_levelRect.width / 2f, btnRightWidth * .6f);

        m_tutorialButtonRect = new Rect(Screen.width * 0.8f, m_bottomRect.yMax, m_bottomRect.width, m_bottomRect.height);
        m_tutorialRect = new Rect(Screen.width * 0f, Screen.height - Screen.height * 0.35f, Screen.width * 0.425f, Screen.height * 0.3f);

        float starWidth = Screen.width * 0.08f;
        // First of the three result stars; Draw places star i at 1.2 star widths times i to the
        // right of this one.
        m_starRect = new Rect(Screen.width / 2 - starWidth * 1.6f, Screen.height * 0.17f, starWidth, starWidth);
        m_texStar = Resources.Load<Texture2D>("ui/star");
        m_texStarEmpty = Resources.Load<Texture2D>("ui/starempty");

        m_texTv = Resources.Load<Texture2D>("ui/tv");


        m_texRed = Resources.Load<Texture2D>("ui/red");
        m_texBlue = Resources.Load<Texture2D>("ui/blue");

        m_texRedPressed = Resources.Load<Texture2D>("ui/redpressed");
        m_texBluePressed = Resources.Load<Texture2D>("ui/bluepressed");

        m_texBuild = Resources.Load<Texture2D>("ui/build");

        // m_counterStyle is the base copied by m_titleStyle and m_textStyle, and through
        // m_textStyle by m_buildStyle. They share font, centring and white text, and override only
        // size or alignment.
        m_counterStyle = new GUIStyle();
        m_counterStyle.alignment = TextAnchor.MiddleCenter;
        m_counterStyle.fontSize = Menu.ResizeText(140);
        m_counterStyle.font = MenuFont;
        m_counterStyle.normal.textColor = m_counterStyle.hover.textColor = Color.white;

        m_titleStyle = new GUIStyle(m_counterStyle);
        m_titleStyle.font = TitleFont;
        m_titleStyle.fontSize = Menu.ResizeText(300);

        m_textStyle = new GUIStyle(m_counterStyle);
        m_textStyle.fontSize = Menu.ResizeText(60);

        m_buildStyle = new GUIStyle(m_textStyle);
        m_buildStyle.alignment = TextAnchor.UpperCenter;

        // Menu buttons have a background texture for each state, so hovering swaps to the pressed
        // image.
        m_menuStyle = new GUIStyle();
        m_menuStyle.alignment = TextAnchor.MiddleCenter;
        m_menuStyle.fontSize = Menu.ResizeText(70);
        m_menuStyle.font = MenuFont;
        m_menuStyle.normal.textColor = m_menuStyle.hover.textColor = Color.white;
        m_menuStyle.normal.background = Resources.Load<Texture2D>("ui/button");
        m_menuStyle.hover.background = Resources.Load<Texture2D>("ui/buttonpressed");

        m_smallMenuStyle = new GUIStyle(m_menuStyle);
        m_smallMenuStyle.fontSize = Menu.ResizeText(40);
    }

    /// <summary>
    /// Draws the game interface and controls.
    /// </summary>
    /// <param name="state">State of the game.</param>
    /// <param name="polarity">Current robot polarity.</param>
    /// <param name="timeLeft">Time left on the game.</param>
    /// <param name="startPlaying">Function delegate called when "Play" is pressed.</param>
    /// <param name="resumeTutorial">Function delegate called when a tutorial part is skipped.</param>
    /// <param name="exitGame">Function delegate called when the player leaves the game.</param>
    /// <param name="selectChar">Function delegate called when a robot is selected.</param>
    public void Draw(MainLogic.GameState state, Robot.Polarity polarity, int timeLeft, MainLogic.GenericCallback startPlaying, MainLogic.GenericCallback resumeTutorial, MainLogic.StringCallback exitGame, MainLogic.StringCallback selectChar, Texture2D tutorialTex)
    {
        // A new polarity starts the push animation only when none is running; a change made during
        // an animation is picked up on the first call after it ends.
        if (m_oldPolarity != polarity && !m_bPushing)
        {
            m_oldPolarity = polarity;
            m_bPushing = true;
            m_fPushDirection = 1f;
        }

        // Each call moves the offset by 3. Going 0, 3, ... 42 takes 14 calls; the direction then
        // flips and it counts 39 down to -3, which is clamped to 0 and ends the animation.
        if (m_bPushing)
        {
            m_fPush += m_fPushDirection * 3;
            if (m_fPush > 40)
            {
                m_fPushDirection = -1;
            }
            if (m_fPush < 0)
            {
                m_fPush = 0;
                m_bPushing = false;
            }
        }
        switch (state)
        {
            case MainLogic.GameState.Tutorial:
                // Tutorial returns before the selector buttons are drawn, so robots cannot be
                // switched while a tutorial image is shown.
                GUI.Label(m_tutorialRect, tutorialTex, m_counterStyle);

                if (GUI.Button(m_tutorialButtonRect, "I GOT IT!", m_menuStyle))
                {
                    SoundManager.GetInstance().PlaySound("TapSound");
                    resumeTutorial();
                }
                return;

            case MainLogic.GameState.Play:
                GUI.DrawTexture(m_tvRect, m_texTv);
                // Remaining time is drawn as a shadowed button whose click result is ignored.
                GuiManager.ShadowButton(m_topRect, new GUIContent("" + timeLeft), m_counterStyle, GuiManager.ShadowType.Small);
                // This guard keeps the index inside the two-entry hint arrays; levels past the
                // second show no play hint.
                if (m_arrBuildTexts.Length > Level.LevelIndex)
                {
                    GuiManager.ShadowButton(m_bottomTextRect, new GUIContent(m_arrPlayTexts[Level.LevelIndex]), m_textStyle, GuiManager.ShadowType.Small);
                }
                GUI.Label(m_starTextRect, "" + Level.Stars + " ", m_counterStyle);
                GUI.DrawTexture(m_starIconRect, m_texStar, ScaleMode.ScaleToFit);

                GUI.Label(m_levelRect, "Station " + (Level.LevelIndex + 1), m_textStyle);

                // Reset restarts the current level through the same "Ingame" exit as Retry,
                // leaving LevelIndex unchanged.
                if (GUI.Button(m_restartRect, "Reset", m_smallMenuStyle))
                {
                    exitGame("Ingame");
                }
                break;

            case MainLogic.GameState.Won:
                GuiManager.ShadowButton(m_centerRect, new GUIContent(m_arrWinTexts[Level.Stars]), m_titleStyle, GuiManager.ShadowType.Big);

                // Earned stars are drawn filled and the rest empty; with Stars at 2, indices 0 and
                // 1 are filled and index 2 is empty.
                for (int i = 0; i < 3; i++)
                {
                    GUI.DrawTexture(m_starRect.Move(new Vector2(m_starRect.width * i * 1.2f, 0)), i < Level.Stars ? m_texStar : m_texStarEmpty);
                }

                if (GUI.Button(m_bottomRect, "CONTINUE", m_menuStyle))
                {
                    // The index is advanced before exiting so that Level.Awake, on reload, reads
                    // the next level file.
                    Level.LevelIndex++;
                    exitGame("Ingame");
                }
                return;

            case MainLogic.GameState.Finished:
                GuiManager.ShadowButton(m_centerRect, new GUIContent("TANK'\\S, THAT WAS IT :)"), m_titleStyle, GuiManager.ShadowType.Big);

                for (int i = 0; i < 3; i++)
                {
                    GUI.DrawTexture(m_starRect.Move(new Vector2(m_starRect.width * i * 1.2f, 0)), i < Level.Stars ? m_texStar : m_texStarEmpty);
                }

                if (GUI.Button(m_bottomRect, "CONTINUE", m_menuStyle))
                {
                    // Finishing resets progress to the first level and returns to the menu.
                    Level.LevelIndex = 0;
                    exitGame("Menu");
                }
                return;

            case MainLogic.GameState.Lost:
                GuiManager.ShadowButton(m_centerRect, new GUIContent("TIME'S UP!"), m_titleStyle, GuiManager.ShadowType.Big);

                if (GUI.Button(m_bottomRect, "RETRY", m_menuStyle))
                {
                    exitGame("Ingame");
                }
                return;

            case MainLogic.GameState.Build:
                GUI.Label(m_buildRect, m_texBuild);
                // The caption is drawn over the build banner, lifted by 1% of the screen height.
                Rect newRect = m_buildRect.Move(new Vector2(0, -Screen.height * 0.01f));
                GUI.Label(newRect, "BUILD PHASE", m_textStyle);

                // PLAY shows on every later level, but on the first level only after some ring has
                // been rotated (Layer.RotatedOnce). It is drawn 3% of the screen height below
                // m_bottomButtonRect.
                if (Level.LevelIndex != 0 || (Level.LevelIndex == 0 && Layer.RotatedOnce))
                {
                    if (GUI.Button(m_bottomButtonRect.Move(new Vector2(0, Screen.height * 0.03f)), "PLAY", m_menuStyle))
                    {
                        SoundManager.GetInstance().PlaySound("TapSound");
                        startPlaying();
                    }
                }
                // The build hint disappears once any ring has been rotated.
                if (m_arrBuildTexts.Length > Level.LevelIndex && !Layer.RotatedOnce)
                {
                    GuiManager.ShadowButton(m_bottomTextRect, new GUIContent(m_arrBuildTexts[Level.LevelIndex]), m_textStyle, GuiManager.ShadowType.Small);
                }
                break;
        }

        //draw polarity selecting buttons

        if (GUI.Button(m_oldPolarity == Robot.Polarity.Blue ? m_leftRect.Push(m_fPush) : m_leftRect, polarity == Robot.Polarity.Blue ? m_texBlue : m_texBluePressed, m_textStyle)) // draw 2 textures
        {
            // The left button stands for blue and the right for red. The selected colour shows its
            // normal texture and the other shows the pressed one, and only the button matching
            // m_oldPolarity is offset by the push animation.
            selectChar("blue");
        }

        if (GUI.Button(m_oldPolarity == Robot.Polarity.Red ? m_rightRect.Push(m_fPush) : m_rightRect, polarity == Robot.Polarity.Red ? m_texRed : m_texRedPressed, m_textStyle)) // draw 2 textures
        {
            selectChar("red");
        }
    }
}
