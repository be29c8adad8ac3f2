/*
 * Checks what each kind of floor event does when the party steps onto it or faces it: items,
 * stairs and the way out, doors and switches, messages, traps and the goal. Most tests build a
 * corridor with Play.Arena, whose events are comma lists of type, x, y and type-specific values.
 * Each test then reads the message window, the lives, the bag and the event table.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EventTests
{
	[Fact]
	public void ItemsArePickedUpAndAFullBagAsksWhichToSwap()
	{
		// The bag is full with items 8, 9 and 10, and item events hold 12 at 4,1 and 11 at 5,1.
		GameHost host = Play.Arena("1,0,0,0", null, "8,9,10", Play.Corridor, "3,1,1", "3,4,1,12,0,0,0,0", "3,5,1,11,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("ダグダの釜\nを手に入れた。", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		// Yes on a full bag asks for a slot; slot 1 holds item 9, アーススクロール, which is swapped out
		// for ダグダの釜.
		host.Run("tap Image_ButtonYes");
		Assert.Equal("入れ替えるアイテムを選択して\nください。", Screen.Text("Text_Message"));
		host.Run("tap Image_ItemBG_1");
		Assert.Equal("アーススクロールを捨てて\nダグダの釜を\n入手しますか？", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonYes");
		Assert.Equal(new[] { 8, 12, 10 }, DungeonData.iPlayerItem);

		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonNext");
		// No gives up 聖水 and leaves the bag unchanged; the event keeps its item type, so the item
		// stays on the floor.
		host.Run("tap Image_ButtonNo");
		Assert.Equal("聖水を諦めた。", Screen.Text("Text_Message"));
		Assert.Equal(new[] { 8, 12, 10 }, DungeonData.iPlayerItem);
		Assert.Equal(DungeonData.DEVENTTYPE_ITEM, DungeonData.iEventData[0][1][DungeonData.DEVENTDATA_TYPE]);
	}

	[Fact]
	public void StairsLeadToTheOtherFloorAndTheWayOutLeavesTheDungeon()
	{
		GameHost host = Play.Enter(1, out _);
		// At D002's start, stepping back leaves the dungeon for the select screen.
		Assert.StartsWith("== Scene_DungeonSelect", host.Run("tap Image_ButtonDown-1"));

		Play.Choose(host, 1);
		// Up, Left, Right, Yes and Next: east, north past the key, round to the key door, open it, then west to the stairs.
		foreach (char tap in "ULUURUURUULUULUUYNNUUULUUU") host.Run("tap Image_Button" + tap switch { 'U' => "Up-1", 'L' => "Left-1", 'R' => "Right-1", 'Y' => "Yes", _ => "Next" });
		// The stairs land the party on B2 at 4,3 and show the floor's name.
		Assert.Contains("dungeon: B2 at 4,3 facing E", host.Screen());
		Assert.Equal("地下水路 B2", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonLeft-1");
		host.Run("tap Image_ButtonLeft-1");
		// Turning round and stepping back onto the stairs returns the party to B1 at 5,1, facing
		// east.
		Assert.Contains("dungeon: B1 at 5,1 facing E", host.Run("tap Image_ButtonUp-1"));
	}

	[Fact]
	public void DoorsOpenWithTheKeyOrAThiefAndSwitchDoorsWithTheirSwitch()
	{
		// A door event at 4,1 with nothing to open it: the party stays at 3,1 and only a message
		// shows.
		GameHost host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "7,4,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("扉を開けるには鍵が必要だ。", Screen.Text("Text_Message"));

		// Item 2 opens the door after Yes and is used up.
		host = Play.Arena("1,0,0,0", null, "2,0,0", Play.Corridor, "3,1,1", "7,4,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonYes");
		Assert.Contains("扉が開いた。", Play.Next(host));
		Assert.Equal(new[] { 0, 0, 0 }, DungeonData.iPlayerItem);

		// With job 10 the game offers its ability; once the door is open, the next step reaches
		// 4,1.
		host = Play.Arena("10,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "7,4,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("シーフの能力で\n扉を開けますか？", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonYes");
		Assert.Equal("シーフは扉を開けた。", Screen.Text("Text_Message"));
		Assert.Contains("at 4,1", host.Run("tap Image_ButtonUp-1"));

		// A door whose fourth value is 1 ignores both the key and the ability and waits for the
		// switch event at 2,1.
		host = Play.Arena("10,0,0,0", null, "2,0,0", Play.Corridor, "3,1,1", "7,4,1,1,0,0,0,0", "8,2,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("どこかに扉を開けるスイッチが\nあるはずだ。", Screen.Text("Text_Message"));
		// Doors and switches act from the cell before them: facing west from 3,1, Up reaches the
		// switch without moving, and after the press a second Up only reports it.
		host.Run("tap Image_ButtonRight-1");
		host.Run("tap Image_ButtonRight-1");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonYes");
		Assert.Equal("スイッチを押した。", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("すでにスイッチは押してある。", Screen.Text("Text_Message"));
		// Stepping back east from 3,1 now passes through the opened door to 4,1.
		Assert.Contains("at 4,1", host.Run("tap Image_ButtonDown-1"));
	}

	[Fact]
	public void AMessageShowsOnce()
	{
		// A message event at 4,1 shows its text only the first time; after leaving and coming
		// back, no Next button appears.
		GameHost host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "11,4,1,0,2,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("扉の鍵を手に入れた。", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_ButtonDown-1");
		host.Run("tap Image_ButtonUp-1");
		Assert.DoesNotContain("Image_ButtonNext", host.Screen());
	}

	/// <summary>
	/// Trap kinds 0 to 4 kill one, one, two, three and all members. Jobs 6, 7 and 8 and items 3 to
	/// 7 each counter one kind. With job 9 in the party, trap 1 kills only that member.
	/// </summary>
	[Theory]
	[InlineData("1,2,0,0", "0,0,0", 0, "ウォーリアに命中！", "0,1,0,0")]
	[InlineData("6,1,0,0", "0,0,0", 0, "ニンジャは、すばやく矢を払い\n落とした！", "1,1,0,0")]
	[InlineData("1,2,0,0", "3,0,0", 0, "しかしシールドを使い危機を乗\nり切った。", "1,1,0,0")]
	[InlineData("1,2,0,0", "4,0,0", 1, "しかしペンデュラムが反応して\nいたため寸前で避けることがで\nきた。", "1,1,0,0")]
	[InlineData("1,9,0,0", "0,0,0", 1, "ナイトは死亡した。", "1,0,0,0")]
	[InlineData("1,2,3,0", "0,0,0", 2, "爆発により2人が死亡した。", "0,0,1,0")]
	[InlineData("7,1,0,0", "0,0,0", 2, "メカニックは、すばやく爆弾を\n解体した！", "1,1,0,0")]
	[InlineData("1,2,0,0", "5,0,0", 2, "しかしドワーフツールを使い危\n機を乗り切った。", "1,1,0,0")]
	[InlineData("1,2,3,4", "0,0,0", 3, "下敷きになって3人が死亡した。", "0,0,0,1")]
	[InlineData("1,2,0,0", "6,0,0", 3, "しかしオークロッドを使い危機\nを乗り切った。", "1,1,0,0")]
	[InlineData("8,1,0,0", "0,0,0", 4, "レンジャーの経験と勘により落\n下をまぬがれた！", "1,1,0,0")]
	[InlineData("1,2,0,0", "7,0,0", 4, "しかしハルピュイアローブを使\nい危機を乗り切った。", "1,1,0,0")]
	[InlineData("1,2,0,0", "0,0,0", 4, "パーティは全滅しました…", "0,0,0,0")]
	public void TrapsDoWhatTheySayUnlessASkillAnItemOrAKnightCountersThem(string party, string items, int trap, string outcome, string lives)
	{
		// Every case ends with an empty bag, so any item that saved the party is used up.
		GameHost host = Play.Arena(party, null, items, Play.Corridor, "3,1,1", "6,4,1," + trap + ",0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal("なにか踏んだ…", Screen.Text("Text_Message"));
		Assert.Contains(outcome, Play.Next(host));
		Assert.Equal(lives, string.Join(",", DungeonData.iMemberLife));
		Assert.Equal(new[] { 0, 0, 0 }, DungeonData.iPlayerItem);
		// The trap is removed once it fires; the case that wipes out the party is not checked.
		if (trap != 4 || lives != "0,0,0,0") Assert.Equal(0, DungeonData.iEventData[0][0][DungeonData.DEVENTDATA_TYPE]);
	}

	[Fact]
	public void TeleportTrapsMoveTheParty()
	{
		// Trap kind 5 carries a destination; here it sends the party to 1,1 facing west after two
		// messages.
		GameHost host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "6,4,1,5,1,1,3,4");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonNext");
		Assert.Equal("テレポートの罠だ！", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		Assert.Equal("同じフロアのどこかに飛ばされ\nた。", Screen.Text("Text_Message"));
		Assert.Contains("at 1,1 facing W", host.Screen());

		// A kind 6 trap at 2,1: stepping backwards onto it leaves the party at 2,1 facing east.
		// After the walk west the party stands at 5,1 facing west, and the trap keeps its type,
		// unlike the removed traps above.
		host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "6,2,1,6,5,1,4,3");
		Assert.Contains("at 2,1 facing E", host.Run("tap Image_ButtonDown-1"));
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonLeft-1");
		host.Run("tap Image_ButtonLeft-1");
		Assert.Contains("at 5,1 facing W", host.Run("tap Image_ButtonUp-1"));
		Assert.Equal(DungeonData.DEVENTTYPE_TRAP, DungeonData.iEventData[0][0][DungeonData.DEVENTDATA_TYPE]);
	}

	[Fact]
	public void TheGoalRecordsTheClearAndThePartyAndReturnsToTheSelect()
	{
		// Three steps north from D001's start reach the goal, whose messages run on to the select
		// screen.
		GameHost host = Play.Enter(0, out string save);
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonUp-1");
		Assert.Equal(new[] { "踏破の証を発見した！", "このダンジョンはここで終わり\nのようだ。", "帰還します。", "探索するダンジョンを選択して\nください。" }, Play.Next(host));
		Assert.Contains("Image_ClearFlag_C_0", host.Screen());
		// Expected save: clear flag 1, first member job 1, the other three members 0, then the
		// five seen x=1 cells of the seven-wide floor.
		byte[] expected = new byte[5 + 49];
		expected[0] = 1;
		expected[1] = 1;
		for (int y = 1; y <= 5; y++) expected[5 + y * 7 + 1] = 1;
		Assert.Equal(expected, File.ReadAllBytes(Path.Combine(save, "D001svd")));
	}
}
