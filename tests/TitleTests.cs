/*
 * Checks the title buttons: Start, the three info screens, and End, which marks the host as ended.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void StartGoesToDungeonSelectOrBackIntoTheSuspendedGame()
	{
		GameHost host = Play.Start(out string save);
		Assert.StartsWith("== Scene_DungeonSelect", host.Run("tap Image_ButtonStart"));

		host = Play.Start(out save);
		// Any sd file, even an empty one, makes Start open the game screen instead of the select.
		File.WriteAllText(Path.Combine(save, "sd"), "");
		host.Run("tap Image_ButtonStart");
		Assert.Equal("Scene_GameMain", Engine.Scene);
	}

	[Theory]
	[InlineData("Image_ButtonManual", "Scene_Manual")]
	[InlineData("Image_ButtonHint", "Scene_Hint")]
	[InlineData("Image_ButtonStaff", "Scene_Staff")]
	public void ButtonsOpenTheirScreens(string button, string scene)
	{
		GameHost host = Play.Start(out _);
		Assert.StartsWith("== " + scene, host.Run("tap " + button));
	}

	[Fact]
	public void EndEndsTheProgram()
	{
		GameHost host = Play.Start(out _);
		host.Run("tap Image_ButtonEnd");
		Assert.True(host.Ended);
	}
}
