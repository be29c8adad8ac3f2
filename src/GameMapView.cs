/*
 * Draws a minimap as a 7×7 grid of textured planes seen through a separate orthographic camera,
 * Camera_MapView. SetMapChip builds the grid by cloning template planes and naming each clone by
 * its grid cell. MapRedraw then finds those clones by name, hides them through SetChipVisible, and
 * re-enables only the cells around the player, choosing each tile by shifting the material's
 * horizontal texture offset. DisplaySizeChange places the camera's viewport on screen and picks
 * its zoom from the shared static iDrawSize, which ChangeDrawSize cycles. MapRedraw2 is a separate
 * path that clones one plane per marked cell of the whole map instead of reusing the grid.
 */
using UnityEngine;

public class GameMapView : MonoBehaviour {

	// -------------------------
	// プロパティ
	// -------------------------

	private static float fChipBaseWidth = 1f / 64f;
	/// <summary>
	/// U offset step per terrain tile index, so a MapData value n selects offset n/16; for example,
	/// a value of 3 gives 0.1875.
	/// </summary>
	private static float fChipBaseWidth_map = 1f / 16f;
	/// <summary>
	/// U offset step per object tile index; for example, the down stair's index 20 gives 20/32 =
	/// 0.625.
	/// </summary>
	private static float fChipBaseWidth_obj = 1f / 32f;


	// -------------------------
	// 定数・変数
	// -------------------------

	// マップ表示設定
	private static int iDisplaySize;
	/// <summary>
	/// Display modes for DisplaySizeChange: NONE turns the map camera off, and S and L place a
	/// small or large viewport. Any other value leaves the camera as it was but is still stored.
	/// </summary>
	public static int DDISPSIZE_NONE = 0;
	public static int DDISPSIZE_S = 1;
	public static int DDISPSIZE_L = 2;

	// マップ表示逐次設定
	public static int DDRAWSIZE_S = 0;
	/// <summary>
	/// Zoom levels used only in the L display: DisplaySizeChange maps S, M, L and L2 to
	/// orthographic sizes 6000, 4000, 2000 and 1000, so a higher level shows fewer cells.
	/// </summary>
	public static int DDRAWSIZE_M = 1;
	public static int DDRAWSIZE_L = 2;
	public static int DDRAWSIZE_L2 = 3;
	/// <summary>
	/// The current zoom level is static and shared by every instance. Start sets it to L, and
	/// ChangeDrawSize cycles it. A change shows only on the next DisplaySizeChange call with
	/// DDISPSIZE_L.
	/// </summary>
	public static int iDrawSize;

	/// <summary>
	/// この Game Object が初めて表示される前に共有情報を初期化し、初期値をセットします。
	/// </summary>
	void Start () {
		// Starts with the map camera off and the zoom at L. DisplaySizeChange(NONE) disables
		// Camera_MapView and records the mode.
		iDisplaySize = DDISPSIZE_NONE;
		iDrawSize = DDRAWSIZE_L;
		DisplaySizeChange(iDisplaySize);
		// The three template planes that SetMapChip later clones are passed here with false. Each
		// clone then sets its own renderer.enabled.
		CYVINORCommon.Instance.SetEnable_GameObject("Plane_MapChip_obj", false);
		CYVINORCommon.Instance.SetEnable_GameObject("Plane_MapChip_player", false);
		CYVINORCommon.Instance.SetEnable_GameObject("Plane_MapChip_wall", false);
	}
	
	/// <summary>
	/// 毎フレーム作画を行います。
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// マップを描画（新）
	/// </summary>
	/// <param name="MapData">マップデータ</param>
	/// <param name="EventData">イベントデータ</param>
	/// <param name="MappingData">マッピング情報</param>
	public static void MapRedraw(int[][] MapData, int[][] EventData, int[][] MappingData, int posx, int posy, int dir, bool robo) {

		// マップチップを非表示
		SetChipVisible(false);

		// マップ描画サイズを用いて描画を実行する
		int nx,ny,nx2,ny2;
		// The window is centred on (posx, posy): grid cell (nx2, ny2) shows map cell (posx−3+nx2,
		// posy−3+ny2), so the player always lands on grid cell (3,3), where SetMapChip put the
		// player chip. For example, posx 1 gives columns −2..4, and the two negative columns are
		// skipped and stay hidden.
		ny = posy - 3;
		for(ny2 = 0;ny2 < 7;ny2++) {
			if(ny + ny2 < 0)
				continue;
			// Only MapData bounds are checked, so MappingData must be at least as large as MapData
			// at every drawn cell.
			if(ny + ny2 >= MapData.Length)
				continue;
			nx = posx - 3;
			for(nx2 = 0;nx2 <7;nx2++) {
				if(nx + nx2 < 0)
					continue;
				// Each row's own length is used, so rows of different lengths are clipped one by
				// one.
				if(nx + nx2 >= MapData[ny + ny2].Length)
					continue;

				// マップチップの描画
				if(MappingData[ny + ny2][nx + nx2] != 0)  {
					Vector2 VecPosition = new Vector2(0.0f, 0.0f);
					GameObject _Cube = GameObject.Find("Plane_MapChip_" + nx2 + "_" + ny2);
					// The tile value picks the offset, for example 5 → 5/16 = 0.3125.
					VecPosition = new Vector2(fChipBaseWidth_map * MapData[ny + ny2][nx + nx2], 0.0f);
					_Cube.renderer.material.mainTextureOffset = VecPosition;
					_Cube.renderer.enabled = true;
				}
				
				// イベントチップの描画
				int i;
				// Every event is scanned for each visible cell, so a redraw makes up to 49 ×
				// EventData.Length checks.
				for (i = 0; i < EventData.Length; i++) {
					// This checks the mark at the event's own position, not the current cell. When
					// robo is true, events on unmarked cells are shown too.
					if (MappingData[EventData[i][DungeonData.DEVENTDATA_POSY]][EventData[i][DungeonData.DEVENTDATA_POSX]] != 0 || robo) {
						// Events of the five excluded types never draw a chip.
						if (EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_NONE && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ENEMY_ORDER && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ACTION_MOVE && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ACTION_DIR && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_MESSAGE) {
							if (EventData[i][DungeonData.DEVENTDATA_POSX] == (nx+nx2) && EventData[i][DungeonData.DEVENTDATA_POSY] == (ny+ny2)) {
								// b_visible stays false for types not listed below and for the
								// excluded trap kind, so the object cell stays hidden.
								bool b_visible = false;
								Vector2 VecPositionEv = new Vector2(0.0f, 0.0f);
								
								// 下り階段
								if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_STAIR_DOWN) {
									VecPositionEv = new Vector2(fChipBaseWidth_obj * 20.0f, 0.0f);
									b_visible = true;
								}
								// 上り階段
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_STAIR_UP) {
									VecPositionEv = new Vector2(fChipBaseWidth_obj * 21.0f, 0.0f);
									b_visible = true;
								}
								// 宝箱
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_ITEM) {
									// Item tile index is 5 + VAL1; for example, VAL1 1 → index 6 →
									// offset 6/32.
									VecPositionEv = new Vector2(fChipBaseWidth_obj * (6.0f + EventData[i][DungeonData.DEVENTDATA_VAL1] - 1.0f), 0.0f);
									b_visible = true;
								}
								// エネミー
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_ENEMY) {
									// Enemy tile index is 1 + VAL1; for example, VAL1 0 → index 1.
									VecPositionEv = new Vector2(fChipBaseWidth_obj * (1.0f + EventData[i][DungeonData.DEVENTDATA_VAL1]), 0.0f);
									b_visible = true;
								}
								// トラップ
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_TRAP) {
									// Traps of the DTRAP_TELEPORT_KN kind are never drawn. Other
									// traps use index 24 + VAL1, for example VAL1 2 → 26.
									if (EventData[i][DungeonData.DEVENTDATA_VAL1] != DungeonData.DTRAP_TELEPORT_KN) {
										VecPositionEv = new Vector2(fChipBaseWidth_obj * (24.0f + EventData[i][DungeonData.DEVENTDATA_VAL1]), 0.0f);
										b_visible = true;
									}
								}
								// 障害物
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_OBSTACLE) {
									// An obstacle with VAL1 0 uses index 18, and any other value
									// uses 19.
									if (EventData[i][DungeonData.DEVENTDATA_VAL1] == 0) {
										VecPositionEv = new Vector2(fChipBaseWidth_obj * 18.0f, 0.0f);
										b_visible = true;
									}
									else {
										VecPositionEv = new Vector2(fChipBaseWidth_obj * 19.0f, 0.0f);
										b_visible = true;
									}
								}
								// スイッチ
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_SWITCH) {
									VecPositionEv = new Vector2(fChipBaseWidth_obj * 23.0f, 0.0f);
									b_visible = true;
								}
								// ゴール
								else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_GOAL) {
									VecPositionEv = new Vector2(fChipBaseWidth_obj * 22.0f, 0.0f);
									b_visible = true;
								}
								
								// If several events share a cell, each one overwrites the offset,
								// so the last in EventData order is shown.
								if (b_visible) {
									GameObject _CubeEv = GameObject.Find("Plane_MapChip_Object_" + nx2 + "_" + ny2);
									_CubeEv.renderer.material.mainTextureOffset = VecPositionEv;
									_CubeEv.renderer.enabled = true;
								}
							}
						}
					}
				}
			}
		}

		// プレイヤーキャラクタの描画
		Vector2 VecPositionPlayer = new Vector2(0.0f, 0.0f);
		// The player chip made by SetMapChip never moves, and only its rotation follows dir. Dir 0
		// matches the default rotation SetMapChip gives. Values outside 0–3 keep the previous
		// rotation.
		GameObject _CubePlayer = GameObject.Find("Plane_PlayerChip");
		if(dir == 0)
			_CubePlayer.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
		else if(dir == 1)
			_CubePlayer.transform.rotation = Quaternion.Euler(0.0f, 270.0f, 90.0f);
		else if(dir == 2)
			_CubePlayer.transform.rotation = Quaternion.Euler(270.0f, 0.0f, 0.0f);
		else if(dir == 3)
			_CubePlayer.transform.rotation = Quaternion.Euler(0.0f, 90.0f, -90.0f);
	}
	
	/// <summary>
	/// マップチップ（基本）
	/// </summary>
	public static void SetMapChip() {
		
		// マップチップをクリア
		DestroyObject("MappingParts");
		// Removes the previous grid: the root created below and the copy made by
		// Object.Instantiate, which Unity names with a "(Clone)" suffix. GameObject.Find returns
		// at most one object per name.
		DestroyObject("MappingParts(Clone)");
		
		// マップチップをまとめるクローンオブジェクト
		GameObject _rootCube = new GameObject("MappingParts");
		// The chips below are parented to _rootCube, not to this copy, so the copy stays empty.
		Object.Instantiate(_rootCube);

		// マップ描画一時バッファを用いて描画を実行する
		for(int y = 0;y < 7;y++) {
			for(int x = 0;x < 7;x++) {
				// マップチップの複製
				Vector2 VecPosition = new Vector2(0.0f, 0.0f);
				GameObject _Cube = GameObject.Find("Plane_MapChip_wall");
				GameObject objCpy1 = Instantiate(_Cube) as GameObject;
				objCpy1.name = "Plane_MapChip_" +(x) + "_" + (y);
				// Cells are 500 world units apart, with y growing downward. The layers sit at z
				// −970 for terrain, −980 for objects and −990 for the player, with the camera at
				// −1000, so later layers are nearer the camera.
				objCpy1.transform.position = new Vector3((500) * (x), -(500) * (y), -970.0f);
				// Every cell starts on tile 0.
				VecPosition = new Vector2(fChipBaseWidth_map * 0, 0.0f);
				objCpy1.renderer.material.mainTextureOffset = VecPosition;
				objCpy1.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
				objCpy1.transform.parent = _rootCube.transform;
				objCpy1.renderer.enabled = true;
				// イベントチップの複製
				Vector2 VecPosition2 = new Vector2(0.0f, 0.0f);
				GameObject _Cube2 = GameObject.Find("Plane_MapChip_obj");
				GameObject objCpy2 = Instantiate(_Cube2) as GameObject;
				objCpy2.name = "Plane_MapChip_Object_" + (x) + "_" + (y);
				objCpy2.transform.position = new Vector3((500) * (x), -(500) * (y), -980.0f);
				VecPosition2 = new Vector2(fChipBaseWidth_obj * 0, 0.0f);
				objCpy2.renderer.material.mainTextureOffset = VecPosition2;
				objCpy2.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
				objCpy2.transform.parent = _rootCube.transform;
				objCpy2.renderer.enabled = true;
				//プレイヤーチップの複製
				if(x == 3 && y == 3) {
					Vector2 VecPosition3 = new Vector2(0.0f, 0.0f);
					GameObject _Cube3 = GameObject.Find("Plane_MapChip_player");
					GameObject objCpy3 = Instantiate(_Cube3) as GameObject;
					objCpy3.name = "Plane_PlayerChip";
					objCpy3.transform.position = new Vector3((500) * (x), -(500) * (y), -990.0f);
					VecPosition3 = new Vector2(0.0f, 0.0f);
					objCpy3.renderer.material.mainTextureOffset = VecPosition3;
					objCpy3.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
					objCpy3.transform.parent = _rootCube.transform;
					objCpy3.renderer.enabled = true;
					GameObject _CameraView = GameObject.Find("Camera_MapView");
					_CameraView.transform.position = new Vector3(500*(x), -500*(y) , -1000);
				}
			}
		}
	}

	/// <summary>
	/// マップチップ可視設定
	/// </summary>
	/// <param name="flag">表示フラグ</param>
	public static void SetChipVisible(bool flag) {

		// 既存マップチップ非表示処理
		for(int y = 0;y < 7;y++) {
			for(int x = 0;x < 7;x++) {

				Vector2 VecPosition = new Vector2(0.0f, 0.0f);
				GameObject _Cube = GameObject.Find("Plane_MapChip_" +(x) + "_" + (y));
				VecPosition = new Vector2(fChipBaseWidth_map * 0, 0.0f);
				_Cube.renderer.material.mainTextureOffset = VecPosition;
				_Cube.renderer.enabled = flag;

				Vector2 VecPosition2 = new Vector2(0.0f, 0.0f);
				GameObject _Cube2 = GameObject.Find("Plane_MapChip_Object_" + (x) + "_" + (y));
				// The object clone is also put back at its grid position.
				_Cube2.transform.position = new Vector3((500) * (x), -(500) * (y), -980.0f);
				VecPosition2 = new Vector2(fChipBaseWidth_obj * 0, 0.0f);
				_Cube2.renderer.material.mainTextureOffset = VecPosition2;
				_Cube2.renderer.enabled = flag;
			}
		}
	}

	/// <summary>
	/// マップを描画（旧）
	/// </summary>
	/// <param name="MapData">マップデータ</param>
	/// <param name="MappingData">マッピング情報</param>
	public static void MapRedraw2 (int[][] MapData, int[][] EventData, int[][] MappingData, int posx, int posy, int dir) {

		// マップチップをクリア
		DestroyObject("MappingParts");
		// Unlike MapRedraw, this rebuilds from scratch on every call.
		DestroyObject("MappingParts(Clone)");

		// マップチップをまとめるクローンオブジェクト
		GameObject _rootCube = new GameObject("MappingParts");
		Object.Instantiate(_rootCube);

		// マップ描画を実行する
		int nx;
		int ny;
		// Walks the whole map rather than a 7×7 window. Each marked cell gets its own terrain
		// clone, placed at 500 units per map coordinate.
		for(ny = 0;ny < MapData.Length;ny++) {
			for(nx = 0;nx < MapData[ny].Length;nx++) {
				
				// マップチップの描画
				if(MappingData[ny][nx] != 0)  {
					Vector2 VecPosition = new Vector2(0.0f, 0.0f);
					GameObject _Cube = GameObject.Find("Plane_MapChip_wall");
					GameObject objCpy1 = Instantiate(_Cube) as GameObject;
					objCpy1.name = "Plane_MapChip_" + nx + "_" + ny;
					objCpy1.transform.position = new Vector3((500) * (nx), -(500) * (ny), -970.0f);
					VecPosition = new Vector2(fChipBaseWidth_map * MapData[ny][nx], 0.0f);
					objCpy1.renderer.material.mainTextureOffset = VecPosition;
					objCpy1.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
					objCpy1.transform.parent = _rootCube.transform;
					objCpy1.renderer.enabled = true;
				}
				
				// カメラの描画
				if(posx == nx && posy == ny) {
					// Centres the camera on the player's cell. Dir is not used here.
					GameObject _CameraView = GameObject.Find("Camera_MapView");
					_CameraView.transform.position = new Vector3(500*(nx), -500*(ny) , -1000);
				}
				
				// イベントチップの描画
				int i;
				// For each qualifying event on a marked cell, a clone is created and parented
				// before its type is checked. When b_visible stays false, its offset and renderer
				// are left untouched.
				for (i = 0; i < EventData.Length; i++) {
					Vector2 VecPosition = new Vector2(0.0f, 0.0f);
					if (EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_NONE && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ENEMY_ORDER && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ACTION_MOVE && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_ACTION_DIR && EventData[i][DungeonData.DEVENTDATA_TYPE] != DungeonData.DEVENTTYPE_MESSAGE) {
						if (EventData[i][DungeonData.DEVENTDATA_POSX] == nx && EventData[i][DungeonData.DEVENTDATA_POSY] == ny && MappingData[ny][nx] != 0) {
							bool b_visible = false;
							GameObject _CubeEv = GameObject.Find("Plane_MapChip_obj");
							GameObject objCpy2 = Instantiate(_CubeEv) as GameObject;
							// Object clones are named by event index rather than by position.
							objCpy2.name = "Plane_MapChip_Object_" + i;
							objCpy2.transform.position = new Vector3((500) * (nx), -(500) * (ny), -980.0f);
							objCpy2.transform.parent = _rootCube.transform;
							
							// 下り階段
							if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_STAIR_DOWN) {
								VecPosition = new Vector2(fChipBaseWidth_obj * 20.0f, 0.0f);
								b_visible = true;
							}
							// 上り階段
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_STAIR_UP) {
								VecPosition = new Vector2(fChipBaseWidth_obj * 21.0f, 0.0f);
								b_visible = true;
							}
							// 宝箱
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_ITEM) {
								VecPosition = new Vector2(fChipBaseWidth_obj* (6.0f + EventData[i][DungeonData.DEVENTDATA_VAL1] - 1.0f), 0.0f);
								b_visible = true;
							}
							// エネミー
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_ENEMY) {
								VecPosition = new Vector2(fChipBaseWidth_obj * (1.0f + EventData[i][DungeonData.DEVENTDATA_VAL1]), 0.0f);
								b_visible = true;
							}
							// トラップ
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_TRAP) {
								if (EventData[i][DungeonData.DEVENTDATA_VAL1] != DungeonData.DTRAP_TELEPORT_KN) {
									VecPosition = new Vector2(fChipBaseWidth_obj * (24.0f + EventData[i][DungeonData.DEVENTDATA_VAL1]), 0.0f);
									b_visible = true;
								}
							}
							// 障害物
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_OBSTACLE) {
								if (EventData[i][DungeonData.DEVENTDATA_VAL1] == 0) {
									VecPosition = new Vector2(fChipBaseWidth_obj * 18.0f, 0.0f);
									b_visible = true;
								}
								else {
									VecPosition = new Vector2(fChipBaseWidth_obj * 19.0f, 0.0f);
									b_visible = true;
								}
							}
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_SWITCH) {
								VecPosition = new Vector2(fChipBaseWidth_obj * 23.0f, 0.0f);
								b_visible = true;
							}
							else if (EventData[i][DungeonData.DEVENTDATA_TYPE] == DungeonData.DEVENTTYPE_GOAL) {
								VecPosition = new Vector2(fChipBaseWidth_obj * 22.0f, 0.0f);
								b_visible = true;
							}
							
							if (b_visible) {
								objCpy2.renderer.material.mainTextureOffset = VecPosition;
								objCpy2.transform.rotation = Quaternion.Euler(90.0f, 180.0f, 0.0f);
								objCpy2.renderer.enabled = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// カメラ位置をずらす
	/// </summary>
	/// <param name="posx">表示X座標</param>
	/// <param name="posy">表示Y座標</param>
	public static void CameraSetPos (float posx, float posy) {
		// Moves the map camera in world units. It keeps the z of −1000 that the other methods also
		// use.
		GameObject _CameraView = GameObject.Find("Camera_MapView");
		_CameraView.transform.position = new Vector3 (posx, posy, -1000.0f);
	}

	/// <summary>
	/// マップ表示サイズ変更
	/// </summary>
	/// <param name="size">サイズ</param>
	public static void DisplaySizeChange(int size) {

		// カメラの表示位置を算出する
		float fCameraPosX = 0, fCameraPosY = 0;
		float fCameraAreaW = 0, fCameraAreaH = 0;
		// The defaults equal the L values. Each branch below sets its own values.
		float fOffsetBaseX = 95.0f;
		float fOffsetBaseW = 145.0f;
		float fOffsetSizeX = 290.0f;
		float fOffsetSizeY = 250.0f;
		// An aspect of 0.6 is 480:800. Screens narrower than this use the first branch, which
		// assumes a 480-wide virtual screen with the 800-tall layout centred vertically. Wider
		// screens use the second branch, which assumes an 800-tall virtual screen with the
		// 480-wide layout centred horizontally.
		float fGapBaseWidth = 0.6f;
		float fAspectRatio = (float)Screen.width / (float)Screen.height;
		float fAspectRatioInv = (float)Screen.height / (float)Screen.width;
		float fScreenWidth = Screen.width;
		float fScreenHeight = Screen.height;

		// NONE only disables the camera. Its rect and zoom are kept for the next mode.
		if (size == DDISPSIZE_NONE) {
			GameObject _CameraView = GameObject.Find("Camera_MapView");
			_CameraView.camera.enabled = false;
		}
		else if(size == DDISPSIZE_S) {
			fOffsetBaseX = 20.0f;
			fOffsetBaseW = 20.0f;
			fOffsetSizeX = 100.0f;
			fOffsetSizeY = 100.0f;
			
			if(fGapBaseWidth > fScreenWidth / fScreenHeight) {
				// With a = width/height, 480/a/(1/a) reduces to 480, so X = fOffsetBaseX/480, and
				// the virtual height is 480/a. The trailing ×W/W and ×H/H cancel.
				fCameraPosX = (fOffsetBaseX+(480.0f/fAspectRatio/fAspectRatioInv-480.0f)/2.0f) * (fScreenWidth/(480.0f/fAspectRatio/fAspectRatioInv)) / fScreenWidth;
				fCameraAreaW = fOffsetSizeX * (fScreenWidth/(480.0f/fAspectRatio/fAspectRatioInv)) / fScreenWidth;
				fCameraPosY = (800.0f-(fOffsetBaseW+fOffsetSizeY)+(480.0f/fAspectRatio-800.0f)/2.0f) * (fScreenHeight/(480.0f/fAspectRatio)) / fScreenHeight;
				fCameraAreaH = fOffsetSizeY * (fScreenHeight/(480.0f/fAspectRatio)) / fScreenHeight;
			}
			else {
				// Here the virtual width is 800a and the virtual height reduces to 800. For
				// example, on a 480×800 screen with the L values, X = 95/480 ≈ 0.198, W ≈ 0.604, Y
				// = (800−395)/800 ≈ 0.506 and H = 0.3125. That puts the viewport's top edge 145
				// layout units below the top of the screen.
				fCameraPosX = (fOffsetBaseX+(800.0f/fAspectRatioInv-480.0f)/2.0f) * (fScreenWidth/(800.0f/fAspectRatioInv)) / fScreenWidth;
				fCameraAreaW = fOffsetSizeX * (fScreenWidth/(800.0f/fAspectRatioInv)) / fScreenWidth;
				fCameraPosY = (800.0f-(fOffsetBaseW+fOffsetSizeY)+(800.0f/fAspectRatioInv/fAspectRatio-800.0f)/2.0f) * (fScreenHeight/(800.0f/fAspectRatioInv/fAspectRatio)) / fScreenHeight;
				fCameraAreaH=fOffsetSizeY * (fScreenHeight/(800.0f/fAspectRatioInv/fAspectRatio)) / fScreenHeight;
			}

			GameObject _CameraView = GameObject.Find("Camera_MapView");
			_CameraView.camera.rect = new Rect(fCameraPosX, fCameraPosY, fCameraAreaW, fCameraAreaH);
			// The small view uses a fixed zoom and ignores iDrawSize.
			_CameraView.camera.orthographicSize = 1400f;
			_CameraView.camera.enabled = true;
		}
		else if(size == DDISPSIZE_L) {
			fOffsetBaseX = 95.0f;
			fOffsetBaseW = 145.0f;
			fOffsetSizeX = 290.0f;
			fOffsetSizeY = 250.0f;
			
			if(fGapBaseWidth > fScreenWidth / fScreenHeight) {
				fCameraPosX = (fOffsetBaseX+(480.0f/fAspectRatio/fAspectRatioInv-480.0f)/2.0f) * (fScreenWidth/(480.0f/fAspectRatio/fAspectRatioInv)) / fScreenWidth;
				fCameraAreaW = fOffsetSizeX * (fScreenWidth/(480.0f/fAspectRatio/fAspectRatioInv)) / fScreenWidth;
				fCameraPosY = (800.0f-(fOffsetBaseW+fOffsetSizeY)+(480.0f/fAspectRatio-800.0f)/2.0f) * (fScreenHeight/(480.0f/fAspectRatio)) / fScreenHeight;
				fCameraAreaH = fOffsetSizeY * (fScreenHeight/(480.0f/fAspectRatio)) / fScreenHeight;
			}
			else {
				fCameraPosX = (fOffsetBaseX+(800.0f/fAspectRatioInv-480.0f)/2.0f) * (fScreenWidth/(800.0f/fAspectRatioInv)) / fScreenWidth;
				fCameraAreaW = fOffsetSizeX * (fScreenWidth/(800.0f/fAspectRatioInv)) / fScreenWidth;
				fCameraPosY = (800.0f-(fOffsetBaseW+fOffsetSizeY)+(800.0f/fAspectRatioInv/fAspectRatio-800.0f)/2.0f) * (fScreenHeight/(800.0f/fAspectRatioInv/fAspectRatio)) / fScreenHeight;
				fCameraAreaH=fOffsetSizeY * (fScreenHeight/(800.0f/fAspectRatioInv/fAspectRatio)) / fScreenHeight;
			}
			
			GameObject _CameraView = GameObject.Find("Camera_MapView");
			_CameraView.camera.rect = new Rect(fCameraPosX, fCameraPosY, fCameraAreaW, fCameraAreaH);
			// An iDrawSize outside 0–3 keeps the camera's previous orthographic size.
			if (iDrawSize == DDRAWSIZE_S) {
				_CameraView.camera.orthographicSize = 6000f;
			}
			else if (iDrawSize == DDRAWSIZE_M) {
				_CameraView.camera.orthographicSize = 4000f;
			}
			else if (iDrawSize == DDRAWSIZE_L) {
				_CameraView.camera.orthographicSize = 2000f;
			}
			else if (iDrawSize == DDRAWSIZE_L2) {
				_CameraView.camera.orthographicSize = 1000f;
			}
			_CameraView.camera.enabled = true;
		}
		
		// The mode is stored even when size matched no branch.
		iDisplaySize = size;
	}

	/// <summary>
	/// マップ表示サイズ取得
	/// </summary>
	public int GetDisplaySize() {
		// Reads the static mode, so every instance returns the same value.
		return iDisplaySize;
	}

	public static void ChangeDrawSize () {
		// Cycles S → M → L → L2 → S, for example 3 → 0. Call DisplaySizeChange afterwards for the
		// change to show.
		if (iDrawSize < DDRAWSIZE_L2) {
			iDrawSize++;
		}
		else {
			iDrawSize = DDRAWSIZE_S;
		}
	}

	public static int GetDrawSize () {
		return iDrawSize;
	}

	/// <summary>
	/// クローン削除
	/// </summary>
	/// <param name="name">オブジェクト名</param>
	private static void DestroyObject(string name) {
		// Removes only the single object that Find returns, so other objects with the same name
		// survive the call.
		GameObject _Obj = GameObject.Find(name);
		Object.Destroy(_Obj);
	}
}
