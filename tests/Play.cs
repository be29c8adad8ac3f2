// Starts the game as a fresh program would, through example/'s host, with a save folder of its own:
// the scripts' static fields are put back to the values they had before the first game ran.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static readonly Dictionary<FieldInfo, object> launch = new Dictionary<FieldInfo, object>();

	static Play()
	{
		foreach (Type type in typeof(Title).Assembly.GetTypes())
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly) launch[field] = field.GetValue(null);
			}
		}
	}

	/// <summary>A corridor seven cells long; the party stands in its middle facing east.</summary>
	public static readonly string[] Corridor = { "0000000", "0111110", "0000000" };

	/// <summary>Writes a suspend file holding one floor (lives default to the party's jobs), then taps Start on the title, which resumes the party there.</summary>
	public static GameHost Arena(string party, string lives, string items, string[] rows, string at, params string[] events)
	{
		GameHost host = Start(out string save);
		lives = lives ?? string.Join(",", Array.ConvertAll(party.Split(','), job => job == "0" ? "0" : "1"));
		var lines = new List<string> { "T001", "0", at, party, lives, "闘技場", "4", "1", "1", items, "FLOOR", at, at, rows[0].Length.ToString(), rows.Length.ToString() };
		foreach (string row in rows) lines.Add(string.Join(",", row.ToCharArray()));
		lines.Add(events.Length.ToString());
		lines.AddRange(events);
		File.WriteAllLines(Path.Combine(save, "sd"), lines);
		host.Run("tap Image_ButtonStart");
		return host;
	}

	/// <summary>Starts a game and enters the dungeon on the given button of the first page with a warrior.</summary>
	public static GameHost Enter(int dungeon, out string save)
	{
		GameHost host = Play.Start(out save);
		host.Run("tap Image_ButtonStart");
		Choose(host, dungeon);
		return host;
	}

	/// <summary>On the dungeon select, chooses the given button of the page and enters with a warrior.</summary>
	public static void Choose(GameHost host, int dungeon)
	{
		host.Run("tap Image_ButtonRect_" + dungeon);
		host.Run("tap Image_ButtonDecide");
		host.Run("tap Image_ButtonAdditive");
		host.Run("tap Image_ButtonDecide");
	}

	/// <summary>Taps Next while it is shown; returns the messages seen, the first one included.</summary>
	public static List<string> Next(GameHost host)
	{
		var seen = new List<string> { Screen.Text("Text_Message") };
		for (int i = 0; i < 10 && UnityEngine.Engine.Scene == "Scene_GameMain" && UnityEngine.GameObject.Find("Image_ButtonNext").renderer.enabled; i++)
		{
			host.Run("tap Image_ButtonNext");
			seen.Add(Screen.Text("Text_Message"));
		}
		return seen;
	}

	/// <summary>Runs with the text of a shipped file of Resources/MapData changed, then puts the file back.</summary>
	public static void WithMapData(string file, Func<string, string> change, Action run)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "MapData", file);
		byte[] shipped = File.ReadAllBytes(path);
		File.WriteAllText(path, change(File.ReadAllText(path)));
		try { run(); } finally { File.WriteAllBytes(path, shipped); }
	}

	public static GameHost Start(out string save)
	{
		foreach (var field in launch) field.Key.SetValue(null, field.Value);
		save = Path.Combine(Path.GetTempPath(), "dungeon-test-" + Guid.NewGuid().ToString("N"));
		return new GameHost(save);
	}
}

public static class Screen
{
	/// <summary>The text of a TextMesh the scene holds, or null.</summary>
	public static string Text(string path)
	{
		UnityEngine.GameObject go = UnityEngine.GameObject.Find(path);
		return go == null ? null : ((UnityEngine.TextMesh)go.GetComponent("TextMesh")).text;
	}

	/// <summary>Writes a save file for a dungeon: clear flag, four clear members, then the mapping bytes.</summary>
	public static void Save(string save, string dungeon, byte[] header, int cells, params int[] mapped)
	{
		byte[] bytes = new byte[5 + cells];
		header.CopyTo(bytes, 0);
		foreach (int cell in mapped) bytes[5 + cell] = 1;
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(save, dungeon + "svd"), bytes);
	}
}
