/*
 * Holds one puzzle position on a grid: a terrain array indexed as x + y * width, horizontal and
 * vertical sausages packed as ints and decoded through ProcSausageDat, and a player that covers
 * its own tile plus a fork tile one step away in direction pdir (0: y - 1, 1: y + 1, 2: x - 1, 3:
 * x + 1). A state is built from a comma-separated int string or copied from another state,
 * optionally sharing the terrain array, and can be written back out as a full or dynamic-only
 * string. The validity checks, the win test and the search heuristic all read the same fields.
 * Neighbours passes the state to ProcGameLogic.TryMove once per direction to produce successor
 * states.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Linq;

using UnityEngine;

[System.Serializable]
public class ProcGameState
{
    /// <summary>
    /// Grid dimensions; every cell lookup uses x + y * width, so staticPart must hold exactly width
    /// * height entries.
    /// </summary>
    public int width;
    public int height;
    /// <summary>
    /// Terrain code per cell, as listed below; copies made with dynamiconly share this array, so
    /// writing a cell changes every state that shares it.
    /// </summary>
    public int[] staticPart;
    /// <summary>
    /// Each entry is one sausage packed by ProcSausageDat. The checks below treat a horizontal one
    /// as covering (x, y) and (x + 1, y), and a vertical one as covering (x, y) and (x, y + 1).
    /// </summary>
    public int[] hsausages;
    public int[] vsausages;
    /// <summary>
    /// Player tile and facing; the fork tile is one step from (px, py) in direction pdir.
    /// </summary>
    public int px;
    public int py;
    public int pdir;

    //estimated number of moves remaining to solve
    public int metric;

    /// <summary>
    /// Start tile and facing; a fresh level needs the player standing here, and IsWon needs it back
    /// here with the same facing.
    /// </summary>
    public int sx;
    public int sy;
    public int sdir;

    /// <summary>
    /// Copied along with the state, but neither ToString form writes it and the string constructor
    /// does not read it.
    /// </summary>
    public string movehistory = string.Empty;

    //terrain types:
    //0 : water
    //1 : land
    //2 : bbq
    //3 : wall

    public int temp = -1;

    /// <summary>
    /// Leaves the arrays null; width, height, staticPart and both sausage arrays must be filled
    /// before any check runs.
    /// </summary>
    public ProcGameState()
    {
    }

    /// <summary>
    /// Deep-copies both sausage arrays so moves made on the copy leave the source untouched; with
    /// dynamiconly the terrain array is shared instead of cloned. The cached string is not copied
    /// and starts empty.
    /// </summary>
    public ProcGameState(ProcGameState other, bool dynamiconly = false)
    {
        this.width = other.width;
        this.height = other.height;
        if(dynamiconly)
        {
            this.staticPart = other.staticPart;
        }
        else
        {
            this.staticPart = new int[other.staticPart.Length];
            other.staticPart.CopyTo(this.staticPart, 0);
        }
        this.hsausages = new int[other.hsausages.Length];
        other.hsausages.CopyTo(this.hsausages, 0);
        this.vsausages = new int[other.vsausages.Length];
        other.vsausages.CopyTo(this.vsausages, 0);
        this.px = other.px;
        this.py = other.py;
        this.sx = other.sx;
        this.sy = other.sy;
        this.sdir = other.sdir;
        this.pdir = other.pdir;
        this.metric = other.metric;
        this.temp = other.temp;
        this.movehistory = other.movehistory;
    }
    public ProcGameState(string sdat)
    {
        // Layout: width, height, width * height terrain codes, horizontal count, that many
        // sausages, vertical count, that many sausages, then px, py, pdir, sx, sy, sdir. Empty
        // fields between commas are dropped. A string too short for the counts it declares throws.
        // metric, temp and movehistory keep their defaults.
        var ints = sdat.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(i => ParseUtils.IntParseFast(i)).ToArray();
        int index = 0;
        this.width = ints[index];
        index++;
        this.height = ints[index];
        index++;

        // Example: width 3 and height 2 mean the next six values, at indexes 2 to 7, are terrain,
        // and the horizontal count is read from index 8.
        this.staticPart = new int[this.width * this.height];
        System.Array.Copy(ints, index, this.staticPart, 0, this.staticPart.Length);
        index += this.staticPart.Length;

        int hsauslen = ints[index];
        index++;

        this.hsausages = new int[hsauslen];
        System.Array.Copy(ints, index, this.hsausages, 0, this.hsausages.Length);
        index += this.hsausages.Length;

        int vsauslen = ints[index];
        index++;

        this.vsausages = new int[vsauslen];
        System.Array.Copy(ints, index, this.vsausages, 0, this.vsausages.Length);
        index += this.vsausages.Length;

        this.px = ints[index];
        index++;

        this.py = ints[index];
        index++;

        this.pdir = ints[index];
        index++;

        this.sx = ints[index];
        index++;

        this.sy = ints[index];
        index++;

        this.sdir = ints[index];
        index++;
    }

    /// <summary>
    /// Unlike the copy constructor, dynamiconly here keeps this state's own width and height and
    /// only points staticPart at the other's array, so both grids must be the same size. Clearing
    /// generatedstring stops the cached dynamic string from outliving the state it was built from.
    /// </summary>
    public void CopyFrom(ProcGameState other, bool dynamiconly = false)
    {
        if(dynamiconly)
        {
            this.staticPart = other.staticPart;
        }
        else
        {
            this.width = other.width;
            this.height = other.height;
            this.staticPart = new int[other.staticPart.Length];
            other.staticPart.CopyTo(this.staticPart, 0);
        }

        this.hsausages = new int[other.hsausages.Length];
        other.hsausages.CopyTo(this.hsausages, 0);
        this.vsausages = new int[other.vsausages.Length];
        other.vsausages.CopyTo(this.vsausages, 0);
        this.px = other.px;
        this.py = other.py;
        this.sx = other.sx;
        this.sy = other.sy;
        this.sdir = other.sdir;
        this.pdir = other.pdir;
        this.metric = other.metric;
        this.temp = other.temp;
        this.movehistory = other.movehistory;
        this.generatedstring = string.Empty;
    }

    //---logic stuff ---------------------

    //is terrain water
    public bool WaterAt(int x, int y)
    {
        // No bounds check: an out-of-range x wraps into a neighbouring row rather than failing,
        // e.g. with width 5, (5, 0) reads the same cell as (0, 1).
        return staticPart[x + y * width] == 0;
    }
    //is terrain land-type
    public bool LandAt(int x, int y)
    {
        return staticPart[x + y * width] == 1;
    }
    //is terrain bbq
    public bool BBQAt(int x, int y)
    {
        return staticPart[x + y * width] == 2;
    }

    //---------------------------

    string generatedstring = string.Empty;

    //convert to a unique string
    //inefficient
    public string ToString(bool dynamiconly = false)
    {
        // Only the dynamic form is cached. Only CopyFrom clears the cache, so otherwise it stays
        // correct only while the sausages and player are not changed after the first dynamic call.
        if(dynamiconly && this.generatedstring.Length > 0)
        {
            return generatedstring;
        }
        // The full form writes width, height, every terrain cell, each sausage list prefixed by
        // its length, the player and then the start. The dynamic form keeps only the sausages and
        // the player, so it can only tell states apart when they share terrain and start.
        StringBuilder strout = new StringBuilder();

        // Sorting makes the text independent of sausage order, so two states holding the same
        // sausages in different array orders produce the same string. The arrays are reordered in
        // place, which moves the indexes GetEntAt reports. While the generator runs, the sort is
        // skipped and the text follows array order.
        if(!ProcLevelGenerator.GENERATING)
        {
            Array.Sort(this.hsausages);
            Array.Sort(this.vsausages);
        }

        if(!dynamiconly)
        {
            //width
            strout.Append(ToStringExtension.ToStringLookup(this.width));
            //height
            strout.Append(ToStringExtension.ToStringLookup(this.height));
            //staticpart
            foreach (var s in this.staticPart)
            {
                strout.Append(ToStringExtension.ToStringLookup(s));
            }
        }

        //hsausages
        if(!dynamiconly)
        {
            strout.Append(ToStringExtension.ToStringLookup(this.hsausages.Length));
        }
        foreach (var s in this.hsausages)
        {
            strout.Append(ToStringExtension.ToStringLookup(s));
        }

        //vsausages
        if(!dynamiconly)
        {
            strout.Append(ToStringExtension.ToStringLookup(this.vsausages.Length));
        }
        foreach (var s in this.vsausages)
        {
            strout.Append(ToStringExtension.ToStringLookup(s));
        }

        //player x
        strout.Append(ToStringExtension.ToStringLookup(this.px));
        //player y
        strout.Append(ToStringExtension.ToStringLookup(this.py));
        //player dir
        strout.Append(ToStringExtension.ToStringLookup(this.pdir));
        
        if(!dynamiconly)
        {
            //start x
            strout.Append(ToStringExtension.ToStringLookup(this.sx));
            //start y
            strout.Append(ToStringExtension.ToStringLookup(this.sy));
            //start dir
            strout.Append(ToStringExtension.ToStringLookup(this.sdir));
        }

        // Only the dynamic form is stored, so every full-form call rebuilds its text.
        var thestring = strout.ToString();
        if(dynamiconly)
        {
            this.generatedstring = thestring;
        }
        return thestring;
    }


    //returns null no entity on tile
    //ent position is equal to left or top (?) position
    public ProcEntDat GetEntAt(int x, int y, bool ignoreplayer = false)
    {
        // The player is matched only on its own tile (px, py), not on its fork tile. It is
        // reported with index -1 at the top or left of its two cells: facing 0 at (3, 4) gives a
        // vertical entity at (3, 3), and facing 2 gives a horizontal one at (2, 4).
        if(!ignoreplayer)
        {
            if (x == this.px && y == this.py)
            {
                var playerEnt = new ProcEntDat();
                playerEnt.x = this.px;
                playerEnt.y = this.py;
                switch (this.pdir)
                {
                    case 0:
                        playerEnt.y -= 1;
                        playerEnt.horizontal = false;
                        break;
                    case 1:
                        playerEnt.horizontal = false;
                        break;
                    case 2:
                        playerEnt.x -= 1;
                        playerEnt.horizontal = true;
                        break;
                    case 3:
                        playerEnt.horizontal = true;
                        break;
                }
                playerEnt.index = -1;
                return playerEnt;
            }
        }

        // Horizontal sausages are searched before vertical ones and the first match wins; index is
        // a position in whichever array matched, so read it together with horizontal.
        for (int i = 0; i < this.hsausages.Length; i++)
        {
            ProcSausageDat sausage = new ProcSausageDat(this.hsausages[i], this);
            if (sausage.y == y)
            {
                if (sausage.x == x || sausage.x + 1 == x)
                {
                    return new ProcEntDat { x = sausage.x, y = sausage.y, horizontal = true, index = i};
                }
            }
        }
        for (int i = 0; i < this.vsausages.Length; i++)
        {
            ProcSausageDat sausage = new ProcSausageDat(this.vsausages[i], this);
            if (sausage.x == x)
            {
                if (sausage.y == y || sausage.y + 1 == y)
                {
                    var vent = new ProcEntDat();
                    vent.x = sausage.x;
                    vent.y = sausage.y;
                    vent.horizontal = false;
                    vent.index = i;
                    return vent;
                }
            }
        }
        return null;
    }

    //collision checks well
    public bool IsValidStarting(bool ending = false)
    {
        // Each check returns false at the first problem it finds, and logs the reason only when
        // the generator is not running.
        if (this.px != this.sx || this.py != this.sy || this.pdir != this.sdir)
        {
            if(!ProcLevelGenerator.GENERATING)
            {
                Debug.Log("player not at start");
            }
            return false;
        }
        // Only the player's own tile is tested for a bbq; the fork tile is not.
        if (this.staticPart[this.px + this.width * this.py] == 2)
        {
            if(!ProcLevelGenerator.GENERATING)
            {
                Debug.Log("player starting on bbq");
            }
            return false;
        }

        // The fork tile may lie outside the grid; in this method it is only compared with sausage
        // cells and never used as an index.
        int forwardx = this.px;
        int forwardy = this.py;
        switch (this.pdir)
        {
            case 0:
                forwardy -= 1;
                break;
            case 1:
                forwardy += 1;
                break;
            case 2:
                forwardx -= 1;
                break;
            case 3:
                forwardx += 1;
                break;
        }

        for (int i = 0; i < this.hsausages.Length; i++)
        {
            ProcSausageDat sausage = new ProcSausageDat(this.hsausages[i], this);

            // Overlap test for a horizontal sausage at (x, y): a point collides when it is on row
            // y at column x or x + 1.
            if (this.py == sausage.y)
            {
                if (this.px == sausage.x || this.px == sausage.x + 1)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("player hsaus collision");
                    }
                    return false;
                }
            }
            if (forwardy == sausage.y)
            {
                if (forwardx == sausage.x || forwardx == sausage.x + 1)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("fork hsaus collision");
                    }
                    return false;
                }
            }

            // With ending set, sausages resting on a bbq are allowed; every other check still
            // applies.
            if(!ending)
            {
                if (this.staticPart[sausage.x + sausage.y * this.width] == 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("hsaus bbq collision");
                    }
                    return false;
                }
                if (this.staticPart[sausage.x + 1 + sausage.y * this.width] == 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("hsaus bbq collision");
                    }
                    return false;
                }
            }

            // Each pair is compared once (j > i). Two horizontal sausages on the same row overlap
            // when their left ends are less than two apart, e.g. x = 4 and x = 5 both cover cell
            // 5.
            for (int j = i + 1; j < this.hsausages.Length; j++)
            {
                ProcSausageDat sausage2 = new ProcSausageDat(this.hsausages[j], this);
                if (sausage.y == sausage2.y && Mathf.Abs(sausage.x - sausage2.x) < 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("hsaus hsaus collision");
                    }
                    return false;
                }
            }
        }
        for (int i = 0; i < this.vsausages.Length; i++)
        {
            ProcSausageDat sausage = new ProcSausageDat(this.vsausages[i], this);
            if (this.px == sausage.x)
            {
                if (this.py == sausage.y || this.py == sausage.y + 1)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("player vsaus collision");
                    }
                    return false;
                }
            }
            if (forwardx == sausage.x)
            {
                if (forwardy == sausage.y || forwardy == sausage.y + 1)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("player vsaus collision");
                    }
                    return false;
                }
            }

            if(!ending)
            {
                if (this.staticPart[sausage.x + sausage.y * this.width] == 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("vsaus bbq collision");
                    }
                    return false;
                }
                if (this.staticPart[sausage.x + (sausage.y + 1) * this.width] == 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("vsaus bbq collision");
                    }
                    return false;
                }
            }

            for (int j = i + 1; j < this.vsausages.Length; j++)
            {
                ProcSausageDat sausage2 = new ProcSausageDat(this.vsausages[j], this);
                if (sausage.x == sausage2.x && Mathf.Abs(sausage.y - sausage2.y) < 2)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("vsaus vsaus collision");
                    }
                    return false;
                }
            }
        }
        foreach (var s in this.hsausages)
        {
            var hsaus = new ProcSausageDat(s, this);
            foreach (var s2 in this.vsausages)
            {
                var vsaus = new ProcSausageDat(s2, this);
                // The four cases are the horizontal sausage's left cell (x, y) or right cell (x +
                // 1, y) meeting either the top cell or the bottom cell of the vertical one.
                if (hsaus.x == vsaus.x && hsaus.y == vsaus.y || 
                    hsaus.x == vsaus.x && hsaus.y == vsaus.y + 1 || 
                    hsaus.y == vsaus.y && vsaus.x == hsaus.x + 1 || 
                    hsaus.y == vsaus.y + 1 && vsaus.x == hsaus.x + 1)
                {
                    if(!ProcLevelGenerator.GENERATING)
                    {
                        Debug.Log("vsaus hsaus collision");
                    }
                    return false;
                }
            }
        }
        // The water, wall, and player-on-sausage rules are left to IsValid, which is always called
        // here with the wall check on.
        return this.IsValid(true);
    }

    /// <summary>
    /// True when every side value of every sausage is nonzero, and also true when there are no
    /// sausages. Values above 1 still count as cooked here; IsValid is what rejects them.
    /// </summary>
    public bool AllCooked()
    {


        foreach (var s in this.hsausages)
        {
            var sausage = new ProcSausageDat(s, this);
            if (sausage.cookeda_back == 0 ||
                sausage.cookeda_front == 0 ||
                sausage.cookedb_back == 0 ||
                sausage.cookedb_front == 0)
            {
                return false;
            }
        }
        foreach (var s in this.vsausages)
        {
            var sausage = new ProcSausageDat(s, this);
            if (sausage.cookeda_back == 0 ||
                sausage.cookeda_front == 0 ||
                sausage.cookedb_back == 0 ||
                sausage.cookedb_front == 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// A win needs a valid position, every sausage cooked on all sides, and the player back on the
    /// start tile with the start facing.
    /// </summary>
    public bool IsWon()
    {
        if (!this.IsValid(true))
        {
            return false;
        }
        if(!this.AllCooked())
        {
            return false;
        }
        if (this.px != this.sx || this.py != this.sy || this.pdir != this.sdir)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when no sausage cell is a wall (code 3); water and cooking values are not looked at.
    /// </summary>
    public bool CheckWallSausageCollisions()
    {
        foreach (var s in this.hsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + 1 + sausage.y * this.width];

            if (terrain1 == 3 || terrain2 == 3)
            {
                return false;
            }
        }
        foreach (var s in this.vsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + (sausage.y + 1) * this.width];

            if (terrain1 == 3 || terrain2 == 3)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Applies two of the IsValid rules in reverse: true when a sausage has both of its cells on
    /// water or has any side value above 1. A single water cell under a sausage does not count.
    /// </summary>
    public bool AnyDrownedOrBurnedSausages()
    {
        foreach (var s in this.hsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + 1 + sausage.y * this.width];

            if (terrain1 == 0 && terrain2 == 0)
            {
                return true;
            }
            if (sausage.cookeda_back > 1 || sausage.cookeda_front > 1 || sausage.cookedb_back > 1 || sausage.cookedb_front > 1)
            {
                return true;
            }
        }
        foreach (var s in this.vsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + (sausage.y + 1) * this.width];

            if (terrain1 == 0 && terrain2 == 0)
            {
                return true;
            }
            if (sausage.cookeda_back > 1 || sausage.cookeda_front > 1 || sausage.cookedb_back > 1 || sausage.cookedb_front > 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when a sausage has both cells on water, sits on a wall while wallcheck is set,
    /// or has a side above 1, and then when the player stands on water or a wall, faces a wall
    /// inside the grid, or shares its tile with a sausage. Sausage cells are indexed without bounds
    /// checks, so every sausage must stay inside the grid.
    /// </summary>
    public bool IsValid(bool wallcheck = true)
    {
        foreach(var s in this.hsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + 1 + sausage.y * this.width];

            if (terrain1 == 0 && terrain2 == 0)
            {
                return false;
            }
            if (wallcheck && (terrain1 == 3 || terrain2 == 3))
            {
                return false;
            }
            if (sausage.cookeda_back > 1 || sausage.cookeda_front > 1 || sausage.cookedb_back > 1 || sausage.cookedb_front > 1)
            {
                return false;
            }
        }
        foreach(var s in this.vsausages)
        {
            var sausage = new ProcSausageDat(s, this);

            int terrain1 = this.staticPart[sausage.x + sausage.y * this.width];
            int terrain2 = this.staticPart[sausage.x + (sausage.y + 1) * this.width];

            if (terrain1 == 0 && terrain2 == 0)
            {
                return false;
            }
            if (wallcheck && (terrain1 == 3 || terrain2 == 3))
            {
                return false;
            }
            if (sausage.cookeda_back > 1 || sausage.cookeda_front > 1 || sausage.cookedb_back > 1 || sausage.cookedb_front > 1)
            {
                return false;
            }
        }

        //player standing on water
        if( this.staticPart[this.px + this.width * this.py] == 0)
        {
            return false;
        }

        int forwardx = this.px;
        int forwardy = this.py;
        switch (this.pdir)
        {
            case 0:
                forwardy -= 1;
                break;
            case 1:
                forwardy += 1;
                break;
            case 2:
                forwardx -= 1;
                break;
            case 3:
                forwardx += 1;
                break;
        }

        //player facing wall
        
        if (forwardx >= 0 && forwardy >= 0 && forwardx < this.width && forwardy < this.height && this.staticPart[forwardx + this.width * forwardy] == 3)
        {
            return false;
        }

        //player standing on wall
        if (this.staticPart[this.px + this.width * this.py] == 3)
        {
            return false;
        }

        //player standing on something
        if(this.GetEntAt(this.px, this.py, true) != null)
        {
            return false;
        }

        return true;
    }

    


    //"neighbours" is the "successors" function
    public List<ProcGameState> Neighbours()
    {
        // Adds one successor for each direction 0 to 3 that TryMove accepts and drops the null
        // results, so the list holds between 0 and 4 states.
        List<ProcGameState> ret = new List<ProcGameState>();

        for(int i = 0; i < 4; i++)
        {
            var newn = ProcGameLogic.TryMove(this, i);
            if(newn != null)
            {
                ret.Add(newn);
            }
        }

        return ret;
    }
    public static double Estimate(ProcGameState gs)
    {
        // Starts at 1 and adds every side value; while the total is not yet four per sausage, the
        // result is 1 / metric. For example, one sausage with three sides at 1 gives metric 4 and
        // returns 0.25, and sausages with all sides at 0 return 1.
        double metric = 1;
        foreach(var s in gs.hsausages)
        {
            var sausage = new ProcSausageDat(s, gs);
            metric += sausage.cookeda_back + sausage.cookeda_front + sausage.cookedb_back + sausage.cookedb_front;
        }
        foreach (var s in gs.vsausages)
        {
            var sausage = new ProcSausageDat(s, gs);
            metric += sausage.cookeda_back + sausage.cookeda_front + sausage.cookedb_back + sausage.cookedb_front;
        }

        // When the side values total exactly four per sausage (as when every side is 1), the score
        // becomes the squared distance from the start, e.g. 5 for 2 columns and 1 row away. On the
        // start tile it becomes the squared facing difference, e.g. 9 for pdir 3 against sdir 0,
        // and 0 once the facing matches too. With no sausages this branch is always taken.
        if(metric == 4 * (gs.vsausages.Length + gs.hsausages.Length) + 1)
        {
            int xdif = gs.px - gs.sx;
            int ydif = gs.py - gs.sy;
            int sqdist = xdif * xdif + ydif * ydif;
            if (sqdist > 0)
            {
                return sqdist;
            }
            int d = gs.pdir - gs.sdir;
            return d * d;
        }

        return 1.0 / metric;
    }
}
