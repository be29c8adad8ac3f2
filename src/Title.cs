/*
 * Runs the title screen. Start resets the fade, copies the five button rectangles from their
 * sprites and plays the title music, and Update steps the fade each frame. Input is polled only
 * while the fade is idle. Releasing a button starts a fade out to its scene, which Update loads
 * once the fade reaches DFADE_OUT_END. The start button picks the main game when a file named sd
 * exists and dungeon selection otherwise, while the end button quits at once without a fade.
 */
using UnityEngine;
using System.IO;
public class Title : MonoBehaviour
{
	//***************************************************************
	//
	//	定数集
	//
	//***************************************************************
	
	const int DLEFT = 1;
	const int DRIGHT = 2;
	
	float fTime = 0;
	Rect[] rButtonRect;
	
	string res;
	string debugStr;
	
	//***************************************************************
	//
	//	スタート
	//
	//***************************************************************
	void Start()
	{
		// Must come before Update's first fadeProc so the fade state left by the previous scene is
		// reset.
		CYVINORCommon.Instance.fadeInit();
		
		//スタートタイムを書く
		fTime = 0;
		
		//すべてのボタン情報
		rButtonRect = 
			new Rect[]{
			new Rect(
					OT.Sprite("Image_ButtonStart").rect.x,
					OT.Sprite("Image_ButtonStart").rect.y,
					OT.Sprite("Image_ButtonStart").rect.width,
					OT.Sprite("Image_ButtonStart").rect.height),
			new Rect(
					OT.Sprite("Image_ButtonManual").rect.x,
					OT.Sprite("Image_ButtonManual").rect.y,
					OT.Sprite("Image_ButtonManual").rect.width,
					OT.Sprite("Image_ButtonManual").rect.height),
			new Rect(
					OT.Sprite("Image_ButtonHint").rect.x,
					OT.Sprite("Image_ButtonHint").rect.y,
					OT.Sprite("Image_ButtonHint").rect.width,
					OT.Sprite("Image_ButtonHint").rect.height),
			new Rect(
					OT.Sprite("Image_ButtonStaff").rect.x,
					OT.Sprite("Image_ButtonStaff").rect.y,
					OT.Sprite("Image_ButtonStaff").rect.width,
					OT.Sprite("Image_ButtonStaff").rect.height),
			new Rect(
					OT.Sprite("Image_ButtonEnd").rect.x,
					OT.Sprite("Image_ButtonEnd").rect.y,
					OT.Sprite("Image_ButtonEnd").rect.width,
					OT.Sprite("Image_ButtonEnd").rect.height),
		};
		
		CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_TITLE);
	}
	
	//***************************************************************
	//
	//	OnGUIは何も描画しない
	//
	//***************************************************************
	void OnGUI()
	{
		
	}
	
	//***************************************************************
	//
	//	アップデート
	//
	//***************************************************************
	void Update()
	{
		// Returning early during a fade in or out keeps buttons from being pressed until the fade
		// is idle.
		int stat = CYVINORCommon.Instance.fadeProc();
		if ( stat != CYVINORCommon.DFADE_IDLE )
		{
			if ( stat == CYVINORCommon.DFADE_OUT_END )
			{
				Application.LoadLevel(CYVINORCommon.sFadeScene);
			}
			return;
		}
		//入力
		CYVINORInput.Instance.InputControl();

		//スタートボタン
		if ( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[0] ), true ) )
		{
			// Only the file's existence decides the scene; its contents are not read here.
			if ( CheckSuspendData() )
			{
				CYVINORCommon.Instance.SetFadeOut("Scene_GameMain");
			}
			else
			{
				CYVINORCommon.Instance.SetFadeOut("Scene_DungeonSelect");
			}
		}
		//操作方法
		if ( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[1] ), true ) )
		{
			CYVINORCommon.Instance.SetFadeOut("Scene_Manual");
		}
		//ヒント
		if ( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[2] ), true ) )
		{
			CYVINORCommon.Instance.SetFadeOut("Scene_Hint");
		}
		//スタッフ
		if ( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[3] ), true ) )
		{
			CYVINORCommon.Instance.SetFadeOut("Scene_Staff");
		}
		//終了ボタン
		if ( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[4] ), true ) )
		{
			Application.Quit();
		}
	}
	
	private bool CheckSuspendData()
	{
		string path = Application.persistentDataPath;
		string file = "sd";
		
		// In the Windows editor the file is looked up in a fixed folder instead of the persistent data path.
		if ( Application.platform == RuntimePlatform.WindowsEditor )
		{
			path = "c:\\test";
		}
		
		// The path is joined with "/" on every platform, including the fixed editor folder.
		if ( File.Exists( path + "/" + file ) )
		{
			return true;
		}
		return false;
		
	}
}
