/*
 * Runs a twelve-page swipeable help screen. Start fills the page texts, clones a row of
 * page-indicator dots from a template and draws page 0. Update then drives everything, but only
 * while the screen fade is idle. Dragging moves three message-window columns (previous, current,
 * next) together, and on release the drag offset chooses a page turn or a bounce back, animated
 * with an easing step. When the animation ends the columns snap back to their base positions, and
 * SetButtonInfo has already rewritten their texts, so the new page appears in the centre.
 */
using UnityEngine;

public class Manual : MonoBehaviour{
	/// <summary>
	/// Values of iScrollDir, where 0 means no animation is running. DLEFT slides the windows left
	/// toward the next page and DRIGHT slides them right toward the previous one. The two RETURN
	/// values slide back to the resting position without changing page.
	/// </summary>
	private const int DLEFT = 1;
	private const int DRIGHT = 2;
	private const int DRETURN_LEFT = 3;
	private const int DRETURN_RIGHT = 4;
	
	//表示開始経過時間
	private float fTime;
	//ボタン用判定情報
	private Rect[] rButtonRect;
	//テスト用
	private string res, debugStr;
	
	/// <summary>
	/// Page titles and bodies indexed by page number. Each array holds DPAGE_MAX entries, and
	/// SetButtonInfo reads indexes iPage-1, iPage and iPage+1 from them.
	/// </summary>
	public static string[]	sTitle;
	public static string[]	sMain;
	/// <summary>
	/// Text objects per window column: index 0 receives the page title and index 1 the body text in
	/// SetButtonInfo.
	/// </summary>
	private int		DONEPAGEBUTTON_NUM = 2;
	/// <summary>
	/// Page count, which must match the length of sTitle and sMain. DPAGE_SPACE below (490) equals
	/// the gap between the column base X positions -470, 20 and 510 used in Update, so a full slide
	/// moves a neighbour exactly into the centre.
	/// </summary>
	private int		DPAGE_MAX = 12;
	//スライド用
	private int		DPAGE_SPACE = 490;
	private int		iScrollDir;
	/// <summary>
	/// Current page, kept within 0 to DPAGE_MAX-1 by the clamps in Update.
	/// </summary>
	private int		iListIndex;
	/// <summary>
	/// Horizontal offset of all columns from their resting place. A nonzero value while iScrollDir
	/// is 0 means a drag has just been released.
	/// </summary>
	private int		iScrollPosX;
	/// <summary>
	/// Pixels to move in the next animation frame. It is halved after each frame with a floor of 1,
	/// which gives an ease-out.
	/// </summary>
	private int		iScrollMoveX;
	
	void Start ()
	{
		//フェード用
		CYVINORCommon.Instance.fadeInit();
		
		fTime = 0;
		
		sTitle = new string[]{"ゲームの目的",
								"操作方法　探索(1)",
								"操作方法　探索(2)",
								"操作方法　探索(3)",
								"操作方法　戦闘",
								"魔物",
								"戦闘(1)",
								"戦闘(2)",
								"戦闘(3)",
								"職業",
								"アイテム",
								"罠"};
		sMain = new string[]{"ダンジョンの最深部にあるとい\nう「踏破の証」を手に入れるこ\nとが目的です。\nダンジョンには様々な仕掛けが\nあります。\n最適なメンバーを選んで最深部\nを目指しましょう。",
								"移動：\n  前進：1歩前に進みます。\n  後退：1歩後ろに下がります。\n  左旋回：左を向きます。\n  右旋回：右を向きます。\n\n\n\n\n\n移動はターン制です。\nプレイヤーが1回行動すると魔\n物も1回行動します。",
								"アイテムの使用、情報表示：\n  アイテムアイコンをタップ\n\n\n\n\n\nメンバーの情報表示：\n  メンバーアイコンをタップ\n",
								"メニュー\n中断：\n 探索を中断してタイトルに戻り\n ます。次回、ゲームを開始した\n ときは続きから始まります。\n\nリタイア：\n 探索を終了してダンジョン選\n 択に戻ります。\n\nロード：\n 現在いる階をやり直すことが\n できます。",
								"攻撃：\n  メンバーアイコン選択後、\n  攻撃ボタンをタップ。\n\n\n\n\nアイテムの使用：\n  アイテムアイコンをタップ。",
								"ダンジョンには魔物が住んでい\nることがあります。\n探索の障害となる場合は戦って\n倒すことも必要です。\nまた、魔物には性格があります。\nその場から動かない魔物や襲い\nかかってくる魔物など、様々で\nす。\n近くにいるときは魔物の動きに\n注意してください。",
								"魔物と接触すると戦闘が始まり\nます。魔物を倒せば勝ち、パー\nティが全滅すればゲームオーバ\nーとなります。戦闘の際、重要\nとなるのが属性(相性)です。",
								"属性の種類\n  火   木   水   無   闇\n\n\n\n相性に関して\n  火は木に勝ち、水に負ける\n  木は水に勝ち、火に負ける\n  水は火に勝ち、木に負ける\n  無は他の属性に負ける\n  闇は他の属性に勝つ\n  同じ属性は相討ち\n",
								"先攻後攻に関して\n  パーティが正面の敵と接触し\n  た場合は、先攻となります。\n  それ以外の方向で敵と接触し\n  た場合は、後攻となります。",
								"ダンジョンを探索するメンバー\nには様々な職業があります。\n各職業の特徴を活かして探索し\nましょう。",
								"ダンジョンには様々なアイテム\nが落ちています。\n上手に使えば探索の助けとなる\nでしょう。",
								"ダンジョンには危険な罠が仕掛\nけられています。\n罠は前衛に近いメンバーから優\n先して影響を受けます。\nアイテムやスキルを駆使して乗\nり切りましょう。"};
		
		//ボタン情報
		rButtonRect = new Rect[]{
			new Rect(OT.Sprite("Image_ButtonReturn").rect.x,
					 OT.Sprite("Image_ButtonReturn").rect.y,
					 OT.Sprite("Image_ButtonReturn").rect.width,
					 OT.Sprite("Image_ButtonReturn").rect.height)
		};
		
		//リスト設定
		iScrollDir = 0;
		iListIndex = 0;
		iScrollPosX = 0;
		iScrollMoveX = 0;
		
		for( int i = 0; i < DPAGE_MAX; i++ )
		{
			GameObject orgImgObj = null;
			GameObject setImgObj = null;
			
			orgImgObj = GameObject.Find("Image_PageControl");
			setImgObj = Instantiate(orgImgObj) as GameObject;
			setImgObj.name = "Image_PageControl_" + i;
			// Dots are spaced 32 apart and centred on X 240. With 12 pages the first sits at 240 -
			// 352/2 = 64 and the last at 64 + 11*32 = 416.
			setImgObj.transform.position = new Vector3((240 - ((DPAGE_MAX - 1) * 32) / 2) + (i * 32), -710, -490);
		}
		
		GameObject findObj;
		// The template is removed only after all clones exist, because every Instantiate call
		// above copies it. Afterwards only the numbered dots remain for SetButtonInfo to tint.
		findObj = GameObject.Find("Image_PageControl");
		GameObject.DestroyObject(findObj);
		// All illustrations are hidden first, then the page 0 texts, dots and pictures are set up.
		ImageDisable();
		//テキスト設定
		SetButtonInfo(iListIndex);
		ImageEnable(iListIndex);
		
		//BGM再生
		CYVINORSound.Instance.PlaySoundBGM(CYVINORCommon.DSOUND_BGM_TITLE);
	}
	
	void OnGUI()
	{
	}
	
	void Update ()
	{
		//フェード制御
		int fStatus = CYVINORCommon.Instance.fadeProc();
		
		// Input and paging run only while no fade is in progress.
		if(fStatus == CYVINORCommon.DFADE_IDLE)
		{
			//入力初期設定
			CYVINORInput.Instance.InputControl();
			
			//シーン切り替え
			if(iScrollDir == 0)
			{
				// A slide beyond 10 in either direction counts as a drag. The columns follow the
				// slide value directly, and the illustrations are hidden so they don't stay fixed
				// while the text moves.
				if(CYVINORInput.Instance.SlideX() < -10.0f || CYVINORInput.Instance.SlideX() > 10.0f)
				{
					iScrollPosX = (int)CYVINORInput.Instance.SlideX();
					
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510 + iScrollPosX);
					}
					
					ImageDisable();
				}
				else
				{
					// On release, iScrollPosX still holds the last drag offset. Beyond 100 in
					// either direction the page turns, unless the screen is already on the first
					// or last page, where it bounces back instead; smaller offsets always bounce
					// back. The first step is half the remaining distance: releasing at -200 on
					// page 3 gives DLEFT with a step of (490-200)/2 = 145.
					if(iScrollPosX != 0)
					{
						if(iScrollPosX > 100)
						{
							if(iListIndex == 0)
							{
								iScrollDir = DRETURN_LEFT;
								iScrollMoveX = Mathf.Abs(iScrollPosX) / 2;
							}
							else{
								iScrollDir = DRIGHT;
								iScrollMoveX = (DPAGE_SPACE - Mathf.Abs(iScrollPosX)) / 2;
							}
						}
						else if(iScrollPosX < -100)
						{
							if(iListIndex == (DPAGE_MAX - 1))
							{
								iScrollDir = DRETURN_RIGHT;
								iScrollMoveX = Mathf.Abs(iScrollPosX) / 2;
							}
							else{
								iScrollDir = DLEFT;
								iScrollMoveX = (DPAGE_SPACE - Mathf.Abs(iScrollPosX)) / 2;
							}
						}
						else if(iScrollPosX > 0)
						{
							iScrollDir = DRETURN_LEFT;
							iScrollMoveX = Mathf.Abs(iScrollPosX) / 2;
						}
						else if(iScrollPosX < 0)
						{
							iScrollDir = DRETURN_RIGHT;
							iScrollMoveX = Mathf.Abs(iScrollPosX) / 2;
						}
					}
					else if(CYVINORInput.Instance.CheckRelease(CYVINORCommon.Instance.HitRect(rButtonRect[0]), true))
					{
						// Reached only when there is no drag offset, so releasing a swipe over the
						// button doesn't leave the screen. The title scene loads later, when the
						// fade-out ends.
						CYVINORCommon.Instance.SetFadeOut("Scene_Title");
					}
				}
			}
			else{
				// Animation frame: each branch adds the step, redraws the columns and flags
				// completion once the target offset is reached.
				bool bChangeFin = false;
				
				if(iScrollDir == DLEFT)
				{
					iScrollPosX -= iScrollMoveX;
					
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510 + iScrollPosX);
					}
					
					// Continuing the -200 example, the offset goes -345, -417, -453, -471, -480,
					// -484, -486, then moves 1 per frame until -490, where the page index
					// advances.
					if(iScrollPosX <= (-DPAGE_SPACE))
					{
						iListIndex++;
						if(iListIndex >= DPAGE_MAX)
						{
							iListIndex = DPAGE_MAX - 1;
						}
						
						// Texts are rewritten for the new page before the columns snap back. The
						// snap therefore shows the new page in the centre column instead of the
						// old one.
						SetButtonInfo(iListIndex);
						bChangeFin = true;
					}
				}
				else if(iScrollDir == DRIGHT)
				{
					iScrollPosX += iScrollMoveX;
					
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510 + iScrollPosX);
					}
					
					// Mirror of the DLEFT case: reaching +490 means the previous page has slid
					// fully into the centre.
					if(iScrollPosX >= DPAGE_SPACE)
					{
						iListIndex--;
						if(iListIndex < 0)
						{
							iListIndex = 0;
						}
						
						SetButtonInfo(iListIndex);
						bChangeFin = true;
					}
				}
				
				// This is a plain if rather than else if. Since iScrollDir holds only one
				// direction at a time, only one branch moves the columns each frame.
				if(iScrollDir == DRETURN_LEFT)
				{
					iScrollPosX -= iScrollMoveX;
					
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510 + iScrollPosX);
					}
					
					// The last step may overshoot past 0, and the completion block then resets the
					// offset to exactly 0.
					if(iScrollPosX <= 0)
					{
						bChangeFin = true;
					}
				}
				else if(iScrollDir == DRETURN_RIGHT)
				{
					iScrollPosX += iScrollMoveX;
					
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20 + iScrollPosX);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510 + iScrollPosX);
					}
					
					if(iScrollPosX >= 0)
					{
						bChangeFin = true;
					}
				}
				
				// Example: a bounce from 60 starts with a step of 30, giving offsets 30, 15, 8 and
				// 5, then 1 pixel per frame down to 0.
				iScrollMoveX /= 2;
				if(iScrollMoveX < 1){
					iScrollMoveX = 1;
				}
				
				// Snaps every column to its base X, clears the scroll state and shows the current
				// page's illustrations.
				if(bChangeFin)
				{
					for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
					{
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + i, -470);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + i,   20);
						CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + i,  510);
					}
					
					iScrollDir = 0;
					iScrollPosX = 0;
					ImageEnable(iListIndex);
				}
			}
		}
		else if(fStatus == CYVINORCommon.DFADE_OUT_END)
		{
			// The scene chosen by SetFadeOut is loaded only once the fade-out has finished.
			Application.LoadLevel(CYVINORCommon.sFadeScene);
		}
	}
	
	//テキスト設定
	private void SetButtonInfo(int iPage)
	{
		// On an edge page, the neighbour column that has no page is hidden together with its text.
		// The later blocks re-enable a column whenever that neighbour exists.
		if(iPage == 0)
		{
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) //ボタンの数のみ表示
			{
				GameObject Obj;
				Obj = GameObject.Find("Image_MessageWindow_L_" + i);
				Obj.renderer.enabled = false;
				
				Obj = GameObject.Find("Image_MessageWindow_L_" + i + "/Text");
				Obj.renderer.enabled = false;
			}
		}
		if(iPage == (DPAGE_MAX - 1))
		{
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) //ボタンの数のみ表示
			{
				GameObject Obj;
				Obj = GameObject.Find("Image_MessageWindow_R_" + i);
				Obj.renderer.enabled = false;
				
				Obj = GameObject.Find("Image_MessageWindow_R_" + i + "/Text");
				Obj.renderer.enabled = false;
			}
		}
		
		// The left column shows the previous page; on page 5, for example, it gets sTitle[4] and
		// sMain[4].
		if(iPage > 0)
		{
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) //ボタンの数のみ表示
			{
				GameObject Obj;
				Obj = GameObject.Find("Image_MessageWindow_L_" + i);
				Obj.renderer.enabled = true;
				
				Obj = GameObject.Find("Image_MessageWindow_L_" + i + "/Text");
				TextMesh textMesh = (TextMesh)Obj.GetComponent("TextMesh");
				
				if(i == 0)
				{
					textMesh.text = sTitle[iPage - 1];
				}
				else{
					textMesh.text = sMain[iPage - 1];
				}
				
				Obj.renderer.enabled = true;
			}
		}
		
		// The centre column is always filled, and its renderer is never toggled here.
		for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) //ボタンの数のみ表示
		{
			GameObject Obj;
			Obj = GameObject.Find("Image_MessageWindow_C_" + i + "/Text");
			TextMesh textMesh = (TextMesh)Obj.GetComponent("TextMesh");
			
			if(i == 0)
			{
				textMesh.text = sTitle[iPage];
			}
			else{
				textMesh.text = sMain[iPage];
			}
		}
		
		if(iPage < (DPAGE_MAX - 1))
		{
			for(int i = 0; i < DONEPAGEBUTTON_NUM; i++) //ボタンの数のみ表示
			{
				GameObject Obj;
				Obj = GameObject.Find("Image_MessageWindow_R_" + i);
				Obj.renderer.enabled = true;
				
				Obj = GameObject.Find("Image_MessageWindow_R_" + i + "/Text");
				TextMesh textMesh = (TextMesh)Obj.GetComponent("TextMesh");
				
				if(i == 0)
				{
					textMesh.text = sTitle[iPage + 1];
				}
				else{
					textMesh.text = sMain[iPage + 1];
				}
				
				Obj.renderer.enabled = true;
			}
		}
		
		// Every dot is dimmed to grey, then the dot matching iListIndex (not iPage) is set to full
		// white. Every call in this class passes iListIndex, so the two agree.
		for( int i = 0; i < DPAGE_MAX; i++ )
		{
			GameObject setImgObj = null;
			
			setImgObj = GameObject.Find("Image_PageControl_" + i);
			
			setImgObj.renderer.material.SetColor("_TintColor", new Color(0.3f, 0.3f, 0.3f, 1.0f));
			if(i == iListIndex)
			{
				setImgObj.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			}
		}
	}
	
	//読み込み済み情報の表示
	private void ImageEnable(int iPage)
	{
		GameObject Obj;
		
		// Pages 3, 5 and 8 have no illustrations. Object names don't follow the page index one to
		// one; page 4, for example, shows Image_page_004 and Image_page_005_1. Each named object
		// must exist in the scene, since GameObject.Find returns null otherwise and the renderer
		// access then throws.
		if(iPage == 0)
		{
			Obj = GameObject.Find("Image_page_000");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 1)
		{
			Obj = GameObject.Find("Image_page_001");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 2)
		{
			Obj = GameObject.Find("Image_page_002_1");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_002_2");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 4)
		{
			Obj = GameObject.Find("Image_page_004");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_005_1");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 6)
		{
			Obj = GameObject.Find("Image_page_007");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 7)
		{
			Obj = GameObject.Find("Image_page_008_1");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_008_2");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_008_3");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_008_4");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_008_5");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 9)
		{
			Obj = GameObject.Find("Image_page_010_1");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_010_2");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_010_3");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 10)
		{
			Obj = GameObject.Find("Image_page_011");
			Obj.renderer.enabled = true;
		}
		else if(iPage == 11)
		{
			Obj = GameObject.Find("Image_page_012_1");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_012_2");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_012_3");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_012_4");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_012_5");
			Obj.renderer.enabled = true;
			Obj = GameObject.Find("Image_page_012_6");
			Obj.renderer.enabled = true;
		}
	}
	
	//読み込み済み情報の消去
	private void ImageDisable()
	{
		GameObject Obj;
		
		// Hides every illustration that ImageEnable can show, whatever the page. This lets Update
		// call it on each drag frame without tracking which page's pictures are visible.
		Obj = GameObject.Find("Image_page_000");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_001");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_002_1");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_002_2");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_004");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_005_1");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_007");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_008_1");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_008_2");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_008_3");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_008_4");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_008_5");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_010_1");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_010_2");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_010_3");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_011");
		Obj.renderer.enabled = false;
		
		Obj = GameObject.Find("Image_page_012_1");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_012_2");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_012_3");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_012_4");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_012_5");
		Obj.renderer.enabled = false;
		Obj = GameObject.Find("Image_page_012_6");
		Obj.renderer.enabled = false;
	}
}
