/*
 * Holds the state of one dungeon run: integer constants for buttons, command patterns, map parts,
 * events, items, traps and battle phases, plus static fields for the party, the player's position
 * and the loaded dungeon. Instance finds the scene's DungeonData the first time it is asked for
 * and caches it. Start runs once. It builds the button hit rectangles from sprites and resets
 * counters and item tables. It then either restores a suspended game, or copies the party from
 * MemberSelect, loads the chosen dungeon and places the player at floor 0's entrance. Last it
 * reads clear data, sets member and item textures, hides the effect objects and raises
 * b3DViewLoadFlag.
 */
using UnityEngine;
using System;

public partial class DungeonData : MonoBehaviour {
	/// <summary>
	/// Cached singleton; stays null until the Instance getter finds a DungeonData in the scene.
	/// </summary>
	protected static DungeonData instance;
	//デバッグ用(0:通常,1:デバッグ,2:ステータス調整-アーチャー)
	public static int iDebugNum = 0;
	//****** debug  2012/09/29
	public int iSceneLoadCnt_MapView;

	//****** debug  2012/09/29
	public static string sDebugStr2;

	/// <summary>
	/// Start sets this to "suspend game" when it resumes from suspend data.
	/// </summary>
	public static string sDebugStr;
	
	// debug dungeon
	public static string sDebugDungeon = "D019";
	
	//defines メイン
	private int DBUTTON_NEXT = 0;
	/// <summary>
	/// Together with DBUTTON_NEXT these ids index rButtonRect, which Start fills in the same order.
	/// For example, DBUTTON_ITEM0 = 12 picks the Image_ItemBG_0 rectangle, and DBUTTON_RETURN = 19
	/// is the last of the 20.
	/// </summary>
	private int DBUTTON_YES = 1;
	private int DBUTTON_NO = 2;
	private int DBUTTON_UP = 3;
	private int DBUTTON_DOWN = 4;
	private int DBUTTON_LEFT = 5;
	private int DBUTTON_RIGHT = 6;
	private int DBUTTON_ATTACK = 7;
	private int DBUTTON_MEMBER0 = 8;
	private int DBUTTON_MEMBER1 = 9;
	private int DBUTTON_MEMBER2 = 10;
	private int DBUTTON_MEMBER3 = 11;
	private int DBUTTON_ITEM0 = 12;
	private int DBUTTON_ITEM1 = 13;
	private int DBUTTON_ITEM2 = 14;
	private int DBUTTON_MENU = 15;
	private int DBUTTON_SUSPEND = 16;
	private int DBUTTON_RETIRE = 17;
	private int DBUTTON_LOAD = 18;
	private int DBUTTON_RETURN = 19;
	
	private float fCameraRotX = 7f;
	
	/// <summary>
	/// Values for iCommandPattern; Start first applies NONE and then stores MOVE.
	/// </summary>
	private int DCOMMANDPATTERN_NONE = 0;
	private int DCOMMANDPATTERN_NEXT = 1;
	private int DCOMMANDPATTERN_MOVE = 2;
	private int DCOMMANDPATTERN_BATTLE = 3;
	private int DCOMMANDPATTERN_YESNO = 4;
	private int DCOMMANDPATTERN_MENU = 5;
	//defines メイン

	//variables メイン
	public int iCommandPattern;
	/// <summary>
	/// Start resets this to -1, a value that no DCOMMANDPATTERN_ constant takes.
	/// </summary>
	private int iCommandPatternOld;
	
	/// <summary>
	/// Indexed by the job ids in iSelectedMember, so it needs an entry for every job id that can be
	/// selected.
	/// </summary>
	public Texture[] texIcon;
	/// <summary>
	/// Indexed by the DITEM_ ids held in iPlayerItem; entry 0 is the texture shown for an empty
	/// slot.
	/// </summary>
	public Texture[] texItem;
	public Texture[] texAttribute;
	public Texture[] texWall;
	public Texture[] texFloor;
	//variables メイン
	
	//defines プレイヤー行動
	private int DTURNPROG_PLAYER = 0;
	private int DTURNPROG_ENEMY = 1;
	private int DPLAYERACTION_NONE = 0;
	private int DPLAYERACTION_FORWARD = 1;
	private int DPLAYERACTION_BACK = 2;
	private int DPLAYERACTION_TURNRIGHT = 3;
	private int DPLAYERACTION_TURNLEFT = 4;
	private int DDIR_NORTH = 0;
	private int DDIR_EAST = 1;
	private int DDIR_SOUTH = 2;
	private int DDIR_WEST = 3;
	private int DDIR_NONE = 4;
	
	public static int DMAPPARTS_NONE = 0;
	public static int DMAPPARTS_FLOOR = 1;
	public static int DMAPPARTS_WAY_0 = 2;
	public static int DMAPPARTS_WAY_1 = 3;
	public static int DMAPPARTS_WALL_0 = 4;
	public static int DMAPPARTS_WALL_1 = 5;
	public static int DMAPPARTS_WALL_2 = 6;
	public static int DMAPPARTS_WALL_3 = 7;
	public static int DMAPPARTS_CORNER_0 = 8;
	public static int DMAPPARTS_CORNER_1 = 9;
	public static int DMAPPARTS_CORNER_2 = 10;
	public static int DMAPPARTS_CORNER_3 = 11;
	public static int DMAPPARTS_DEADEND_0 = 12;
	public static int DMAPPARTS_DEADEND_1 = 13;
	public static int DMAPPARTS_DEADEND_2 = 14;
	public static int DMAPPARTS_DEADEND_3 = 15;
	public static int DMAPPARTS_MAX = 16;
	
	/// <summary>
	/// Event type codes; codes 13 and 14 are private, and Start begins with iEventType set to
	/// DEVENTTYPE_STAIR_END.
	/// </summary>
	public static int DEVENTTYPE_NONE = 0;
	public static int DEVENTTYPE_STAIR_DOWN = 1;
	public static int DEVENTTYPE_STAIR_UP = 2;
	public static int DEVENTTYPE_ITEM = 3;
	public static int DEVENTTYPE_ENEMY = 4;
	public static int DEVENTTYPE_ENEMY_ORDER = 5;
	public static int DEVENTTYPE_TRAP = 6;
	public static int DEVENTTYPE_OBSTACLE = 7;
	public static int DEVENTTYPE_SWITCH = 8;
	public static int DEVENTTYPE_ACTION_MOVE = 9;
	public static int DEVENTTYPE_ACTION_DIR = 10;
	public static int DEVENTTYPE_MESSAGE = 11;
	public static int DEVENTTYPE_GOAL = 12;
	private int DEVENTTYPE_ITEMUSE = 13;
	private int DEVENTTYPE_STAIR_END = 14;
	
	/// <summary>
	/// Field positions within one event entry: type, x, y and five values, 8 fields in all.
	/// </summary>
	public static int DEVENTDATA_TYPE = 0;
	public static int DEVENTDATA_POSX = 1;
	public static int DEVENTDATA_POSY = 2;
	public static int DEVENTDATA_VAL1 = 3;
	public static int DEVENTDATA_VAL2 = 4;
	public static int DEVENTDATA_VAL3 = 5;
	public static int DEVENTDATA_VAL4 = 6;
	public static int DEVENTDATA_VAL5 = 7;
	public static int DEVENTDATA_MAX = 8;
	
	/// <summary>
	/// Matches the three slots of iPlayerItem and the three Image_ItemBG_ sprites.
	/// </summary>
	private int DPLAYERITEM_MAX = 3;
	/// <summary>
	/// Item ids index the parallel arrays sItemName, sItemInfo and iItemUseTiming, each 13 long
	/// (DITEM_MAX), with an empty entry 0 for DITEM_NONE.
	/// </summary>
	private int DITEM_NONE = 0;
	private int DITEM_MAP = 1;
	private int DITEM_KEY = 2;
	private int DITEM_BOARD = 3;
	private int DITEM_NEEDLE = 4;
	private int DITEM_TOOL = 5;
	private int DITEM_STICK = 6;
	private int DITEM_GRAPNEL = 7;
	private int DITEM_FIRE = 8;
	private int DITEM_WIND = 9;
	private int DITEM_AQUA = 10;
	private int DITEM_TALISMAN = 11;
	private int DITEM_REVIVAL = 12;
	private int DITEM_MAX = 13;
	private string[] sItemName;
	private string[] sItemInfo;
	private int[] iItemUseTiming;
	/// <summary>
	/// Values stored in iItemUseTiming: the map item is MOVE, ids 2 to 7 are AUTO, ids 8 to 11 are
	/// BATTLE and id 12 is ALL.
	/// </summary>
	private int DITEMUSETIMING_MOVE = 0;
	private int DITEMUSETIMING_AUTO = 1;
	private int DITEMUSETIMING_BATTLE = 2;
	private int DITEMUSETIMING_ALL = 3;
	
	private int DBATTLEATTACK_PLAYER = 0;
	private int DBATTLEATTACK_ENEMY = 1;
	
	private int DRESULT_WIN = 0;
	private int DRESULT_LOSE = 1;
	private int DRESULT_DRAW = 2;
	
	private int DBATTLEPROG_NONE = 0;
	private int DBATTLEPROG_INIT = 1;
	private int DBATTLEPROG_START = 2;
	private int DBATTLEPROG_MAIN = 3;
	private int DBATTLEPROG_RESULT = 4;
	private int DBATTLEPROG_MENU = 5;
	private int DBATTLEPROG_SUSPEND = 6;
	private int DBATTLEPROG_RETIRE = 7;
	private int DBATTLEPROG_LOAD = 8;
	
	private int DENEMY_ = 0;
	private int DENEMY_MAX = 1;
	
	private int DENEMYMOVE_STOP = 0;
	private int DENEMYMOVE_RANDOM = 1;
	private int DENEMYMOVE_GO = 2;
	private int DENEMYMOVE_CHASE = 3;
	
	private int DMAPOBJ_ENEMY_FIRE = 0;
	private int DMAPOBJ_ENEMY_WIND = 1;
	private int DMAPOBJ_ENEMY_AQUA = 2;
	private int DMAPOBJ_ENEMY_NONE0 = 3;
	private int DMAPOBJ_ENEMY_ALL = 4;
	private int DMAPOBJ_ENEMY_NONE1 = 5;
	private int DMAPOBJ_ITEM = 6;
	private int DMAPOBJ_DOOR1 = 7;
	private int DMAPOBJ_DOOR2 = 8;
	private int DMAPOBJ_STAIR_DOWN = 9;
	private int DMAPOBJ_STAIR_UP = 10;
	private int DMAPOBJ_GOAL = 11;
	private int DMAPOBJ_SWITCH = 12;
	private int DMAPOBJ_MAX = 13;
	
	private int DDUNGEON_000 = 0;
	private int DDUNGEON_MAX = 1;
	
	private int DMESSAGE_KILL_ENEMY = 1;
	private int DMESSAGE_DUNGEON_0_5_6 = 2;
	private int DMESSAGE_MAX = 3;
	
	public static int DTRAP_NEEDLE = 1;
	public static int DTRAP_BOMB = 2;
	public static int DTRAP_ARROW = 0;
	public static int DTRAP_CEILING = 3;
	public static int DTRAP_PITFALL = 4;
	public static int DTRAP_TELEPORT = 5;
	public static int DTRAP_TELEPORT_KN = 6;
	public static int DTRAP_MAX = 7;
	
	public static int DREADSTATE_FILENAME = -5;
	public static int DREADSTATE_NOW_FLOOR = -4;
	public static int DREADSTATE_NOW_POS = -3;
	public static int DREADSTATE_MEMBER_INFO = -2;
	public static int DREADSTATE_MEMBER_LIFE = -1;
	public static int DREADSTATE_MEMBERNUM = 1;
	public static int DREADSTATE_FLOORNUM = 2;
	public static int DREADSTATE_LEVEL = 3;
	public static int DREADSTATE_ITEM = 4;
	public static int DREADSTATE_IN = 5;
	public static int DREADSTATE_OUT = 6;
	public static int DREADSTATE_MAPSIZE = 7;
	public static int DREADSTATE_MAPDATA = 8;
	public static int DREADSTATE_EVENTSIZE = 9;
	public static int DREADSTATE_EVENTDATA = 10;
	//defines プレイヤー行動
	
	//variables プレイヤー行動
	public int iActionMember;
	public int iSelectedSkill;
	public int iSelectedItem;
	public static int iSelectedMemberNum;
	/// <summary>
	/// Four job ids, one per party slot. The new-game path copies them from MemberSelect, and the
	/// debug path sets all four to 1.
	/// </summary>
	public static int[] iSelectedMember;
	
	public int iTurnProg;
	
	public int iPlayerAction;
	public float fPlayerSavePosX;
	public float fPlayerSavePosZ;
	public float fPlayerSaveRotY;
	/// <summary>
	/// Floor the player is on; Start sets it to 0, and a new game takes its entrance from row 0 of
	/// iIn.
	/// </summary>
	public static int iPlayerFloor;
	public static int iPlayerMapX;
	public static int iPlayerMapY;
	public static int iPlayerMapXOld;
	public static int iPlayerMapYOld;
	public static int iPlayerDir;
	public static int[] iPlayerItem;
	public int iEventType;  // 0:none 1:down 2:up
	public int iEventProg;
	private int iGoalProg;
	private int iSwitchProg;
	public int iItemProg;
	private int iStairProg;
	private int iMessageProg;
	private string[] sMessageText;
	/// <summary>
	/// Index into sMessageText, whose three entries match DMESSAGE_MAX.
	/// </summary>
	private int DMESSAGE_GET_ITEM = 0;
	public int iBattleProg;
	public int iBattleProgMain;
	public int iBattleEnemyNum;
	public int iBattleEnemyMapX;
	public int iBattleEnemyMapY;
	public int iBattleEnemyDir;
	public int iBattleAttack;  // 0:player 1:enemy
	public int iEnemyAttackTarget;
	public int iTrapProg;
	private int iTrapTargetMember;
	public int iTargetEventNum;
	private int iBlinkCnt;
	private int iGameOverProg;
	
	public static string sDungeonFileName;
	
	/// <summary>
	/// One entry per member slot, DMEMBER_MAX long. A new game sets 1 for the first
	/// iSelectedMemberNum slots and 0 for the rest.
	/// </summary>
	public static int[] iMemberLife;
	
	/// <summary>
	/// Hit rectangles for the 20 buttons, copied from the OT sprite rects in Start and indexed by
	/// the DBUTTON_ ids.
	/// </summary>
	private Rect[] rButtonRect;
	
	public static int DREADSTATE_NAME = 0;
	public static string sDungeonName;
	public static int iMemberNum;
	public static int iFloorNum;
	public static int iLevel;
	/// <summary>
	/// One row per floor; Start reads column 0 as map x, column 1 as map y and column 2 as facing
	/// direction.
	/// </summary>
	public static int[,] iIn;
	public static int[,] iOut;
	public static int[,] iMapSize;
	public static int[][][] iMapData;
	public static int[] iEventNum;
	public static int[][][] iEventData;
	private bool b3DViewLoadFlag;
	
	public static string sClearDungeonName;
	public static int iClearFlag;
	public static int[] iClearMember;
	public static int[][][] iMappingData;
	
	private bool bSuspendFlag;
	
	private int iSVPlayerFloor;
	private int iSVPlayerMapX;
	private int iSVPlayerMapY;
	private int iSVPlayerDir;
	private int[] iSVPlayerItem;
	
	private int[] iSVMemberLife;
	
	private int[][][] iSVEventData;
	private int[][][] iSVMappingData;
	
	public static int iflag;
	
	private GameObject[] goMap;
	/// <summary>
	/// Found by name in Start; it stays null if the scene has no Camera_3DView object.
	/// </summary>
	private GameObject goCam;
	
	
	//variables 3Dアニメーション
	public static int iAnimeState;
	public static int iAnimeFrame;
	private long lAnimeTime;
	private int DANIME_TIME = 10;
	private int DANIME_KOMA = 5;
	
	/// <summary>
	/// Parallel to sAnimeObjectName and indexed by the DANIMEOBJNUM_ ids, so the 9 names in Start
	/// must keep the same order as those ids.
	/// </summary>
	private int[] iAnimeObjectNum;
	private string[] sAnimeObjectName;
	private int DANIMEOBJNUM_MEMBER_ATTACK = 0;
	private int DANIMEOBJNUM_ENEMY_ATTACK_0 = 1;
	private int DANIMEOBJNUM_ENEMY_ATTACK_1 = 2;
	private int DANIMEOBJNUM_ENEMY_ATTACK_2 = 3;
	private int DANIMEOBJNUM_ENEMY_ATTACK_3 = 4;
	private int DANIMEOBJNUM_MEMBER_HEAL_0 = 5;
	private int DANIMEOBJNUM_MEMBER_HEAL_1 = 6;
	private int DANIMEOBJNUM_MEMBER_HEAL_2 = 7;
	private int DANIMEOBJNUM_MEMBER_HEAL_3 = 8;
	private int DANIMEOBJNUM_MAX = 9;
	
	private int iEffectCnt;
	//variables 3Dアニメーション
	
	public static DungeonData Instance {
		// FindObjectOfType returns null when no DungeonData is loaded, so the lookup repeats on
		// each get until one exists.
		get {
			if (instance == null) {
				instance = (DungeonData)FindObjectOfType(typeof(DungeonData));
			}

			return instance;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Progress markers ("0 ", "1 ", "1_1 " and so on) are appended at checkpoints, so after a
		// failure the last marker shows how far Start got.
		sDebugStr2 = "";
		sDebugStr2 += "0 ";
		//****** debug  2012/09/29
		this.iSceneLoadCnt_MapView = 0;


		//ボタン座標の初期化
		rButtonRect = new Rect[20] {
			new Rect(OT.Sprite("Image_ButtonNext").rect.x, OT.Sprite("Image_ButtonNext").rect.y, OT.Sprite("Image_ButtonNext").rect.width, OT.Sprite("Image_ButtonNext").rect.height),
			new Rect(OT.Sprite("Image_ButtonYes").rect.x, OT.Sprite("Image_ButtonYes").rect.y, OT.Sprite("Image_ButtonYes").rect.width, OT.Sprite("Image_ButtonYes").rect.height),
			new Rect(OT.Sprite("Image_ButtonNo").rect.x, OT.Sprite("Image_ButtonNo").rect.y, OT.Sprite("Image_ButtonNo").rect.width, OT.Sprite("Image_ButtonNo").rect.height),
			new Rect(OT.Sprite("Image_ButtonUp-1").rect.x, OT.Sprite("Image_ButtonUp-1").rect.y, OT.Sprite("Image_ButtonUp-1").rect.width, OT.Sprite("Image_ButtonUp-1").rect.height),
			new Rect(OT.Sprite("Image_ButtonDown-1").rect.x, OT.Sprite("Image_ButtonDown-1").rect.y, OT.Sprite("Image_ButtonDown-1").rect.width, OT.Sprite("Image_ButtonDown-1").rect.height),
			new Rect(OT.Sprite("Image_ButtonLeft-1").rect.x, OT.Sprite("Image_ButtonLeft-1").rect.y, OT.Sprite("Image_ButtonLeft-1").rect.width, OT.Sprite("Image_ButtonLeft-1").rect.height),
			new Rect(OT.Sprite("Image_ButtonRight-1").rect.x, OT.Sprite("Image_ButtonRight-1").rect.y, OT.Sprite("Image_ButtonRight-1").rect.width, OT.Sprite("Image_ButtonRight-1").rect.height),
			new Rect(OT.Sprite("Image_ButtonAttack").rect.x, OT.Sprite("Image_ButtonAttack").rect.y, OT.Sprite("Image_ButtonAttack").rect.width, OT.Sprite("Image_ButtonAttack").rect.height),
			new Rect(OT.Sprite("Image_MemberBG_0").rect.x, OT.Sprite("Image_MemberBG_0").rect.y, OT.Sprite("Image_MemberBG_0").rect.width, OT.Sprite("Image_MemberBG_0").rect.height),
			new Rect(OT.Sprite("Image_MemberBG_1").rect.x, OT.Sprite("Image_MemberBG_1").rect.y, OT.Sprite("Image_MemberBG_1").rect.width, OT.Sprite("Image_MemberBG_1").rect.height),
			new Rect(OT.Sprite("Image_MemberBG_2").rect.x, OT.Sprite("Image_MemberBG_2").rect.y, OT.Sprite("Image_MemberBG_2").rect.width, OT.Sprite("Image_MemberBG_2").rect.height),
			new Rect(OT.Sprite("Image_MemberBG_3").rect.x, OT.Sprite("Image_MemberBG_3").rect.y, OT.Sprite("Image_MemberBG_3").rect.width, OT.Sprite("Image_MemberBG_3").rect.height),
			new Rect(OT.Sprite("Image_ItemBG_0").rect.x, OT.Sprite("Image_ItemBG_0").rect.y, OT.Sprite("Image_ItemBG_0").rect.width, OT.Sprite("Image_ItemBG_0").rect.height),
			new Rect(OT.Sprite("Image_ItemBG_1").rect.x, OT.Sprite("Image_ItemBG_1").rect.y, OT.Sprite("Image_ItemBG_1").rect.width, OT.Sprite("Image_ItemBG_1").rect.height),
			new Rect(OT.Sprite("Image_ItemBG_2").rect.x, OT.Sprite("Image_ItemBG_2").rect.y, OT.Sprite("Image_ItemBG_2").rect.width, OT.Sprite("Image_ItemBG_2").rect.height),
			new Rect(OT.Sprite("Image_ButtonMenu").rect.x, OT.Sprite("Image_ButtonMenu").rect.y, OT.Sprite("Image_ButtonMenu").rect.width, OT.Sprite("Image_ButtonMenu").rect.height),
			new Rect(OT.Sprite("Image_ButtonSuspend").rect.x, OT.Sprite("Image_ButtonSuspend").rect.y, OT.Sprite("Image_ButtonSuspend").rect.width, OT.Sprite("Image_ButtonSuspend").rect.height),
			new Rect(OT.Sprite("Image_ButtonRetire").rect.x, OT.Sprite("Image_ButtonRetire").rect.y, OT.Sprite("Image_ButtonRetire").rect.width, OT.Sprite("Image_ButtonRetire").rect.height),
			new Rect(OT.Sprite("Image_ButtonLoad").rect.x, OT.Sprite("Image_ButtonLoad").rect.y, OT.Sprite("Image_ButtonLoad").rect.width, OT.Sprite("Image_ButtonLoad").rect.height),
			new Rect(OT.Sprite("Image_ButtonReturn").rect.x, OT.Sprite("Image_ButtonReturn").rect.y, OT.Sprite("Image_ButtonReturn").rect.width, OT.Sprite("Image_ButtonReturn").rect.height)
		};
		
		// The length is 20, matching the DBUTTON_ ids 0 to 19.
		Debug.Log("DungeonData start()");
		Debug.Log("rButtonRect.len:" + rButtonRect.Length);
		
		goCam = GameObject.Find("Camera_3DView");
		
		//データの初期化
		iPlayerAction = DPLAYERACTION_NONE;
		iPlayerFloor = 0;
		
		// DEVENTTYPE_STAIR_END is the starting event state, with iEventProg and iStairProg both at
		// 0.
		iEventType = DEVENTTYPE_STAIR_END;
		iEventProg = 0;
		iStairProg = 0;
		
		//デバッグ用にメンバーを変更
		if (iDebugNum == 1) {
			MemberSelect.iSelectedMemberNum = 4;
			MemberSelect.iSelectedMember = new int[4] { CYVINORCommon.DJOB_ARCHER, CYVINORCommon.DJOB_NONE, CYVINORCommon.DJOB_NONE, CYVINORCommon.DJOB_NONE };
		}
		
		sDebugStr2 += "1 ";
		//キャラクターの初期化
		iSelectedMember = new int[] { CYVINORCommon.DJOB_NONE, CYVINORCommon.DJOB_NONE, CYVINORCommon.DJOB_NONE, CYVINORCommon.DJOB_NONE };
		//アイテムの初期化
		iPlayerItem = new int[] { DITEM_NONE, DITEM_NONE, DITEM_NONE };
		// Sized by the shared member count rather than the party size; the new-game loop below
		// fills it.
		iMemberLife = new int[CYVINORCommon.Instance.DMEMBER_MAX];
		
		sDebugStr2 += "1_1 ";
		//アイテム名の初期化
		sItemName = new string[] { "", "マップ", "扉の鍵", "シールド", "ペンデュラム", "ドワーフツール", "オークロッド", "ハルピュイアローブ",
									"ファイヤースクロール", "アーススクロール", "ウォータースクロール", "聖水", "ダグダの釜" };
		// Parallel to sItemName; some texts contain a line break so they fit the text area.
		sItemInfo = new string[] { "", "効果:地図を表示する", "効果:鍵の掛かった扉を開ける", "効果:矢の罠を1度だけ無効にす\nる", "効果:針の罠を1度だけ無効にす\nる", 
			"効果:爆弾の罠を1度だけ無効に\nする", "効果:落下天井の罠を1度だけ無\n効にする", 
			"効果:落とし穴の罠を1度だけ無\n効にする", "効果:木属性の敵を倒す", "効果:水属性の敵を倒す", 
			"効果:火属性の敵を倒す", "効果:敵を倒す", "効果:味方を1人復活させる" };
		// One use-timing value per item id, 13 in all, in the same order as sItemName.
		iItemUseTiming = new int[] {DITEMUSETIMING_MOVE, DITEMUSETIMING_AUTO, 
			DITEMUSETIMING_AUTO, DITEMUSETIMING_AUTO, 
			DITEMUSETIMING_AUTO, DITEMUSETIMING_AUTO, 
			DITEMUSETIMING_AUTO, DITEMUSETIMING_AUTO, 
			DITEMUSETIMING_BATTLE, DITEMUSETIMING_BATTLE, 
			DITEMUSETIMING_BATTLE, DITEMUSETIMING_BATTLE,
			DITEMUSETIMING_ALL};
		
		iItemProg = 0;
		iSwitchProg = 0;
		iTrapProg = 0;
		iMessageProg = 0;
		iGameOverProg = 0;
		iBlinkCnt = 100;
		// Three message slots, indexed by DMESSAGE_GET_ITEM (0) and the other DMESSAGE_ ids below
		// DMESSAGE_MAX.
		sMessageText = new string[] { "", "", "" };
		
		iBattleProg = DBATTLEPROG_NONE;
		sDebugStr2 += "1_2 ";
		
		//クリア情報の初期化
		iClearFlag = 0;
		iClearMember = new int[CYVINORCommon.Instance.DMEMBER_MAX];
		
		sDebugStr2 += "1_3 ";
		// Only normal mode (iDebugNum 0) switches to the dungeon BGM.
		if(iDebugNum == 0) {
			//BGM変更
			CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_DUNGEON);
		}
		
		sDebugStr2 += "1_4 ";
		//コマンドボタンの初期化
		iCommandPattern = DCOMMANDPATTERN_NONE;
		// SetCommandPattern is applied once for NONE. MOVE is then stored with the old value again
		// -1, without another SetCommandPattern call here.
		iCommandPatternOld = -1;
		SetCommandPattern();
		
		iCommandPattern = DCOMMANDPATTERN_MOVE;
		iCommandPatternOld = -1;
		
		sDebugStr2 += "2 ";
		//メッセージボードを非表示
		SetMessage2Draw(false);
		
		//メッセージ領域の初期化
		SetMessage2("");
		
		//データ保存無しで初期化
		iActionMember = -1;
		//選択アイテムの初期化
		iSelectedItem = -1;
		//ターン進行状態
		iTurnProg = DTURNPROG_PLAYER;
		
		sClearDungeonName = "";
		
		// Resume path: the dungeon list is read first, because the page search below walks
		// DungeonSelect.sDungeonName.
		if (CheckSuspendData() == true) {
			sDebugStr2 += "2_1 ";
			DungeonSelect.ReadListDataAssets();
			
			sDebugStr = "suspend game";
			// Zeroed placeholder slots before ReadSuspendData runs.
			iSelectedMember = new int[4] {0, 0, 0, 0};
			ReadSuspendData();
			
			for (int i = 0; i < DungeonSelect.sDungeonName.Length; i ++) {
				if (DungeonSelect.sDungeonName[i].CompareTo(sDungeonName) == 0) {
					// The list page is found by integer division. For example, a match at index 12
					// with DONEPAGEBUTTON_NUM 5 gives page 2. If no name matches, iListIndex keeps
					// its value.
					DungeonSelect.iListIndex = i / DungeonSelect.DONEPAGEBUTTON_NUM;
					break;
				}
			}
			bSuspendFlag = true;
		} else {
			sDebugStr2 += "2_2 ";
			//デバッグ用にダンジョンを変更
			if(iDebugNum == 1) {
				// The debug party is one member with all four slots set to job 1. The dungeon
				// loaded below is sDebugDungeon, not this file name.
				sDungeonFileName = "テスト";
				iSelectedMemberNum = 1;
				iSelectedMember = new int[4] {1, 1, 1, 1};
			} else {
				sDungeonFileName = DungeonSelect.sDungeonFileName[DungeonSelect.iSelectedDungeon];
				iSelectedMemberNum = MemberSelect.iSelectedMemberNum;
				// Copied element by element into a new array, so its length follows
				// MemberSelect's. The icon code below reads slots 0 to 3, so it needs at least
				// four entries.
				iSelectedMember = new int[MemberSelect.iSelectedMember.Length];
				for(int i = 0; i < iSelectedMember.Length; i ++) {
					iSelectedMember[i] = MemberSelect.iSelectedMember[i];
				}
			}
			
			// For example, with iSelectedMemberNum 2 and four slots, the result is {1, 1, 0, 0}.
			for(int i = 0; i < iMemberLife.Length; i ++) {
				iMemberLife[i] = 0;
				if(i < iSelectedMemberNum) {
					iMemberLife[i] = 1;
				}
			}
			
			if(iDebugNum == 1) {
				//internal list file read
				ReadDungeonDataAssets(sDebugDungeon);
			} else {
				// An iFilePath of 0 loads the dungeon from bundled assets; any other value reads
				// it as a file.
				if(DungeonSelect.iFilePath == 0) {
					//internal list file read
					ReadDungeonDataAssets(sDungeonFileName);
				} else {
					//DungeonSelect.filelists file read
					ReadDungeonData(sDungeonFileName);
				}
			}
			
			//プレイヤー情報の初期化
			iPlayerMapX = iIn[iPlayerFloor, 0];
			// iIn must already be filled by the read above. Row iPlayerFloor (0 here) gives x, y
			// and direction.
			iPlayerMapY = iIn[iPlayerFloor, 1];
			iPlayerDir = iIn[iPlayerFloor, 2];
			
			bSuspendFlag = false;
		}
		
		sDebugStr2 += "2_3 ";
		// Clear data is read only in normal mode, after the dungeon and party are set.
		if(iDebugNum == 0) {
			//クリア情報読み込み
			ReadSaveData();
		}
		sDebugStr2 += "4 ";
		// Each member sprite gets texIcon for its slot's job id. GameObject.Find returns null if
		// the object is missing, and the renderer access then throws.
		GameObject goImgMemberBG = GameObject.Find("Image_MemberBG_0");
		//****** debug  2012/09/29
		goImgMemberBG.renderer.material.mainTexture = texIcon[iSelectedMember[0]];
		
		goImgMemberBG = GameObject.Find("Image_MemberBG_1");
		goImgMemberBG.renderer.material.mainTexture = texIcon[iSelectedMember[1]];
		
		goImgMemberBG = GameObject.Find("Image_MemberBG_2");
		goImgMemberBG.renderer.material.mainTexture = texIcon[iSelectedMember[2]];
		
		goImgMemberBG = GameObject.Find("Image_MemberBG_3");
		goImgMemberBG.renderer.material.mainTexture = texIcon[iSelectedMember[3]];
		
		//アイテム背景
		for(int i = 0; i < iPlayerItem.Length; i ++) {
			// Each item slot shows texItem for the id it holds. After the reset above every slot
			// holds DITEM_NONE (0) unless ReadSuspendData changed it.
			GameObject goImgItemBG = GameObject.Find("Image_ItemBG_" + i);
			goImgItemBG.renderer.material.mainTexture = texItem[iPlayerItem[i]];
		}
		
		//3Dアニメーション初期化
		sAnimeObjectName = new string[] {	"Image_Effect_Attack_Member", 
											"Image_Effect_Attack_Enemy_0", "Image_Effect_Attack_Enemy_1", 
											"Image_Effect_Attack_Enemy_2", "Image_Effect_Attack_Enemy_3",
											"Image_Effect_Heal_Member_0", "Image_Effect_Heal_Member_1",
											"Image_Effect_Heal_Member_2", "Image_Effect_Heal_Member_3" };
		// Every effect object starts with a count of 0 and a disabled renderer, so no effect is
		// drawn until it is enabled again.
		iAnimeObjectNum = new int[DANIMEOBJNUM_MAX];
		for(int i = 0; i < DANIMEOBJNUM_MAX; i ++) {
			iAnimeObjectNum[i] = 0;
			//アニメ用オブジェクトを非表示
			GameObject goImgEffect = GameObject.Find(sAnimeObjectName[i]);
			goImgEffect.renderer.enabled = false;
		}
		
		// Set only at the end of Start, after the dungeon data, player position and textures are
		// in place.
		b3DViewLoadFlag = true;
		
		sDebugStr2 += "5 ";
	}
	
	// Update is called once per frame
	void Update () {
	}
}
