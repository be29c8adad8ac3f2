/*
 * Runs the dungeon information screen. Start loads the chosen dungeon's data and save file, fills
 * in the name, message, star rating, held items and floor labels, and loads the map view scene
 * additively. Update then runs every frame. It redraws the current floor's map once that scene
 * exists, blocks input while a fade runs, and otherwise handles the floor arrows, the decide and
 * return buttons, and dragging or tapping on the map area. ReadSaveData fills the static clear
 * state and the iMappingData array, which CheckMappingData sums to decide whether a floor has
 * anything to show.
 */
using UnityEngine;
using System.IO;

public class DungeonInfo : MonoBehaviour
{
		/// <summary>
		/// These are values for iScrollDir, where 0 means no floor change is animating. DLEFT moves
		/// to the lower floor index and DRIGHT to the higher one.
		/// </summary>
		const int DLEFT = 1;
		const int DRIGHT = 2;
		/// <summary>
		/// When this is 1, the code uses the fixed D000 data and save name, shows placeholder text
		/// and marks every cell as mapped. Update also stops greying out the arrow buttons.
		/// </summary>
		int iDebugNum;												//簡易アプローチ用フラグ
		int iDebugNumSaveData = 1;									//デバッグ用の設定ファイルモード 1:ON
		/// <summary>
		/// Counts the frames the screen has been held since the last touch began. Update compares
		/// it with 500 when the decide button is released.
		/// </summary>
		int iTouchCnt;															//押している時間
		public Texture[] texItem;	//アイテム
		float fTime;																//ロードしてから時間
	
		//画面情報
		Rect[] rButtonRect;
		
		//プレイ中情報
		string res;
		string debugStr;
		
		int iScrollDir;
		int iListIndex;
		int iScrollPosX;
		int iScrollMoveX;
		/// <summary>
		/// These static fields mirror the save header: the clear flag comes from byte 0 and the
		/// member ids from bytes 1-4.
		/// </summary>
		static public int iClearFlag;
		static public int[] iClearMember;
		/// <summary>
		/// Has the same jagged shape as DungeonData.iMapData, indexed [floor][y][x].
		/// CheckMappingData counts a nonzero cell as mapped.
		/// </summary>
		static public int[][][] iMappingData;
		/// <summary>
		/// Set whenever the shown floor changes. The next Update frame that finds the map scene
		/// loaded redraws it once and then clears the flag.
		/// </summary>
		bool bMapRedrawFlag;
	
		/// <summary>
		/// The map cell the camera centres on (the floor's entrance) and the accumulated drag
		/// offset added on top of it.
		/// </summary>
		int iCameraMapX;
		int iCameraMapY;
		float fCameraPosX;
		float fCameraPosY;
		
		int iMapSlideState;					//マップスライド状態 0:なし 1:タッチ始動、2:マップスライド中
		
		// ------------------------------------------------------ 初期化処理
		void Start ()
		{
				CYVINORCommon.Instance.fadeInit();
				fTime = 0;
				
				// Hit areas are taken from the sprites in the order Update indexes them: 0 left
				// arrow, 1 right arrow, 2 decide, 3 return, 4 map area.
				rButtonRect = new Rect[] {
						new Rect(OT.Sprite("Image_ButtonLeft").rect.x,
					           OT.Sprite("Image_ButtonLeft").rect.y,
					           OT.Sprite("Image_ButtonLeft").rect.width,
					           OT.Sprite("Image_ButtonLeft").rect.height),
						new Rect(OT.Sprite("Image_ButtonRight").rect.x,
					           OT.Sprite("Image_ButtonRight").rect.y,
					           OT.Sprite("Image_ButtonRight").rect.width,
					           OT.Sprite("Image_ButtonRight").rect.height),
						new Rect(OT.Sprite("Image_ButtonDecide").rect.x,
					           OT.Sprite("Image_ButtonDecide").rect.y,
					           OT.Sprite("Image_ButtonDecide").rect.width,
					           OT.Sprite("Image_ButtonDecide").rect.height),
						new Rect(OT.Sprite("Image_ButtonReturn").rect.x,
					           OT.Sprite("Image_ButtonReturn").rect.y,
					           OT.Sprite("Image_ButtonReturn").rect.width,
					           OT.Sprite("Image_ButtonReturn").rect.height),
						new Rect(OT.Sprite("Image_MapSlideRect").rect.x,
					           OT.Sprite("Image_MapSlideRect").rect.y,
					           OT.Sprite("Image_MapSlideRect").rect.width,
					           OT.Sprite("Image_MapSlideRect").rect.height)
			 	};
			 
				
				
				iScrollDir = 0;
				iListIndex = 0;
				iScrollPosX = 0;
				iScrollMoveX = 0;
				iClearFlag = 0;
				// ReadSaveData and MakeDebugSaveData read and write slots 0-3 of this array
				// through the save header.
				iClearMember = new int[CYVINORCommon.Instance.DMEMBER_MAX];
				
				//ダンジョンデータの取得
				if(iDebugNum == 1) {
					DungeonData.ReadDungeonDataAssets("D000");
				} else {
					DungeonData.ReadDungeonDataAssets(DungeonSelect.sDungeonFileName[DungeonSelect.iSelectedDungeon]);
				}
				
				// Built with the dungeon map's shape before ReadSaveData runs, because that method
				// copies save bytes into exactly these cells.
				iMappingData = new int[DungeonData.iFloorNum][][];
				for(int i=0; i<iMappingData.Length; i++) {
					iMappingData[i] = new int[DungeonData.iMapData[i].Length][];
					for(int j=0; j<iMappingData[i].Length; j++) {
						iMappingData[i][j] = new int[DungeonData.iMapData[i][j].Length];
					}
				}
				
				//ゲームマップビューのロード
				ReadSaveData();
				// The scene is loaded additively so the map view objects join this one. Its
				// objects only exist in a later frame, so Update waits for CheckSceneLoaded before
				// drawing.
				Application.LoadLevelAdditive("Scene_GameMapView");
				
				//テキスト設定
				if(iDebugNum == 1) {
					SetDungeonName("ダンジョン名");
					SetMessage("難易度　1\n階層　　1階\n人数　　1人\n");
				} else {
					SetDungeonName(DungeonSelect.sDungeonName[DungeonSelect.iSelectedDungeon]);
					SetMessage("難易度                " + DungeonData.iFloorNum + "階\n人数　" + DungeonSelect.iDungeonCapacity[DungeonSelect.iSelectedDungeon] + "人　　 ｱｲﾃﾑ");
					
					//★評価初期化
					int iLevel = DungeonSelect.iLevel[DungeonSelect.iSelectedDungeon];
					// Each pair of levels fills one type-2 star and an odd remainder adds one
					// type-1 star. For example, level 3 gives stars 2, 1, 0, 0, 0, and level 4
					// gives 2, 2, 0, 0, 0.
					int iType = iLevel == 1 ? 1 : 2;
					for(int i=0; i<5; i++) {
						GameObject gameobj = GameObject.Find("GameObject_DungeonInfo");
						// Stars are placed 35 units apart, from x 120 to x 260, under the info
						// root object.
						GameObject star = (GameObject)Instantiate(Resources.Load("Prefabs/dungeoninfo/Image_Star_" + iType));
						star.transform.position = new Vector3(120 + i*35, -470, -480);
						star.transform.parent = gameobj.transform;
						
						iLevel-=2;
						if(iLevel <= 0) {
							iType=0;
						} else if(iLevel == 1) {
							iType=1;
						}
					}
					
					//預かりアイテム表示
					GameObject itemBG = GameObject.Find("Image_ItemBG_0");
					// Each held-item id indexes texItem directly, so the item ids must fall inside
					// that array.
					itemBG.renderer.material.mainTexture = texItem[DungeonData.iPlayerItem[0]];
					itemBG = GameObject.Find("Image_ItemBG_1");
					itemBG.renderer.material.mainTexture = texItem[DungeonData.iPlayerItem[1]];
					itemBG = GameObject.Find("Image_ItemBG_2");
					itemBG.renderer.material.mainTexture = texItem[DungeonData.iPlayerItem[2]];
				}
				
				bMapRedrawFlag = true;
				iMapSlideState = 0;
				
				//画像設定
				GameObject dispfloor = GameObject.Find("Image_FloorNum_L/Text");
				TextMesh textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
				// The left label shows iListIndex, the centre shows the current floor as
				// iListIndex+1, and the right shows the next floor. At index 0 they read B0, B1,
				// B2.
				textmesh.text = "B" + iListIndex;
				
				dispfloor = GameObject.Find("Image_FloorNum_C/Text");
				textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
				textmesh.text = "B" + (iListIndex+1);
				
				dispfloor = GameObject.Find("Image_FloorNum_R/Text");
				textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
				textmesh.text = "B" + (iListIndex+2);
				
				
				//クリアフラグを参照して、パーティ構成を生成
				if(iClearFlag > 0) {
					for(int i=0; i<CYVINORCommon.Instance.DMEMBER_MAX; i++) {
						GameObject gameobj = GameObject.Find("GameObject_DungeonInfo");
						GameObject icon = (GameObject)Instantiate(Resources.Load("Prefabs/dungeoninfo/Image_char_icon_" + iClearMember[i]));
						icon.name = "Image_MemberBG_" + i + "_2";
						icon.transform.position = new Vector3(25 + i*110, -580, -480);
						icon.transform.parent = gameobj.transform;
					}
					
					GameObject textImage = GameObject.Find("Image_text_1");
					textImage.renderer.enabled = false;
				} else {
					GameObject textImage = GameObject.Find("Image_text_0");
					textImage.renderer.enabled = false;
				}
				
				//ゲームマップビューにマッピングデータ配置
				if(iDebugNum == 1) {
					// Marks every cell as mapped, so every floor passes CheckMappingData and gets
					// drawn.
					for(int floor=0; floor<iMappingData.Length; floor++) {
						for(int y=0; y<iMappingData[floor].Length; y++) {
							for(int x=0; x<iMappingData[floor][y].Length; x++) {
								iMappingData[floor][y][x] = 1;
							}
						}
					}
				}
				
				CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_TITLE);
		}
		
		void OnGUI()
		{
		}
		
		// ---------------------------------------------------------- 更新処理
		void Update()
		{
				
				// Member backgrounds are rescaled before the fade check, so they keep the 200
				// scale even while input is blocked.
				for(int i=0; i<CYVINORCommon.Instance.DMEMBER_MAX; i++) {
					CYVINORSprite.Instance.ObjectSetScaleX("Image_MemberBG_" + i, 200f);
					CYVINORSprite.Instance.ObjectSetScaleY("Image_MemberBG_" + i, 200f);
				}
				
				OT.Sprite("Image_ButtonLeft").tintColor = new Color(1,1,1,1);
				OT.Sprite("Image_ButtonRight").tintColor = new Color(1,1,1,1);
				// Both arrows are reset to white first each frame, so the grey tint always matches
				// the current iListIndex. An arrow at either end of the floor range is then greyed
				// out.
				if(iDebugNum == 0) {
					if(iListIndex == 0) {
						OT.Sprite("Image_ButtonLeft").tintColor = new Color(0.4f,0.4f,0.4f,1);
					}
					if(iListIndex == DungeonData.iFloorNum - 1) {
						OT.Sprite("Image_ButtonRight").tintColor = new Color(0.4f,0.4f,0.4f,1);
					}
				}
				
				//ゲームマップビューの再描画
				if(CheckSceneLoaded() && bMapRedrawFlag){
					// A floor with no mapped cell shows the empty-map text and hides the map
					// instead of drawing it.
					if(CheckMappingData(iListIndex) == true) {
						GameObject textobj = GameObject.Find("Text_Message2");
						TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
						mesh.text = "Now Loading...";
						
						textobj = GameObject.Find("Text_Message3");
						mesh = (TextMesh)textobj.GetComponent("TextMesh");
						mesh.text = "ﾀｯﾌﾟ:拡大";
						
						//マップのサイズ設定
						GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_L);
						
						//カメラの初期位置設定
						iCameraMapX = DungeonData.iIn[iListIndex,0];
						iCameraMapY = DungeonData.iIn[iListIndex,1];
						fCameraPosX = 0;
						fCameraPosY = 0;
						
						GameMapView.MapRedraw2(DungeonData.iMapData[iListIndex], DungeonData.iEventData[iListIndex], iMappingData[iListIndex], iCameraMapX, iCameraMapY, DungeonData.iIn[iListIndex,2]);
					} else {
						GameObject textobj = GameObject.Find("Text_Message2");
						TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
						mesh.text = "地図には何も\n書かれていない";
						
						textobj = GameObject.Find("Text_Message3");
						mesh = (TextMesh)textobj.GetComponent("TextMesh");
						mesh.text = string.Empty;
						
						GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_NONE);
					}
					bMapRedrawFlag = false;
				}
				
				//フェードイン
				int iFadeProc = CYVINORCommon.Instance.fadeProc();
				// Input is ignored while a fade is running; when the fade-out ends, the scene
				// named by SetFadeOut is loaded.
				if(iFadeProc != CYVINORCommon.DFADE_IDLE) {
					if(iFadeProc == CYVINORCommon.DFADE_OUT_END) {
						Application.LoadLevel(CYVINORCommon.sFadeScene);
					}
					return;
				}
				
				//入力状態を一段進める
				CYVINORInput.Instance.InputControl();
				
				//操作状態に応じて動作を決定
				//切り替え中以外
				if(iScrollDir == 0) {
					//マップの操作(スライド＆拡大)
					if(iMapSlideState >= 1) {
						//判定値設定
						float fDist = 10;
						
						// Any slide beyond 10 on either axis turns the touch into a drag (state
						// 2). After that, the release no longer counts as a tap that changes zoom.
						if(CYVINORInput.Instance.SlideX() < -10 ||
							 CYVINORInput.Instance.SlideX() > 10 ||
							 CYVINORInput.Instance.SlideY() < -10 ||
							 CYVINORInput.Instance.SlideY() > 10) {
							
							//状態変更
							iMapSlideState = 2;
						}
						
						//マップの拡大比率に応じて、倍率を設定
						if(GameMapView.GetDrawSize() == GameMapView.DDRAWSIZE_S) {
							// Smaller draw sizes move the camera further per unit of slide. A
							// SlideX of 5 shifts the view by 150 at DDRAWSIZE_S but only by 50 at
							// DDRAWSIZE_L.
							fDist = 30;
						} else if(GameMapView.GetDrawSize() == GameMapView.DDRAWSIZE_M) {
							fDist = 20;
						} else if(GameMapView.GetDrawSize() == GameMapView.DDRAWSIZE_L) {
							fDist = 10;
						}
						
						//滑りを設定
						float fNewX = fCameraPosX + CYVINORInput.Instance.SlideX()*fDist;
						float fNewY = fCameraPosY + CYVINORInput.Instance.SlideY()*fDist;
						debugStr = "x:" + fNewX + "\n";
						debugStr += "y:" + fNewY + "\n";
						
						//座標位置のカメラ設定
						GameMapView.CameraSetPos(iCameraMapX*500 + (-fNewX), iCameraMapY*-500 + (-fNewY));
						
						// The drag offset is only committed on release. While dragging, the
						// position is recomputed each frame from the last committed offset plus
						// the current slide.
						if(CYVINORInput.Instance.CheckRelease(false) == true) {
							//滑りの場所を更新
							fCameraPosX = fNewX;
							fCameraPosY = fNewY;
							
							//タッチ始動上でフレーム移動
							if(iMapSlideState == 1 && CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[4]),false) == true) {							
								//縮小率の変更
								GameMapView.ChangeDrawSize();
								
								//マップの座標調整
								GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_L);
							}
							
							//状態変更
							iMapSlideState = 0;
						}
					} else {
						//for debug
						//長押ししたら、配列データをマッピング情報を制作
						if(iDebugNumSaveData > 0 && CYVINORInput.Instance.CheckTouch(false) == true) {
							// The long-press count restarts on each new touch and grows by one for
							// every frame held.
							iTouchCnt = 0;
						} else if(iDebugNumSaveData > 0 && CYVINORInput.Instance.CheckTouching() == true) {
							iTouchCnt++ ;
						}
						
						// ◀ ボタン
						if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[0]),false) == true) {
							//効果音
							if(iListIndex == 0) {
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_BEEP);
							} else {
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_KACHI_BTN);
							}

							// フロア番号の減算
							if(iListIndex > 0) {
								iScrollDir = DLEFT;
								iScrollMoveX = 145;
							}
						}
						// ▶ ボタン
						if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[1]),false) == true) {
							//効果音
							if(iListIndex == DungeonData.iFloorNum - 1) {
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_BEEP);
							} else {
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_KACHI_BTN);
							}

							// フロア番号の加算
							if(iListIndex < DungeonData.iFloorNum-1) {
								iScrollDir = DRIGHT;
								iScrollMoveX = 145;
							}
						}
						// ここで決定ボタン
						if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[2]),true) == true) {
							//for debug
							//長押ししていたら、マッピング字のデータを生成
							if(iDebugNumSaveData > 0 && iTouchCnt > 500){
								// Holding for more than 500 frames before releasing decide first
								// rewrites the save file with every cell marked as mapped.
								MakeDebugSaveData();
							}
							
							// The scene switch happens in a later frame, when fadeProc reports
							// that the fade-out has ended. Meanwhile the message is cleared and
							// the map hidden.
							CYVINORCommon.Instance.SetFadeOut("Scene_MemberSelect");
							
							GameObject textobj = GameObject.Find("Text_Message2");
							TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
							mesh.text = string.Empty;
							GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_NONE);
						}
						// ×ボタン
						if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[3]),true) == true) {
							CYVINORCommon.Instance.SetFadeOut("Scene_DungeonSelect");
							
							GameObject textobj = GameObject.Find("Text_Message2");
							TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
							mesh.text = string.Empty;
							GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_NONE);
						}
						// マップボタン
						if(CYVINORInput.Instance.CheckTouch(CYVINORCommon.Instance.HitRect(rButtonRect[4]),false) == true && CheckMappingData(iListIndex) == true) {
							iMapSlideState = 1;
						}
					}
				} else {
					//フロア切り替え中
					bool bFlag = false;
					
					if(iScrollDir == DLEFT) {
						// The step halves every frame: 145, 72, 36, 18, 9, 4, 2, then 1. Starting
						// from 0, the position goes 145, 217, 253, 271, 280, 284, 286, 287 and so
						// on, and first exceeds 290 on the twelfth frame.
						iScrollPosX += iScrollMoveX;
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_L", -100 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_C", 190 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_R", 480 + iScrollPosX);
						
						// The labels sit 290 apart, so passing 290 means the neighbouring label
						// has reached the centre. The index then moves by one and is clamped to
						// the floor range.
						if(iScrollPosX > 290) {
							iListIndex--;
							if(iListIndex < 0) {
								iListIndex = 0;
							}
							
							bFlag = true;
						}
						
					} else if(iScrollDir == DRIGHT) {
						iScrollPosX -= iScrollMoveX;
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_L", -100 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_C", 190 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_R", 480 + iScrollPosX);
						
						if(iScrollPosX < -290) {
							iListIndex++;
							if(iListIndex >= DungeonData.iFloorNum) {
								iListIndex = DungeonData.iFloorNum - 1;
							}
							
							bFlag = true;
						}
					}
					
					// The step never drops below 1, so the scroll always reaches the 290
					// threshold.
					iScrollMoveX /= 2;
					if(iScrollMoveX < 1) {
						iScrollMoveX=1;
					}
					
					// When the scroll finishes, the labels snap back to their rest positions and
					// take the new floor numbers, which looks the same as the slid state. A map
					// redraw is then requested.
					if(bFlag) {
						//画像設定
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_L", -100);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_C", 190);
						CYVINORSprite.Instance.ObjectSetXPos("Image_FloorNum_R", 480);
						
						GameObject dispfloor = GameObject.Find("Image_FloorNum_L/Text");
						TextMesh textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
						textmesh.text = "B" + iListIndex;
						
						dispfloor = GameObject.Find("Image_FloorNum_C/Text");
						textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
						textmesh.text = "B" + (iListIndex+1);
						
						dispfloor = GameObject.Find("Image_FloorNum_R/Text");
						textmesh = (TextMesh)dispfloor.GetComponent("TextMesh");
						textmesh.text = "B" + (iListIndex+2);
						
						iScrollDir = 0;
						iScrollPosX = 0;
						bMapRedrawFlag = true;
					}
				}
		}
		
		/// <summary>
		/// Writes the text to the named object. The three setters differ only in which object they
		/// target.
		/// </summary>
		private void SetDungeonName(string str)
		{
				GameObject textobj = GameObject.Find("Text_DungeonName");
				TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
				mesh.text = str;
		}
		
		private void SetMessage(string str)
		{
				GameObject textobj = GameObject.Find("Text_Message");
				TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
				mesh.text = str;
		}
		private void SetMessage2(string str)
		{
				GameObject textobj = GameObject.Find("Text_Message2");
				TextMesh mesh = (TextMesh)textobj.GetComponent("TextMesh");
				mesh.text = str;
		}
		
		private void ReadSaveData()
		{
				int iMakeSize = 0;
				
				string localpath = Application.persistentDataPath;
				string filename;
				if(iDebugNum == 1) {
					filename = "D000svd";
				} else {
					filename = DungeonSelect.sDungeonFileName[DungeonSelect.iSelectedDungeon] + "svd";
				}
			
				// In the Windows editor the save file lives in a fixed local folder instead of
				// persistentDataPath.
				if(Application.platform == RuntimePlatform.WindowsEditor){
					localpath = @"c:\test";
				}
				
				//ダンジョンの保存データ構造を定義
				iMakeSize = 5;
				if(iDebugNum == 1) {
					iMakeSize += 200;
				} else {
					for(int i=0; i<DungeonData.iFloorNum; i++) {
						// Each floor adds its row count times the length of its first row. For
						// example, two 20x20 floors give 5 + 800 = 805 bytes.
						iMakeSize += DungeonData.iMapData[i].Length * DungeonData.iMapData[i][0].Length;
					}
				}
				
				//存在しなければ、マップのデータサイズと配列を確認して、初期情報で配列を作製
				if(File.Exists(localpath + "/" + filename) == false){
					byte[] bytedata = new byte[iMakeSize];
					for(int n=0; n>iMakeSize; n++){
						bytedata[n] = 0;
					}
					File.WriteAllBytes(localpath + "/" + filename, bytedata);
				}
				
				int iPointer = 0;
				byte[] readByteData;
				using FileStream fileStream    = new FileStream(localpath + "/" + filename, FileMode.Open, FileAccess.Read);
				BinaryReader binaryStream = new BinaryReader( fileStream );
				// Reads up to iMakeSize bytes. The indexes below assume the file is at least that
				// long.
				readByteData = binaryStream.ReadBytes( iMakeSize );
				
				iClearFlag = readByteData[0];
					iClearMember[0] = readByteData[1];
					iClearMember[1] = readByteData[2];
					iClearMember[2] = readByteData[3];
					iClearMember[3] = readByteData[4];
				
				for(int floor=0; floor<iMappingData.Length; floor++) {
					for(int y=0; y<iMappingData[floor].Length; y++) {
						for(int x=0; x<iMappingData[floor][y].Length; x++) {
							// The save file is a 5-byte header (clear flag, then one member id per
							// byte at offsets 1-4) followed by one byte per map cell, floor by
							// floor, row by row. Cell (floor,y,x) sits at 5 plus the running count of
							// earlier cells, so this loop order must match the layout used when
							// the file size was computed.
							iMappingData[floor][y][x] = readByteData[5 + iPointer];
							iPointer++;
						}
					}
				}
				
				
				fileStream.Close();
				binaryStream.Close();
		}
		
		//for debug setting
		private void MakeDebugSaveData()
		{
			
			// Rebuilds the save file from scratch. It uses the same name and size as ReadSaveData,
			// the current clear header, and the value 1 for each cell of DungeonData.iMappingData.
			int iMakeSize = 0;
				
			string localpath = Application.persistentDataPath;
			string filename;
			if(iDebugNum == 1) {
				filename = "D000svd";
			} else {
				filename = DungeonSelect.sDungeonFileName[DungeonSelect.iSelectedDungeon] + "svd";
			}
			
			if(Application.platform == RuntimePlatform.WindowsEditor){
				localpath = @"c:\test";
			}
			
			//ダンジョンの保存データ構造を定義
			iMakeSize = 5;
			if(iDebugNum == 1) {
				iMakeSize += 200;
			} else {
				for(int i=0; i<DungeonData.iFloorNum; i++) {
					iMakeSize += DungeonData.iMapData[i].Length * DungeonData.iMapData[i][0].Length;
				}
			}
			
			//存在すれば削除
			if(File.Exists(localpath + "/" + filename) == true){
				// The old file is deleted before the new bytes are written.
				File.Delete(localpath + "/" + filename);
			}
			
			int iPointer = 0;
			byte[] bytedata = new byte[iMakeSize];
			for(int n=0; n>iMakeSize; n++){
				bytedata[n] = 0;
			}
			bytedata[0] = (byte)iClearFlag;
			bytedata[1] = (byte)iClearMember[0];
			bytedata[2] = (byte)iClearMember[1];
			bytedata[3] = (byte)iClearMember[2];
			bytedata[4] = (byte)iClearMember[3];
			for(int floor=0; floor<DungeonData.iMappingData.Length; floor++) {
				for(int y=0; y<DungeonData.iMappingData[floor].Length; y++) {
					for(int x=0; x<DungeonData.iMappingData[floor][y].Length; x++) {
						bytedata[5 + iPointer] = 1;
						iPointer++;
					}
				}
			}
			
			File.WriteAllBytes(localpath + "/" + filename, bytedata);
			
		}
		
		private bool CheckSceneLoaded()
		{
				// The map view scene counts as loaded once its root object can be found.
				GameObject gameobj = GameObject.Find("GameObject_GameMapView");
				if(gameobj != null) {
					return true;
				} else {
					return false;
				}
		}
		
		
		private bool CheckMappingData(int floor)
		{
			// Sums every cell of the floor, so any nonzero cell marks the floor as having a map.
			// debugStr records the floor and the count.
			int iCnt = 0;
			for(int i=0; i<iMappingData[floor].Length; i++) {
				for(int j=0; j<iMappingData[floor][i].Length; j++) {
					iCnt += iMappingData[floor][i][j];
				}
			}
			debugStr = "CheckMappingData floor:" + floor + " cnt:" + iCnt;
			return (iCnt > 0) ? true : false;
		}
}
