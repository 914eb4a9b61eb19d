/*
 * Stores each save as a separate .sav file in a per-slot folder under a configuration directory
 * built from HOME. The file name holds Unix seconds, the sausage count and the last solved level.
 * SaveToSlot always writes a new file instead of replacing one, and the readers list the slot
 * folder and parse file names to find the newest save or a given timestamp. The static slot field
 * picks the folder for most calls, and SlotPath creates missing folders, so a listing finds an
 * empty directory rather than a missing one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class SaveGame : MonoBehaviour
{
	/// <summary>
	/// Holds three entries, matching slot indices 0 to 2 used by the per-slot loops.
	/// </summary>
	public static SlotDat[] slotSummaries = new SlotDat[3];
	public static int slot = 0;
	public static long lastsavetime;
	/// <summary>
	/// Read from the environment once, when the type is initialised.
	/// </summary>
	public static string homePath =  Environment.GetEnvironmentVariable("HOME");
	public static string PersistentDataPath = homePath + "/.config/velrilix games/Sausage";

	public class SlotDat
	{
		public int sausagescooked;
		public TimeSpan playtime;
	}

	public class SaveDat
	{
		public string lastSolved;
		public GameState gamestate;
	}

	void Start()
	{
		lastsavetime = DateTime.Now.ToBinary();
	}

	public static void LoadSlotSummary(int slot)
	{}

	public static void LoadSlotSummaries()
	{
		LoadSlotSummary(0);
		LoadSlotSummary(1);
		LoadSlotSummary(2);
	}

	public static void LoadAll()
	{
	}

	public static void DeleteAll()
	{
		DeleteSlot(0);
		DeleteSlot(1);
		DeleteSlot(2);
	}

	public static DateTime FromUnixTime(long unixTime)
	{
		var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return epoch.AddSeconds(unixTime);
	}

	public static long ToUnixTime(DateTime date)
	{
		var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Converts the local time to UTC and rounds to whole seconds since the Unix epoch.
		return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalSeconds);
	}

	public static void SaveToSlot(string leveldat, int sausagecount,string lastSolved)
	{
		//bah don't bother overwriting
		string path = SlotPath(slot) + "/"+ToUnixTime(DateTime.Now)+"_"+sausagecount+"_"+lastSolved+".sav";
		Directory.CreateDirectory(SlotPath(slot));
		File.WriteAllText(path, leveldat);
	}

	public static Dictionary<long, SaveDat> AllSaves()
	{
		var result = new Dictionary<long, SaveDat>();
		string path = SlotPath(slot);
		 Debug.Log("loadlatest "+path);
        string[] paths = Directory.GetFiles(path, "*.sav");
        Debug.Log("paths "+paths.Length);
        foreach (string p in paths) {
				var finfo = new FileInfo(p);
				
				// Text before the first underscore is the timestamp. Everything after the second
				// underscore, minus the four-character .sav extension, becomes lastSolved and may
				// itself contain underscores; 1234_12_a_b.sav gives 1234 and a_b.
				int separatorIndex = finfo.Name.IndexOf('_');
				var epochStr = finfo.Name.Substring(0, separatorIndex);
				separatorIndex = finfo.Name.IndexOf('_', separatorIndex+1);
				var lastSolved = finfo.Name.Substring(separatorIndex+1, (finfo.Name.Length-separatorIndex-1)-4);
				long epoch = long.Parse(epochStr);

				var s = File.ReadAllText(p);
				var metags = new MetaGameState();
				var gamestate = GameState.Load(s, metags, false);

				var save = new SaveDat();
				save.lastSolved = lastSolved;
				save.gamestate = gamestate;
				// Keyed by timestamp, so files sharing a timestamp overwrite each other in the
				// dictionary.
				result[epoch] = save;
        }
        Debug.Log("result"+result.Count);
		return result;
	}

	public static string LoadTimestamp(long timestamp)
	{
		string path = SlotPath(slot);
		 Debug.Log("loadlatest "+path);
        string[] paths = Directory.GetFiles(path, "*.sav");
	     var epochs = paths.Select(fn => new FileInfo(fn)).Select(finfo =>
	     {
	             var splitname = finfo.Name.Split('_');
	             return ParseUtils.IntParseFast(splitname[0]);
	     }).ToList();
		    epochs.Sort();
	    if (epochs.Count == 0)
	    {
	            return string.Empty;
	    }
	    string latestFile;

		// Takes the first file whose full path contains the timestamp's digits anywhere. First
		// throws if no path matches.
		latestFile = paths.First(p => p.IndexOf(timestamp.ToString()) > -1);

	    Debug.Log("loading from "+latestFile);
        return File.ReadAllText(latestFile);
	}

	public static int GetRecentSausageCount(int slot, out DateTime date)
	{
		string path = SlotPath(slot);
		 Debug.Log("loadlatest "+path);
        string[] paths = Directory.GetFiles(path, "*.sav");
	     var epochs = paths.Select(fn => new FileInfo(fn)).Select(finfo =>
	     {
	             var splitname = finfo.Name.Split('_');
	             return ParseUtils.IntParseFast(splitname[0]);
	     }).ToList();
		    epochs.Sort();
	    if (epochs.Count == 0)
	    {
	    	date = DateTime.MinValue;
	            return 0;
	    }
	    string latestFile;

		latestFile = paths.First(p => p.IndexOf(epochs.Last().ToString()) > -1);

		var info = new FileInfo(latestFile);
		// The count is the second underscore field, 12 in 1234_12_lvl.sav. The date comes from the
		// file's creation time, not from its name.
		var countStr = info.Name.Split('.')[0].Split('_')[1];
		date = info.CreationTime;
	    return ParseUtils.IntParseFast(countStr);
	}



	public static string LoadLatest()
	{
		string path = SlotPath(slot);
		 Debug.Log("loadlatest "+path);
        string[] paths = Directory.GetFiles(path, "*.sav");
	     var epochs = paths.Select(fn => new FileInfo(fn)).Select(finfo =>
	     {
	             var splitname = finfo.Name.Split('_');
	             return ParseUtils.IntParseFast(splitname[0]);
	     }).ToList();
		    epochs.Sort();
	    if (epochs.Count == 0)
	    {
	            return string.Empty;
	    }
	    // The newest save is the one with the largest parsed timestamp, and its file is found by a
	    // substring match on those digits.
	    string latestFile = paths.First(p => p.IndexOf(epochs.Last().ToString()) > -1);
	    Debug.Log("loading from "+latestFile);
        return File.ReadAllText(latestFile);
	}

	public static string SlotPath(int slot)
	{
		Debug.Log("persistentDataPath = " + PersistentDataPath);
		if (!Directory.Exists(PersistentDataPath))
		{
			Directory.CreateDirectory (PersistentDataPath);
		}
		var path = PersistentDataPath + "/Slot_" + slot;
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory (path);
		}
		return path;
	}

	public static void DeleteSlot(int slot)
	{
		string path = SlotPath (slot);
		var info = new DirectoryInfo (path);
		if (info.Exists)
		{
			// Deletes the slot folder and everything in it, then recreates it empty.
			info.Delete (true);
		}
		Directory.CreateDirectory (path);
	}

}
