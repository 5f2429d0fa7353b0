/*
 * Checks SoundManager on its own on a freshly reset engine, reading what the engine recorded as
 * started and the volumes of its AudioSources, the first of which carries the music. The tests
 * cover music fading into the next track, mute lasting through the "MUTED" PlayerPrefs value into
 * a new manager, and single-instance sounds. The assembly attribute turns off parallel test runs,
 * because every test shares the static Engine and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SoundTests
{
    private static SoundManager StartSoundManager()
    {
        Engine.Reset();
        SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
        // One frame runs before the manager is used; later asserts read the AudioSources it has
        // set up by then.
        Engine.Frame();
        return soundManager;
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    [Fact]
    public void MusicFadesOutBeforeTheNextAndMuteLastsToTheNextStart()
    {
        PlayerPrefs.SetInt("MUTED", 0);
        SoundManager soundManager = StartSoundManager();
        AudioSource music = soundManager.GetComponents<AudioSource>()[0];
        soundManager.PlayMusic("MenuSongManea2016Nou");
        soundManager.PlayMusic("ConstructionMenu");
        // After 50 frames only the first track has started, and its volume has dropped to about
        // half while it fades. After 60 more frames the second track is playing.
        Frames(50);
        Assert.Equal(new[] { "music MenuSongManea2016Nou" }, Engine.Played);
        Assert.InRange(music.volume, 0.45f, 0.55f);
        Frames(60);
        Assert.Equal("music ConstructionMenu", Engine.Played.Last());
        Assert.Equal("ConstructionMenu", music.clip.name);

        // Muting sets the music volume to 0 and stops sounds from being recorded at all. A new
        // manager reads the stored value and starts muted, and unmuting writes 0 back.
        soundManager.SetMute(true);
        Engine.Played.Clear();
        soundManager.PlaySound("TapSound");
        Assert.Empty(Engine.Played);
        Assert.Equal(0, music.volume);

        soundManager = StartSoundManager();
        Assert.True(soundManager.IsMuted());
        Assert.Equal(0, soundManager.GetComponents<AudioSource>()[0].volume);
        soundManager.SetMute(false);
        Assert.Equal(0, PlayerPrefs.GetInt("MUTED", 1));
    }

    [Fact]
    public void SoundsPlayOnceAtATimeAndStop()
    {
        PlayerPrefs.SetInt("MUTED", 0);
        SoundManager soundManager = StartSoundManager();
        soundManager.PlaySound("Explosion");
        soundManager.PlaySound("Explosion");
        soundManager.PlayRandom("RotatinSound");
        // A second Explosion while the first still plays records nothing. PlayRandom records a
        // name that begins with the given prefix, and after StopSound the same sound can be
        // recorded again.
        Assert.Equal(2, Engine.Played.Count);
        Assert.Equal("sound Explosion", Engine.Played[0]);
        Assert.StartsWith("sound RotatinSound", Engine.Played[1]);
        soundManager.StopSound("Explosion");
        Assert.DoesNotContain(soundManager.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Explosion");
        soundManager.PlaySound("Explosion");
        Assert.Equal("sound Explosion", Engine.Played.Last());
    }
}
