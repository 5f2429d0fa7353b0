// The console player: stands in for the Unity editor's Menu and Ingame scenes and prefabs and for the screen.
// It runs frames of the stand-in engine, takes typed commands and prints what the GUI drew and which clips started.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player
{
    private static readonly float[] LAYER_DISTANCE = { 0.8f, 2.18f, 3.48f, 4.83f, 6f };
    private const float TILE_SCALE = 0.2f, TILE_HALF_HEIGHT = 0.25f;

    public static void Main()
    {
        Player player = new Player();
        Console.WriteLine(player.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(player.Run(line));
        }
    }

    public Player()
    {
        Engine.Reset();
        for (int l = 0; l < LAYER_DISTANCE.Length; l++)
        {
            Prefab("colliders/layer" + (l + 1)).AddComponent<PolygonCollider2D>().points = Slot(l);
        }
        foreach (string type in new[] { "tile", "button", "door", "star", "laser" })
        {
            Prefab("tiles/" + type).AddComponent<SpriteRenderer>();
        }
        Child("tiles/star", "pickup", new Vector3(0, 2.5f));
        PolygonCollider2D pillar = Child("tiles/laser", "pillar", Vector3.zero).AddComponent<PolygonCollider2D>();
        pillar.isTrigger = true;
        pillar.points = new[] { new Vector2(-0.25f, 1.25f), new Vector2(0.25f, 1.25f), new Vector2(0.25f, 4.5f), new Vector2(-0.25f, 4.5f) };
        foreach (string effect in new[] { "Background", "Poof", "Boom" })
        {
            Prefab(effect).AddComponent<SpriteRenderer>();
        }
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Ingame", BuildIngame);
        Engine.LoadNow("Menu");
        Engine.Frame();
    }

    private static GameObject Prefab(string path)
    {
        GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, prefab);
        return prefab;
    }

    private static GameObject Child(string path, string name, Vector3 localPosition)
    {
        GameObject parent = Resources.Load<GameObject>(path);
        GameObject child = new GameObject(name);
        child.AddComponent<SpriteRenderer>();
        child.transform.parent = parent.transform;
        child.transform.position = localPosition;
        Resources.Register(path, parent);
        return child;
    }

    /// <summary>
    /// The outline of one slot of ring l, in a tile's own frame (+y outward, scale 0.2).
    /// </summary>
    private static Vector2[] Slot(int l)
    {
        float r = LAYER_DISTANCE[l], half = Mathf.PI / (4 * (1 + 2 * l));
        List<Vector2> points = new List<Vector2>();
        foreach (float rho in new[] { r + TILE_HALF_HEIGHT, r - TILE_HALF_HEIGHT })
        {
            for (int i = 0; i <= 4; i++)
            {
                float phi = (rho > r ? -half : half) * (1 - i / 2f);
                points.Add(new Vector2(rho * Mathf.Sin(phi), rho * Mathf.Cos(phi) - r) * (1 / TILE_SCALE));
            }
        }
        return points.ToArray();
    }

    private static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static void BuildCamera()
    {
        Make<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
    }

    private static void BuildMenu()
    {
        BuildCamera();
        SoundManager soundManager = Make<SoundManager>("SoundManager");
        soundManager.PoofObject = Resources.Load<GameObject>("Poof");
        soundManager.BoomObject = Resources.Load<GameObject>("Boom");
        Make<Menu>("Menu");
    }

    private static void BuildIngame()
    {
        BuildCamera();
        Make<RollingBackground>("RollingBackground").TemplateBackground = Resources.Load<GameObject>("Background");
        Level level = Make<Level>("Level");
        SpriteRenderer center = Make<SpriteRenderer>("Center");
        SpriteRenderer station = Make<SpriteRenderer>("Station");
        GameObject limiter = new GameObject("Limiter");
        Robot blue = BuildRobot("RobotBlue", Robot.Polarity.Blue, -4.3f);
        Robot red = BuildRobot("RobotRed", Robot.Polarity.Red, 4.3f);
        GameObject main = new GameObject("MainLogic");
        GameOverlay overlay = main.AddComponent<GameOverlay>();
        MainLogic logic = main.AddComponent<MainLogic>();
        logic.GameOverlay = overlay;
        logic.Level = level;
        logic.Center = center.gameObject;
        logic.Station = station;
        logic.Limiter = limiter;
        logic.Robots = new[] { blue, red };
    }

    private static Robot BuildRobot(string name, Robot.Polarity polarity, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0);
        go.transform.localScale = new Vector3(0.14f, 0.14f, 0.14f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 1.8f;
        Robot robot = go.AddComponent<Robot>();
        robot.RobotPolarity = polarity;
        return robot;
    }

    /// <summary>
    /// Runs one command and returns the screen after it.
    /// </summary>
    public string Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        switch (verb)
        {
            case "wait":
                Frames(rest == "" ? 1 : int.Parse(rest), null, false);
                break;
            case "move":
                Engine.MoveMouse(new Vector2(float.Parse(args[0]), float.Parse(args[1])));
                Frames(1, null, false);
                break;
            case "click":
                if (args.Length == 2 && float.TryParse(args[0], out x) && float.TryParse(args[1], out y))
                {
                    Engine.MoveMouse(new Vector2(x, y));
                }
                else
                {
                    GuiItem button = Engine.Drawn.FindLast(i => i.Kind == "button" && i.Text == rest);
                    if (button == null)
                    {
                        return "no button \"" + rest + "\" on the screen";
                    }
                    Engine.MoveMouse(button.Rect.center);
                }
                Frames(1, null, true);
                break;
            case "press":
            case "hold":
                KeyCode key;
                if (!Enum.TryParse(args.Length > 0 ? args[0] : "", out key))
                {
                    return "unknown key " + rest;
                }
                Frames(verb == "press" ? 1 : int.Parse(args[1]), key, false);
                break;
            case "show":
                return Show();
            default:
                return "commands: wait N, click TEXT, click X Y, move X Y, press KEY, hold KEY N, show, quit";
        }
        return Screen();
    }

    private static void Frames(int count, KeyCode? key, bool click)
    {
        for (int i = 0; i < count; i++)
        {
            KeyCode[] held = key == null ? null : new[] { key.Value };
            Engine.SetInput(i == 0 ? held : null, held, click && i == 0);
            Engine.Frame();
        }
    }

    /// <summary>
    /// What the last frame drew, one item a line, then the clips started and the scripts' errors since the last command.
    /// </summary>
    public string Screen()
    {
        List<string> lines = new List<string>();
        foreach (GuiItem item in Engine.Drawn)
        {
            lines.Add(item.ToString());
        }
        foreach (string played in Engine.Played)
        {
            lines.Add(played);
        }
        foreach (string error in Engine.Errors)
        {
            lines.Add("error " + error);
        }
        Engine.Played.Clear();
        Engine.Errors.Clear();
        return string.Join("\n", lines) + "\n--";
    }

    /// <summary>
    /// Each object with a SpriteRenderer: name, world position, z rotation, drawn or not, alpha.
    /// </summary>
    public string Show()
    {
        List<string> lines = new List<string>();
        foreach (GameObject go in Engine.Objects)
        {
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                lines.Add(string.Format("{0} {1} {2:0} {3} alpha {4:0.00}", go.name, go.transform.position, go.transform.rotation.eulerAngles.z, sprite.enabled ? "drawn" : "hidden", sprite.color.a));
            }
        }
        return string.Join("\n", lines) + "\n--";
    }
}
