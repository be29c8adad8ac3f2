/*
 * Drives battles through GameHost commands: each test builds an arena with Play.Arena from a
 * party, lives, items, map rows and event strings, taps buttons by sprite name, and checks the
 * message text or the static DungeonData arrays. Meet taps Image_ButtonUp-1 once after building,
 * and FirstMemberAttacks then picks the first member and attacks. The theories vary a member's job
 * number, an enemy's element number or an item number, and pair each with the message it must
 * give.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static GameHost Meet(string party, string enemy, string items = "0,0,0", string lives = null)
	{
		// The enemy argument fills the fourth field of the event string, the one the theories vary
		// as the element.
		GameHost host = Play.Arena(party, lives, items, Play.Corridor, "3,1,1", "4,4,1," + enemy + ",0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		return host;
	}

	/// <summary>From the meeting: Next, the first member, Attack.</summary>
	static void FirstMemberAttacks(GameHost host)
	{
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_MemberBG_0");
		host.Run("tap Image_ButtonAttack");
	}

	[Theory]
	[InlineData(1, 1, "魔物を倒した！")]
	[InlineData(2, 2, "魔物を倒した！")]
	[InlineData(3, 0, "魔物を倒した！")]
	[InlineData(1, 3, "魔物を倒した！")]
	[InlineData(1, 2, "返り討ちにされた。")]
	[InlineData(5, 0, "返り討ちにされた。")]
	[InlineData(1, 4, "返り討ちにされた。")]
	[InlineData(1, 0, "魔物を倒したが、\nウォーリアも致命傷を負った。")]
	[InlineData(5, 3, "魔物を倒したが、\nガーディアンも致命傷を負った。")]
	public void ElementsDecideWhoFalls(int job, int element, string outcome)
	{
		// The job fills the first party slot; the other three slots are 0.
		GameHost host = Meet(job + ",0,0,0", element.ToString());
		Assert.Equal("魔物と遭遇した！", Screen.Text("Text_Message"));
		FirstMemberAttacks(host);
		host.Run("tap Image_ButtonNext");
		Assert.Equal(outcome, Screen.Text("Text_Message"));
	}

	[Theory]
	[InlineData("6,2,0,0", "アーチャーに\n襲い掛かってきた！")]
	[InlineData("3,6,0,0", "ニンジャに\n襲い掛かってきた！")]
	[InlineData("3,1,0,0", "ウォーリアは\n致命傷を負ったが最後の力で\n魔物を倒した！")]
	[InlineData("3,0,0,0", "魔物は怯えている。")]
	public void TheEnemyStrikesFirstFromBehindAtTheMemberItBeats(string party, string outcome)
	{
		GameHost host = Play.Arena(party, "1,1,0,0", "0,0,0", Play.Corridor, "3,1,1", "4,2,1,0,0,0,0,0");
		host.Run("tap Image_ButtonDown-1");
		Assert.Equal("魔物が襲いかかってきた！", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		Assert.Equal("魔物のターン", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		// Outcomes ending in 倒した！ come one Next later than the others.
		if (outcome.EndsWith("倒した！")) host.Run("tap Image_ButtonNext");
		Assert.Equal(outcome, Screen.Text("Text_Message"));
	}

	[Fact]
	public void AGuardianBlocksTheFirstStrike()
	{
		GameHost host = Play.Arena("5,0,0,0", "1,0,0,0", "0,0,0", Play.Corridor, "3,1,1", "4,2,1,0,0,0,0,0");
		host.Run("tap Image_ButtonDown-1");
		host.Run("tap Image_ButtonNext");
		Assert.Equal("ガーディアンのスキル発動！", Screen.Text("Text_Message"));
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_ButtonNext");
		Assert.StartsWith("プレイヤーのターン", Screen.Text("Text_Message"));
		// Direction 3 is W in the NESW order Screen prints.
		Assert.Equal(3, DungeonData.iPlayerDir);
	}

	[Fact]
	public void ASamuraiTakesTheEnemyWithHim()
	{
		GameHost host = Meet("4,1,0,0", "4");
		FirstMemberAttacks(host);
		Assert.Contains("魔物を倒したが、\nサムライも致命傷を負った。", Play.Next(host));
		// The Samurai in slot 0 falls while the second member lives, and the defeated enemy's
		// event type becomes 0.
		Assert.Equal(new[] { 0, 1, 0, 0 }, DungeonData.iMemberLife);
		Assert.Equal(0, DungeonData.iEventData[0][0][DungeonData.DEVENTDATA_TYPE]);
	}

	[Theory]
	[InlineData(8, 1, "魔物を倒した！")]
	[InlineData(9, 2, "魔物を倒した！")]
	[InlineData(10, 0, "魔物を倒した！")]
	[InlineData(11, 4, "魔物を倒した！")]
	[InlineData(8, 2, "しかし、魔物には効果が\nなかった。")]
	public void ScrollsAndHolyWaterDefeatTheEnemiesTheyName(int item, int element, string outcome)
	{
		GameHost host = Meet("1,0,0,0", element.ToString(), item + ",0,0");
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_ItemBG_0");
		host.Run("tap Image_ButtonYes");
		Assert.Contains(outcome, Play.Next(host));
		// The used scroll or holy water leaves item slot 0 as 0.
		Assert.Equal(0, DungeonData.iPlayerItem[0]);
	}

	[Fact]
	public void TheCauldronRevivesAFallenMemberInBattle()
	{
		// Lives "0,1,0,0" start the first member fallen, and the cauldron, item 12, brings it back
		// to 1.
		GameHost host = Meet("2,3,0,0", "0", "12,0,0", "0,1,0,0");
		host.Run("tap Image_ButtonNext");
		host.Run("tap Image_ItemBG_0");
		host.Run("tap Image_ButtonYes");
		Assert.Contains("アーチャーは復活した！", Play.Next(host));
		Assert.Equal(new[] { 1, 1, 0, 0 }, DungeonData.iMemberLife);
	}

	[Fact]
	public void AWipedOutPartyRetriesTheFloorAsItWasOnArrivalOrLeaves()
	{
		GameHost host = Play.Arena("2,0,0,0", "1,0,0,0", "0,0,0", Play.Corridor, "2,1,1", "4,4,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonUp-1");
		FirstMemberAttacks(host);
		Assert.Contains("パーティは全滅しました…", Play.Next(host));
		Assert.Equal("このフロアをやり直しますか？", Screen.Text("Text_Message"));
		// Yes restores the floor: the party is back at 2,1 facing E, the values passed as "2,1,1",
		// with its member alive.
		Assert.Contains("dungeon: B1 at 2,1 facing E | party: アーチャー alive\n", host.Run("tap Image_ButtonYes"));

		host.Run("tap Image_ButtonUp-1");
		host.Run("tap Image_ButtonUp-1");
		FirstMemberAttacks(host);
		Play.Next(host);
		// No leaves the dungeon for Scene_DungeonSelect.
		Assert.StartsWith("== Scene_DungeonSelect", host.Run("tap Image_ButtonNo"));
	}

	[Fact]
	public void EnemiesMoveOnTheEnemyTurnAndOrdersChangeThem()
	{
		string[] rows = { "000000000", "011111110", "000000000", "011111110", "000000000", "011111110", "000000000", "011111110", "000000000" };
		GameHost host = Play.Arena("1,2,3,0", "1,1,1,0", "0,0,0", rows, "1,1,1",
			"4,7,1,3,3,0,0,0", "4,7,3,3,2,3,0,0", "4,4,5,3,1,0,0,0", "4,7,7,3,0,0,0,0", "5,2,1,3,3,2,3,0");
		host.Run("tap Image_ButtonRight-1");
		host.Run("tap Image_ButtonLeft-1");
		host.Run("tap Image_ButtonUp-1");
		// events holds floor 0's array, and the later assertions read it after further taps, so
		// they rely on the game moving enemies within this same array.
		int[][] events = DungeonData.iEventData[0];
		Assert.Equal((4, 1), (events[0][1], events[0][2]));
		Assert.Equal((4, 3), (events[1][1], events[1][2]));
		Assert.Contains(events[2][1], new[] { 1, 3, 5, 7 });
		Assert.Equal((7, 7), (events[3][1], events[3][2]));
		Assert.Equal(2, events[3][DungeonData.DEVENTDATA_VAL2]);
		host.Run("tap Image_ButtonRight-1");
		Assert.Equal((6, 7), (events[3][1], events[3][2]));
		Assert.Equal((3, 1), (events[0][1], events[0][2]));
		host.Run("tap Image_ButtonLeft-1");
		Assert.Equal("魔物と遭遇した！", Screen.Text("Text_Message"));
		// Twenty draws from getRandom(1000) must give more than ten distinct values, so the random
		// source is not fixed.
		Assert.True(Enumerable.Range(0, 20).Select(_ => CYVINORCommon.Instance.getRandom(1000)).Distinct().Count() > 10);

		// A second arena: two Up taps end at 5,1, and Down steps back to 4,1, still facing E.
		host = Play.Arena("1,0,0,0", null, "0,0,0", Play.Corridor, "3,1,1", "9,4,1,0,0,0,0,0", "10,5,1,0,0,0,0,0");
		host.Run("tap Image_ButtonUp-1");
		Assert.Contains("at 5,1 facing E", host.Run("tap Image_ButtonUp-1"));
		Assert.Contains("at 4,1 facing E", host.Run("tap Image_ButtonDown-1"));
	}
}
