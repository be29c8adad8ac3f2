/*
 * Drives the game through GameHost taps and checks the screen dumps that Run returns, the static
 * DungeonData fields and the save files. Each test begins with Play, which puts the scripts'
 * static fields back to their launch values and makes a fresh save folder. As a result, the
 * statics read here belong to the game the test just started.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	/// <summary>
	/// The asserts below treat each cell as ten units, with x growing east and z falling as the row
	/// grows, so cell 2,5 sits at (20, -50).
	/// </summary>
	static Vector3 Camera() { return GameObject.Find("Camera_3DView").transform.position; }

	[Fact]
	public void ThePartyWalksTurnsIsBlockedByRockAndMapsWhatItSees()
	{
		GameHost host = Play.Enter(0, out _);
		// Floor parts are named by cell: the test expects one at 5,1 and none at 4,2.
		Assert.NotNull(GameObject.Find("DungeonParts/Object_5_1"));
		Assert.Null(GameObject.Find("DungeonParts/Object_4_2"));
		// Down steps backwards; behind the start, facing north, is rock, so the party stays at
		// 1,5.
		Assert.Contains("at 1,5 facing N", host.Run("tap Image_ButtonDown-1"));
		host.Run("tap Image_ButtonLeft-1");
		// Turning never moves the party, and a step west into rock is refused as well.
		Assert.Contains("at 1,5 facing W", host.Run("tap Image_ButtonUp-1"));
		host.Run("tap Image_ButtonRight-1");
		Assert.Contains("at 1,5 facing E", host.Run("tap Image_ButtonRight-1"));
		// The expected turn is 90 degrees about the vertical, then a 7-degree tilt about x,
		// compared component by component.
		Quaternion east = Quaternion.AngleAxis(90, Vector3.up) * Quaternion.AngleAxis(7, Vector3.right);
		Quaternion turned = GameObject.Find("Camera_3DView").transform.rotation;
		Assert.Equal((east.x, east.y, east.z, east.w), (turned.x, turned.y, turned.z, turned.w));
		Assert.Contains("at 2,5 facing E", host.Run("tap Image_ButtonUp-1"));
		Assert.Equal((20f, -50f), (Camera().x, Camera().z));
		// Down steps back one cell and keeps the facing.
		Assert.Contains("at 1,5 facing E", host.Run("tap Image_ButtonDown-1"));
		// The tap with 100 added ends at 5,5, where rock stops the walk.
		Assert.Contains("at 5,5 facing E", host.Run("tap Image_ButtonUp-1 100"));
		Assert.Equal((50f, -50f), (Camera().x, Camera().z));
		// Mapping rows hold 1 for each cell seen: all five open cells of row 5, and on row 4 only
		// x=1, the cell north of the start.
		Assert.Equal(new[] { 0, 1, 1, 1, 1, 1, 0 }, DungeonData.iMappingData[0][5]);
		Assert.Equal(new[] { 0, 1, 0, 0, 0, 0, 0 }, DungeonData.iMappingData[0][4]);
		host.Run("tap Image_MemberBG_0");
		Assert.Equal("職業:ウォーリア　属性:火\nスキル:なし", Screen.Text("Text_Message"));

		// The same floor read from a copy with CRLF line endings still starts the party at 1,5,
		// and the name read from it has no stray carriage return.
		Play.WithMapData("D001.txt", text => text.Replace("\n", "\r\n"), () => Assert.Contains("at 1,5 facing N", Play.Enter(0, out _).Screen()));
		Assert.Equal("始まりの洞窟", DungeonData.sDungeonName);
	}

	[Fact]
	public void ItemsShowTheirTextAndTheCauldronIsUsedInTheFieldWithYesOrNo()
	{
		// The second member is dead, and the bag holds items 1 (マップ) and 12 (ダグダの釜).
		GameHost host = Play.Arena("2,3,0,0", "0,1,0,0", "1,12,0", Play.Corridor, "3,1,1");
		host.Run("tap Image_ItemBG_0");
		Assert.Equal("名前:マップ\n効果:地図を表示する", Screen.Text("Text_Message"));
		host.Run("tap Image_ItemBG_1");
		Assert.Equal("ダグダの釜を使用しますか？\n効果:味方を1人復活させる", Screen.Text("Text_Message"));
		// No leaves the lives as they were; Yes revives アーチャー and empties the cauldron's slot,
		// giving 1,0,0.
		host.Run("tap Image_ButtonNo");
		Assert.Equal(new[] { 0, 1, 0, 0 }, DungeonData.iMemberLife);
		host.Run("tap Image_ItemBG_1");
		host.Run("tap Image_ButtonYes");
		Assert.Contains("アーチャーは復活した！", Play.Next(host));
		Assert.Equal(new[] { 1, 1, 0, 0 }, DungeonData.iMemberLife);
		Assert.Equal(new[] { 1, 0, 0 }, DungeonData.iPlayerItem);
	}

	[Fact]
	public void SuspendResumesOnTheNextStartLoadRewindsTheFloorAndRetireSavesTheMap()
	{
		// Up moves the party to 1,4 before it suspends; the sd file exists until Start resumes
		// from it, and then it is deleted.
		GameHost host = Play.Enter(0, out string save);
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonMenu");
		host.Run("tap Image_ButtonSuspend");
		Assert.StartsWith("== Scene_Title", host.Run("tap Image_ButtonYes"));
		Assert.True(File.Exists(Path.Combine(save, "sd")));
		Assert.Contains("dungeon: B1 at 1,4 facing N | party: ウォーリア alive", host.Run("tap Image_ButtonStart"));
		Assert.False(File.Exists(Path.Combine(save, "sd")));

		// After one more step, Load puts the party back at 1,4, where play on this floor resumed,
		// not on the cell it reached.
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonMenu");
		host.Run("tap Image_ButtonLoad");
		Assert.Contains("at 1,4 facing N", host.Run("tap Image_ButtonYes"));
		host.Run("tap Image_ButtonMenu");
		host.Run("tap Image_ButtonRetire");
		Assert.StartsWith("== Scene_DungeonSelect", host.Run("tap Image_ButtonYes"));
		// After five header bytes, each cell has one byte at 5 + y*7 + x. Cells 1,3 to 1,5 were
		// seen; 1,2 was not, because Load undid the step that saw it. Byte 0, the clear flag,
		// stays 0 on retire.
		byte[] saved = File.ReadAllBytes(Path.Combine(save, "D001svd"));
		Assert.Equal(new byte[] { 0, 0, 1, 1, 1, 0 }, new[] { saved[5 + 7 + 1], saved[5 + 14 + 1], saved[5 + 21 + 1], saved[5 + 28 + 1], saved[5 + 35 + 1], saved[0] });
	}

	[Fact]
	public void SuspendDataKeepsThePartyItemsAndEventsOfTheFloor()
	{
		// An item event (type 3) sits at 4,1 and a second event at 1,1; the Up step picks the item
		// up before the suspend.
		GameHost host = Play.Arena("2,3,0,0", "0,1,0,0", "0,0,0", Play.Corridor, "3,1,1", "3,4,1,1,0,0,0,0", "4,1,1,3,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonMenu");
		host.Run("tap Image_ButtonSuspend");
		host.Run("tap Image_ButtonYes");
		Assert.Contains("dungeon: B1 at 4,1 facing E | party: アーチャー dead ウィザード alive\n", host.Run("tap Image_ButtonStart"));
		Assert.Equal(new[] { 1, 0, 0 }, DungeonData.iPlayerItem);
		// The picked-up event now has type 0, and the untouched one keeps all eight values, so the
		// suspend keeps the floor's events as they are now.
		Assert.Equal(new[] { 0, 4, 1, 1, 3, 0, 0, 0, 0 }, new[] { DungeonData.iEventData[0][0][0], DungeonData.iEventData[0][1][0], DungeonData.iEventData[0][1][1], DungeonData.iEventData[0][1][2], DungeonData.iEventData[0][1][3], DungeonData.iEventData[0][1][4], DungeonData.iEventData[0][1][5], DungeonData.iEventData[0][1][6], DungeonData.iEventData[0][1][7] });
	}

	[Fact]
	public void TheFileReaderReadsADungeonAsTheAssetReaderDoesAndAMalformedNumberThrows()
	{
		Play.Start(out _);
		// ReadDungeonData is an instance method, so it is called through a component added to a
		// new object.
		DungeonData reader = new GameObject("GameObject_Reader").AddComponent<DungeonData>();
		DungeonData.ReadDungeonDataAssets("D002");
		// This snapshots what the asset reader filled; after the file reader overwrites the
		// fields, Assert.Equal compares the arrays element by element.
		object[] assets = { DungeonData.sDungeonName, DungeonData.iFloorNum, DungeonData.iLevel, DungeonData.iPlayerItem, DungeonData.iIn, DungeonData.iOut, DungeonData.iMapData, DungeonData.iEventData };
		reader.ReadDungeonData("MapData/D002.txt");
		Assert.Equal(assets, new object[] { DungeonData.sDungeonName, DungeonData.iFloorNum, DungeonData.iLevel, DungeonData.iPlayerItem, DungeonData.iIn, DungeonData.iOut, DungeonData.iMapData, DungeonData.iEventData });

		string folder = Path.Combine(Application.dataPath, "Resources", "MapData");
		// The copy of D002 has one numeric line made non-numeric, so both readers must throw
		// FormatException; finally deletes the copy even when an assert fails.
		File.WriteAllText(Path.Combine(folder, "T900.txt"), File.ReadAllText(Path.Combine(folder, "D002.txt")).Replace("\n9\n", "\nnine\n"));
		try
		{
			Assert.Throws<FormatException>(() => DungeonData.ReadDungeonDataAssets("T900"));
			Assert.Throws<FormatException>(() => reader.ReadDungeonData("MapData/T900.txt"));
		}
		finally
		{
			File.Delete(Path.Combine(folder, "T900.txt"));
		}
	}

	[Fact]
	public void TheMiniMapShowsWithTheMapItemOrALivingRobot()
	{
		// Four cases: no map item and no robot shows no map; a dead job 11 shows none; item 1
		// shows a map; a living job 11 shows one with an extra * mark.
		string item = "3,5,1,11,0,0,0,0";
		Assert.DoesNotContain("map (", Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", item).Screen());
		Assert.DoesNotContain("map (", Play.Arena("1,11,0,0", "1,0,0,0", "0,0,0", Play.Corridor, "3,1,1", item).Screen());
		Assert.Contains("map (size 1400, camera 1500,-1500):\n    @.\n", Play.Arena("1,0,0,0", null, "1,0,0", Play.Corridor, "3,1,1", item).Screen());
		Assert.Contains("map (size 1400, camera 1500,-1500):\n    @.*\n", Play.Arena("1,11,0,0", null, "0,0,0", Play.Corridor, "3,1,1", item).Screen());
	}

	[Fact]
	public void MusicFollowsTheScreenAndTapsPlayTheirEffects()
	{
		GameHost host = Play.Start(out _);
		Assert.Contains("music: BGM_TITLE", host.Screen());
		Assert.Contains("sounds: SE_KACHI_BTN\n", host.Run("tap Image_ButtonStart"));
		// An event of type 4 at 4,1 starts the battle the first step leads into, and the walk on
		// to the type-12 event at 5,1 brings the goal sounds.
		host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "4,4,1,1,0,0,0,0", "12,5,1,0,0,0,0,0");
		Assert.Contains("music: BGM_DUNGEON", host.Screen());
		host.Run("tap Image_ButtonUp-1");
		Assert.Contains("music: BGM_BATTLE", host.Run("tap Image_ButtonNext"));
		host.Run("tap Image_MemberBG_0");
		host.Run("tap Image_ButtonAttack");
		// A single Next dump lists the click, the hit, a further effect, the victory jingle and
		// the return to dungeon music, in that order.
		Assert.Contains("sounds: SE_KACHI_BTN SE_HIT_ATTACK SE_FM JINGLE_WIN BGM_DUNGEON\n", host.Run("tap Image_ButtonNext"));
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_ButtonUp-1");
		Assert.Contains("sounds: SE_STEP_ONE JINGLE_GOAL BGM_GOAL\n", host.Run("tap Image_ButtonUp-1"));
	}

	[Fact]
	public void ReplaceMapDataShapesEachOpenCellByItsOpenNeighbours()
	{
		// Two floors of 0 (rock) and 1 (open): a 3x3 open block, and a plus-shaped cross on a
		// floor seven wide and eight rows tall.
		DungeonData.iMapData = new[] { Rows("00000", "01110", "01110", "01110", "00000"), Rows("0000000", "0001000", "0001000", "0111110", "0001000", "0001000", "0000000", "0000000") };
		DungeonData.iMapData[1][6][6] = 0;
		// Each open cell gets a code for its set of open neighbours. All four open gives 1, north
		// and south 2, east and west 3. The block's top-left corner, open east and south, gives 8.
		// Rock stays 0.
		DungeonData.ReplaceMapData();
		Assert.Equal(new[] { 0, 8, 4, 9, 0 }, DungeonData.iMapData[0][1]);
		Assert.Equal(new[] { 0, 7, 1, 5, 0 }, DungeonData.iMapData[0][2]);
		Assert.Equal(new[] { 0, 11, 6, 10, 0 }, DungeonData.iMapData[0][3]);
		Assert.Equal(new[] { 0, 0, 0, 12, 0, 0, 0 }, DungeonData.iMapData[1][1]);
		Assert.Equal(new[] { 0, 0, 0, 2, 0, 0, 0 }, DungeonData.iMapData[1][2]);
		// Dead ends on the cross are coded by their one open side: east gives 15, west 13, south
		// 12, north 14.
		Assert.Equal(new[] { 0, 15, 3, 1, 3, 13, 0 }, DungeonData.iMapData[1][3]);
		Assert.Equal(new[] { 0, 0, 0, 14, 0, 0, 0 }, DungeonData.iMapData[1][5]);
	}

	/// <summary>
	/// Turns each digit string into an int row, so '1' becomes 1.
	/// </summary>
	static int[][] Rows(params string[] rows)
	{
		return Array.ConvertAll(rows, row => Array.ConvertAll(row.ToCharArray(), c => c - '0'));
	}
}
