using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the console player as a new run of the program does, and drives it with its commands.
/// </summary>
public static class Play
{
    public static Player Start()
    {
        // These statics outlive a scene reload, so each test sets them back to how a fresh run
        // starts.
        Level.LevelIndex = 0;
        Layer.RotatedOnce = false;
        RollingBackground.Speed = new Vector3(0f, 0.01f, 0f);
        PlayerPrefs.SetInt("MUTED", 0);
        return new Player();
    }

    public static string Do(this Player player, params string[] commands)
    {
        // The screens of all commands are joined, so a Contains check passes if the text appeared
        // after any of them.
        return string.Join("\n", commands.Select(player.Run));
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name);
    }

    /// <summary>
    /// From the menu to level 0's build phase, past its first tutorial.
    /// </summary>
    public static Player ToBuild()
    {
        Player player = Start();
        player.Do("click PLAY", "wait 150", "click I GOT IT!", "wait 60");
        return player;
    }

    /// <summary>
    /// Turns the ring under the screen point (960, 424) and starts play, past the tutorial; then the blue robot falls.
    /// </summary>
    public static Player ToPlay()
    {
        Player player = ToBuild();
        // The bare "wait" gives the tutorial one frame to be drawn before its button is clicked.
        player.Do("click 960 424", "wait 50", "click PLAY", "wait", "click I GOT IT!", "wait 100");
        return player;
    }
}
