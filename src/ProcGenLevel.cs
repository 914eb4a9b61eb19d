/*
 * Builds random puzzle levels on a grid with a width by height interior framed by a two-cell water
 * border, whenever one of the public generate flags is set. Both paths fill the terrain, scatter
 * sausages and bbqs, put the player on a random interior tile that is also its start, and retry
 * until ProcGameState.IsValidStarting accepts the result; only Generate also places walls.
 * GenerateSolved runs as a coroutine, sets every sausage side to 1, and waits a frame between
 * attempts. Generate finishes in one call, gives up after 101 attempts, and can return the state
 * without passing it to the ProcSokoSolver on the same object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(ProcSokoSolver))]
public class ProcGenLevel : MonoBehaviour
{
    /// <summary>
    /// Polled and reset by Update every frame, so setting one of these runs its generation once.
    /// </summary>
    public bool generate;
    public bool generatesolved;

    /// <summary>
    /// Interior size; the stored grid is four cells larger in each dimension because of the
    /// two-cell water frame.
    /// </summary>
    public int width = 3;
    public int height = 3;
    public int sausages = 1;


    /// <summary>
    /// How many bbq tiles and interior wall tiles to place; random placements can land on the same
    /// cell, so the final count can be lower.
    /// </summary>
    public int bbqs = 2;
    public int walls = 1;

    /// <summary>
    /// Chance, from 0 to 1, that each interior cell starts as land (1) rather than water (0).
    /// </summary>
    public float terrainpc = 0.5f;

    public void Update()
    {
        if (this.generate)
        {
            this.generate = false;
            // Stopping coroutines first abandons a GenerateSolved that is still retrying before a
            // new level is made.
            this.StopAllCoroutines();
            this.Generate();
        }
        if (this.generatesolved)
        {
            this.generatesolved = false;
            this.StopAllCoroutines();
            // The coroutine is started by name, so this string must match the method name exactly.
            this.StartCoroutine("GenerateSolved");
        }
    }


    IEnumerator GenerateSolved()
    {
        var solver = this.GetComponent<ProcSokoSolver>();

        ProcGameState gs = new ProcGameState();
        gs.width = this.width + 4;
        gs.height = this.height + 4;
        gs.staticPart = new int[gs.width * gs.height];

        while(true)
        {
            // Every cell is rewritten on each attempt, which also clears the bbqs left by a
            // rejected attempt. Rows 0 and 1, columns 0 and 1, and the last two rows and columns
            // are water; e.g. with width 3 the grid is 7 wide and columns 2 to 4 are interior.
            for (int i = 0; i < gs.staticPart.Length; i++)
            {
                if (i / gs.width < 2 || i / gs.width > gs.height - 3 || i % gs.width < 2 || i % gs.width > gs.width - 3)
                {
                    gs.staticPart[i] = 0;
                }
                else
                {
                    gs.staticPart[i] = UnityEngine.Random.Range(0, 1f) < this.terrainpc ? 1 : 0;
                }
            }


            List<int> hsaus = new List<int>();
            List<int> vsaus = new List<int>();

            for (int i = 0; i < this.sausages; i++)
            {
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    ProcSausageDat sd = new ProcSausageDat();
                    sd.cookeda_back = 1;
                    sd.cookeda_front = 1;
                    sd.cookedb_back = 1;
                    sd.cookedb_front = 1;

                    // Range(0, width - 1) yields 0 to width - 2, so x runs from 2 to width and the
                    // right cell x + 1 ends at most on the last interior column, width + 1.
                    // Vertical sausages get the same limit on y.
                    sd.x = 2 + UnityEngine.Random.Range(0, this.width - 1);
                    sd.y = 2 + UnityEngine.Random.Range(0, this.height);
                    hsaus.Add(sd.ToInt(gs));
                }
                else
                {
                    ProcSausageDat sd = new ProcSausageDat();
                    sd.cookeda_back = 1;
                    sd.cookeda_front = 1;
                    sd.cookedb_back = 1;
                    sd.cookedb_front = 1;

                    sd.x = 2 + UnityEngine.Random.Range(0, this.width);
                    sd.y = 2 + UnityEngine.Random.Range(0, this.height - 1);
                    vsaus.Add(sd.ToInt(gs));
                }
            }

            bool xeven = false;
            bool xodd = false;

            bool yeven = false;
            bool yodd = false;
            for (int i = 0; i < this.bbqs; i++)
            {
                int rx = UnityEngine.Random.Range(0, this.width) + 2;
                int ry = UnityEngine.Random.Range(0, this.height) + 2;

                // The parity of each bbq's column and row is recorded for the check that follows.
                if (rx % 2 == 0)
                {
                    xeven = true;
                }
                else
                {
                    xodd = true;
                }
                if (ry % 2 == 0)
                {
                    yeven = true;
                }
                else
                {
                    yodd = true;
                }

                gs.staticPart[rx + gs.width * ry] = 2;

                
            }

            // Horizontal sausages require bbqs on both an even and an odd row, and vertical
            // sausages require bbqs on both an even and an odd column; otherwise the attempt is
            // dropped. Holding R ends the coroutine without setting a level.
            if(hsaus.Count > 0)
            {
                if(!yeven || !yodd)
                {
                    if(Input.GetKey(KeyCode.R))
                    {
                        yield break;
                    }
                    Debug.Log("invalid bbq parity; looping to generate new level");
                    yield return null;
                    continue;
                }
            }
            if (vsaus.Count > 0)
            {
                if (!xeven || !xodd)
                {
                    if(Input.GetKey(KeyCode.R))
                    {
                        yield break;
                    }
                    Debug.Log("invalid bbq parity; looping to generate new level");
                    yield return null;
                    continue;
                }
            }

            gs.hsausages = hsaus.ToArray();
            gs.vsausages = vsaus.ToArray();

            gs.px = UnityEngine.Random.Range(0, width) + 2;
            gs.py = UnityEngine.Random.Range(0, height) + 2;
            gs.pdir = UnityEngine.Random.Range(0, 4);

            gs.sx = gs.px;
            gs.sy = gs.py;
            gs.sdir = gs.pdir;

            // Called with ending false, so a sausage already lying on a bbq rejects the layout.
            if (gs.IsValidStarting())
            {
                //solved...
                break;
            }
            else
            {
                if(Input.GetKey(KeyCode.R))
                {
                    yield break;
                }
                Debug.Log("invalid; looping to generate new level");
                yield return null;
            }
        }

        Debug.Log("Generated solved level " + gs.ToString(false) + "\n\n\tmetric : " + gs.metric);
        solver.SetGameState(gs);

    }

    public ProcGameState Generate(bool set = true)
    {
        var solver = this.GetComponent<ProcSokoSolver>();

        ProcGameState gs = new ProcGameState();
        gs.width = this.width + 4;
        gs.height = this.height + 4;
        gs.staticPart = new int[gs.width * gs.height];

        // Counts rejected attempts; the 101st failure returns null.
        int loopc = 0;

        while(true)
        {
            for(int i = 0; i < gs.staticPart.Length; i++)
            {
                if(i / gs.width < 2 || i / gs.width > gs.height - 3 || i % gs.width < 2 || i % gs.width > gs.width - 3)
                {
                    gs.staticPart[i] = 0;
                }
                else
                {
                    gs.staticPart[i] = UnityEngine.Random.Range(0, 1f) < this.terrainpc ? 1 : 0;
                }
            }

            
            List<int> hsaus = new List<int>();
            List<int> vsaus = new List<int>();

            for (int i = 0; i < this.sausages; i++)
            {
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    ProcSausageDat sd = new ProcSausageDat();

                    sd.x = 2 + UnityEngine.Random.Range(0, this.width - 1);
                    sd.y = 2 + UnityEngine.Random.Range(0, this.height);
                    hsaus.Add(sd.ToInt(gs));
                }
                else
                {
                    ProcSausageDat sd = new ProcSausageDat();

                    sd.x = 2 + UnityEngine.Random.Range(0, this.width);
                    sd.y = 2 + UnityEngine.Random.Range(0, this.height - 1);
                    vsaus.Add(sd.ToInt(gs));
                }
            }

            // With no walls, the first two bbqs are forced onto cells with different row parity
            // (for horizontal sausages), column parity (for vertical ones), or both. Whenever the
            // two parities match, the second coordinate is stepped by one.
            if(this.walls == 0)
            {
                if(hsaus.Count > 0 && vsaus.Count > 0)
                {
                    int rx1 = UnityEngine.Random.Range(0, this.width);
                    int rx2 = UnityEngine.Random.Range(0, this.width);
                    int ry1 = UnityEngine.Random.Range(0, this.height);
                    int ry2 = UnityEngine.Random.Range(0, this.height);

                    if((rx1 % 2 == rx2 % 2))
                    {
                        // The step wraps inside the interior. For an even size, (r + 1) % size
                        // always flips parity, e.g. size 4 turns 3 into 0. For an odd size that
                        // wrap would go from even to even, so modulo size - 1 is used instead:
                        // size 5 turns 4 into 1 and 3 into 0. Adding 2 afterwards keeps the parity
                        // difference.
                        if(this.width % 2 == 0)
                        {
                            rx2 = (rx2 + 1) % this.width;
                        }
                        else
                        {
                            rx2 = (rx2 + 1) % (this.width - 1);
                        }
                    }
                    if ((ry1 % 2 == ry2 % 2))
                    {
                        if (this.height % 2 == 0)
                        {
                            ry2 = (ry2 + 1) % this.height;
                        }
                        else
                        {
                            ry2 = (ry2 + 1) % (this.height - 1);
                        }
                    }

                    rx1 += 2;
                    rx2 += 2;
                    ry1 += 2;
                    ry2 += 2;

                    gs.staticPart[rx1 + gs.width * ry1] = 2;
                    gs.staticPart[rx2 + gs.width * ry2] = 2;
                }
                else if( hsaus.Count > 0)
                {
                    int rx1 = UnityEngine.Random.Range(0, this.width);
                    int rx2 = UnityEngine.Random.Range(0, this.width);
                    int ry1 = UnityEngine.Random.Range(0, this.height);
                    int ry2 = UnityEngine.Random.Range(0, this.height);

                    if ((ry1 % 2 == ry2 % 2))
                    {
                        if (this.height % 2 == 0)
                        {
                            ry2 = (ry2 + 1) % this.height;
                        }
                        else
                        {
                            ry2 = (ry2 + 1) % (this.height - 1);
                        }
                    }

                    rx1 += 2;
                    rx2 += 2;
                    ry1 += 2;
                    ry2 += 2;

                    gs.staticPart[rx1 + gs.width * ry1] = 2;
                    gs.staticPart[rx2 + gs.width * ry2] = 2;
                }
                else if(vsaus.Count > 0)
                {
                    int rx1 = UnityEngine.Random.Range(0, this.width);
                    int rx2 = UnityEngine.Random.Range(0, this.width);
                    int ry1 = UnityEngine.Random.Range(0, this.height);
                    int ry2 = UnityEngine.Random.Range(0, this.height);

                    if ((rx1 % 2 == rx2 % 2))
                    {
                        if (this.width % 2 == 0)
                        {
                            rx2 = (rx2 + 1) % this.width;
                        }
                        else
                        {
                            rx2 = (rx2 + 1) % (this.width - 1);
                        }
                    }

                    rx1 += 2;
                    rx2 += 2;
                    ry1 += 2;
                    ry2 += 2;

                    gs.staticPart[rx1 + gs.width * ry1] = 2;
                    gs.staticPart[rx2 + gs.width * ry2] = 2;
                }

                // Starting at 2 counts the pair placed above. If bbqs is below 2, that pair is
                // still placed; with no sausages, only bbqs - 2 are placed.
                for (int i = 2; i < this.bbqs; i++)
                {
                    int rx1 = UnityEngine.Random.Range(0, this.width) + 2;
                    int ry1 = UnityEngine.Random.Range(0, this.height) + 2;

                    gs.staticPart[rx1 + gs.width * ry1] = 2;
                }
            }
            else
            {
                // When walls are present, bbqs are placed with no parity rule.
                for (int i = 0; i < this.bbqs; i++)
                {
                    int rx1 = UnityEngine.Random.Range(0, this.width) + 2;
                    int ry1 = UnityEngine.Random.Range(0, this.height) + 2;

                    gs.staticPart[rx1 + gs.width * ry1] = 2;
                }
            }
            //interior walls

            for (int i = 0; i < this.walls; i++)
            {
                int wx = UnityEngine.Random.Range(0, this.width) + 2;
                int wy = UnityEngine.Random.Range(0, this.height) + 2;
                // Walls are written after the bbqs, so a wall drawn on a bbq cell replaces it.
                gs.staticPart[wx + gs.width * wy] = 3;
            }
            gs.hsausages = hsaus.ToArray();
            gs.vsausages = vsaus.ToArray();

            gs.px = UnityEngine.Random.Range(0, width) + 2;
            gs.py = UnityEngine.Random.Range(0, height) + 2;
            gs.pdir = UnityEngine.Random.Range(0, 4);

            gs.sx = gs.px;
            gs.sy = gs.py;
            gs.sdir = gs.pdir;

            

            // Called with ending false; a rejected attempt redraws the whole layout, border
            // included.
            if(gs.IsValidStarting())
            {
                break;
            }

            loopc += 1;
            if(loopc > 100)
            {
                if(!ProcLevelGenerator.GENERATING)
                {
                    Debug.Log("failed to generate level.");
                }
                return null;
            }
        }

        // With set false, the caller only gets the returned state. Otherwise the solver receives
        // it, and initstate gets its own deep copy from the copy constructor.
        if(set)
        {
            solver.SetGameState(gs);
            Debug.Log("generated level " + gs.ToString(false) + "\n\n\t metric : " + gs.metric);
            solver.initstate = new ProcGameState(gs);
        }
        
        return gs;
    }
}
