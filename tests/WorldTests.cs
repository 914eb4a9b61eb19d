/*
 * Covers persistence and world data. SaveGame writes slot files keyed by unix seconds, and it
 * lists, loads and deletes them. Merger combines named levels into one MetaGameState whose
 * coordinates are shifted so the lowest y is 0. GameState parses entity lines, and IslandMask
 * round-trips through comma text. The last facts check that AutoFade ignores a second call while a
 * fade runs and that JoyInput applies a stick threshold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12, 14 and 15: save files, merging the levels and island masks; and the fade and stick
/// rules the screens rest on.
/// </summary>
public class WorldTests
{
    [Fact]
    public void SaveFilesAreWrittenListedLoadedAndDeleted()
    {
        Play.Start("TheEndScene");
        SaveGame.slot = 1;
        // Stamped in a zone away from UTC, the name must still hold the unix seconds.
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        // Changing TZ needs ClearCachedData so that the local zone is read again. The variable is
        // restored afterwards.
        TimeZoneInfo.ClearCachedData();
        SaveGame.SaveToSlot("cooked,2\n", 2, "grange");
        Environment.SetEnvironmentVariable("TZ", zone);
        TimeZoneInfo.ClearCachedData();
        Play.Save(1, 1600000000, 1, "crater_rim", "cooked,1\ncompleted,crater\n");
        var saves = SaveGame.AllSaves();
        // Slot 1 lists two saves: the one just written and the seeded one.
        Assert.Equal(2, saves.Count);
        Assert.Equal("crater_rim", saves[1600000000].lastSolved);
        Assert.Equal(new[] { "crater" }, saves[1600000000].gamestate.levelcompleted);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.Equal(2, saves.Keys.Where(k => k != 1600000000).Select(k => saves[k].gamestate.sausagescooked).Single());
        // The fresh save's key is the current unix time, within five seconds, despite the changed
        // zone.
        Assert.InRange(saves.Keys.Max(), now - 5, now + 5);
        Assert.Equal("cooked,1\ncompleted,crater\n", SaveGame.LoadTimestamp(1600000000));
        Assert.Equal("cooked,2\n", SaveGame.LoadLatest());
        DateTime date;
        Assert.Equal(2, SaveGame.GetRecentSausageCount(1, out date));
        // An empty slot reports 0 sausages and DateTime.MinValue.
        Assert.Equal(0, SaveGame.GetRecentSausageCount(2, out date));
        Assert.Equal(DateTime.MinValue, date);
        Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 40, DateTimeKind.Utc), SaveGame.FromUnixTime(1600000000));
        // FromUnixTime returns a UTC DateTime and ToUnixTime inverts it.
        Assert.Equal(1600000000, SaveGame.ToUnixTime(SaveGame.FromUnixTime(1600000000)));

        SaveGame.DeleteSlot(1);
        Assert.Empty(SaveGame.AllSaves());
        // Once slot 1 is deleted, LoadLatest returns an empty string.
        Assert.Equal(string.Empty, SaveGame.LoadLatest());
        Play.Save(0, 1600000000, 1, "grange", "cooked,1\n");
        Play.Save(2, 1600000000, 1, "grange", "cooked,1\n");
        // DeleteAll clears every slot, not just the current one.
        SaveGame.DeleteAll();
        Assert.Equal(0, SaveGame.GetRecentSausageCount(0, out date) + SaveGame.GetRecentSausageCount(2, out date));
    }

    static MetaGameState Merge(params Coord[] offsets)
    {
        return Merger.MergeLevels("overworld", new List<string> { "grange", "crater" }, offsets.ToList());
    }

    [Fact]
    public void MergeReadsLevelsAndTemplatesIntoOneNormalizedWorld()
    {
        Play.Start("TheEndScene");
        // Crater is placed at y -3, so the whole world shifts up by 3. That gives offsets (0,3,0)
        // and (12,0,0) and a lowest y of 0.
        var meta = Merge(new Coord(0, 0, 0), new Coord(12, -3, 0));
        Assert.Equal("Grange Green", meta.islands["grange"].displayname);
        Assert.Equal("Crater Rim", meta.islands["crater"].displayname);
        Assert.Equal(new Coord(0, 3, 0), meta.islands["grange"].offset);
        Assert.Equal(new Coord(12, 0, 0), meta.islands["crater"].offset);
        GameState world = meta.gamestate;
        Assert.Equal(new[] { "1,5,0", "2,5,0" }, world.staticents.Where(e => e.type == "grill").Select(e => e.pos.x + "," + e.pos.y + "," + e.pos.z));
        Assert.Contains(world.staticents, e => e.type == "wall" && e.pos.x == 12 && e.pos.y == 1);
        Assert.Equal(0, world.staticents.Min(e => e.pos.y));
        Assert.Equal(new[] { "player", "sausage", "sausage" }, world.dynamicents.Select(e => e.type));
        // The player comes first, then the sausages. Crater's sausage lands at x 13 after its
        // offset of 12.
        Assert.Equal(new[] { 0, 1, 13 }, world.dynamicents.Select(e => e.pos.x));

        var unplaced = Merge(new Coord(0, 0, 0));
        // With one offset for two levels, the second level gets (0,0,0).
        Assert.Equal(new Coord(0, 0, 0), unplaced.islands["crater"].offset);
    }

    [Fact]
    public void GameStateReadsEntitiesAndProgress()
    {
        var meta = new MetaGameState();
        // Comma fields after the coordinates are kept as fields, and a "won" line sets won.
        var level = GameState.Load("sausage,4,5,6,h,x\nwon\n", meta, true);
        Assert.Equal(new List<string> { "h", "x" }, level.dynamicents.Single().fields);
        Assert.True(level.won);

        meta.gamestate = level;
        var save = GameState.Load("player,2,0,1\nsausage,1,9,1\nsausage,1,2,1\nsausage,1,2,0\n", meta, false);
        save.SortDynamicEnts();
        // SortDynamicEnts orders by x, then y, then z, regardless of entity type.
        Assert.Equal(new[] { "1,2,0", "1,2,1", "1,9,1", "2,0,1" }, save.dynamicents.Select(e => e.pos.x + "," + e.pos.y + "," + e.pos.z));
    }

    [Fact]
    public void IslandMaskTextFormAndProjection()
    {
        var mask = new IslandMask(new[]
        {
            new[] { new[] { 0, 0, 0 }, new[] { 0, 5, 0 } },
            new[] { new[] { -2, 0, 0 }, new[] { 0, 0, 0 } }
        }, new Coord(-1, 2, 3));
        string text = mask.ToString();
        // The text is the offset, then the three sizes, then the values in nesting order, each
        // followed by a comma.
        Assert.Equal("-1,2,3,2,2,3,0,0,0,0,5,0,-2,0,0,0,0,0,", text);
        var back = IslandMask.FromString(text);
        Assert.Equal(new Coord(-1, 2, 3), back.offset);
        Assert.Equal(5, back.mask[0][1][1]);
        Assert.Equal(-2, back.mask[1][0][0]);
        Assert.Equal(text, back.ToString());
        var flat = mask.Projection();
        // Projection collapses the last axis to 1 where any value is nonzero and 0 otherwise. The
        // 5 and the -2 become 1, and the all-zero columns stay 0.
        Assert.Equal("-1,2,3,2,2,1,0,1,1,0,", flat.ToString());
    }

    [Fact]
    public void FadeIgnoresACallDuringAFade()
    {
        Play.Start("TheEndScene");
        AutoFade.LoadLevel("EndGameScene", 0.5f);
        Engine.Run(0.2f);
        // This 0.1 s call arrives during the 0.5 s fade and is ignored. The scene becomes
        // EndGameScene between 0.45 and 0.55 s, never CreditsScene.
        AutoFade.LoadLevel("CreditsScene", 0.1f);
        Engine.Run(0.25f);
        Assert.Equal("TheEndScene", Play.Scene);
        Engine.Run(0.1f);
        Assert.Equal("EndGameScene", Play.Scene);
        Engine.Run(1);
        Assert.Equal("EndGameScene", Play.Scene);
        // With the first fade finished, a new call works again.
        AutoFade.LoadLevel("TheEndScene", 0.1f);
        Engine.Run(0.2f);
        Assert.Equal("TheEndScene", Play.Scene);
    }

    [Fact]
    public void StickCountsPastHalfWayAndStaysPressedWhileHeld()
    {
        Play.Start("TheEndScene");
        Rewired.ReInput.SetAxis("Horizontal", -0.4f);
        Engine.Step();
        // -0.4 is under half-way and registers nothing. -0.9 registers as a left press that is
        // still reported after two frames.
        Assert.False(JoyInput.Left() || JoyInput.PressedLeft());
        Rewired.ReInput.SetAxis("Horizontal", -0.9f);
        Engine.Step();
        Engine.Step();
        Assert.True(JoyInput.PressedLeft());
    }
}
