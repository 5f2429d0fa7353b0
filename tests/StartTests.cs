/*
 * Starts fresh runs and follows the menu into the Ingame scene. The tests check the menu's texts
 * and music, the full-screen "rect" overlay fading out and back in, and the three rings of tiles
 * built from level 0. They also check the tutorial pictures leading from phase to phase, and the
 * scrolling background copies being destroyed and replaced.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuShowsThePlayButtonThatFadesOutIntoIngame()
    {
        Player player = Play.Start();
        string screen = player.Screen();
        Assert.Contains("texture \"logo\"", screen);
        Assert.Contains("label \"Studio Example\"", screen);
        Assert.Contains("label \"Alex, Sam, Kim and Lee\"", screen);
        Assert.Contains("button \"PLAY\"", screen);
        Assert.Contains("music MenuSongManea2016Nou", screen);
        SoundManager soundManager = SoundManager.GetInstance();

        Assert.Contains("sound TapSound", player.Run("click PLAY"));
        // 24 frames after PLAY the overlay is at half alpha and Level does not exist yet. After 40
        // more frames Ingame has loaded and Menu is gone, while the same SoundManager survives as
        // the only object of that name.
        Assert.Contains("texture \"rect\" 0,0 1920x1080 alpha 0.50", player.Do("wait 24"));
        Assert.Null(Play.Find("Level"));
        player.Run("wait 40");
        Assert.NotNull(Play.Find("Level"));
        Assert.Null(Play.Find("Menu"));
        Assert.Same(soundManager, SoundManager.GetInstance());
        Assert.Single(Engine.Objects, o => o.name == "SoundManager");
    }

    [Fact]
    public void LevelFileBecomesRingsOfTilesAndTheStationFadesIn()
    {
        Player player = Play.Start();
        // The newline straight after the size means no alpha suffix is printed, so 60 frames after
        // PLAY the overlay is fully opaque.
        Assert.Contains("texture \"rect\" 0,0 1920x1080\n", player.Do("click PLAY", "wait 60"));
        Layer[] layers = Play.Find("Level").GetComponentsInChildren<Layer>();
        // Level 0 gives a fixed red inner ring and two green rings, holding 3, 10 and 18 tiles.
        Assert.Equal(new[] { true, false, false }, layers.Select(l => l.Fixed));
        Assert.Equal(new[] { "layer1red", "layer2green", "layer3green" }, layers.Select(l => l.GetComponentsInChildren<SpriteRenderer>()[0].sprite.name));
        Assert.Equal(new[] { 3, 10, 18 }, layers.Select(l => l.GetComponentsInChildren<LevelElement>().Length));
        LevelElement star = layers[1].GetComponentsInChildren<LevelElement>().Single(e => e.Type == "star");
        // The star tile sits on ring 2 at its distance of 2.18 from the centre, scaled to 0.2 like
        // every tile.
        Assert.Equal(2.18f, star.transform.position.magnitude, 2);
        Assert.Equal(0.2f, star.transform.localScale.x, 3);
        // 40 frames later the overlay is fading, since a fractional alpha is printed. After 60
        // more frames the build music starts.
        Assert.Contains("texture \"rect\" 0,0 1920x1080 alpha 0.", player.Run("wait 40"));
        Assert.Contains("music ConstructionMenu", player.Run("wait 60"));
    }

    [Fact]
    public void TutorialsShowTheirPicturesAndGoOnToTheNextPhase()
    {
        Player player = Play.Start();
        Assert.Contains("texture \"firstbuild\"", player.Do("click PLAY", "wait 150"));
        Assert.Contains("label \"BUILD PHASE\"", player.Do("click I GOT IT!", "wait"));
        // Play needs a turned ring: clicking the green ring at (960, 424) makes PLAY clickable,
        // and the first-play tutorial follows.
        Assert.Contains("texture \"firstplay\"", player.Do("click 960 424", "wait 50", "click PLAY", "wait"));
        Assert.Contains("button \"98\"", player.Do("click I GOT IT!", "wait"));
        Assert.Contains("texture \"secondplay\"", player.Do("press F", "wait", "click CONTINUE", "wait 150", "click PLAY", "wait"));
        Assert.Contains("label \"Station 2\"", player.Do("click I GOT IT!", "wait"));
    }

    [Fact]
    public void SpaceBackgroundsScrollAndAreRecycled()
    {
        Player player = Play.Start();
        player.Do("click PLAY", "wait 60");
        GameObject[] first = Engine.Objects.Where(o => o.name == "Background(Clone)").ToArray();
        float[] y = first.Select(o => o.transform.position.y).ToArray();
        Assert.Contains("Background(Clone) ", player.Do("wait 10", "show"));
        // In 10 frames every background copy has moved down.
        Assert.All(first.Zip(y), pair => Assert.True(pair.First.transform.position.y < pair.Second));
        player.Run("wait 1000");
        // After 1000 frames some of the first copies have been destroyed, so they compare equal to
        // null, while 4 to 8 copies still exist.
        Assert.Contains(first, o => o == null);
        Assert.InRange(Engine.Objects.Count(o => o.name == "Background(Clone)"), 4, 8);
    }
}
