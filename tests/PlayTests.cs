/*
 * Plays the levels through the console Player's typed commands. It checks the printed screen,
 * meaning sounds, buttons and labels, as well as the transforms of found objects. Each test starts
 * a fresh run and replays command sequences to a fixed point in level 0 or level 1, so the frame
 * counts in the asserts depend on those sequences. The helpers read ring and level angles, find
 * the door tile, and check that a robot left behind turns with the level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    private static float Angle(GameObject go)
    {
        // The angle is compared modulo 360: 10 frames of LeftArrow from angle a give (a + 350) %
        // 360.
        return go.transform.rotation.eulerAngles.z;
    }

    private static Layer[] Rings()
    {
        // Index 0 is the fixed red inner ring, as StartTests shows.
        return Play.Find("Level").GetComponentsInChildren<Layer>();
    }

    private static Player ToLevel1()
    {
        Player player = Play.ToPlay();
        // F wins level 0 at once, CONTINUE and a 150-frame wait load level 1, and its tutorial is
        // dismissed. 120 frames then pass before the test acts.
        player.Do("press F", "wait", "click CONTINUE", "wait 150", "click PLAY", "wait", "click I GOT IT!", "wait 120");
        return player;
    }

    /// <summary>
    /// A robot left behind goes round with the station as the selected one walks, at the same distance from the centre.
    /// </summary>
    private static void AssertTurnsWithTheStation(Player player, GameObject robot)
    {
        Vector3 left = robot.transform.position;
        player.Run("hold LeftArrow 10");
        // The x changes enough to differ at one decimal, while the distance from the centre
        // matches to two, so the robot moves on a circle around the origin.
        Assert.NotEqual(left.x, robot.transform.position.x, 1);
        Assert.Equal(left.magnitude, robot.transform.position.magnitude, 2);
    }

    private static LevelElement Door()
    {
        // Single throws unless the level holds exactly one door, which is the case in level 1.
        return Play.Find("Level").GetComponentsInChildren<LevelElement>().Single(e => e.Type == "door");
    }

    [Fact]
    public void BuildPhaseTurnsOnlyTheClickedGreenRing()
    {
        Player player = Play.ToBuild();
        // The PLAY button stays off the screen until a ring has turned, though Space below starts
        // play without it.
        Assert.DoesNotContain("button \"PLAY\"", player.Screen());
        // The hover hints tell which ring each point is over: (960, 509) lies on the fixed red
        // ring and (960, 424) on the green second ring.
        Assert.Contains("You cannot\\nrotate RED rings!", player.Run("move 960 509"));
        Assert.Contains("Click on GREEN\\nrings to rotate them!", player.Run("move 960 424"));
        float[] before = Rings().Select(l => Angle(l.gameObject)).ToArray();

        Assert.DoesNotContain("sound RotatinSound", player.Do("click 960 509", "wait 50"));
        Assert.Contains("sound RotatinSound", player.Do("click 960 424", "wait 50"));
        // Only the clicked green ring turns, by 45 degrees; clicking the red one neither turns it
        // nor plays the rotation sound.
        Assert.Equal(new[] { before[0], before[1] + 45, before[2] }, Rings().Select(l => Angle(l.gameObject)));
        Assert.Contains("texture \"firstplay\"", player.Do("click PLAY", "wait"));

        player = Play.ToBuild();
        Assert.Contains("texture \"firstplay\"", player.Do("press Space", "wait"));

        player = Play.ToBuild();
        // With LevelIndex set to 2, Space leads to play showing the corner buttons, blue as "blue"
        // and red as "redpressed".
        Level.LevelIndex = 2;
        string screen = player.Do("press Space", "wait");
        Assert.Contains("button \"blue\" ", screen);
        Assert.Contains("button \"redpressed\"", screen);
    }

    [Fact]
    public void PlayCountsDownAndWalkingTurnsTheStationUnderTheRobot()
    {
        Player player = Play.ToPlay();
        GameObject blue = Play.Find("RobotBlue"), level = Play.Find("Level");
        // After ToPlay the blue robot rests on the station at x 0, y about 2.68. The countdown
        // reads 97 and the camera, at size 5.5, follows the robot's height.
        Assert.Equal(0, blue.transform.position.x, 2);
        Assert.Equal(2.68f, blue.transform.position.y, 1);
        Assert.Contains("button \"97\"", player.Screen());
        Assert.Equal(5.5f, Camera.main.orthographicSize, 1);
        Assert.Equal(blue.transform.position.y, Camera.main.transform.position.y, 1);

        float angle = Angle(level);
        player.Run("hold LeftArrow 10");
        // Each frame of an arrow key turns the level one degree, so 10 frames left and then 20
        // right leave it 10 degrees past the start. The robot stays at x 0 because the station
        // turns under it.
        Assert.Equal((angle + 350) % 360, Angle(level), 1);
        player.Run("hold RightArrow 20");
        Assert.Equal((angle + 10) % 360, Angle(level), 1);
        Assert.Equal(0, blue.transform.position.x, 2);

        player.Do("press UpArrow", "wait 10");
        // A jump lifts the robot above 2.85 within 10 frames, and after 80 more it is back at
        // 2.68.
        Assert.True(blue.transform.position.y > 2.85f);
        player.Run("wait 80");
        Assert.Equal(2.68f, blue.transform.position.y, 1);
    }

    [Fact]
    public void SpaceSelectsTheOtherRobotAndLeavesTheFirstWithTheStation()
    {
        Player player = Play.ToPlay();
        GameObject blue = Play.Find("RobotBlue"), red = Play.Find("RobotRed");
        string screen = player.Do("press Space", "wait 40");
        // Space swaps to red, which is brought to x 0, while blue is parented to Level so it turns
        // with the station.
        Assert.Contains("sound SwapSound", screen);
        Assert.Contains("button \"red\"", screen);
        Assert.Contains("button \"bluepressed\"", screen);
        Assert.Equal(0, red.transform.position.x, 1);
        Assert.Same(Play.Find("Level").transform, blue.transform.parent);
        AssertTurnsWithTheStation(player, blue);
    }

    [Fact]
    public void PillarsStopTheOtherColourAndLetTheirOwnPass()
    {
        Player player = ToLevel1();
        GameObject level = Play.Find("Level");
        float angle = Angle(level);
        // Going right, the blue robot hits a pillar and the level turns at most 10 of the 30
        // degrees. Going left, it passes the other pillar silently and the level turns the full
        // 70, i.e. by 290 modulo 360.
        Assert.Contains("sound metalhit", player.Run("hold RightArrow 30"));
        Assert.InRange(Angle(level) - angle, 0, 10);
        angle = Angle(level);
        Assert.DoesNotContain("sound metalhit", player.Run("hold LeftArrow 70"));
        Assert.Equal((angle + 290) % 360, Angle(level), 1);
    }

    [Fact]
    public void TheRedRobotOnTheRedButtonOpensTheDoorWhileItStays()
    {
        Player player = ToLevel1();
        // Blue walking alone never opens the door, so all its colliders stay on.
        Assert.DoesNotContain("sound DoorOpening3", player.Do("hold LeftArrow 180", "wait 30"));
        Assert.All(Door().GetComponents<PolygonCollider2D>(), c => Assert.True(c.enabled));

        player = ToLevel1();
        // Red waiting 150 frames on the red button opens the door: the sound plays, the colliders
        // turn off and the sprite fades to 0.25. The door stays open while blue walks, because red
        // stays on the button.
        Assert.Contains("sound DoorOpening3", player.Do("press Space", "wait 150"));
        Assert.All(Door().GetComponents<PolygonCollider2D>(), c => Assert.False(c.enabled));
        Assert.Contains("door(Clone) ", player.Run("show"));
        Assert.Equal(0.25f, Door().GetComponent<SpriteRenderer>().color.a);
        player.Do("press Space", "wait 40", "hold LeftArrow 40");
        Assert.Equal(0.25f, Door().GetComponent<SpriteRenderer>().color.a);

        player = ToLevel1();
        // Red walking off the button closes the door again, with the colliders back on and the
        // alpha back at 1.
        player.Do("press Space", "wait 150", "hold LeftArrow 15");
        Assert.All(Door().GetComponents<PolygonCollider2D>(), c => Assert.True(c.enabled));
        Assert.Equal(1f, Door().GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void TouchingAStarTakesItsPickupAndAddsFiveSeconds()
    {
        Player player = Play.ToPlay();
        float counter = MainLogic.Counter;
        // The gain is checked as 3 to 5 because the 80 frames of walking also run the countdown
        // down. The pickup child is destroyed, so walking back over the star plays no second
        // Star2.
        string screen = player.Run("hold LeftArrow 80");
        Assert.Contains("sound Star2", screen);
        Assert.Contains("label \"1 \"", screen);
        Assert.Equal(1, Level.Stars);
        Assert.InRange(MainLogic.Counter - counter, 3, 5);
        Assert.Null(Play.Find("pickup"));
        Assert.DoesNotContain("sound Star2", player.Do("hold RightArrow 20", "hold LeftArrow 20"));
    }

    [Fact]
    public void BothRobotsReachTheCentreAndTheLevelIsWon()
    {
        Player player = Play.ToPlay();
        string screen = "";
        // The loop walks left in bursts until the win screen's CONTINUE appears and keeps every
        // output. This lets the check see 1PlayerFinish followed directly by SwapSound, as the
        // first robot reaches the centre and control passes on.
        for (int i = 0; i < 80 && !screen.Contains("CONTINUE"); i++)
        {
            screen += player.Do("hold LeftArrow 10", "wait 30");
        }
        Assert.Contains("sound 1PlayerFinish\nsound SwapSound", screen);
        Assert.Contains("button \"Great!\"", screen);
        // The one collected star shows as a full star and the other two slots as empty ones.
        Assert.Equal(1, player.Screen().Split('\n').Count(l => l.StartsWith("texture \"star\"")));
        Assert.Equal(2, player.Screen().Split('\n').Count(l => l.StartsWith("texture \"starempty\"")));
        Assert.Contains("label \"Station 2\"", player.Do("click CONTINUE", "wait 150", "click PLAY", "wait", "click I GOT IT!", "wait"));
    }

    [Fact]
    public void TheSecondLevelIsWonWithTheRedRobotHoldingTheDoor()
    {
        Player player = ToLevel1();
        // Red is sent onto the button and left there for 150 frames, then control goes back to
        // blue, who walks through the held door.
        player.Do("press Space", "wait 150", "press Space", "wait 60");
        string screen = "";
        for (int i = 0; i < 100 && !screen.Contains("CONTINUE"); i++)
        {
            screen += player.Do("hold LeftArrow 10", "wait 30");
        }
        Assert.Contains("button \"TANK'\\S, THAT WAS IT :)\"", screen);
        Assert.Contains("texture \"star\"", screen);
        // After the last level CONTINUE leads back to the menu, and PLAY starts over at the first
        // build tutorial.
        Assert.Contains("label \"Studio Example\"", player.Do("click CONTINUE", "wait 60", "wait"));
        Assert.Contains("texture \"firstbuild\"", player.Do("click PLAY", "wait 150"));
    }

    [Fact]
    public void CornerButtonsSelectTheirRobotAndLeaveTheOtherWithTheStation()
    {
        Player player = Play.ToPlay();
        GameObject blue = Play.Find("RobotBlue"), red = Play.Find("RobotRed");
        // The button of the robot not in control carries "pressed" in its text, and clicking it
        // selects that robot.
        string screen = player.Do("click redpressed", "wait 40");
        Assert.Contains("button \"red\"", screen);
        Assert.Contains("button \"bluepressed\"", screen);
        Assert.Equal(0, red.transform.position.x, 1);
        AssertTurnsWithTheStation(player, blue);

        Assert.Contains("button \"blue\"", player.Do("click bluepressed", "wait 40"));
        Assert.Equal(0, blue.transform.position.x, 1);
        // Switching back brings blue to x 0 above the centre, on top of the station.
        Assert.True(blue.transform.position.y > 0);
    }

    [Fact]
    public void TimeRunsOutIntoTimesUpAndRetryOrResetReloads()
    {
        Player player = Play.ToPlay();
        // 5000 frames run the countdown out: the lose sound plays and then the explosion, both
        // robots and Center are hidden, and a Boom copy appears. RETRY and Reset each reload into
        // the first build tutorial.
        string screen = player.Run("wait 5000");
        Assert.Contains("button \"TIME'S UP!\"", screen);
        Assert.Contains("sound LoseSoundEffect\nsound Explosion", screen);
        screen = player.Run("show");
        Assert.Matches("RobotBlue \\(.*\\) \\d+ hidden", screen);
        Assert.Matches("RobotRed \\(.*\\) \\d+ hidden", screen);
        Assert.Contains("Center (0.00, 0.00, 0.00) 0 hidden", screen);
        Assert.NotNull(Play.Find("Boom(Clone)"));
        Assert.Contains("texture \"firstbuild\"", player.Do("click RETRY", "wait 150"));

        player = Play.ToPlay();
        Assert.Contains("texture \"firstbuild\"", player.Do("click Reset", "wait 150"));
    }

    [Fact]
    public void KeyFWinsAtOnce()
    {
        Player player = Play.ToPlay();
        // F plays the win sound in the same frame, and the Good! button is drawn on the next
        // frame.
        Assert.Contains("sound WinSound", player.Run("press F"));
        Assert.Contains("button \"Good!\"", player.Run("wait"));
    }
}
