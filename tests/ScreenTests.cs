/*
 * Checks the paged screens, the dungeon select, the dungeon info and the party select by tapping
 * and dragging through GameHost and reading text and object names from its dumps. Save files
 * written with Screen.Save set which dungeons count as cleared and which cells as explored.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Theory]
	[InlineData("Image_ButtonManual", 12)]
	[InlineData("Image_ButtonHint", 7)]
	[InlineData("Image_ButtonStaff", 2)]
	public void LongDragsTurnPagesAndOthersSpringBack(string button, int pages)
	{
		GameHost host = Play.Start(out _);
		host.Run("tap " + button);
		// Page text is read from the first message window; a rightward drag on page one and a
		// short 80-unit leftward drag both leave it unchanged.
		var seen = new List<string> { Screen.Text("Image_MessageWindow_C_0/Text") };
		host.Run("drag Image_ButtonReturn 200 0");
		host.Run("drag Image_ButtonReturn -80 0");
		Assert.Equal(seen[0], Screen.Text("Image_MessageWindow_C_0/Text"));
		// Each 200-unit leftward drag shows a page not seen before, up to the given count.
		for (int i = 1; i < pages; i++)
		{
			host.Run("drag Image_ButtonReturn -200 0");
			Assert.DoesNotContain(Screen.Text("Image_MessageWindow_C_0/Text"), seen);
			seen.Add(Screen.Text("Image_MessageWindow_C_0/Text"));
		}
		// Past the last page a further drag changes nothing, and a rightward drag goes back one
		// page.
		host.Run("drag Image_ButtonReturn -200 0");
		Assert.Equal(seen[pages - 1], Screen.Text("Image_MessageWindow_C_0/Text"));
		host.Run("drag Image_ButtonReturn 200 0");
		Assert.Equal(seen[pages - 2], Screen.Text("Image_MessageWindow_C_0/Text"));
		Assert.StartsWith("== Scene_Title", host.Run("tap Image_ButtonReturn"));
	}

	[Fact]
	public void DungeonSelectPagesLocksAndChooses()
	{
		GameHost host = Play.Start(out string save);
		string page = host.Run("tap Image_ButtonStart");
		// Page one lists D0 to D4; the second page shows D5 dimmed with a lock, and tapping it
		// only beeps.
		Assert.Contains("Image_Button_D0 Image_Button_D1 Image_Button_D2 Image_Button_D3 Image_Button_D4 ", page);
		page = host.Run("drag Image_ButtonReturn -200 0");
		Assert.Contains("Image_Button_D5(dim) Image_LockFlag_C_0", page);
		Assert.DoesNotContain("Image_Button_D4", page);
		page = host.Run("tap Image_ButtonRect_0");
		Assert.Contains("sounds: SE_BEEP", page);
		Assert.StartsWith("== Scene_Title", host.Run("tap Image_ButtonReturn"));

		// Saves for the first five dungeons, with clear flag 1 and no cells, unlock D5 and give
		// each first-page button a clear flag.
		foreach (string cleared in new[] { "D001", "D002", "D003", "D004", "D005" }) Screen.Save(save, cleared, new byte[] { 1, 1, 0, 0, 0 }, 0);
		Assert.Contains("Image_Button_D5 ", host.Run("tap Image_ButtonStart"));
		Assert.Contains("Image_ClearFlag_C_0 Image_ClearFlag_C_1 Image_ClearFlag_C_2 Image_ClearFlag_C_3 Image_ClearFlag_C_4", host.Run("drag Image_ButtonReturn 200 0"));
		host.Run("drag Image_ButtonReturn -200 0");
		Assert.StartsWith("== Scene_DungeonInfo", host.Run("tap Image_ButtonRect_0"));
		Assert.Equal("深淵の迷宮", Screen.Text("Text_DungeonName"));

		// A list file with no trailing newline still gives the same first page and all six names.
		Play.WithMapData("list.txt", text => text.TrimEnd('\n'), () => Assert.Contains("Image_Button_D4 ", Play.Start(out _).Run("tap Image_ButtonStart")));
		Assert.Equal(new[] { "始まりの洞窟", "地下水路", "罠の回廊", "魔物の巣", "封印の間", "深淵の迷宮" }, DungeonSelect.sDungeonName);
	}

	[Fact]
	public void DungeonInfoShowsTheDungeonItsClearPartyAndExploredMap()
	{
		GameHost host = Play.Start(out string save);
		// The D002 save is cleared by jobs 1 and 2 and holds cells for a 63-cell and a 49-cell
		// floor, with two neighbouring cells of the first floor marked.
		Screen.Save(save, "D002", new byte[] { 1, 1, 2, 0, 0 }, 9 * 7 + 7 * 7, 5 * 9 + 2, 5 * 9 + 3);
		host.Run("tap Image_ButtonStart");
		string info = host.Run("tap Image_ButtonRect_1");
		Assert.Equal("地下水路", Screen.Text("Text_DungeonName"));
		Assert.Equal("難易度                2階\n人数　2人　　 ｱｲﾃﾑ", Screen.Text("Text_Message"));
		Assert.Contains("Image_Star_2(Clone)[Image_Star_2] Image_Star_0(Clone)[Image_Star_0] Image_Star_0(Clone)", info);
		Assert.Contains("Image_ItemBG_0[texItem1] Image_ItemBG_1[texItem0] Image_ItemBG_2[texItem0]", info);
		Assert.Contains("Image_MemberBG_0_2[Image_char_icon_1] Image_MemberBG_1_2[Image_char_icon_2]", info);
		// The map draws only the two explored cells; tapping it zooms the size from 2000 to 1000,
		// and a 20-unit drag moves the camera x from 1000 to 800.
		Assert.Contains("map (size 2000, camera 1000,-2500):\n    ..\n", info);
		Assert.Contains("map (size 1000,", host.Run("tap Image_MapSlideRect"));
		Assert.Contains("map (size 1000, camera 800,-2500)", host.Run("drag Image_MapSlideRect 20 0"));

		// B2 has no explored cell, so a text replaces the map; Right past the last floor and Left
		// past the first both just beep.
		info = host.Run("tap Image_ButtonRight");
		Assert.Equal("B2", Screen.Text("Image_FloorNum_C/Text"));
		Assert.Equal("地図には何も\n書かれていない", Screen.Text("Text_Message2"));
		Assert.DoesNotContain("map (", info);
		Assert.Contains("sounds: SE_BEEP", host.Run("tap Image_ButtonRight"));
		Assert.Equal("B2", Screen.Text("Image_FloorNum_C/Text"));
		host.Run("tap Image_ButtonLeft");
		Assert.Contains("sounds: SE_BEEP", host.Run("tap Image_ButtonLeft"));
		Assert.Equal("B1", Screen.Text("Image_FloorNum_C/Text"));
		Assert.StartsWith("== Scene_DungeonSelect", host.Run("tap Image_ButtonReturn"));
	}

	[Fact]
	public void PartySelectAddsEachJobOnceUpToTheCapacity()
	{
		GameHost host = Play.Start(out _);
		host.Run("tap Image_ButtonStart");
		// Decide with no member chosen beeps.
		host.Run("tap Image_ButtonRect_1");
		host.Run("tap Image_ButtonDecide");
		Assert.Contains("sounds: SE_BEEP", host.Run("tap Image_ButtonDecide"));
		// Left from ウォーリア wraps to ロボット; adding ウォーリア moves the cursor to アーチャー, and adding ウォーリア
		// a second time beeps.
		host.Run("tap Image_ButtonLeft");
		Assert.StartsWith("職業:ロボット", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonRight");
		host.Run("tap Image_ButtonAdditive");
		Assert.StartsWith("職業:アーチャー", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonLeft");
		Assert.Contains("sounds: SE_BEEP", host.Run("tap Image_ButtonAdditive"));
		host.Run("tap Image_ButtonRight");
		// Tapping the centre job adds アーチャー; the next add beeps and the choice stays 1,2, and
		// Cancel then drops the last member.
		host.Run("tap Image_JobInfo_Center");
		Assert.Contains("sounds: SE_BEEP", host.Run("tap Image_ButtonAdditive"));
		Assert.Equal(new[] { 1, 2, 0, 0 }, MemberSelect.iSelectedMember);
		host.Run("tap Image_ButtonCancel");
		Assert.Equal(new[] { 1, 0, 0, 0 }, MemberSelect.iSelectedMember);
		Assert.StartsWith("== Scene_DungeonInfo", host.Run("tap Image_ButtonReturn"));
		host.Run("tap Image_ButtonDecide");
		host.Run("tap Image_ButtonAdditive");
		Assert.Contains("party: ウォーリア alive\n", host.Run("tap Image_ButtonDecide"));
	}
}
