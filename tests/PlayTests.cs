/*
 * Plays the world scene end to end through Play. Each test starts a fresh engine with Play.Start,
 * writing save files in its callback when it needs them, then advances time with Engine.Step or
 * Engine.Run. Input comes from Play.Do commands or from the device sides of Input and Rewired.
 * Results are read back through Play.Find, Play.Get and the Game component's gamestate and escape
 * menu, mostly looked up anew by the small helpers so they still hold after each restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9 to 11, 13 and 19 to 25: the world scene and what runs in it.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Play.Get takes the first live Game through FindObjectsOfType and First, so it throws when
    /// the scene has none; each call looks it up again, so it stays valid after the next
    /// Play.Start.
    /// </summary>
    static Game Game()
    {
        return Play.Get<Game>();
    }

    static EscMenuContainer Menu()
    {
        return Game().escmenu;
    }

    [Fact]
    public void WorldStartsFromTheLatestSaveOrFresh()
    {
        // Play.Start sets a fresh SaveGame.PersistentDataPath before it calls this callback, so
        // files written here are on disk when the scene is built.
        Play.Start("WorldExplore", () =>
        {
            Play.Save(0, 1700000000, 1, "grange", "cooked,1\nplayer,0,4,1\n");
            // Of two saves, the one with the later timestamp is expected to load: cooked 3, grange
            // completed and the player at x 5.
            Play.Save(0, 1700000100, 3, "crater", "cooked,3\ncompleted,grange\nplayer,5,5,1\n");
        });
        Engine.Step();
        GameState gs = Game().gamestate;
        Assert.Equal(3, gs.sausagescooked);
        Assert.Equal(new[] { "grange" }, gs.levelcompleted);
        Assert.Equal(5, gs.dynamicents.Single().pos.x);
        Assert.Contains(gs.staticents, e => e.type == "grill");
        Assert.Equal("Grange Green", Play.Text("leveltext"));
        Assert.Null(Play.Find("briefing"));

        Play.Start("WorldExplore", () =>
        {
            Play.Save(0, 1700000000, 1, "grange", "cooked,1\n");
            Play.Save(0, 1700000100, 3, "crater", "cooked,3\n");
            // Pinning targettimestamp picks the older save instead; its count 1 is read with no
            // frame run, and the field is expected back at -1 once used.
            SaveSelect.targettimestamp = 1700000000;
        });
        Assert.Equal(1, Game().gamestate.sausagescooked);
        Assert.Equal(-1, SaveSelect.targettimestamp);

        Play.Start("WorldExplore");
        Engine.Step();
        Assert.Same(Game().gamestate.metagame.gamestate, Game().gamestate);
        Assert.NotNull(Play.Find("briefing"));
    }

    [Fact]
    public void EscapeMenuOpensClosesContinuesAndQuits()
    {
        Play.Start("WorldExplore");
        Engine.Step();
        Play.Do("escape");
        Assert.True(Menu().SceneContainer.activeSelf);
        Assert.Null(Play.Find("leveltext"));
        Assert.Equal(Menu().disabledColor, Menu().loadtext.color);
        Play.Do("escape");
        Assert.False(Menu().SceneContainer.activeSelf);
        Assert.NotNull(Play.Find("leveltext"));
        Engine.Run(0.2f);
        Assert.False(Menu().SceneContainer.activeSelf);

        // Action on the entry first selected closes the menu only after a delay: it is still open
        // after 0.05 seconds and closed 0.2 seconds later.
        Play.Do("escape", "action", "wait 0.05");
        Assert.True(Menu().SceneContainer.activeSelf);
        Engine.Run(0.2f);
        Assert.False(Menu().SceneContainer.activeSelf);

        // With no saves the load entry is drawn disabled, and one down is expected to reach
        // selection 2 and one up to return to 0.
        Play.Do("escape", "down");
        Assert.Equal(2, Menu().selection);
        Play.Do("up");
        Assert.Equal(0, Menu().selection);
        // A further up from 0 reaches the quit entry; the scene is still the world 0.5 seconds
        // after action and the title screen 0.7 seconds later.
        Play.Do("up", "action", "wait 0.5");
        Assert.Equal("WorldExplore", Play.Scene);
        Engine.Run(0.7f);
        Assert.Equal("TitleScreen", Play.Scene);
    }

    [Fact]
    public void LoadListShowsSavesNewestFirstAndStartsTheChosenOne()
    {
        Play.Start("WorldExplore", () =>
        {
            Play.Save(0, 1700000000, 1, "grange", "cooked,1\n");
            Play.Save(0, 1700000100, 3, "crater", "cooked,3\n");
        });
        Engine.Step();
        Play.Do("escape");
        Assert.Equal(Color.white, Menu().loadtext.color);
        // Down now stops on the enabled load entry and action opens the list: row 2 shows the
        // newer save as 003, row 3 the older one, and panel 1 stays hidden.
        Play.Do("down", "action", "wait 0.2");
        SaveSelect list = Menu().saveSelect;
        Assert.True(list.gameObject.activeSelf);
        Assert.Equal("003", list.sausagecounts[2].text);
        Assert.Equal("Crater Rim", list.dates[2].text);
        Assert.Equal("Grange Green", list.dates[3].text);
        Assert.False(list.panels[1].activeSelf);
        Play.Do("down", "wait 0.2");
        Assert.Equal("001", list.sausagecounts[2].text);
        Play.Do("undo");
        Assert.True(Menu().EscMenuGO.activeSelf);
        Assert.Equal(1, Menu().selection);
        Play.Do("escape");
        Assert.NotNull(Play.Find("leveltext"));
        // Action on the list's current entry loads that save; the count 1 shows the older save was
        // started, not the newest one that start-up picks.
        Play.Do("escape", "down", "action", "wait 0.2", "action", "wait 0.6");
        Assert.Equal("WorldExplore", Play.Scene);
        Assert.Equal(1, Game().gamestate.sausagescooked);
    }

    static Console Hint()
    {
        return Play.Get<Console>();
    }

    static string[] Screen()
    {
        return Hint().textmesh.text.Split('\n');
    }

    /// <summary>
    /// Types the question, waits 0.05 seconds and finds its last echo. A question over 36
    /// characters is matched as its first 35 plus its last, the 36 that the prompt keeps. The lines
    /// after the echo, up to the bare '_' prompt, are the answer: each loses its first character,
    /// like the '&gt;' of the greeting, and they are joined with no separator. An echo that is not
    /// found gives -1, so the answer is then read from the top.
    /// </summary>
    static string Ask(string question)
    {
        Play.Do("type " + question, "wait 0.05");
        var lines = Screen().ToList();
        int asked = lines.LastIndexOf(question.Length > 36 ? question.Substring(0, 35) + question[question.Length - 1] : question);
        return string.Join(string.Empty, lines.Skip(asked + 1).TakeWhile(l => l != "_").Select(l => l.Substring(1)));
    }

    [Fact]
    public void HintConsoleBootsAndAnswersByKeyword()
    {
        Play.Start("WorldExplore");
        Engine.Run(0.4f);
        Assert.True(Hint().booting == false);
        Assert.Contains(">Hey, I'm Ralvinex. How can I help you?", Screen());
        Assert.Equal("WE WERE DISCUSSING YOU-- NOT ME.", Ask("Stepheliza"));
        Assert.Equal("We were talking about you, not Dana.", Ask("dana"));
        Play.Do("type cls", "wait 0.05");
        Assert.Equal(new[] { "_", string.Empty }, Screen());
        Play.Do("type credits", "wait 1");
        Assert.Contains("thanks for playing", Screen());
        Play.Do("type close");
        Assert.Null(Play.Find("Console"));
    }

    [Fact]
    public void HintConsoleFollowUpBranchAndTyping()
    {
        Play.Start("WorldExplore");
        Engine.Run(0.4f);
        string answer = string.Empty;
        // The reply to help varies, so help is asked up to 20 times until the confirmation prompt
        // comes; Random is seeded to 7 in Play.Start, so the run repeats.
        for (int i = 0; i < 20 && answer != "ok, confirm that you want a hint"; i++)
        {
            answer = Ask("help");
        }
        Assert.Equal("ok, confirm that you want a hint", answer);
        answer = Ask("please");
        Assert.True(answer == "are you sure?" || answer.StartsWith("If someone asked you for a hint"), answer);

        UnityEngine.Input.Type("ab");
        Engine.Run(0.05f);
        Assert.Equal("ab_", Screen()[Screen().Length - 2]);
        // Two backspaces clear ab; then 37 characters arrive and the line keeps 36, with a
        // character past the cap replacing the last: 35 x, then y, then z leave 35 x and z.
        UnityEngine.Input.Type("\b\b" + new string('x', 35) + "yz");
        Engine.Run(0.05f);
        Assert.Equal(new string('x', 35) + "z_", Screen()[Screen().Length - 2]);
    }

    [Fact]
    public void RumbleRisesDrivesPadsAndDecays()
    {
        Play.Start("WorldExplore");
        var pad = Rewired.ReInput.PlugJoystick(true, 2);
        Rewired.ReInput.SetAxis("Horizontal", 1);
        Engine.Step();
        Rewired.ReInput.SetAxis("Horizontal", 0);
        Rumbler.Blip();
        Engine.Step();
        // One frame after Blip both motors of the two-motor pad are expected at full strength, and
        // motor 0 back at 0 within half a second.
        Assert.Equal(1, pad.GetVibration(0));
        Assert.Equal(1, pad.GetVibration(1));
        Engine.Run(0.5f);
        Assert.Equal(0, pad.GetVibration(0));
        Rumbler.BigRumble();
        Engine.Run(0.3f);
        // BigRumble is expected to hold motor 1 between 0.5 and 0.9 after 0.3 seconds, and Stop to
        // clear it in one frame.
        Assert.InRange(pad.GetVibration(1), 0.5f, 0.9f);
        Rumbler.Stop();
        Engine.Step();
        Assert.Equal(0, pad.GetVibration(1));
        Rumbler.OnSelect();
        Engine.Step();
        Assert.Equal(1, pad.GetVibration(0));

        Rumbler.Stop();
        Engine.Run(6);
        Rumbler.Blip();
        Assert.Equal(0, Rumbler.fastRumbleAmount);
    }

    [Fact]
    public void BirdsTweetByTimeOfDayUnlessWonOrHeld()
    {
        Play.Start("WorldExplore");
        var tweets = Play.Get<BirdTweets>().asource.played;
        Engine.Run(20.1f);
        int count = tweets.Count;
        Assert.True(count > 0);
        // Leaving the overworld, and then winning, each stop the tweets: the count stays put over
        // 40 seconds.
        Game().gamestate.overworld = false;
        Engine.Run(40);
        Assert.Equal(count, tweets.Count);
        Game().gamestate.overworld = true;
        Game().gamestate.won = true;
        Engine.Run(40);
        Assert.Equal(count, tweets.Count);

        Play.Start("WorldExplore");
        Play.Get<EnvironmentFader>().timeofday = 3;
        Engine.Run(300);
        Assert.Empty(Play.Get<BirdTweets>().asource.played);
    }

    [Fact]
    public void SeaSnapsToTheTileAheadOfTheCamera()
    {
        Play.Start("WorldExplore");
        Engine.Step();
        Play.At(new Vector3(0, -2.408858f, -60), Play.Find("sea").transform.position);
        Play.Find("player").transform.position = new Vector3(70, 0, 100);
        Engine.Run(0.05f);
        // Within 0.05 seconds the camera sits at the player plus (0, 10, -10), and the sea moves
        // from x 0 to 60 and from z -60 to 60, keeping its height.
        Play.At(new Vector3(70, 10, 90), Play.Find("Camera").transform.position);
        Play.At(new Vector3(60, -2.408858f, 60), Play.Find("sea").transform.position);
    }

    [Fact]
    public void WobbleStaysAboutWhereItStarted()
    {
        Play.Start("WorldExplore");
        var material = Play.Find("sea").GetComponent<Renderer>().material;
        var palm = Play.Find("palm").transform;
        float maxX = 0;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            Assert.Equal(0, material.mainTextureOffset.y);
            maxX = Mathf.Max(maxX, System.Math.Abs(material.mainTextureOffset.x));
            // w at least cos 5 degrees means the palm turns at most 10 degrees from identity,
            // since w is the cosine of half the angle.
            Assert.InRange(palm.localRotation.w, (float)System.Math.Cos(5 * System.Math.PI / 180), 1);
        }
        Assert.InRange(maxX, 0.001f, 0.05f);
    }

    [Fact]
    public void OrbitFilmingRecordsThenRestores()
    {
        Play.Start("WorldExplore");
        Engine.Step();
        string work = Play.TempDir();
        Directory.SetCurrentDirectory(work);
        Play.Do("set Camera.RotateFilm.record true");
        Engine.Run(Engine.FrameTime * 10);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Null(Play.Find("hud"));
        Assert.False(Game().GetComponent<MapEditor>().enabled);
        Assert.False(Play.Find("Camera").GetComponent<CameraTrack>().enabled);
        Play.At(Play.Find("player").transform.position + Quaternion.AngleAxis(10, Vector3.up) * new Vector3(0, 6, -12), Play.Find("Camera").transform.position);
        for (int i = 0; i < 392; i++)
        {
            Engine.Step();
        }
        // After the orbit, 399 frames are expected, the last named 0399.png, with time scale, HUD,
        // camera tracking and the map editor back.
        Assert.Equal(399, Directory.GetFiles(Path.Combine(work, "pans", "grange_day")).Length);
        Assert.True(File.Exists(Path.Combine(work, "pans", "grange_day", "0399.png")));
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Play.Find("hud"));
        Assert.True(Play.Find("Camera").GetComponent<CameraTrack>().enabled);
        Assert.True(Game().GetComponent<MapEditor>().enabled);
    }

    [Fact]
    public void TrailerShotsStartAfresh()
    {
        Play.Start("WorldExplore");
        string work = Play.TempDir();
        Directory.SetCurrentDirectory(work);
        Directory.CreateDirectory("trailershots");
        File.WriteAllText("trailershots/old.png", string.Empty);
        Play.Do("set Camera.CaptureScreenshots.enabled true");
        Engine.Step();
        Engine.Step();
        Assert.Equal(new[] { "00000.png", "00001.png" }, Directory.GetFiles("trailershots").Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void SuicideRemovesItsObjectOnceALevelIsDone()
    {
        Play.Start("WorldExplore", () => Play.Save(0, 1700000000, 1, "grange", "completed,grange\n"));
        Engine.Step();
        Engine.Step();
        Assert.Null(Play.Find("tutorialsign"));

        Play.Start("WorldExplore");
        Engine.Step();
        Engine.Step();
        Play.Find("tutorialsign").GetComponent<Suicide>().KillMe();
        Engine.Step();
        Assert.Null(Play.Find("tutorialsign"));
    }
}
