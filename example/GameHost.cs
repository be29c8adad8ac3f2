// The host's part, which Unity plays for the real game: builds each scene from its scripts, runs
// frames, feeds the touches and keys of typed commands, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GameHost
{
	/// <summary>
	/// Run after construction and after every command but wait, so scene loads queued by scripts
	/// are built and their scripts started before the screen is read.
	/// </summary>
	const int IdleFrames = 100;

	/// <summary>
	/// LoadLevel only queues Scene_Title, so the first of these frames runs no script and builds
	/// the scene at its end; Start and Update run from the second frame on, after the save path is
	/// set.
	/// </summary>
	public GameHost(string saveFolder)
	{
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		Engine.Reset();
		Engine.BuildScene = Build;
		Application.LoadLevel("Scene_Title");
		Frames(IdleFrames);
	}

	public bool Ended { get { return Engine.Quit; } }

	/// <summary>Scene_X: a root GameObject_X holding script X; every full scene also holds the shared scripts and the sound object.</summary>
	static void Build(string scene)
	{
		// Scene_Title gives the type Title from the assembly holding Title; a scene with no such
		// type makes GetType give null and AddComponent throw.
		string name = scene.Substring("Scene_".Length);
		GameObject root = new GameObject("GameObject_" + name);
		Component script = root.AddComponent(typeof(Title).Assembly.GetType(name));
		if (script is GameMain)
		{
			DungeonData data = root.AddComponent<DungeonData>();
			data.texIcon = Blanks("texIcon", 12);
			data.texItem = Blanks("texItem", 13);
			data.texAttribute = Blanks("texAttribute", 5);
			data.texWall = Blanks("texWall", 5);
			data.texFloor = Blanks("texFloor", 5);
		}
		else if (script is MemberSelect members)
		{
			members.texCharFull = Blanks("texCharFull", 12);
			members.texAttribute = Blanks("texAttribute", 5);
			members.texIcon = Blanks("texIcon", 12);
		}
		else if (script is DungeonInfo info)
		{
			info.texItem = Blanks("texItem", 13);
		}
		if (script is Game3DView || script is GameMapView) return;
		GameObject shared = new GameObject("GameObject_CYVINOR");
		shared.AddComponent<CYVINORCommon>();
		shared.AddComponent<CYVINORInput>();
		shared.AddComponent<CYVINORSprite>();
		shared.AddComponent<CYVINORLog>();
		GameObject sound = new GameObject("GameObject_CYVINORSound") { tag = "CYVINORSound" };
		CYVINORSound player = sound.AddComponent<CYVINORSound>();
		player.acBGM = Clips(f => f.StartsWith("DSOUND_BGM_") || f.StartsWith("DSOUND_JINGLE_"));
		player.acSE = Clips(f => f.StartsWith("DSOUND_SE_"));
	}

	/// <summary>
	/// Blanks("texIcon", 12) gives texIcon0 to texIcon11, so the images line of Screen names the
	/// texture a sprite was given.
	/// </summary>
	static Texture[] Blanks(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new Texture(name + i)).ToArray();
	}

	/// <summary>Blank clips named after CYVINORCommon's DSOUND_ index that plays them.</summary>
	static AudioClip[] Clips(Func<string, bool> wanted)
	{
		// Each matching field must be an int whose value is its clip's index, so values must run 0
		// to count-1: SE fields valued 0, 1 and 2 give three clips, a value of 3 throws, and a
		// repeated one leaves a null.
		var fields = typeof(CYVINORCommon).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => wanted(f.Name)).ToArray();
		var clips = new AudioClip[fields.Length];
		foreach (FieldInfo field in fields) clips[(int)field.GetValue(null)] = new AudioClip(field.Name.Substring("DSOUND_".Length));
		return clips;
	}

	/// <summary>
	/// touchOfFrame gets the frame's index within this call; touch and keys are cleared after every
	/// frame, so a key added before the call lasts one frame, and the loop stops once the game
	/// quits.
	/// </summary>
	public void Frames(int count, Func<int, Touch?> touchOfFrame = null)
	{
		for (int i = 0; i < count && !Engine.Quit; i++)
		{
			Engine.touch = touchOfFrame == null ? null : touchOfFrame(i);
			Engine.RunFrame();
			Engine.touch = null;
			Engine.keys.Clear();
		}
	}

	/// <summary>Runs one typed command, then 100 frames with no input; returns what the screen shows, or an error.</summary>
	public string Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return Screen();
		switch (words[0])
		{
			case "tap" when words.Length >= 2:
				int held = words.Length > 2 ? int.Parse(words[2]) : 1;
				Vector2? at = Centre(words[1]);
				if (at == null) return "no sprite " + words[1] + "\n";
				// held 1 gives two frames, Began then Ended; held 3 gives Began, Stationary,
				// Stationary, Ended, all at the sprite's centre.
				Frames(held + 1, i => new Touch { position = at.Value, phase = i == 0 ? TouchPhase.Began : i < held ? TouchPhase.Stationary : TouchPhase.Ended });
				break;
			case "drag" when words.Length == 4:
				Vector2? from = Centre(words[1]);
				if (from == null) return "no sprite " + words[1] + "\n";
				float dx = float.Parse(words[2]), dy = float.Parse(words[3]);
				// Began at the centre, Moved on frames 1 to 10 by a tenth of the offset each (dx
				// 100 gives x offsets 10 to 100), then Ended at the full offset.
				Frames(12, i => new Touch
				{
					position = new Vector2(from.Value.x + dx * Math.Min(i, 10) / 10, from.Value.y + dy * Math.Min(i, 10) / 10),
					phase = i == 0 ? TouchPhase.Began : i <= 10 ? TouchPhase.Moved : TouchPhase.Ended
				});
				break;
			case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
				Engine.keys.Add(key);
				Frames(1);
				break;
			case "wait" when words.Length == 2:
				Frames(int.Parse(words[1]));
				return Screen();
			// Also reached by a known command with the wrong word count or an unknown key name.
			default:
				return "commands: tap NAME [FRAMES] | drag NAME DX DY | key Menu|Escape | wait N | quit\n";
		}
		Frames(IdleFrames);
		return Screen();
	}

	/// <summary>The centre of the layout cell of a sprite the scene holds, in screen pixels with y up.</summary>
	static Vector2? Centre(string name)
	{
		// Only names the scene holds can be tapped, since no blank is created; an object lacking a
		// sprite gets one here with the next layout cell.
		OTObject sprite = OT.ObjectByName(name);
		if (sprite == null) return null;
		Rect cell = sprite.rect;
		// Adding the screen height turns the cell's negative y upward: cell 13 has rect (40, -80,
		// 40, 40) and centre (60, 740).
		return new Vector2(cell.x + cell.width / 2, UnityEngine.Screen.height + cell.y + cell.height / 2);
	}

	public string Screen()
	{
		var text = new StringBuilder();
		if (Engine.Quit) return "the game has ended\n";
		text.Append("== ").Append(Engine.Scene).Append('\n');
		foreach (GameObject go in Engine.Objects.Where(Shown))
		{
			TextMesh mesh = (TextMesh)go.GetComponent("TextMesh");
			if (string.IsNullOrEmpty(mesh.text)) continue;
			string[] lines = mesh.text.Split('\n');
			text.Append(PathOf(go)).Append(lines.Length == 1 ? ": " + lines[0] + "\n" : ":\n");
			if (lines.Length > 1) foreach (string l in lines) text.Append("    ").Append(l).Append('\n');
		}
		text.Append("images:");
		foreach (GameObject go in Engine.Objects.Where(Shown))
		{
			OTObject sprite = (OTObject)go.GetComponent("OTAnimatingSprite");
			// Only Image_ objects are listed; one whose sprite is fully transparent is left out.
			if (!go.name.StartsWith("Image_") || sprite != null && sprite.alpha <= 0) continue;
			text.Append(' ').Append(go.name);
			if (go.renderer.material.mainTexture != null) text.Append('[').Append(go.renderer.material.mainTexture.name).Append(']');
			if (sprite != null && sprite.tintColor.r < 1) text.Append("(dim)");
		}
		// A non-looping clip counts as playing only in its Play frame, so after the idle frames
		// only looping music shows.
		AudioSource music = CYVINORSound.Instance == null ? null : (AudioSource)CYVINORSound.Instance.GetComponent("AudioSource");
		text.Append("\nmusic: ").Append(music != null && music.isPlaying ? music.clip.name : "none");
		text.Append("\nsounds: ").Append(string.Join(" ", Engine.Played)).Append('\n');
		// Each played sound is reported by one Screen call only.
		Engine.Played.Clear();
		if (DungeonData.Instance != null && DungeonData.iSelectedMember != null)
		{
			// Floor 0 prints as B1; iPlayerDir indexes NESW, so 1 prints E.
			text.Append("dungeon: B").Append(DungeonData.iPlayerFloor + 1).Append(" at ").Append(DungeonData.iPlayerMapX).Append(',').Append(DungeonData.iPlayerMapY);
			text.Append(" facing ").Append("NESW"[DungeonData.iPlayerDir]).Append(" | party:");
			for (int i = 0; i < DungeonData.iSelectedMemberNum; i++)
			{
				text.Append(' ').Append(CYVINORCommon.Instance.sJobName[DungeonData.iSelectedMember[i]]).Append(DungeonData.iMemberLife[i] > 0 ? " alive" : " dead");
			}
			text.Append('\n');
		}
		AppendMap(text);
		return text.ToString();
	}

	/// <summary>The map view's chips, when its camera is on: . a mapped cell, * an event, @ the party.</summary>
	static void AppendMap(StringBuilder text)
	{
		// Find creates a blank Camera_ object when the scene lacks one, so the camera is sought
		// only while the map view's root exists.
		GameObject camera = GameObject.Find("GameObject_GameMapView") == null ? null : GameObject.Find("Camera_MapView");
		GameObject parts = GameObject.Find("MappingParts");
		if (camera == null || !camera.camera.enabled || parts == null) return;
		var cells = new Dictionary<(int x, int y), char>();
		foreach (GameObject chip in Engine.Objects.Where(go => go.transform.parent == parts.transform && go.renderer.enabled))
		{
			// Chips sit on a 500-unit grid with rows going down: (1000, -1500) is cell (2, 3).
			var at = ((int)Math.Round(chip.transform.position.x / 500), (int)Math.Round(-chip.transform.position.y / 500));
			char mark = chip.name == "Plane_PlayerChip" ? '@' : chip.name.StartsWith("Plane_MapChip_Object_") ? '*' : '.';
			// In a shared cell @ beats all and * replaces ., never the reverse.
			if (!cells.TryGetValue(at, out char old) || old == '.' || mark == '@') cells[at] = mark;
		}
		text.Append("map (size ").Append(camera.camera.orthographicSize).Append(", camera ").Append(camera.transform.position.x).Append(',').Append(camera.transform.position.y).Append("):\n");
		if (cells.Count == 0) return;
		for (int y = cells.Keys.Min(c => c.y); y <= cells.Keys.Max(c => c.y); y++)
		{
			text.Append("    ");
			for (int x = cells.Keys.Min(c => c.x); x <= cells.Keys.Max(c => c.x); x++) text.Append(cells.TryGetValue((x, y), out char mark) ? mark : ' ');
			text.Append('\n');
		}
	}

	/// <summary>
	/// Hidden when it or any ancestor has a world x outside 0 to 479, else as its renderer says.
	/// </summary>
	static bool Shown(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.position.x < 0 || t.position.x >= 480) return false;
		}
		return go.renderer.enabled;
	}

	static string PathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}
}
