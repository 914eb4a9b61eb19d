using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The world's entities and the player's progress. Entity lines are "type,x,y,z[,more]"; progress
/// lines are "cooked,N", "completed,LEVEL" and "won".
/// </summary>
public class GameState
{
    /// <summary>
    /// The entity types that move during play; every other type is static.
    /// </summary>
    static readonly string[] dynamictypes = { "player", "sausage" };

    public MetaGameState metagame;
    public List<EntDat> staticents = new List<EntDat>();
    public List<EntDat> dynamicents = new List<EntDat>();
    public List<string> levelcompleted = new List<string>();
    public bool overworld = true;
    public bool won;
    public int sausagescooked;

    /// <summary>
    /// Reads entity and progress lines. Static entities are read only with withstatic; without it
    /// they are those of meta's world, when it has one.
    /// </summary>
    public static GameState Load(string text, MetaGameState meta, bool withstatic)
    {
        var gs = new GameState();
        gs.metagame = meta;
        foreach (var line in text.Split('\n'))
        {
            var parts = line.Trim().Split(',');
            switch (parts[0])
            {
                case "":
                    break;
                case "cooked":
                    gs.sausagescooked = ParseUtils.IntParseFast(parts[1]);
                    break;
                case "completed":
                    gs.levelcompleted.Add(parts[1]);
                    break;
                case "won":
                    gs.won = true;
                    break;
                default:
                    var ent = new EntDat();
                    ent.type = parts[0];
                    ent.pos = new Coord(ParseUtils.IntParseFast(parts[1]), ParseUtils.IntParseFast(parts[2]), ParseUtils.IntParseFast(parts[3]));
                    ent.fields.AddRange(parts.Skip(4));
                    if (dynamictypes.Contains(ent.type))
                    {
                        gs.dynamicents.Add(ent);
                    }
                    else if (withstatic)
                    {
                        gs.staticents.Add(ent);
                    }
                    break;
            }
        }
        if (!withstatic && meta.gamestate != null)
        {
            gs.staticents = meta.gamestate.staticents;
        }
        return gs;
    }

    /// <summary>
    /// Orders the dynamic entities by x, then y, then z.
    /// </summary>
    public void SortDynamicEnts()
    {
        this.dynamicents = this.dynamicents.OrderBy(e => e.pos.x).ThenBy(e => e.pos.y).ThenBy(e => e.pos.z).ToList();
    }
}
