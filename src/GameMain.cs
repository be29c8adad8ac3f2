/*
 * On start, adds the 3D view and map view scenes to the current scene; each frame, runs input
 * handling before the dungeon step.
 */
using UnityEngine;

public class GameMain : MonoBehaviour
{
	private string res;
	void Start() {

		///////////////////////////////////////////////////////
		// マップシーンの追加呼び出し
		///////////////////////////////////////////////////////
		Application.LoadLevelAdditive("Scene_Game3DView");
		Application.LoadLevelAdditive("Scene_GameMapView");
	}
	void OnGUI()
	{
	}

	//----------------------------------------------------
	// ダンジョン [Update]
	//----------------------------------------------------
	void Update()
	{
		CYVINORInput.Instance.InputControl();
		DungeonData.Instance.DungeonProc();
	}
}
