/*
 * Holds game-wide constants and helpers shared by the scenes. These include index constants for
 * fades, sounds, jobs, elements and skills, per-job tables filled in Awake, rectangle conversion
 * into the 480x800 touch space, and a screen fade. The fade runs on static state, so every scene
 * shares it. A scene calls fadeInit once and then fadeProc each frame. SetFadeOut with a scene
 * name starts a fade to black that ends in DFADE_OUT_END, after which the caller loads sFadeScene.
 */
using UnityEngine;

public class CYVINORCommon : MonoBehaviour {
	/// <summary>
	/// Alpha step per fadeProc call. At 0.1 a full fade in or out takes about ten calls, with the
	/// last one clamped to exactly 0 or 1.
	/// </summary>
	static public float DFADE_NUM = 0.1f;
	/// <summary>
	/// Left at zero by default, so DFADE_IN is 0 and the four fade states are 0 to 3.
	/// </summary>
	static public int DFADE_IN;
	static public int DFADE_IDLE = 1;
	static public int DFADE_OUT = 2;
	static public int DFADE_OUT_END = 3;
	
	/// <summary>
	/// Zero by default; BGM and jingle indexes run 0 to 6 and must match the order of
	/// CYVINORSound.acBGM.
	/// </summary>
	static public int DSOUND_BGM_BATTLE;
	static public int DSOUND_BGM_DUNGEON = 1;
	static public int DSOUND_BGM_GOAL = 2;
	static public int DSOUND_BGM_TITLE = 3;
	static public int DSOUND_JINGLE_GAMEOVER = 4;
	static public int DSOUND_JINGLE_GOAL = 5;
	static public int DSOUND_JINGLE_WIN = 6;
	/// <summary>
	/// Zero by default; effect indexes run 0 to 23 and must match the order of CYVINORSound.acSE.
	/// </summary>
	static public int DSOUND_SE_ARROW;
	static public int DSOUND_SE_BEEP = 1;
	static public int DSOUND_SE_BOM = 2;
	static public int DSOUND_SE_BOSU = 3;
	static public int DSOUND_SE_CLOSE = 4;
	static public int DSOUND_SE_DOOR = 5;
	static public int DSOUND_SE_FALL = 6;
	static public int DSOUND_SE_FM = 7;
	static public int DSOUND_SE_GORO = 8;
	static public int DSOUND_SE_HIT_ARROW = 9;
	static public int DSOUND_SE_HIT_DAMAGE = 10;
	static public int DSOUND_SE_HIT_ATTACK = 11;
	static public int DSOUND_SE_KACHI_BTN = 12;
	static public int DSOUND_SE_KACHI_SWITCH = 13;
	static public int DSOUND_SE_METAL27 = 14;
	static public int DSOUND_SE_METAL32 = 15;
	static public int DSOUND_SE_ON_TRAP = 16;
	static public int DSOUND_SE_POWER14 = 17;
	static public int DSOUND_SE_POWER23 = 18;
	static public int DSOUND_SE_POWER32 = 19;
	static public int DSOUND_SE_STEP_STAIR = 20;
	static public int DSOUND_SE_STEP_ONE = 21;
	static public int DSOUND_SE_WARP = 22;
	static public int DSOUND_SE_WEAPON = 23;
	
	/// <summary>
	/// Current fade state, one of the DFADE_* values. Being static, it is shared by all scenes and
	/// instances.
	/// </summary>
	public static int iFadeState;
	/// <summary>
	/// Set by SetFadeOut and read by the caller once the fade reaches DFADE_OUT_END; fadeInit
	/// clears it.
	/// </summary>
	public static string sFadeScene;
	
	protected static CYVINORCommon instance;

	/// <summary>
	/// Found lazily on first use; returns null if no CYVINORCommon is in the scene.
	/// </summary>
	public static CYVINORCommon Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((CYVINORCommon) FindObjectOfType(typeof(CYVINORCommon)));
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Job ids index the per-job tables built in Awake, and DJOB_MAX, 12, is their length.
	/// </summary>
	static public int DJOB_NONE = 0;
	static public int DJOB_WARRIOR = 1;
	static public int DJOB_ARCHER = 2;
	static public int DJOB_WIZARD = 3;
	static public int DJOB_SAMURAI = 4;
	static public int DJOB_GUARDIAN = 5;
	static public int DJOB_NINJA = 6;
	static public int DJOB_MECHANICAL = 7;
	static public int DJOB_RANGER = 8;
	static public int DJOB_KNIGHT = 9;
	static public int DJOB_THIEF = 10;
	static public int DJOB_ROBO = 11;
	static public int DJOB_MAX = 12;
	
	public int DMEMBER_MAX = 4;
	
	/// <summary>
	/// The element and skill codes are instance fields, so they are read through Instance; the job
	/// tables in Awake store these values.
	/// </summary>
	public int DELEMENTAL_FIRE = 0;
	public int DELEMENTAL_WIND = 1;
	public int DELEMENTAL_AQUA = 2;
	public int DELEMENTAL_NONE = 3;
	public int DELEMENTAL_ALL = 4;
	
	public int DSKILL_NONE = 0;
	public int DSKILL_SAMURAI = 1;
	public int DSKILL_GUARDIAN = 2;
	public int DSKILL_NINJA = 3;
	public int DSKILL_MECHANICAL = 4;
	public int DSKILL_RANGER = 5;
	public int DSKILL_KNIGHT = 6;
	public int DSKILL_THIEF = 7;
	public int DSKILL_ROBO = 8;
	
	public string[] sJobName;
	public string[] sJobInfo_Eleme;
	public string[] sJobInfo_Skill;
	
	public int[] iJobElemental;
	public int[] iJobSkill;
	
	//***************************************************************
	//
	//	初期化
	//
	//***************************************************************
	void Awake()
	{
		// All five job tables have DJOB_MAX entries indexed by DJOB_* value, with entry 0
		// belonging to DJOB_NONE. A new job must be added at the same position in every table.
		sJobName = new string[] {
			string.Empty,
			"ウォーリア",
			"アーチャー",
			"ウィザード",
			
			"サムライ",
			"ガーディアン",
			"ニンジャ",
			"メカニック",
			"レンジャー",
			"ナイト",
			"シーフ",
			"ロボット"};
			
		// Only jobs 1 to 3 get an element, fire, wind and aqua in that order. Every other job,
		// DJOB_NONE included, maps to DELEMENTAL_NONE.
		iJobElemental = new int[] {
			DELEMENTAL_NONE,
			DELEMENTAL_FIRE,
			DELEMENTAL_WIND,
			DELEMENTAL_AQUA,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE,
			DELEMENTAL_NONE};
			
		// Jobs 0 to 3 have no skill; jobs 4 to 11 map one to one onto DSKILL_SAMURAI through
		// DSKILL_ROBO.
		iJobSkill = new int[] {
			DSKILL_NONE,
			DSKILL_NONE,
			DSKILL_NONE,
			DSKILL_NONE,
			
			DSKILL_SAMURAI,
			DSKILL_GUARDIAN,
			DSKILL_NINJA,
			DSKILL_MECHANICAL,
			DSKILL_RANGER,
			DSKILL_KNIGHT,
			DSKILL_THIEF,
			DSKILL_ROBO};
			
		sJobInfo_Eleme = new string[] {
			string.Empty,
			"属性:火",
			"属性:木",
			"属性:水",
			"属性:無",
			"属性:無",
			"属性:無",
			"属性:無",
			"属性:無",
			"属性:無",
			"属性:無",
			"属性:無"};
			
		sJobInfo_Skill = new string[] {
			string.Empty,
			"スキル:なし",
			"スキル:なし",
			"スキル:なし",
			
			"スキル:自分の命と引き換えに敵\nを1体倒す。",
			"スキル:敵の先制攻撃を無効にす\nる。",
			"スキル:矢の罠を無効にする。",
			"スキル:爆弾の罠を無効にする。",
			"スキル:落とし穴の罠を無効にす\nる。",
			"スキル:自分の命と引き換えに死\n亡する罠を1回無効にする。",
			"スキル:鍵の掛かっている扉を開\nける。",
			"スキル:マッピングしていない場\n所の情報を地図に表示する。"};
	}

	//***************************************************************
	//
	//	カメラ座標系の画面補正
	//
	//***************************************************************
	public Rect ReviseRect(Rect rect)
	{
		// Flips rect.y against a height H. H is 800 when the screen is at least as wide as
		// 480:800, otherwise 480 scaled by the screen's height/width. On a 480x900 screen H is
		// 900, so y=100 with height 50 becomes 900-100-50=750; on 600x800 it becomes
		// 800-100-50=650.
		float aspect = 480f / 800f;
		//横長
		if (aspect > (float)Screen.width/(float)Screen.height)
		{
			//確定
			rect.y = (480f * ((float)Screen.height/(float)Screen.width)) - rect.y - rect.height;
		}
		//縦長
		else
		{
			//確定
			rect.y = 800f - rect.y - rect.height;
		}
		return rect;
	}
	
	public float ReviseY(float num)
	{
		return num * -1;
	}
	
	//矩形の上下反転
	public Rect HitRect(Rect rect)
	{
		Rect retRect = rect;
		// Negating y+height and then flipping in ReviseRect leaves y' = H + y. With H=800, y=-300
		// and height 50, this gives 250 and then 800-250-50=500. Width and height are unchanged,
		// giving the form CYVINORInput's rect checks compare against.
		retRect.y = ReviseY(rect.y + retRect.height);
		
		return ReviseRect(retRect);
	}
	
	//ランダム
	public int getRandom(int max)
	{
		// The int overload of Random.Range excludes max, so results run from 0 to max-1.
		return Random.Range(0,max);
	}
	
	//画像の表示切替
	public void SetEnable_GameObject(string path,bool flag)
	{
		GameObject gameObj = GameObject.Find(path);
		
		gameObj.renderer.enabled = flag;
	}
	
	public void fadeInit()
	{
		// Starts fully black and fading in. It must run before the first fadeProc in a scene so
		// the static state left by the previous scene is reset.
		iFadeState = DFADE_IN;
		OT.Sprite("Image_BG_Fade").alpha = 1.0f;
		sFadeScene = string.Empty;
	}
	
	public int fadeProc()
	{
		// Only DFADE_IN and DFADE_OUT change alpha; in DFADE_IDLE and DFADE_OUT_END the state is
		// just returned.
		if ( iFadeState == DFADE_IN )
		{
			OT.Sprite("Image_BG_Fade").alpha -= DFADE_NUM;
			
			if ( OT.Sprite("Image_BG_Fade").alpha <= 0.0f )
			{
				// The clamp sets alpha exactly to the limit, since repeated 0.1 float steps can
				// pass it.
				OT.Sprite("Image_BG_Fade").alpha = 0.0f;
				iFadeState = DFADE_IDLE;
			}
		}
		else if ( iFadeState == DFADE_OUT )
		{
			OT.Sprite("Image_BG_Fade").alpha += DFADE_NUM;
			
			if ( OT.Sprite("Image_BG_Fade").alpha >= 1.0f )
			{
				OT.Sprite("Image_BG_Fade").alpha = 1.0f;
				iFadeState = DFADE_OUT_END;
			}
		}
		return iFadeState;
	}
	
	public void SetFadeOut(string scene)
	{
		// An empty name is ignored and the fade state stays as it was.
		if ( scene.CompareTo(string.Empty) != 0 )
		{
			iFadeState = DFADE_OUT;
			sFadeScene = scene;
		}
	}
}
