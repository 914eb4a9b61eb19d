using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Searches a level for a won state, best Estimate first and each state once, and records the
/// length of the solution it finds in the level's metric.
/// </summary>
public class ProcSokoSolver : MonoBehaviour
{
    public ProcGameState initstate;
    public ProcGameState gamestate;

    /// <summary>
    /// Keeps gs, then sets gs.metric to the number of moves of the solution found, or -1 when no
    /// won state can be reached, and logs the solution's moves.
    /// </summary>
    public void SetGameState(ProcGameState gs)
    {
        this.gamestate = gs;
        ProcGameState solution = Solve(gs);
        if (solution == null)
        {
            gs.metric = -1;
            Debug.Log("no solution");
            return;
        }
        gs.metric = solution.movehistory.Length - gs.movehistory.Length;
        Debug.Log("solution in " + gs.metric + " moves : " + solution.movehistory);
    }

    /// <summary>
    /// Ties on Estimate go to the state with fewer moves, then to the one found first.
    /// </summary>
    static ProcGameState Solve(ProcGameState start)
    {
        var open = new PriorityQueue<ProcGameState, (double, int, long)>();
        var seen = new HashSet<string>();
        long order = 0;
        seen.Add(start.ToString(true));
        open.Enqueue(start, (ProcGameState.Estimate(start), 0, order++));
        while (open.Count > 0)
        {
            ProcGameState gs = open.Dequeue();
            if (gs.IsWon())
            {
                return gs;
            }
            foreach (var next in gs.Neighbours())
            {
                if (seen.Add(next.ToString(true)))
                {
                    open.Enqueue(next, (ProcGameState.Estimate(next), next.movehistory.Length, order++));
                }
            }
        }
        return null;
    }
}
