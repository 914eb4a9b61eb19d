/*
 * Drives the game's screens: Play starts scenes, feeds named inputs and waits, Engine advances
 * frames or seconds, and Rewired.ReInput injects raw axes and buttons. Each fact boots one scene,
 * sometimes seeding PlayerPrefs or save slots in a callback passed to Play.Start, then checks
 * scene changes, menu selection, text and mixer values. Timing asserts take a reading before and
 * after a switch, so they depend on each scene's fade and delay lengths.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Jobs 1 to 8: boot, volumes, title, lyrics, profile slots, options, credits and the end scene.
/// </summary>
public class ScreenTests
{
    [Fact]
    public void BootGoesToNativeModeThenPresentsThenTitle()
    {
        // Full screen is set before boot so that the switch to the display's own resolution can be
        // checked.
        Play.Start("IntroBlack", () => Screen.fullScreen = true);
        Engine.Run(0.4f);
        // The screen stays black at 0.4 s and shows PresentsTextAnim by 0.6 s. That scene still
        // holds at 5.8 s and has become the title by 6.2 s.
        Assert.Equal("IntroBlack", Play.Scene);
        Assert.Equal(Screen.currentResolution.width, Screen.width);
        Assert.False(Cursor.visible);
        Engine.Run(0.2f);
        Assert.Equal("PresentsTextAnim", Play.Scene);
        Engine.Run(5.2f);
        Assert.Equal("PresentsTextAnim", Play.Scene);
        Engine.Run(0.4f);
        Assert.Equal("TitleScreen", Play.Scene);
    }

    /// <summary>
    /// Reads an exposed mixer parameter and fails the test if the name is not exposed.
    /// </summary>
    static float Mixer(string name)
    {
        float value;
        Assert.True(Scenes.Mixer.GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void VolumesAreAppliedInDecibelsAndTheSetterStays()
    {
        Play.Start("IntroBlack", () =>
        {
            PlayerPrefs.SetInt("sfxVol", 5);
            PlayerPrefs.SetInt("musVol", 0);
        });
        Engine.Step();
        // Volume levels 0 to 10 map to decibels as -80 + 80 * sqrt(level / 10). Level 5 gives
        // about -23.4 dB and level 0 gives -80.
        Assert.Equal(-80 + 80 * Mathf.Sqrt(0.5f), Mixer("SFXGroup"), 3);
        Assert.Equal(-80, Mixer("SynthMusic"), 3);
        Engine.Run(1);
        Assert.Equal("PresentsTextAnim", Play.Scene);
        // VolumeSetter must survive the change of scene.
        Assert.NotNull(Play.Find("VolumeSetter"));
    }

    static int SelectedItem()
    {
        var title = Play.Get<TitleScreen>();
        // Item i counts as selected when both fork objects 2i and 2i+1 are active. Single fails if
        // no item or several items match.
        return Enumerable.Range(0, 4).Single(i => title.forks[2 * i].activeSelf && title.forks[2 * i + 1].activeSelf);
    }

    [Fact]
    public void TitleMenuMovesAmongItemsAndLoadsTheChosenScreen()
    {
        Play.Start("TitleScreen");
        Engine.Step();
        Assert.Equal("version\n1.0.2", Play.Text("version"));
        Play.Do("down");
        Assert.Equal(1, SelectedItem());
        Engine.Run(0.3f);
        Play.At(new Vector3(-2, -2, 0), Play.Find("fork2").transform.position);
        // Escape moves the selection straight to the last item, 3.
        Play.Do("escape");
        Assert.Equal(3, SelectedItem());
        Engine.Run(0.3f);
        // Holding the stick up for two frames moves the selection only once, from 3 to 2.
        Rewired.ReInput.SetAxis("Vertical", 1);
        Engine.Step();
        Engine.Step();
        Rewired.ReInput.SetAxis("Vertical", 0);
        Engine.Step();
        Assert.Equal(2, SelectedItem());
        // A selection move also emits particles and plays at least one crackle clip.
        Assert.True(Play.Get<TitleScreen>().emitter.emitted > 0);
        Assert.Contains(Play.Find("crackle0").GetComponent<AudioSource>().played, c => c != null);
        // Action on item 2 fades out first: the title still shows at 0.5 s and the credits by 1.2
        // s.
        Play.Do("action");
        Engine.Run(0.5f);
        Assert.Equal("TitleScreen", Play.Scene);
        Engine.Run(0.7f);
        Assert.Equal("CreditsScene", Play.Scene);
    }

    [Fact]
    public void TitleQuitItemEndsTheGameAndBothDirectionsCancel()
    {
        Play.Start("TitleScreen");
        Engine.Step();
        Rewired.ReInput.SetButton("up", true);
        Rewired.ReInput.SetButton("down", true);
        // Up and down pressed in the same frame cancel, so item 0 stays selected.
        Engine.Step();
        Assert.Equal(0, SelectedItem());
        Rewired.ReInput.SetButton("up", false);
        Rewired.ReInput.SetButton("down", false);
        // Up from item 0 reaches the quit item, and Scenes.Quit is set once the fade is over.
        Play.Do("up", "action", "wait 1.2");
        Assert.True(Scenes.Quit);
    }

    [Fact]
    public void LyricsLightSyllablesInTimeAndReverse()
    {
        Play.Start("TitleScreen");
        // Syllables light one at a time: syllable 0 at 0.7 s, then syllable 1, with 0 unlit, by
        // 1.3 s.
        Engine.Run(0.7f);
        Assert.NotNull(Play.Find("syllable0_lit"));
        Assert.Null(Play.Find("syllable1_lit"));
        Engine.Run(0.6f);
        Assert.NotNull(Play.Find("syllable1_lit"));
        Assert.Null(Play.Find("syllable0_lit"));

        // With reverseAudio set, the reversed clip plays and syllable 2 is lit after one frame.
        Play.Start("TitleScreen", () => EnvironmentSetter.reverseAudio = true);
        Engine.Step();
        var song = Play.Find("Lyrics").GetComponent<AudioSource>();
        Assert.Equal("titlesong_reversed", song.clip.name);
        Assert.NotNull(Play.Find("syllable2_lit"));
    }

    [Fact]
    public void ProfileSlotsShowCountsAndClearAfterConfirming()
    {
        // Slot 1 holds 15 sausages, shown padded to three digits, and starts selected. Empty slot
        // 0 shows no count.
        Play.Start("ProfileSelect", () => Play.Save(1, 1700000000, 15, "grange", "cooked,15\n"));
        Engine.Step();
        var select = Play.Get<SlotSelect>();
        Assert.Equal("015", select.UnselectedSlots[1].transform.FindChild("sausagecount").GetComponent<TextMesh>().text);
        Assert.True(select.SelectedSlots[1].activeSelf);
        Assert.Equal(string.Empty, select.UnselectedSlots[0].transform.FindChild("sausagecount").GetComponent<TextMesh>().text);
        // Action on the selected slot opens the delete confirmation. Brackets mark the highlighted
        // answer: no at first, and up moves them to yes.
        Play.Do("down", "action");
        Assert.True(select.confirmpanel.activeSelf);
        Assert.Equal("[ Nopers ]", select.confirmno[0].text);
        Play.Do("up");
        Assert.Equal("[ I'm Sure ]", select.confirmyes[0].text);
        Play.Do("action");
        // Confirming resets the slot to 0 sausages and closes the confirmation.
        Assert.Equal(0, SaveGame.GetRecentSausageCount(1, out _));
        Assert.False(select.confirmdelete);
        // Choosing empty slot 0 makes it the current slot and starts play.
        Play.Do("left", "action", "wait 2.6");
        Assert.Equal(0, SaveGame.slot);
        Assert.Equal("WorldExplore", Play.Scene);
    }

    [Fact]
    public void ProfileSlotBranches()
    {
        Play.Start("ProfileSelect", () =>
        {
            Play.Save(0, 1700000000, 3, "grange", "cooked,3\n");
            Play.Save(2, 1700000100, 4, "grange", "cooked,4\n");
        });
        Engine.Step();
        var select = Play.Get<SlotSelect>();
        // Right, right, down reaches slot 2's cancel button, and left moves to slot 0's.
        Play.Do("right", "right", "down");
        Assert.True(select.SelectedCancels[2].activeSelf);
        Play.Do("left");
        Assert.True(select.SelectedCancels[0].activeSelf);
        // Two actions there leave slot 0's save intact, and undo returns to the title.
        Play.Do("action", "action");
        Assert.Equal(3, SaveGame.GetRecentSausageCount(0, out _));
        Play.Do("undo", "wait 0.6");
        Assert.Equal("TitleScreen", Play.Scene);
    }

    [Fact]
    public void OptionsApplyModeFullscreenAndVolumes()
    {
        Play.Start("OptionsMenu");
        Engine.Step();
        var mesh = Play.Get<OptionsMenu>().resolutionText;
        // Colour tags are stripped so the asserts see plain text.
        System.Func<string> text = () => System.Text.RegularExpressions.Regex.Replace(mesh.text, "</?color[^>]*>", string.Empty);
        Assert.Contains("<1280x720 (60Hz)>", text());
        Play.Do("right");
        // A new resolution is only previewed until Action applies it.
        Assert.Contains("<1920x1080 (60Hz)> press Action to apply", text());
        Play.Do("action", "wait 0.2");
        Assert.Equal(1920, Screen.width);
        Assert.DoesNotContain("press Action to apply", text());
        Play.Do("down", "action");
        Assert.True(Screen.fullScreen);
        // Each press changes the volume by 1, within 0 to 10. Twelve lefts from 10 stop at 0,
        // shown as two digits.
        Play.Do("down", "left");
        Assert.Equal(9, PlayerPrefs.GetInt("sfxVol", 10));
        Assert.Equal(-80 + 80 * Mathf.Sqrt(0.9f), Mixer("SFXGroup"), 3);
        Play.Do("right", "right");
        Assert.Equal(10, PlayerPrefs.GetInt("sfxVol", 10));
        Play.Do("down");
        for (int i = 0; i < 12; i++)
        {
            Play.Do("left");
        }
        Assert.Equal(0, PlayerPrefs.GetInt("musVol", 10));
        Assert.Contains("Music Vol: 00>", text());
        // The last item leaves for the title after a fade.
        Play.Do("down", "action", "wait 0.9");
        Assert.Equal("TitleScreen", Play.Scene);
    }

    [Fact]
    public void CreditsScrollAndReturnToTitle()
    {
        Play.Start("CreditsScene");
        Engine.Run(1);
        var credits = Play.Find("Credits").transform;
        Assert.Equal(0, credits.position.y, 1);
        // Holding action scrolls the credits to about 4 units in half a second, and holding up
        // scrolls them back.
        Play.Do("hold action 0.5");
        Assert.Equal(4.1f, credits.position.y, 0);
        Play.Do("hold up 0.5");
        Assert.True(credits.position.y < 1);
        // Left alone, the credits return to the title within 9 s. Escape leaves early.
        Engine.Run(9);
        Assert.Equal("TitleScreen", Play.Scene);

        Play.Start("CreditsScene");
        Play.Do("escape", "wait 0.6");
        Assert.Equal("TitleScreen", Play.Scene);
    }

    [Fact]
    public void EndSceneWaitsThenGoesOn()
    {
        Play.Start("EndGameScene");
        // A held action does not advance the end scene, but a later single press does.
        Play.Do("hold action 1", "wait 0.6");
        Assert.Equal("EndGameScene", Play.Scene);
        Play.Do("action", "wait 0.6");
        Assert.Equal("TheEndScene", Play.Scene);
    }
}
