/*
 * Saves and restores dungeon progress and refreshes the dungeon scene around the player.
 * WriteSaveData packs the clear flags and the mapping data of every floor into one byte file.
 * QuickSave and QuickLoad keep an in-memory snapshot in the iSV fields: player position, items,
 * party life, events and mapping. QuickLoad copies that snapshot back and resets the turn, battle
 * and message state. ObjectRedraw and ObjectRedrawEvent switch map objects on or off and turn
 * event sprites, based on the player's cell. FadeIN, FadeOUT and GetObjectColor supply per-call
 * fade steps and shading by distance.
 */
using UnityEngine;
using System.IO;
using System;

public partial class DungeonData : MonoBehaviour
{
	// セーブデータ抽出
	public static void WriteSaveData() {
		// セーブデータのバイト数
		int len = 0;
		// Only in the Windows editor is this path replaced below, so every player build writes under
		// persistentDataPath.
		string path = Application.persistentDataPath;
		// Builds one byte image and writes it to a file named from the dungeon (or debug dungeon)
		// name plus "svd". Five header bytes hold iClearFlag and iClearMember[0..3]; each is cast
		// to byte, so only its low eight bits are kept. iMappingData follows, laid out floor by
		// floor, row by row, cell by cell. sDebugStr collects step markers "0" to "3", so the last
		// step reached can be read after a failure.
		sDebugStr = "WriteSaveData()";
		string fileName;
		// Debug mode 1 replaces both the file name and the body size with fixed debug values.
		if(iDebugNum==1) {
			fileName = sDebugDungeon + "svd";
		}
		else {
			fileName = sDungeonFileName + "svd";
		}

		if(Application.platform == RuntimePlatform.WindowsEditor ) {
			path = "c:\\test";
		}
		sDebugStr += "0\n";
		len += 5; // ゲームクリアフラグ
		if(iDebugNum==1) {
			len += 200;
		}
		else {
			// マッピングデータ
			for(int i = 0; i<iFloorNum; i++) {
				// Each floor's size is its row count times the width of row 0, so every floor is
				// treated as rectangular. Three floors of 20x20 give 1200 body bytes and a
				// 1205-byte image.
				len += iMapData[i].Length*iMapData[i][0].Length;
			}
		}
		sDebugStr += "1\n";
		// セーブファイル削除
		if(File.Exists(path+"/"+fileName)) {
			sDebugStr += "1_2\n";
			// Any existing save is removed before WriteAllBytes creates the file again.
			File.Delete(path+"/"+fileName);
		}
		sDebugStr += "2\n";
		int iPointer = 0;
		byte[] bytes = new byte[len];
		for(int i = 0; i > len; i++) {
			bytes[i] = 0;
		}
		// クリア
		bytes[0] = (byte)iClearFlag;
		bytes[1] = (byte)iClearMember[0];
		bytes[2] = (byte)iClearMember[1];
		bytes[3] = (byte)iClearMember[2];
		bytes[4] = (byte)iClearMember[3];
		// マッピングデータ
		for(int i = 0; i<iMappingData.Length; i++) {
			for(int j = 0; j<iMappingData[i].Length; j++) {
				for(int k = 0; k<iMappingData[i][j].Length; k++) {
					// iPointer counts cells across all floors, so offset 5+n holds the n-th
					// mapping value in floor, row, column order.
					bytes[5+iPointer] = (byte)iMappingData[i][j][k];
					iPointer++;
				}
			}
		}
		// データの書き込み
		File.WriteAllBytes(path+"/"+fileName, bytes);
		sDebugStr += "3\n";
	}

	// オブジェクト再描画
	private void ObjectRedraw()
	{
		// num numbers the floor's cells row by row and is incremented before use. With equal row
		// widths, cell (y, x) maps to goMap[y*width + x + 1], and goMap[0] is never touched here.
		int num = 0;
		// フロアのパーツ数だけループ
		for (int y = 0; y < iMapData[iPlayerFloor].Length; y++) {
			for (int x = 0; x < iMapData[iPlayerFloor][y].Length; x++) {
				num++;
				// 表示範囲ならば描画
				if (y > iPlayerMapY-5 && y < iPlayerMapY+5 && x > iPlayerMapX-5 && x < iPlayerMapX+5) { // 表示オーバー対策
					// Both bounds are strict, so only cells within four of the player on each axis
					// are switched on; a player at row 10 gets rows 6 to 14. Cells of type
					// DMAPPARTS_NONE are left as they are in both branches.
					if (iMapData[iPlayerFloor][y][x] != DMAPPARTS_NONE) {
						// なし 道 壁
						Debug.Log("Object_"+y+"_"+x+" active");
						goMap[num].SetActive(true);
					}
				}
				// 表示範囲外ならば非活性化
				else {
					if (iMapData[iPlayerFloor][y][x] != DMAPPARTS_NONE) {
						// なし 道 壁
						Debug.Log("Object_"+y+"_"+x+" hi active");
						goMap[num].SetActive(false);
					}
				}
			}
		}

		// イベント配置
		for (int i = 0; i < iEventData[iPlayerFloor].Length; i++) {
			// Only events whose type is not DEVENTTYPE_NONE are passed on, by their index within
			// the current floor.
			if(iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_NONE)
				continue;

			ObjectRedrawEvent(i);
		}
	}
	// オブジェクト再描画イベント処理
	private void ObjectRedrawEvent(int num) {
		// The scene object is found by the name prefix plus the event index, for example
		// "Object_Event_Item3" for event 3 on the current floor.
		Vector2 v2 = new Vector2(0f, 0f);
		// イベントの種類
		string strName = string.Empty;
		bool camCheck = true;
		if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_ITEM) {
			// アイテム
			strName = "Object_Event_Item";
			v2 = new Vector2(0.0625f*DMAPOBJ_ITEM, 0);
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_ENEMY) {
			// 敵
			strName = "Object_Event_Enemy";
			v2 = new Vector2(0.0625f*iEventData[iPlayerFloor][num][DEVENTDATA_VAL1], 0);
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_OBSTACLE) {
			// 障害物
			strName = "Object_Event_Obstacle";
			if(iEventData[iPlayerFloor][num][DEVENTDATA_VAL1] == 0)
				v2 = new Vector2(0.0625f*DMAPOBJ_DOOR1, 0);
			else
				v2 = new Vector2(0.0625f*DMAPOBJ_DOOR2, 0);
			camCheck = false;
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_SWITCH) {
			// スイッチ
			strName = "Object_Event_Switch";
			v2 = new Vector2(0.0625f*DMAPOBJ_SWITCH, 0);
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_STAIR_DOWN) {
			// 階段下り
			return;
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_STAIR_UP) {
			// 階段登り
			return;
		}
		else if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_GOAL) {
			// ゴール
			strName = "Object_Event_Goal";
			v2 = new Vector2(0.0625f*DMAPOBJ_GOAL, 0);
		}

		// Stair events have already returned, and a type not listed leaves strName empty and stops
		// here, so neither gets a rotation or visibility update.
		if(strName.CompareTo(string.Empty) == 0) {
			return;
		}

		// 位置、回転決定
		GameObject go = GameObject.Find(strName+num);
		if(camCheck) {
			Vector3 v3 = goCam.transform.position-go.transform.position;
			// Zeroing x and z leaves only the height difference. The look target is therefore the
			// camera at the object's own height, so the object turns only about the vertical axis.
			v3.x = v3.z = 0;
			go.transform.LookAt(goCam.transform.position-v3);
		}
		if(iEventData[iPlayerFloor][num][DEVENTDATA_TYPE] == DEVENTTYPE_OBSTACLE) {
			// Obstacles keep a fixed facing instead. On a DMAPPARTS_WAY_0 cell they face 0 degrees
			// if their row is greater than the player's, otherwise 180. On other cells they face
			// 90 degrees if their column is smaller than the player's, otherwise 270.
			if(iMapData[iPlayerFloor][iEventData[iPlayerFloor][num][DEVENTDATA_POSY]][iEventData[iPlayerFloor][num][DEVENTDATA_POSX]] == DMAPPARTS_WAY_0) {
				if(iEventData[iPlayerFloor][num][DEVENTDATA_POSY] > iPlayerMapY)
					go.transform.rotation = Quaternion.AngleAxis( 0f, Vector3.up );
				else
					go.transform.rotation = Quaternion.AngleAxis( 180f, Vector3.up );
			}
			else {
				if(iEventData[iPlayerFloor][num][DEVENTDATA_POSX] < iPlayerMapX)
					go.transform.rotation = Quaternion.AngleAxis( 90f, Vector3.up );
				else
					go.transform.rotation = Quaternion.AngleAxis( 270f, Vector3.up );
			}
		}

		// 見えるか決定
		GameObject goPlane = GameObject.Find(strName+num+"/Plane");
		// The child Plane is drawn only within three cells on both axes, bounds included, which is
		// a 7x7 square. An event at x+3, y-3 from the player is shown; one at x+4 is hidden.
		if(iPlayerMapX-3<=iEventData[iPlayerFloor][num][DEVENTDATA_POSX] && iEventData[iPlayerFloor][num][DEVENTDATA_POSX]<=iPlayerMapX+3
		&& iPlayerMapY-3<=iEventData[iPlayerFloor][num][DEVENTDATA_POSY] && iEventData[iPlayerFloor][num][DEVENTDATA_POSY]<=iPlayerMapY+3) {
			goPlane.renderer.enabled = true;
		}
		else {
			goPlane.renderer.enabled = false;
		}
	}

	// クイックセーブ
	private void QuickSave() {
		// データ作成
		sDebugStr = "QuickSave() iPlayerMapY:"+iPlayerMapY+"\n";
		// プレイヤー
		iSVPlayerFloor = iPlayerFloor;
		iSVPlayerMapX = iPlayerMapX;
		iSVPlayerMapY = iPlayerMapY;
		iSVPlayerDir = iPlayerDir;
		// New arrays are allocated on every snapshot, so later changes to the live arrays do not
		// reach the saved copy.
		iSVPlayerItem = new int[iPlayerItem.Length];
		for(int i = 0; i<iPlayerItem.Length; i++) {
			iSVPlayerItem[i] = iPlayerItem[i];
		}
		iSVMemberLife = new int[iMemberLife.Length];
		for(int i = 0; i<iMemberLife.Length; i++) {
			iSVMemberLife[i] = iMemberLife[i];
		}
		// マップイベント
		iSVEventData = new int[iEventData.Length][][];
		// Event and mapping data are copied per floor, per entry and per value into new jagged
		// arrays of the same shape.
		for(int x = 0; x<iSVEventData.Length; x++) {
			iSVEventData[x] = new int[iEventData[x].Length][];
			for(int y = 0; y<iSVEventData[x].Length; y++) {
				iSVEventData[x][y] = new int[iEventData[x][y].Length];
				for(int z = 0; z<iSVEventData[x][y].Length; z++) {
					iSVEventData[x][y][z] = iEventData[x][y][z];
				}
			}
		}
		// マッピング
		iSVMappingData = new int[iMappingData.Length][][];
		for(int x = 0; x<iSVMappingData.Length; x++) {
			iSVMappingData[x] = new int[iMappingData[x].Length][];
			for(int y = 0; y<iSVMappingData[x].Length; y++) {
				iSVMappingData[x][y] = new int[iMappingData[x][y].Length];
				for(int z = 0; z<iSVMappingData[x][y].Length; z++) {
					iSVMappingData[x][y][z] = iMappingData[x][y][z];
				}
			}
		}
		sDebugStr += "QuickSave() out\n";
	}
	// QuickSaveのMappingdata更新用
	private void UpdateSVMappingData() {
		// マッピング
		iSVMappingData = new int[iMappingData.Length][][];
		// Refreshes only the mapping part of the snapshot. A later QuickLoad then restores player
		// and events from the last QuickSave, but mapping as of this call.
		for(int x = 0; x<iSVMappingData.Length; x++) {
			iSVMappingData[x] = new int[iMappingData[x].Length][];
			for(int y = 0; y<iSVMappingData[x].Length; y++) {
				iSVMappingData[x][y] = new int[iMappingData[x][y].Length];
				for(int z = 0; z<iSVMappingData[x][y].Length; z++) {
					iSVMappingData[x][y][z] = iMappingData[x][y][z];
				}
			}
		}
	}
	// クイックロード
	private void QuickLoad() {
		// データ読み込み
		sDebugStr = "QuickLoad() in\n";
		// プレイヤー
		iPlayerFloor = iSVPlayerFloor;
		// Values are copied into the existing live arrays rather than replacing them. This needs a
		// prior QuickSave, with snapshot arrays at least as long as the live ones at every level.
		iPlayerMapX = iSVPlayerMapX;
		iPlayerMapY = iSVPlayerMapY;
		iPlayerDir = iSVPlayerDir;
		for(int i = 0; i<iPlayerItem.Length; i++) {
			iPlayerItem[i] = iSVPlayerItem[i];
		}
		for(int i = 0; i<iMemberLife.Length; i++) {
			iMemberLife[i] = iSVMemberLife[i];
		}
		// マップイベント
		for(int x = 0; x<iSVEventData.Length; x++) {
			for(int y = 0; y<iSVEventData[x].Length; y++) {
				for(int z = 0; z<iSVEventData[x][y].Length; z++) {
					iEventData[x][y][z] = iSVEventData[x][y][z];
				}
			}
		}
		// マッピング
		for(int x = 0; x<iMappingData.Length; x++) {
			for(int y = 0; y<iMappingData[x].Length; y++) {
				for(int z = 0; z<iMappingData[x][y].Length; z++) {
					iMappingData[x][y][z] = iSVMappingData[x][y][z];
				}
			}
		}

		// 各システムの待機
		iPlayerAction = DPLAYERACTION_NONE;
		// Every in-progress action, event, item, switch, trap, message and battle step is reset,
		// so play resumes in move command mode on the player's turn.
		iEventType = DEVENTTYPE_NONE;
		iItemProg = 0;
		iSwitchProg = 0;
		iTrapProg = 0;
		iMessageProg = 0;
		iBattleProg = DBATTLEPROG_NONE;
		// サウンド再開
		CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_DUNGEON);
		iCommandPattern = DCOMMANDPATTERN_MOVE;
		iCommandPatternOld = -1;
		// メッセージ出力終了
		SetMessage2Draw(false);
		SetMessage2(string.Empty);
		// プレイヤーターン
		iTurnProg = DTURNPROG_PLAYER;
		bSuspendFlag = false;

		// シーン更新
		for(int i = 0; i<iPlayerItem.Length; i++) {
			GameObject go = GameObject.Find("Image_ItemBG_"+i);
			// Each item slot image is given the texItem texture indexed by the restored item id.
			go.renderer.material.mainTexture = texItem[iPlayerItem[i]];
		}
		DestroyObject("DungeonParts");
		DestroyObject("DungeonParts(Clone)");
		// The flag is raised only after the existing DungeonParts objects have been destroyed.
		b3DViewLoadFlag = true;
		sDebugStr += "QuickLoad() out\n";
	}
	// FadeIN処理
	private bool FadeIN()
	{
		// Each call lowers the loading overlay's alpha by 0.05, so a fade from fully opaque takes
		// about twenty calls. Alpha is clamped at 0, and the method returns true once the fade is
		// done, false until then.
		OT.Sprite("Image_BG_Loading").alpha -= 0.05f;
		if (OT.Sprite("Image_BG_Loading").alpha <= 0) {
			OT.Sprite("Image_BG_Loading").alpha = 0;
			return true;
		}
		return false;
	}
	// FadeOUT処理
	private bool FadeOUT()
	{
		// Mirrors FadeIN: raises alpha by 0.05 per call, clamps at 1 and returns true when done.
		OT.Sprite("Image_BG_Loading").alpha += 0.05f;
		if (OT.Sprite("Image_BG_Loading").alpha >= 1) {
			OT.Sprite("Image_BG_Loading").alpha = 1;
			return true;
		}
		return false;
	}
	// マップシーン更新
	private void MapUpdate() {
		// マップアイテム所持
		if(JobCheck(CYVINORCommon.DJOB_ROBO, true) || ItemCheck(DITEM_MAP)) {
			// The map view is shown when the ROBO job check passes or the map item is held. It is
			// redrawn from the current floor's map, events and mapping, with the player's cell and
			// direction and the job result.
			LoadLevelAdditiveMapView();
			GameMapView.MapRedraw(iMapData[iPlayerFloor],
			                      iEventData[iPlayerFloor],
			                      iMappingData[iPlayerFloor],
			                      iPlayerMapX,
			                      iPlayerMapY,
			                      iPlayerDir,
			                      JobCheck(CYVINORCommon.DJOB_ROBO, true));
		}
		// マップアイテム非所持
		else {
			// With neither, the map view scene is removed.
			DeleteSceneMapView();
		}
	}
	// ObjectColor取得
	private float GetObjectColor(int x, int y) {
		float f;
		// Shading falls off in square rings by the larger axis distance: 0.75 within one cell, 0.5
		// within two, 0.25 within three, 0 beyond. With the player at (5,5), cell (7,4) is two
		// away and gets 0.5.
		if(x>=iPlayerMapX-1 && x<=iPlayerMapX+1 && y>=iPlayerMapY-1 && y<=iPlayerMapY+1) f = 0.75f;
		else if(x>=iPlayerMapX-2 && x<=iPlayerMapX+2 && y>=iPlayerMapY-2 && y<=iPlayerMapY+2) f = 0.5f;
		else if(x>=iPlayerMapX-3 && x<=iPlayerMapX+3 && y>=iPlayerMapY-3 && y<=iPlayerMapY+3) f = 0.25f;
		else f = 0.0f;
		return f;
	}
}
