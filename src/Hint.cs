/*
 * Runs the hint screen, a carousel of question-and-answer pages that the player swipes left and
 * right, with a row of page dots and a return button that fades back to Scene_Title. Start fills
 * the text arrays, clones one page dot per page and fills the windows for page 0. Each frame,
 * Update first lets the shared fade run and only then reads touch input. A drag moves three
 * columns of windows (L, C, R) together. On release, the drag either eases to the next or previous
 * page or eases back to the current one. SetButtonInfo then rewrites the texts so the middle
 * column always shows the current page.
 */
using UnityEngine;

public class Hint : MonoBehaviour
{
	/// <summary>
	/// Each column has two windows: index 0 shows the question from sTitle and index 1 shows the
	/// answer from sMain, and every loop builds names such as Image_MessageWindow_C_1 from it.
	/// </summary>
	private int DONEPAGEBUTTON_NUM = 2;				// ボタン数

	/// <summary>
	/// Values of iScrollDir, where 0 means idle. DLEFT moves to the next page and DRIGHT to the
	/// previous one, while the two DRETURN values ease the windows back to offset 0 without
	/// changing the page.
	/// </summary>
	private const int DLEFT = 1;	// スクロール方向 ←
	private const int DRIGHT = 2;	// スクロール方向 →
	private const int DRETURN_LEFT = 3;	// スクロール方向 ←
	private const int DRETURN_RIGHT = 4;	// スクロール方向 →

	private int DPAGE_MAX = 7;						// ボタンのページ数
	/// <summary>
	/// Matches the gap between the base x positions of L (-470), C (20) and R (510), so a slide of
	/// exactly this distance puts a neighbour column where C sits.
	/// </summary>
	private int DPAGE_SPACE = 490;					// ボタンページ間の間隔

	private float			fTime;

	private Rect[]			rButtonRect;

	string		res;
	string		debugStr;

	// お知らせテキスト
	public static string[] sTitle;
	/// <summary>
	/// Parallel arrays indexed by page number, so each must hold at least DPAGE_MAX entries.
	/// </summary>
	public static string[] sMain;

	int						iScrollDir;
	int						iListIndex;

	/// <summary>
	/// iScrollPosX is the shared x offset added to every window's base position, and iScrollMoveX
	/// is the step applied to it on the next animation frame.
	/// </summary>
	int						iScrollPosX;
	int						iScrollMoveX;

	void Start()
	{
		CYVINORCommon.Instance.fadeInit();

		fTime = 0;		
		
		sTitle = new string[]{

			"Ｑ.\n自分がどこにいるのか分かりま\nせん。",
			"Ｑ.\nメンバーが死んでしまいました。",
			"Ｑ.\n敵が倒せません。",
			"Ｑ.\n扉が開きません。",
			"Ｑ.\n罠で死んでしまいます。",
			"Ｑ.\n敵に先制攻撃されてしまいます。",
			"Ｑ.\n先に進めなくなりました。",
		};

		sMain = new string[]{
			"Ａ.\nアイテムの「マップ」を持って\nいると画面左上に地図が表示さ\nれるようになります。\nただし、自分が一度でも通った\n道でないと地図には表示されま\nせん。\nまずはダンジョンの構造を把握\nするために、歩き回って地図を\n埋めてみるとよいでしょう。\nロボットのスキルでも地図は表\n示されます。",
			"Ａ.\nアイテムの「ダグダの釜」を使\nうことでメンバーを一人復活さ\nせることができます。\nしかし、このゲームの目的は「\n踏破の証」を手に入れることで\nす。\n時にはメンバーを犠牲にする選\n択を迫られることもあるでしょ\nう。",
			"Ａ.\n敵の属性を調べて、その属性よ\nり強い属性のメンバーで攻撃し\nてみましょう。\n敵はアイテムでも倒すことがで\nきます。\n敵の属性は戦闘中の画面に表示\nされます。",
			"Ａ.\n扉は2種類あります。\n黄色の扉はアイテムの「鍵」を\n使うことで開きます。\nシーフのスキルでも開けること\nができます。\n青の扉は同じフロアのどこかに\nあるスイッチを押すと開きます。",
			"Ａ.\n罠はアイテムやスキルで回避で\nきます。\n罠のある道を通らないのも一つ\nの手です。",
			"Ａ.\n敵と接触する際に敵を正面に捉\nえていると、こちら側から先に\n攻撃できます。\nまた、ガーディアンのスキルで\n敵の先制攻撃を防ぐこともでき\nます。",
			"Ａ.\n一通り地図を埋めたあとDUNGEO\nN INFOの画面に戻って地図を確\n認してみましょう。\n魔物の位置や属性、手に入るア\nイテムの種類や罠の位置等、様\n々な情報を得ることができます。\nそれらの情報を元に最適なパー\nティを探し出してください。",
		};

		// Hit area of the return button, taken from its sprite rect and tested on touch release.
		rButtonRect = new Rect[] 
		{
			new Rect(OT.Sprite("Image_ButtonReturn").rect.x,		OT.Sprite("Image_ButtonReturn").rect.y,		OT.Sprite("Image_ButtonReturn").rect.width,		OT.Sprite("Image_ButtonReturn").rect.height),
		};

		iScrollDir = 0;
		iListIndex = 0;
		iScrollPosX = 0;
		iScrollMoveX = 0;

		GameObject orgImgObj;
		GameObject setImgObj;

		// ページコントロールを登録していく
		for( int i = 0; i < DPAGE_MAX; i++ )
		{
			orgImgObj = null;
			setImgObj = null;

			orgImgObj = GameObject.Find ("Image_PageControl");
			setImgObj = Instantiate(orgImgObj) as GameObject;
			setImgObj.name = "Image_PageControl_" + i;
	     
			// Spaces the dots 32 apart, centred on x 240; with 7 pages they run from 144 to 336.
			setImgObj.transform.position = new Vector3( 240 - ((DPAGE_MAX-1) * 32) / 2 + ( i * 32 ) , -710, -490 );
		}
		GameObject go = GameObject.Find ("Image_PageControl");
		// The template is removed after cloning, so only the numbered dots stay; SetButtonInfo
		// looks these up by name, so they must exist before it runs.
		Object.DestroyObject ( go );

		SetButtonInfo( iListIndex );

		CYVINORSound.Instance.PlaySoundBGM( CYVINORCommon.DSOUND_BGM_TITLE );		
	}

	void OnGUI() 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		int ret = CYVINORCommon.Instance.fadeProc();
		// While a fade is running, input is ignored; once a fade-out finishes, the scene stored by
		// SetFadeOut is loaded.
		if( ret != CYVINORCommon.DFADE_IDLE ) 
		{
			if( ret == CYVINORCommon.DFADE_OUT_END )
			{
				Application.LoadLevel( CYVINORCommon.sFadeScene );
			}
			return;
		}

		CYVINORInput.Instance.InputControl();

		if( iScrollDir == 0 )
		{
			// While the finger moves more than 10 from its start, the windows follow it; a value
			// back inside that range counts as a release, and the last drag offset stays in
			// iScrollPosX.
			if( (CYVINORInput.Instance.SlideX() < -10) || (CYVINORInput.Instance.SlideX() > 10) )
			{
				iScrollPosX = (int)CYVINORInput.Instance.SlideX();
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 + iScrollPosX );
				}
			} else {
				if( iScrollPosX != 0 )
				{
					// Only a drag of more than 100 turns the page; a shorter one, or one past the
					// first or last page, eases back to the current page.
					if( iScrollPosX > 100 )
					{
						if( iListIndex != 0 )
						{
							iScrollDir = DRIGHT;
							// The first step is half the remaining distance; for example, a
							// release at -200 gives (490 - 200) / 2 = 145.
							iScrollMoveX = ( DPAGE_SPACE - System.Math.Abs(iScrollPosX) ) / 2;
						} else {
							iScrollDir = DRETURN_LEFT;
							iScrollMoveX = System.Math.Abs(iScrollPosX) / 2;
						}
					} else if( iScrollPosX < -100 )
					{
						if( iListIndex != DPAGE_MAX - 1 )
						{
							iScrollDir = DLEFT;
							iScrollMoveX = ( DPAGE_SPACE - System.Math.Abs(iScrollPosX) ) / 2;
						} else {
							iScrollDir = DRETURN_RIGHT;
							iScrollMoveX = System.Math.Abs(iScrollPosX) / 2;
						}
					} else {
						if( iScrollPosX > 0 )
						{
							iScrollDir = DRETURN_LEFT;
							iScrollMoveX = System.Math.Abs(iScrollPosX) / 2;
						} else if( iScrollPosX < 0 ){
							iScrollDir = DRETURN_RIGHT;
							iScrollMoveX = System.Math.Abs(iScrollPosX) / 2;
						}
					}
				} else {
					// The return button is checked only when no drag offset is pending, so
					// releasing a swipe over it does not leave the screen.
					if( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect( rButtonRect[0] ), true ) )
					{
						CYVINORCommon.Instance.SetFadeOut( "Scene_Title" );
					}						
				}
			}
		} else {
			bool bChangeFin = false;
			
			if( iScrollDir == DLEFT )
			{
				iScrollPosX-=iScrollMoveX;
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 + iScrollPosX );					
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 + iScrollPosX );
				}
				
				// At -490 the right column sits at 20, so the page index moves forward and the
				// texts are rewritten before the windows snap back.
				if( iScrollPosX <= -DPAGE_SPACE )
				{
					iListIndex++;
					if( iListIndex >= DPAGE_MAX )
					{
						iListIndex = DPAGE_MAX - 1;
					}

					SetButtonInfo( iListIndex );
					bChangeFin = true;
				}
			} else if( iScrollDir == DRIGHT ){
				iScrollPosX+=iScrollMoveX;
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 + iScrollPosX );					
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 + iScrollPosX );
				}
				
				if( iScrollPosX >= DPAGE_SPACE )
				{
					iListIndex--;
					if( iListIndex < 0 )
					{
						iListIndex = 0;
					}
					
					SetButtonInfo( iListIndex );
					bChangeFin = true;
				}
			}

			// Kept as a separate if so that each frame applies only the one branch that matches
			// iScrollDir.
			if( iScrollDir == DRETURN_LEFT )
			{
				iScrollPosX-=iScrollMoveX;
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 + iScrollPosX );					
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 + iScrollPosX );
				}
				if( iScrollPosX <= 0 )
				{
					bChangeFin = true;
				}
			} else if( iScrollDir == DRETURN_RIGHT ){
				iScrollPosX+=iScrollMoveX;
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 + iScrollPosX );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 + iScrollPosX );					
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 + iScrollPosX );
				}
				if( iScrollPosX >= 0 )
				{
					bChangeFin = true;
				}
			}

			// Halving gives the ease-out, and the minimum of 1 ensures the target is reached; from
			// -200 the offset goes -345, -417, -453, -471, -480, -484, -486 and then 1 per frame
			// to -490.
			iScrollMoveX/=2;
			if( iScrollMoveX < 1 ) 			
			{
				iScrollMoveX = 1;
			}			
			
			// By this point the new page's texts are already in place, so putting every window
			// back at its base position looks like the same view.
			if( bChangeFin == true ){
				for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i, -470 );
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,   20 );					
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,  510 );
				}
				iScrollDir = 0;
				iScrollPosX = 0;
			}
		}
	}

	/// <summary>
	/// ボタンのページ情報を変更
	/// </summary>
	/// <param name="iPage">ページ</param>
	private void SetButtonInfo( int iPage )
	{
		//イベントが一つ前のページ配列外
		if( iPage == 0 )
		{
			// Page 0 has no previous page, so the left column and its text are hidden.
			for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
			{
				GameObject go = GameObject.Find ("Image_MessageWindow_L_"+i);

				go.renderer.enabled = false;

				go = GameObject.Find( "Image_MessageWindow_L_"+i+"/Text" );
				go.renderer.enabled = false;
			}
		}
		// イベントが一つ後のページ配列外
		if( iPage == DPAGE_MAX - 1 )
		{
			for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
			{
				GameObject go = GameObject.Find ("Image_MessageWindow_R_"+i);

				go.renderer.enabled = false;
				
				go = GameObject.Find( "Image_MessageWindow_R_"+i+"/Text" );
				go.renderer.enabled = false;
			}
		}
		
		// The left column shows the previous page and is made visible again, because an earlier
		// visit to page 0 hid it.
		if( iPage > 0 )
		{
			for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
			{
				GameObject go = GameObject.Find ("Image_MessageWindow_L_"+i);

				go.renderer.enabled = true;
				
				go = GameObject.Find( "Image_MessageWindow_L_"+i+"/Text" );

				TextMesh textMesh = (TextMesh) go.GetComponent ("TextMesh");

				if( i == 0 )
				{
					textMesh.text = sTitle[ iPage-1 ];
				} else {
					textMesh.text = sMain[ iPage-1 ];
				}

				go.renderer.enabled = true;
			}
		}

		// The middle column always shows the requested page, and it is never hidden.
		for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
		{
			GameObject go = GameObject.Find( "Image_MessageWindow_C_"+i+"/Text" );
			
			TextMesh textMesh = (TextMesh) go.GetComponent ("TextMesh");
			
			if( i == 0 )
			{
				textMesh.text = sTitle[ iPage ];
			} else {
				textMesh.text = sMain[ iPage ];
			}
		}

		// The right column shows the next page except on the last page, where it was hidden above.
		if( iPage < DPAGE_MAX - 1 )
		{
			for( int i = 0; i < DONEPAGEBUTTON_NUM; i++ )
			{
				GameObject go = GameObject.Find ("Image_MessageWindow_R_"+i);
				
				go.renderer.enabled = true;

				go = GameObject.Find( "Image_MessageWindow_R_"+i+"/Text" );
				
				TextMesh textMesh = (TextMesh) go.GetComponent ("TextMesh");
				
				if( i == 0 )
				{
					textMesh.text = sTitle[ iPage + 1];
				} else {
					textMesh.text = sMain[ iPage + 1 ];
				}
				
				go.renderer.enabled = true;

			}
		}

		// All dots are greyed and then the one at iListIndex is made white; every caller passes
		// iListIndex as iPage, so this is the current page.
		for( int i = 0; i < DPAGE_MAX; i++ )
		{
			GameObject go = null;
			
			go = GameObject.Find ("Image_PageControl_"+i);
			go.renderer.material.SetColor( "_TintColor", new Color( 0.3f, 0.3f, 0.3f,1 ) ); 
			if( i == iListIndex )
			{
				go.renderer.material.SetColor( "_TintColor", new Color( 1f, 1f, 1f,1 ) ); 
			}
		}
	}
}
