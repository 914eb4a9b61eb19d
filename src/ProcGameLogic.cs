using System.Collections.Generic;

/// <summary>
/// The move rules. Directions: 0 up (y - 1), 1 down (y + 1), 2 left (x - 1), 3 right (x + 1); the
/// fork is the cell ahead of the player.
/// </summary>
public static class ProcGameLogic
{
    static readonly int[] dx = { 0, 0, -1, 1 };
    static readonly int[] dy = { -1, 1, 0, 0 };

    /// <summary>
    /// Returns the state after moving dir, with dir added to movehistory, or null when the move is
    /// blocked or its result is not valid. Facing dir steps forward, facing away steps back, any
    /// other dir turns the player, sweeping the fork through the corner and the side cell.
    /// </summary>
    public static ProcGameState TryMove(ProcGameState gs, int dir)
    {
        var next = new ProcGameState(gs, true);
        var moved = new HashSet<ProcEntDat>(new EntComparer());
        int forkx = gs.px + dx[gs.pdir];
        int forky = gs.py + dy[gs.pdir];

        if (dir == gs.pdir || dir == (gs.pdir ^ 1))
        {
            // Forward pushes what is beyond the fork, backward what is behind the player.
            int fromx = dir == gs.pdir ? forkx : gs.px;
            int fromy = dir == gs.pdir ? forky : gs.py;
            if (!Push(next, fromx + dx[dir], fromy + dy[dir], dir, moved))
            {
                return null;
            }
            next.px += dx[dir];
            next.py += dy[dir];
        }
        else
        {
            int cornerx = forkx + dx[dir];
            int cornery = forky + dy[dir];
            if (Blocked(next, cornerx, cornery))
            {
                return null;
            }
            if (!Push(next, cornerx, cornery, dir, moved))
            {
                return null;
            }
            if (!Push(next, gs.px + dx[dir], gs.py + dy[dir], gs.pdir ^ 1, moved))
            {
                return null;
            }
            next.pdir = dir;
        }

        if (next.GetEntAt(next.px + dx[next.pdir], next.py + dy[next.pdir], true) != null)
        {
            return null;
        }

        foreach (var ent in moved)
        {
            Cook(next, ent);
        }

        next.movehistory += dir;
        if (!next.IsValid())
        {
            return null;
        }
        return next;
    }

    /// <summary>
    /// A wall, or a cell outside the grid.
    /// </summary>
    static bool Blocked(ProcGameState gs, int x, int y)
    {
        return x < 0 || y < 0 || x >= gs.width || y >= gs.height || gs.staticPart[x + y * gs.width] == 3;
    }

    /// <summary>
    /// Moves the whole sausage on (x, y) one cell dir, pushing any sausage in the way on first.
    /// Across its length it rolls, so back and front swap on both halves; along it, it slides.
    /// False when a wall is in the way; an empty cell pushes nothing and is true.
    /// </summary>
    static bool Push(ProcGameState gs, int x, int y, int dir, HashSet<ProcEntDat> moved)
    {
        var ent = gs.GetEntAt(x, y, true);
        if (ent == null)
        {
            return true;
        }
        int[] cells = ent.horizontal
            ? new[] { ent.x, ent.y, ent.x + 1, ent.y }
            : new[] { ent.x, ent.y, ent.x, ent.y + 1 };
        for (int i = 0; i < 4; i += 2)
        {
            int tx = cells[i] + dx[dir];
            int ty = cells[i + 1] + dy[dir];
            if (Blocked(gs, tx, ty))
            {
                return false;
            }
            var other = gs.GetEntAt(tx, ty, true);
            if (other != null && (other.horizontal != ent.horizontal || other.index != ent.index))
            {
                if (!Push(gs, tx, ty, dir, moved))
                {
                    return false;
                }
            }
        }

        int[] sausages = ent.horizontal ? gs.hsausages : gs.vsausages;
        var sausage = new ProcSausageDat(sausages[ent.index], gs);
        sausage.x += dx[dir];
        sausage.y += dy[dir];
        if (ent.horizontal == (dy[dir] != 0))
        {
            int back = sausage.cookeda_back;
            sausage.cookeda_back = sausage.cookeda_front;
            sausage.cookeda_front = back;
            back = sausage.cookedb_back;
            sausage.cookedb_back = sausage.cookedb_front;
            sausage.cookedb_front = back;
        }
        sausages[ent.index] = sausage.ToInt(gs);
        moved.Add(ent);
        return true;
    }

    /// <summary>
    /// Each half of a moved sausage that lies on a grill cooks its back once.
    /// </summary>
    static void Cook(ProcGameState gs, ProcEntDat ent)
    {
        int[] sausages = ent.horizontal ? gs.hsausages : gs.vsausages;
        var sausage = new ProcSausageDat(sausages[ent.index], gs);
        if (gs.BBQAt(sausage.x, sausage.y))
        {
            sausage.cookeda_back += 1;
        }
        if (ent.horizontal ? gs.BBQAt(sausage.x + 1, sausage.y) : gs.BBQAt(sausage.x, sausage.y + 1))
        {
            sausage.cookedb_back += 1;
        }
        sausages[ent.index] = sausage.ToInt(gs);
    }

    /// <summary>
    /// A moved sausage is known by its orientation and index, which stay put during a move.
    /// </summary>
    class EntComparer : IEqualityComparer<ProcEntDat>
    {
        public bool Equals(ProcEntDat a, ProcEntDat b)
        {
            return a.horizontal == b.horizontal && a.index == b.index;
        }

        public int GetHashCode(ProcEntDat ent)
        {
            return ent.horizontal ? ent.index : ~ent.index;
        }
    }
}
