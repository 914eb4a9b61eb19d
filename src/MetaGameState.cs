using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The world: every level as an island at its offset, and one gamestate holding all their
/// entities in world positions.
/// </summary>
public class MetaGameState
{
    public string worldname;
    public StringDictionary<IslandDat> islands = new StringDictionary<IslandDat>();
    public GameState gamestate;

    public MetaGameState()
    {
    }

    /// <summary>
    /// Each level text's first line is its display name; every other line is an entity, or a
    /// template key that stands for that template's lines. A level without an offset sits at 0,0,0.
    /// </summary>
    public MetaGameState(string worldname, List<string> names, StringDictionary<string> datatexts, StringDictionary<Coord> offsets, StringDictionary<List<string>> templates)
    {
        this.worldname = worldname;
        this.gamestate = new GameState();
        this.gamestate.metagame = this;
        foreach (var name in names)
        {
            var lines = datatexts[name].Split('\n').Select(l => l.Trim()).ToList();
            var island = new IslandDat();
            island.name = name;
            island.displayname = lines[0];
            offsets.TryGetValue(name, out island.offset);
            this.islands.Add(name, island);

            var expanded = new List<string>();
            foreach (var line in lines.Skip(1))
            {
                if (templates.ContainsKey(line))
                {
                    expanded.AddRange(templates[line]);
                }
                else
                {
                    expanded.Add(line);
                }
            }
            var level = GameState.Load(string.Join("\n", expanded), this, true);
            foreach (var ent in level.staticents.Concat(level.dynamicents))
            {
                ent.pos = new Coord(ent.pos.x + island.offset.x, ent.pos.y + island.offset.y, ent.pos.z + island.offset.z);
            }
            this.gamestate.staticents.AddRange(level.staticents);
            this.gamestate.dynamicents.AddRange(level.dynamicents);
        }
    }

    /// <summary>
    /// Moves every entity and island offset so that the least x, y and z of the entities are 0.
    /// </summary>
    public void NormalizeState()
    {
        var all = this.gamestate.staticents.Concat(this.gamestate.dynamicents).ToList();
        if (all.Count == 0)
        {
            return;
        }
        var min = new Coord(all.Min(e => e.pos.x), all.Min(e => e.pos.y), all.Min(e => e.pos.z));
        foreach (var ent in all)
        {
            ent.pos = new Coord(ent.pos.x - min.x, ent.pos.y - min.y, ent.pos.z - min.z);
        }
        foreach (var island in this.islands.Values)
        {
            island.offset = new Coord(island.offset.x - min.x, island.offset.y - min.y, island.offset.z - min.z);
        }
    }
}
