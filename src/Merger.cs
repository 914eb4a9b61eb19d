/*
 * Builds a MetaGameState for a world from several level files. It reads each named level's text,
 * pairs names with offsets by position, and parses a template resource into keyed lists. It then
 * normalizes the merged state and sorts its dynamic entities.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public static class Merger
{

    public static MetaGameState MergeLevels(string worldname, List<string> names, List<Coord> _offsets)
    {
        var datatexts = new StringDictionary<string>();
        foreach (var name in names) {
            // The path is relative to the working directory, with ".bytes" appended to each level
            // name.
            var file = "Assets/Data/Levels/" + name + ".bytes";
            var dat = File.ReadAllText(file);
            datatexts.Add(name, dat);
        }

        var offsets = new StringDictionary<Coord>();
        // Offsets are matched to names by index, so _offsets must not hold more entries than
        // names.
        for (int i = 0; i < _offsets.Count; i++) {
            offsets.Add(names[i], _offsets[i]);
        }

        var genericTemplateMap = new StringDictionary<List<string>>();
        {
            var textAsset = (TextAsset)Resources.Load("Overworld/templedat");
            var t = textAsset.text;

            // Lines are split on '\n' only; Trim later strips any leftover '\r'.
            var lines = t.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            string currkey = string.Empty;

            // Lines containing "//" are skipped; a line containing "temp" starts a new key, and
            // each following line is added to that key's list.
            foreach (var line in lines) {
                if (line.Contains("//"))
                    continue;
                if (line.Contains("temp")) {
                    currkey = line.Trim();
                    genericTemplateMap.Add(currkey, new List<string>());
                }
                else {
                    genericTemplateMap[currkey].Add(line.Trim());
                }
            }
        }

        var meta = new MetaGameState(worldname, names, datatexts, offsets, genericTemplateMap);

        meta.NormalizeState();

        meta.gamestate.SortDynamicEnts();

        return meta;
    }

}
