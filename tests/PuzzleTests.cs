/*
 * Exercises the sausage-pushing puzzle. Small levels are built in memory from character rows, and
 * sausages are packed into the state's integer arrays. ProcGameLogic.TryMove is checked for
 * rolling, sliding, chain pushes, cooking, burning, drowning and turning, and it returns null for
 * a rejected move. The last facts start the ProcGen scene so that the ProcSokoSolver and the level
 * generator can be driven through Play and Engine, with their results read from the state's metric
 * and the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 16 to 18: level generation, the puzzle rules and the solver.
/// </summary>
public class PuzzleTests
{
    /// <summary>
    /// Direction codes as the tests pass them to TryMove and compare them with pdir. Neighbours
    /// labels its moves with the same digits in movehistory.
    /// </summary>
    const int Up = 0, Down = 1, Left = 2, Right = 3;

    /// <summary>
    /// A level from rows of '.' water, '#' land, 'G' grill and 'W' wall; the player starts where it
    /// stands.
    /// </summary>
    static ProcGameState Level(int px, int py, int pdir, params string[] rows)
    {
        var gs = new ProcGameState();
        gs.width = rows[0].Length;
        gs.height = rows.Length;
        // Each character becomes its index in ".#GW", so water is 0, land 1, grill 2 and wall 3.
        // Rows are joined top to bottom, so the cell at column x of row y sits at index y * width
        // + x.
        gs.staticPart = string.Concat(rows).Select(c => ".#GW".IndexOf(c)).ToArray();
        gs.hsausages = new int[0];
        gs.vsausages = new int[0];
        // The position and direction are stored twice, as the current values (px, py, pdir) and
        // the starting values (sx, sy, sdir).
        gs.px = gs.sx = px;
        gs.py = gs.sy = py;
        gs.pdir = gs.sdir = pdir;
        return gs;
    }

    /// <summary>
    /// Appends one sausage, with its four cooked counters, to the horizontal or vertical list. It
    /// is stored as an int packed by ToInt against this state's dimensions, so call it only after
    /// the level's size is set.
    /// </summary>
    static ProcGameState With(ProcGameState gs, bool horizontal, int x, int y, int aback = 0, int afront = 0, int bback = 0, int bfront = 0)
    {
        var sausage = new ProcSausageDat { x = x, y = y, cookeda_back = aback, cookeda_front = afront, cookedb_back = bback, cookedb_front = bfront };
        if (horizontal)
        {
            gs.hsausages = gs.hsausages.Concat(new[] { sausage.ToInt(gs) }).ToArray();
        }
        else
        {
            gs.vsausages = gs.vsausages.Concat(new[] { sausage.ToInt(gs) }).ToArray();
        }
        return gs;
    }

    /// <summary>
    /// H and V unpack sausage i back into a ProcSausageDat so that its fields can be asserted.
    /// </summary>
    static ProcSausageDat H(ProcGameState gs, int i = 0)
    {
        return new ProcSausageDat(gs.hsausages[i], gs);
    }

    static ProcSausageDat V(ProcGameState gs, int i = 0)
    {
        return new ProcSausageDat(gs.vsausages[i], gs);
    }

    /// <summary>
    /// An 8x8 board with a 6x6 land block ringed by water and no grills.
    /// </summary>
    static readonly string[] Field =
    {
        "........",
        ".######.",
        ".######.",
        ".######.",
        ".######.",
        ".######.",
        ".######.",
        "........"
    };

    /// <summary>
    /// Two pushes up roll the sausage over two rows of grills, cooking all four sides; two steps
    /// back bring the player home.
    /// </summary>
    static ProcGameState TwoGrills()
    {
        // Player at (3,5) facing up, a horizontal sausage at (3,3), and grills in columns 3 and 4
        // of rows 1 and 2.
        return With(Level(3, 5, Up, "........", "...GG...", "...GG...", ".######.", ".######.", ".######.", ".######.", "........"), true, 3, 3);
    }

    [Fact]
    public void MovesValidityWinEstimateAndTextForm()
    {
        var gs = TwoGrills();
        Assert.True(gs.IsValidStarting());
        Assert.False(gs.IsWon());
        // Estimate gives 1.0 for this unsolved start and 0 for the won state further down.
        Assert.Equal(1.0, ProcGameState.Estimate(gs));
        var next = gs.Neighbours();
        // Neighbours yields one state per direction, in the order Up, Down, Left, Right. Moving
        // Down leaves pdir at 0, so stepping back keeps the facing, while Left and Right turn the
        // player.
        Assert.Equal(new[] { "0", "1", "2", "3" }, next.Select(n => n.movehistory));
        Assert.Equal(new[] { 0, 0, 2, 3 }, next.Select(n => n.pdir));
        Assert.Equal(4, next[0].py);
        Assert.Equal(6, next[1].py);

        // ToString(false) must round-trip through the string constructor, packed sausage array
        // included.
        string text = gs.ToString(false);
        var back = new ProcGameState(text);
        Assert.Equal(text, back.ToString(false));
        Assert.Equal(gs.hsausages, back.hsausages);
        Assert.Equal(3, H(back).x);

        // Up, Up, Down, Down. The test expects the won state to have each of the four sides cooked
        // exactly once.
        var won = ProcGameLogic.TryMove(ProcGameLogic.TryMove(ProcGameLogic.TryMove(ProcGameLogic.TryMove(gs, Up), Up), Down), Down);
        Assert.True(won.IsWon());
        Assert.Equal(0, ProcGameState.Estimate(won));
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { H(won).cookeda_back, H(won).cookeda_front, H(won).cookedb_back, H(won).cookedb_front });
        won.ToString(true);
        // CopyFrom overwrites the won state with the start, so both must print the same full text.
        won.CopyFrom(gs);
        Assert.Equal(gs.ToString(true), won.ToString(true));

        Assert.True(new ProcGameState("1,1,1,0,0,0,0,0,0,0,0").IsValid());
    }

    [Fact]
    public void PushesRollAcrossAndSlideAlong()
    {
        // A push across the sausage's length moves it one row and rolls it. Each half's back and
        // front counters swap: a goes from 1,0 to 0,1 and b from 0,1 to 1,0.
        var rolled = ProcGameLogic.TryMove(With(Level(3, 5, Up, Field), true, 3, 3, 1, 0, 0, 1), Up);
        Assert.Equal(new[] { 3, 2, 0, 1, 1, 0 }, new[] { H(rolled).x, H(rolled).y, H(rolled).cookeda_back, H(rolled).cookeda_front, H(rolled).cookedb_back, H(rolled).cookedb_front });

        // A push along the length slides the sausage to x 4 with its counters unchanged, and the
        // player advances one cell, to x 2.
        var slid = ProcGameLogic.TryMove(With(Level(1, 3, Right, Field), true, 3, 3, 1, 0, 0, 1), Right);
        Assert.Equal(new[] { 4, 3, 1, 0, 0, 1 }, new[] { H(slid).x, H(slid).y, H(slid).cookeda_back, H(slid).cookeda_front, H(slid).cookedb_back, H(slid).cookedb_front });
        Assert.Equal(2, slid.px);
    }

    [Fact]
    public void ChainPushAndWallBlock()
    {
        var gs = With(With(Level(1, 3, Right, Field), false, 3, 2), false, 4, 2);
        var next = ProcGameLogic.TryMove(gs, Right);
        // Both sausages move one cell. Their order in the array is not asserted, so the x values
        // are sorted first.
        Assert.Equal(new[] { 4, 5 }, new[] { V(next, 0).x, V(next, 1).x }.OrderBy(x => x));

        // A wall at (5,3) fills the cell the slid sausage would need, so the whole move returns
        // null.
        var walled = With(Level(1, 3, Right, ".......", "..#####", "..#####", ".####W.", "..#####"), true, 3, 3);
        Assert.Null(ProcGameLogic.TryMove(walled, Right));
    }

    [Fact]
    public void GrillsCookAndBurnAndWaterDrowns()
    {
        string[] grill = { "........", ".######.", ".######.", ".####G#.", ".######." };
        // The slid sausage covers x 4 and 5 with the grill at (5,3). Only half b lands on the
        // grill, so only its back is cooked.
        var cooked = ProcGameLogic.TryMove(With(Level(1, 3, Right, grill), true, 3, 3), Right);
        Assert.Equal(new[] { 0, 1 }, new[] { H(cooked).cookeda_back, H(cooked).cookedb_back });

        // Half b's back is already cooked, so landing it on the grill again is refused.
        var burned = With(Level(1, 3, Right, grill), true, 3, 3, 0, 0, 1, 0);
        Assert.Null(ProcGameLogic.TryMove(burned, Right));

        // With land only up to column 3, the slid sausage would rest wholly on water and the move
        // is null. With land to column 4, one half stays on land and the move is allowed.
        var drowned = With(Level(1, 3, Right, "........", ".###....", ".###....", ".###....", ".###...."), true, 3, 3);
        Assert.Null(ProcGameLogic.TryMove(drowned, Right));
        Assert.NotNull(ProcGameLogic.TryMove(With(Level(1, 3, Right, "........", ".####...", ".####...", ".####...", ".####..."), true, 3, 3), Right));
    }

    [Fact]
    public void TurnSweepsCornerAndSideAndTheForkMayNotEndInASausage()
    {
        var gs = With(With(Level(3, 3, Up, Field), false, 4, 1), false, 4, 3);
        // The player turns from Up to Right. The sausage at (4,1) is pushed right to x 5, and the
        // one at (4,3) is pushed down to y 4.
        var turned = ProcGameLogic.TryMove(gs, Right);
        Assert.Equal(Right, turned.pdir);
        Assert.Equal(new[] { 5, 1 }, new[] { V(turned, 0).x, V(turned, 0).y });
        Assert.Equal(new[] { 4, 4 }, new[] { V(turned, 1).x, V(turned, 1).y });

        // A wall at (4,2), between the up and right facings, blocks turning right but not turning
        // left.
        var cornerWall = Level(3, 3, Up, "........", ".######.", ".###W##.", ".######.", ".######.");
        Assert.Null(ProcGameLogic.TryMove(cornerWall, Right));
        Assert.NotNull(ProcGameLogic.TryMove(cornerWall, Left));

        var underPlayer = With(Level(3, 3, Up, Field), false, 3, 3);
        // A vertical sausage starting in the player's own cell makes stepping Down invalid.
        Assert.Null(ProcGameLogic.TryMove(underPlayer, Down));
    }

    [Fact]
    public void SolverFindsTheSolutionAndSetsTheMetric()
    {
        Play.Start("ProcGen");
        // One engine step lets the scene's objects start before the solver is fetched.
        Engine.Step();
        var solver = Play.Get<ProcSokoSolver>();
        var gs = TwoGrills();
        solver.SetGameState(gs);
        // SetGameState solves the state and writes the solution length into metric: 4 moves,
        // logged as 0011 (Up, Up, Down, Down).
        Assert.Equal(4, gs.metric);
        Assert.Contains(Play.Log, l => l.Contains("0011"));

        var stuck = With(Level(3, 5, Up, Field), true, 3, 3);
        solver.SetGameState(stuck);
        // The plain field has no grill, so the puzzle cannot be won and metric is set to -1.
        Assert.Equal(-1, stuck.metric);
    }

    [Fact]
    public void GenerateTogglesLogLevelsAndSolveThem()
    {
        Play.Start("ProcGen");
        Play.Do("set ProcGen.ProcGenLevel.generate true", "wait 0.05");
        var generated = Play.Log.Single(l => l.StartsWith("generated level"));
        // A metric of 0 would mean the generated level is already won, which the test rules out.
        Assert.DoesNotContain("metric : 0", generated);
        var solver = Play.Get<ProcSokoSolver>();
        // After generation, the current state must equal the initial state.
        Assert.Equal(solver.gamestate.ToString(false), solver.initstate.ToString(false));

        // Generatesolved leaves the solver holding a won state whose metric is 0.
        Play.Do("set ProcGen.ProcGenLevel.generatesolved true", "wait 1");
        Assert.Contains(Play.Log, l => l.StartsWith("Generated solved level"));
        Assert.True(solver.gamestate.IsWon());
        Assert.Equal(0, solver.gamestate.metric);
    }
}
