/*
 * Runs a dungeon selection screen laid out as pages of five buttons. Start loads the dungeon list
 * from a CSV resource and a clear flag for each dungeon from its save file. It then works out how
 * many pages are unlocked, places the buttons, and checks whether a just-cleared dungeon on the
 * shown page needs a clear effect. Each frame, Update waits for any fade, then handles one of
 * three things: swipe dragging and release, a page-scroll animation easing toward its target, or
 * the two-step clear-marker animation, which blocks input while it runs. SetButtonInfo redraws
 * buttons and markers for the previous, current and next page.
 */
using UnityEngine;
using System.IO;
// -------------------------------------------------
// ダンジョン選択シーン
// -------------------------------------------------
public class DungeonSelect : MonoBehaviour {
	//方向
	private const int DLEFT = 1;
	/// <summary>
	/// Together with DLEFT and the next two constants, these are the values of iScrollDir, where 0
	/// means no animation is running; DLEFT and DRIGHT change page, and the DRETURN values slide
	/// the current page back to rest.
	/// </summary>
	private const int DRIGHT = 2;
	private const int DRETURN_LEFT = 3;
	private const int DRETURN_RIGHT = 4;
	//デバッグ用
	private int iDebugNum;
	/// <summary>
	/// When true, Start sets iClearPage to 5, which is above every page index 0..4, so no page is
	/// drawn or treated as locked.
	/// </summary>
	private bool bDebugDungeonUnLock;//ダンジョン解除フラグ
	/// <summary>
	/// Reset when a touch begins and incremented on each frame it is held, but only while iDebugNum
	/// is above 0; OnGUI shows it.
	/// </summary>
	private int iTouchCnt;
	private float fTime;
	//矩形領域
	private Rect[] rButtonRect;
	// ---------------
	// デバッグ用
	// ---------------
	private string res;
	private string debugStr;
	public static string[] sTitle;				// メッセージウィンドウに表示する各見出し
	public static string[] sMain;
	//リストスクロール
	private int iScrollDir;		//スクロールする方向
	/// <summary>
	/// Static, so the page shown survives a reload of this scene; Start uses it without resetting
	/// it. Update keeps it within 0..DPAGE_MAX-1.
	/// </summary>
	public static int iListIndex;	// 現在の1ページ目のインデックス
	/// <summary>
	/// Horizontal offset in pixels of all three pages from their rest positions. While dragging it
	/// follows SlideX; during animation it moves by iScrollMoveX each frame.
	/// </summary>
	private int iScrollPosX;
	/// <summary>
	/// Per-frame step of the scroll animation, halved after each frame with a floor of 1.
	/// </summary>
	private int iScrollMoveX;	//スクロールX座標移動値
	//ダンジョンデータ
	public static string[] sDungeonFileName;
	public static string[] sDungeonName;
	public static int[] iLevel;
	public static int[] iDungeonCapacity;	//持ち込み最大数(未）
	public static int[] iFloorNum;
	/// <summary>
	/// The first byte of each dungeon's save file, or 0 if there is no file; anything above 0
	/// counts as cleared.
	/// </summary>
	public static int[] iClearFlag;			//クリアフラグ
	//データファイルパス
	public static int iFilePath;
	//ダンジョンボタン選択
	public static int iSelectedDungeon;
	//クリア演出
	private int iClearEffectState;
	/// <summary>
	/// Slot 0..4 on the current page; it stays at its default 0 if no name matches.
	/// </summary>
	private int iClearDungeonNum;	//クリアしたダンジョンの順番
	private float fClearScaleX;
	//一人プレイ用ページ進行
	private int DPAGE_MAX = 5;
	/// <summary>
	/// Pixel distance between page columns (-450, 40 and 530 are 490 apart), and also the drag
	/// distance that completes a page change.
	/// </summary>
	private int DPAGE_SPACE = 490;
	/// <summary>
	/// Highest page index that can be entered; page p is open when p &lt;= iClearPage.
	/// </summary>
	private int iClearPage;	//クリアしているページ
	public static int DONEPAGEBUTTON_NUM = 5;
	
	//===============================
	// 初期設定
	//===============================
	void Start() {
		//フェードイン初期設定
		CYVINORCommon.Instance.fadeInit();
		
		//スクロール初期値セット
		fTime = 0;
		iScrollDir = 0;
		iScrollPosX = 0;
		iScrollMoveX = 0;
		
		//データファイルパス
		iFilePath = 0;
		
		//ページ送りボタンパス設定
		for( int i=0; i<DPAGE_MAX; i++ ) {
			GameObject objPrefab = null;
			GameObject obj = null;
			// The template is found by its exact name, and clones are renamed, so each pass copies
			// the original. The x formula centres the dots on 240: 240-(4*32)/2+i*32 gives 176,
			// 208, 240, 272, 304.
			objPrefab = GameObject.Find("Image_PageControl");
			obj = (GameObject) Instantiate(objPrefab);
			obj.name = "Image_PageControl_"+i;
			obj.transform.position = new Vector3( 240-((DPAGE_MAX-1)*32)/2+i*32, -630, -490 );
		}
		GameObject objDestroy = GameObject.Find("Image_PageControl");
		// Removed only after the loop, since every pass looks it up.
		Object.DestroyObject( objDestroy );
		
		// ---------------
		// CSVファイルから読み込み
		// ---------------
		ReadListDataAssets();
		
		//一人用クリアページ算出
		int iClearFlagCnt = 0;
		// Counts cleared dungeons and, at the end of each group of five (i = 4, 9, ...), opens one
		// more page if every dungeon so far is cleared; the first incomplete group stops the
		// count. Example: 12 dungeons with the first 5 and 2 of the next 5 cleared gives 5 == 5 at
		// i=4 (page 1 opens), then 7 != 10 at i=9, so iClearPage is 1.
		iClearPage=0;
		for (int i = 0; i < sDungeonName.Length; i++) {
			if(iClearFlag[i]>0) iClearFlagCnt++;
			if(i>0&&(i+1)%DONEPAGEBUTTON_NUM==0) {
				if(iClearFlagCnt == i+1) {
					iClearPage++;
				}
				else {
					break;
				}
			}
		}
		if(bDebugDungeonUnLock)iClearPage=5;
		
		//ページごとに各ボタン情報更新
		SetButtonInfo(iListIndex);
		
		// ボタンの矩形領域の取得
		rButtonRect =
			new Rect[6] {
			new Rect(OT.Sprite("Image_ButtonRect_0") .rect.x, OT.Sprite("Image_ButtonRect_0") .rect.y, OT.Sprite("Image_ButtonRect_0") .rect.width,  OT.Sprite("Image_ButtonRect_0") .rect.height),
			new Rect(OT.Sprite("Image_ButtonRect_1") .rect.x, OT.Sprite("Image_ButtonRect_1") .rect.y, OT.Sprite("Image_ButtonRect_1") .rect.width,  OT.Sprite("Image_ButtonRect_1") .rect.height),
			new Rect(OT.Sprite("Image_ButtonRect_2") .rect.x, OT.Sprite("Image_ButtonRect_2") .rect.y, OT.Sprite("Image_ButtonRect_2") .rect.width,  OT.Sprite("Image_ButtonRect_2") .rect.height),
			new Rect(OT.Sprite("Image_ButtonRect_3") .rect.x, OT.Sprite("Image_ButtonRect_3") .rect.y, OT.Sprite("Image_ButtonRect_3") .rect.width,  OT.Sprite("Image_ButtonRect_3") .rect.height),
			new Rect(OT.Sprite("Image_ButtonRect_4") .rect.x, OT.Sprite("Image_ButtonRect_4") .rect.y, OT.Sprite("Image_ButtonRect_4") .rect.width,  OT.Sprite("Image_ButtonRect_4") .rect.height),
			new Rect(OT.Sprite("Image_ButtonReturn") .rect.x, OT.Sprite("Image_ButtonReturn") .rect.y, OT.Sprite("Image_ButtonReturn") .rect.width,  OT.Sprite("Image_ButtonReturn") .rect.height)
		};
		
		CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_TITLE);
		
		//クリア状況
		iClearEffectState = 0;
		//フィールドにクリア挑戦中のダンジョンがないか調べ、あればクリア演出をあわせて行わせる
		try {
			debugStr = "sClearDungeonName:"+DungeonData.sClearDungeonName+"\n";
			// A non-empty name always starts the effect (state 1), but a matching name is only
			// searched for on the page currently shown. The matching slot's centre clear marker is
			// hidden so the animation can reveal it. Any exception in this block is caught and
			// ignored; the state keeps whatever value it had reached.
			if(DungeonData.sClearDungeonName.CompareTo(string.Empty)!=0) {
				iClearEffectState = 1;
				for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
					// The length check comes first, so slots past the end of the list are never
					// indexed.
					if(((iListIndex*DONEPAGEBUTTON_NUM)+i<sDungeonName.Length)&&(DungeonData.sClearDungeonName.CompareTo(sDungeonName[(iListIndex*DONEPAGEBUTTON_NUM)+i])==0)) {
						GameObject objclear = GameObject.Find("Image_ClearFlag_C_"+i);
						objclear.renderer.enabled = false;
						debugStr = "onaji no atta\n";
						iClearDungeonNum=i;
						break;
					}
				}
			}
		}
		catch(System.Exception){}
		//テキストメッセージ初期値
		GameObject objtext = GameObject.Find("Text_Message");
		TextMesh text = (TextMesh)objtext.GetComponent("TextMesh");
		text.text = "探索するダンジョンを選択して\nください。";
	}
	
	//===============================
	// デバッグ情報表示
	//===============================
	void OnGUI() {
		// The overlay is drawn only when iDebugNum is above 0.
		if (iDebugNum > 0) {
			res = "ver:0.0.1\n";
			res += "iTouchCnt:" + iTouchCnt + "\n";
			res += debugStr;
			GUI.Label(new Rect(0,0,Screen.width, Screen.height), res);
		}
	}
	
	//===============================
	// 更新処理
	//===============================
	void Update() {
		//フェードイン処理
		int fadeState = CYVINORCommon.Instance.fadeProc();
		// While a fade is running nothing else is handled. When a fade-out finishes, the scene
		// named in CYVINORCommon.sFadeScene is loaded.
		if(fadeState != CYVINORCommon.DFADE_IDLE) {
			if(fadeState == CYVINORCommon.DFADE_OUT_END) {
				Application.LoadLevel(CYVINORCommon.sFadeScene);
			}
			return;
		}

		// Input is polled before any of the SlideX, touch or release queries below.
		CYVINORInput.Instance.InputControl();

		// States 1 and 2 run the clear-marker animation; no input is handled until it returns to
		// 0.
		if(iClearEffectState == 0) {//クリア表示四角演出なし
			if(iScrollDir == 0) {//スクロールしていない
				//左フリック、右フリック処理
				if(CYVINORInput.Instance.SlideX() < -10 || CYVINORInput.Instance.SlideX() > 10) {
					//スクロールベース場所取得
					iScrollPosX = (int)CYVINORInput.Instance.SlideX();
					//ボタンとフラグ玉スクロールさせる
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						// Buttons are named by their global dungeon index, so page p uses
						// Image_Button_D(p*5) to D(p*5+4). They sit at -450, 40 and 530 for the
						// previous, current and next page, each shifted by the drag.
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530+iScrollPosX);
						
						// Markers reuse five fixed slot objects per column, placed 360 (clear) or
						// 198/199 (lock) pixels right of their button.
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+iScrollPosX+199);
					}
				}//スライドそのまま離した
				else if(iScrollPosX != 0) {
					// Reached once SlideX falls back inside ±10 while an offset remains, which is
					// taken as a release. More than 100 px changes page; a smaller offset slides
					// back.
					if(iScrollPosX > 100) {
						if(iListIndex == 0) {//左端
							// There is no page left of page 0, so a rightward swipe only slides
							// back.
							iScrollDir = DRETURN_LEFT;
							iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
						}
						else {//その他
							iScrollDir = DRIGHT;
							// Only the remaining distance is covered. Example: release at +150
							// gives (490-150)/2 = 170; positions then run 320, 405, 447, 468, 478,
							// 483, 485, and from there rise by 1 per frame until 490 ends the
							// scroll.
							iScrollMoveX = (DPAGE_SPACE-Mathf.Abs(iScrollPosX))/2;
						}
					}
					else if(iScrollPosX < -100) {
						// The right edge is page DPAGE_MAX-1, which is 4.
						if(iListIndex == DPAGE_MAX-1) {//右端
							iScrollDir = DRETURN_RIGHT;
							iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
						}
						else {//その他
							iScrollDir = DLEFT;
							iScrollMoveX = (DPAGE_SPACE-Mathf.Abs(iScrollPosX))/2;
						}
					}
					else if(iScrollPosX > 0) {
						iScrollDir = DRETURN_LEFT;
						iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
					}
					else if(iScrollPosX < 0) {
						iScrollDir = DRETURN_RIGHT;
						iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
					}
				}//決定処理
				else {
					//デバッグタッチはじめ
					if(iDebugNum > 0 && CYVINORInput.Instance.CheckTouch(false)) {
						iTouchCnt = 0;
					}//デバッグタッチ中
					else if(iDebugNum > 0 && CYVINORInput.Instance.CheckTouching()) {
						iTouchCnt++;
					}
					//ダンジョン選択ボタンを押した
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						// Only slots that hold a dungeon respond. The global index is
						// iListIndex*5+i.
						if(((iListIndex*DONEPAGEBUTTON_NUM)+i<sDungeonName.Length)&&(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[i]), false))) {
							// Selectable when the global index is below (iClearPage+1)*5, meaning
							// its page is at most iClearPage. With iClearPage 1, indices 0..9 go
							// on and index 10 beeps.
							if((iClearPage+1)*DONEPAGEBUTTON_NUM > (iListIndex*DONEPAGEBUTTON_NUM)+i) {
								//TAP SE
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_KACHI_BTN);
								iSelectedDungeon = ((iListIndex*DONEPAGEBUTTON_NUM)+i);
								iFilePath=0;
								// The scene change happens in a later Update, once the fade-out
								// ends.
								CYVINORCommon.Instance.SetFadeOut("Scene_DungeonInfo");
							}
							else {//BEEP SE
								CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_BEEP);
							}
						}
					}
					//戻るボタンを押した
					if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[DONEPAGEBUTTON_NUM]), true)) {
						// rButtonRect[DONEPAGEBUTTON_NUM] is the sixth rectangle, the return
						// button.
						CYVINORCommon.Instance.SetFadeOut("Scene_Title");
					}
				}
			}else {//スクロール中
				bool bEndFlag = false;
				if(iScrollDir == DLEFT) {//左へスクロール
					iScrollPosX -= iScrollMoveX;
					//ボタンとフラグ玉スクロールさせる
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530+iScrollPosX);
						
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+iScrollPosX+199);
					}
					// One full page width has been passed. The index moves, is clamped to the last
					// page, and SetButtonInfo redraws around the new page.
					if(iScrollPosX <= -DPAGE_SPACE) {
						iListIndex++;
						if(iListIndex >= DPAGE_MAX) {
							iListIndex = DPAGE_MAX-1;
						}
						SetButtonInfo(iListIndex);
						bEndFlag = true;
					}
				}
				else if(iScrollDir == DRIGHT) {//右へスクロール
					iScrollPosX += iScrollMoveX;
					//ボタンとフラグ玉スクロールさせる
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530+iScrollPosX);
						
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+iScrollPosX+199);
					}
					if(iScrollPosX >= DPAGE_SPACE) {
						// Moving right shows the previous page, clamped at page 0.
						iListIndex--;
						if(iListIndex < 0) {
							iListIndex = 0;
						}
						SetButtonInfo(iListIndex);
						bEndFlag =true;
					}
				}
				
				if(iScrollDir == DRETURN_LEFT) {
					iScrollPosX-=iScrollMoveX;
					//ボタンとフラグ玉スクロールさせる
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530+iScrollPosX);
						
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+iScrollPosX+199);
					}
					// Sliding back ends once the offset crosses 0, so it may overshoot by up to
					// one step before the reset below puts everything at rest.
					if(iScrollPosX <= 0) bEndFlag = true;
				}
				else if(iScrollDir == DRETURN_RIGHT) {
					iScrollPosX+=iScrollMoveX;
					//ボタンとフラグ玉スクロールさせる
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40+iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530+iScrollPosX);
						
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+iScrollPosX+360);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+iScrollPosX+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+iScrollPosX+199);
					}
					if(iScrollPosX >= 0) bEndFlag = true;
				}
				
				//スクロール遅くする
				iScrollMoveX /= 2;
				// The floor of 1 keeps the animation moving, so the end condition is always
				// reached.
				if(iScrollMoveX<1) iScrollMoveX = 1;
				
				//スクロール終了、位置をリセット
				if(bEndFlag) {
					// The rest positions are used with the updated iListIndex, so the new page
					// sits in the centre column.
					for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex-1)*DONEPAGEBUTTON_NUM)), -450);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex)*DONEPAGEBUTTON_NUM)), 40);
						CYVINORSprite.Instance.ObjectSetXPos("Image_Button_D"+(i+((iListIndex+1)*DONEPAGEBUTTON_NUM)), 530);
						
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_L_" + i, -450+360); //-90
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_C_" + i, 40+360);	//400
						CYVINORSprite.Instance.ObjectSetXPos("Image_ClearFlag_R_" + i, 530+360);	//890
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_L_" + i, -450+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_C_" + i, 40+198);
						CYVINORSprite.Instance.ObjectSetXPos("Image_LockFlag_R_" + i, 530+199);
					}
					// Returns to idle, so the next frame reads swipes and taps again.
					iScrollDir = 0;
					iScrollPosX = 0;
				}
			}
		}else if(iClearEffectState == 1) {//クリアした演出始め
			//表示演出準備
			fClearScaleX = 288f;	
			// The marker starts at 288 by 144; Y is always half of X.
			CYVINORSprite.Instance.ObjectSetScaleX("Image_ClearFlag_C_"+iClearDungeonNum, fClearScaleX);
			CYVINORSprite.Instance.ObjectSetScaleY("Image_ClearFlag_C_"+iClearDungeonNum, fClearScaleX/2);
			GameObject objflag;
			objflag = GameObject.Find("Image_ClearFlag_C_"+iClearDungeonNum);
			// Shown again after Start hid it.
			objflag.renderer.enabled = true;
			//演出
			iClearEffectState++;
		}else if(iClearEffectState == 2) {//クリアした演出ポップアップ
			// Shrinks by 30 per frame: 288, 258, ... 108. On the seventh frame the value drops to
			// 78, at or below 96, so the marker is fixed at 96 by 48 and the sound plays.
			CYVINORSprite.Instance.ObjectSetScaleX("Image_ClearFlag_C_"+iClearDungeonNum, fClearScaleX);
			CYVINORSprite.Instance.ObjectSetScaleY("Image_ClearFlag_C_"+iClearDungeonNum, fClearScaleX/2);
			fClearScaleX -= 30f;
			if(fClearScaleX <= 96f) {
				CYVINORSound.Instance.PlaySoundSE(5, CYVINORCommon.DSOUND_SE_BOSU);//クリア爆発音
				CYVINORSprite.Instance.ObjectSetScaleX("Image_ClearFlag_C_"+iClearDungeonNum, 96f);
				CYVINORSprite.Instance.ObjectSetScaleY("Image_ClearFlag_C_"+iClearDungeonNum, 96f/2);
				//演出が終わったのでクリアダンジョンを初期値に戻す（次回何度も処理されてしまうので）
				DungeonData.sClearDungeonName = string.Empty;
				//演出が終わったので演出なし状態に戻す
				iClearEffectState = 0;
			}
		}
	}
	
	//=============================================================
	// CSVリストデータ読み込み
	//=============================================================
	public static void ReadListDataAssets() {
		// Fills the static dungeon arrays, one entry per CSV line. The fields are file name,
		// display name, level, capacity and floor count, and int.Parse throws on a non-numeric
		// field. Entries after an early blank line keep default values.
		string[] sList;
		int iLine =0;
		Debug.Log("ReadListDataAssets()");
		//静的アセットからデータを読み込み、各データに配置する
		TextAsset csvFile = Resources.Load("MapData/list") as TextAsset;
        //CSVファイルから必要な情報を読み出す
        sList = (csvFile.text.TrimEnd('\n') + "\n").Split('\n');
		// The text is split with exactly one newline at its end, whether or not the file has one,
		// and that last empty element is not given a slot, so there is one entry per data line;
		// the loop below stops at the first empty line.
		sDungeonFileName = new string[sList.Length-1];
		sDungeonName = new string[sList.Length-1];
		iLevel = new int[sList.Length-1];
		iDungeonCapacity = new int[sList.Length-1];
		iFloorNum = new int[sList.Length-1];
		iClearFlag = new int[sList.Length-1];
		while(sList[iLine].CompareTo(string.Empty)!=0) {
			var sValues = sList[iLine].Split(',');
			sDungeonFileName[iLine] = sValues[0];
			sDungeonName[iLine] = sValues[1];
			iLevel[iLine] = int.Parse(sValues[2]);
			iDungeonCapacity[iLine] = int.Parse(sValues[3]);
			iFloorNum[iLine] = int.Parse(sValues[4]);
			// Each dungeon's clear flag comes from its own save file.
			iClearFlag[iLine] = SetClearFlag(sDungeonFileName[iLine]);
			iLine++;
		}
	}
	
	//=============================================================
	// クリアフラグ配置
	//=============================================================
	public static int SetClearFlag(string fname) {
		// The path is persistentDataPath + "/" + fname + "svd", with no dot added, so "abc" is
		// read from ".../abcsvd". A missing file gives 0.
		int flag=0;
		//セーブ場所	保存場所のパス
		var path = Application.persistentDataPath;
		//ファイル名
		fname+="svd";
		//すでにそのダンジョンに潜っていたならロードする
		if (File.Exists(path + "/" + fname)) {
			byte[] btmp;
			using FileStream stream = new FileStream(path + "/" + fname, FileMode.Open, FileAccess.Read );
			BinaryReader reader = new BinaryReader(stream);
			//クリアフラグ
			btmp = reader.ReadBytes(2);
			// Of the two bytes read, only the first is the flag.
			flag = btmp[0];
			stream.Close();
			reader.Close();
			return flag;
		}
		return 0;
	}
	
	//=============================================================
	// ボタンラベル、ボタンポジション配置
	//=============================================================
	private void SetButtonInfo (int iPage) {
		//現在のポジション、アルファをﾘｾｯﾄ
		for(int i = 0; i < sDungeonName.Length; i++) {
			// Every dungeon button is first parked at -450 at full brightness, so buttons off the
			// three shown pages stay out of the centre and earlier dimming does not linger.
			GameObject objDungeonButton = GameObject.Find("Image_Button_D"+i);
			if(objDungeonButton != null) {
				CYVINORSprite.Instance.ObjectSetXPos(objDungeonButton.name, -450);
				OT.Sprite("Image_Button_D"+i).tintColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			}
		}
		
		// Hides all six marker kinds in all five slots; the passes below re-enable only what
		// applies. Marker x positions are not changed here.
		for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
			GameObject objFlag;
			objFlag = GameObject.Find("Image_ClearFlag_L_"+i);
			objFlag.renderer.enabled = false;
			objFlag = GameObject.Find("Image_ClearFlag_C_"+i);
			objFlag.renderer.enabled = false;
			objFlag = GameObject.Find("Image_ClearFlag_R_"+i);
			objFlag.renderer.enabled = false;
			objFlag = GameObject.Find("Image_LockFlag_L_"+i);
			objFlag.renderer.enabled = false;
			objFlag = GameObject.Find("Image_LockFlag_C_"+i);
			objFlag.renderer.enabled = false;
			objFlag = GameObject.Find("Image_LockFlag_R_"+i);
			objFlag.renderer.enabled = false;
		}
		
		//現在より前のページ
		if(iPage > 0) {
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
				// A slot past the end of the list keeps its markers hidden.
				if(((iPage-1)*DONEPAGEBUTTON_NUM)+i >= sDungeonName.Length) {
					GameObject objFlag;
					objFlag = GameObject.Find("Image_ClearFlag_L_"+i);
					objFlag.renderer.enabled = false;
					objFlag = GameObject.Find("Image_LockFlag_L_"+i);
					objFlag.renderer.enabled = false;
				}else {
					//そのダンジョンを攻略しているかどうか
					if(iClearFlag[((iPage-1)*DONEPAGEBUTTON_NUM)+i]>0) {
						GameObject image = GameObject.Find("Image_ClearFlag_L_"+i);
						image.renderer.enabled = true;
					}
					//ボタン場所
					GameObject objDungeonButton = GameObject.Find("Image_Button_D"+(((iPage-1)*DONEPAGEBUTTON_NUM)+i));
					if(objDungeonButton != null) {
						CYVINORSprite.Instance.ObjectSetXPos(objDungeonButton.name, -450);
					}
					//挑戦可能かどうか
					if(iPage-1>iClearPage) {
						GameObject imagelock = GameObject.Find("Image_LockFlag_L_"+i);
						imagelock.renderer.enabled = true;
						OT.Sprite("Image_Button_D"+(((iPage-1)*DONEPAGEBUTTON_NUM)+i)).tintColor = new Color( 0.4f, 0.4f, 0.4f, 1.0f );
					}
				}
			}
		}
		//現在のページ
		for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
			if(iPage*DONEPAGEBUTTON_NUM+i >= sDungeonName.Length) {
				GameObject objFlag;
				objFlag = GameObject.Find("Image_ClearFlag_C_"+i);
				objFlag.renderer.enabled = false;
				objFlag = GameObject.Find("Image_LockFlag_C_"+i);
				objFlag.renderer.enabled = false;
			}else {
				//そのダンジョンを攻略しているかどうか
				if(iClearFlag[iPage*DONEPAGEBUTTON_NUM+i]>0) {
					GameObject image = GameObject.Find("Image_ClearFlag_C_"+i);
					image.renderer.enabled = true;
				}
				//ボタン場所
				GameObject objDungeonButton = GameObject.Find("Image_Button_D"+(iPage*DONEPAGEBUTTON_NUM+i));
				if(objDungeonButton != null) {
					CYVINORSprite.Instance.ObjectSetXPos(objDungeonButton.name, 40);
				}
				//挑戦可能かどうか
				if(iPage>iClearPage) {
					GameObject imagelock = GameObject.Find("Image_LockFlag_C_"+i);
					imagelock.renderer.enabled = true;
					OT.Sprite("Image_Button_D"+(iPage*DONEPAGEBUTTON_NUM+i)).tintColor = new Color( 0.4f, 0.4f, 0.4f, 1.0f );
				}
			}
		}
		//現在より後のページ
		if(iPage < DPAGE_MAX-1) {
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) {
				if((iPage+1)*DONEPAGEBUTTON_NUM+i >= sDungeonName.Length) {
					GameObject objFlag;
					objFlag = GameObject.Find("Image_ClearFlag_R_"+i);
					objFlag.renderer.enabled = false;
					objFlag = GameObject.Find("Image_LockFlag_R_"+i);
					objFlag.renderer.enabled = false;
				}else {
					//そのダンジョンを攻略しているかどうか
					if(iClearFlag[((iPage+1)*DONEPAGEBUTTON_NUM)+i]>0) {
						GameObject image = GameObject.Find("Image_ClearFlag_R_"+i);
						image.renderer.enabled = true;
					}
					//ボタン場所
					GameObject objDungeonButton = GameObject.Find("Image_Button_D"+((iPage+1)*DONEPAGEBUTTON_NUM+i));
					if(objDungeonButton != null) {
						CYVINORSprite.Instance.ObjectSetXPos(objDungeonButton.name, 530);
					}
					//挑戦可能かどうか
					if(iPage+1>iClearPage) {
						GameObject imagelock = GameObject.Find("Image_LockFlag_R_"+i);
						imagelock.renderer.enabled = true;
						OT.Sprite("Image_Button_D"+((iPage+1)*DONEPAGEBUTTON_NUM+i)).tintColor = new Color( 0.4f, 0.4f, 0.4f, 1.0f );
					}
				}
			}
		}
		
		//ページフラグ表示
		for(int i = 0; i < DPAGE_MAX; i++) {
			GameObject image = null;
			image = GameObject.Find("Image_PageControl_"+i); 
			image.renderer.material.SetColor("_TintColor",new Color(0.3f, 0.3f, 0.3f, 1.0f));
			if(i == iPage){
				image.renderer.material.SetColor("_TintColor",new Color(1.0f, 1.0f, 1.0f, 1.0f));
			}
		}
	}
}
