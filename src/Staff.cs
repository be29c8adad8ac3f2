/*
 * Shows a credits screen of DPAGE_MAX pages in a swipeable strip of three windows (left, center,
 * right). Each window shows a caption and a second text taken from the parallel arrays sMain and
 * sMain2 at the same index. Start clones one page indicator per page from a template sprite,
 * removes the template, and fills the windows through SetButtonInfo. Update waits out fades, makes
 * the strip follow horizontal drags, and on release either animates to a neighbouring page or
 * springs back. When the animation ends, the windows snap home and are refilled for the new page.
 * The return button fades to the title scene.
 */
using UnityEngine;


public class Staff : MonoBehaviour
{
	private float fTime;								//待ち用

	Rect[] rButtonRect;										//ボタン情報

	string res;												//結果
	string debugStr;										// debug

	public static string[] sMain;
	public static string[] sMain2;
	
	/// <summary>
	/// Window columns use the suffix _0 up to DONEPAGEBUTTON_NUM-1; DPAGE_SPACE equals the 490 gap
	/// between the windows at -470, 20 and 510.
	/// </summary>
	private int DONEPAGEBUTTON_NUM = 1;
	private int DPAGE_MAX = 2;
	private int DPAGE_SPACE		=	490;
	
	/// <summary>
	/// 0 is idle, DLEFT and DRIGHT animate to the next or previous page, and the DRETURN states
	/// spring back to offset 0.
	/// </summary>
	const int DLEFT 		= 1;
	const int DRIGHT 		= 2;
	const int DRETURN_LEFT 	= 3;
	const int DRETURN_RIGHT 	= 4;
	
	int iScrollDir;
	int iListIndex;
	int iScrollPosX;
	int iScrollMoveX;
	
	// Use this for initialization
	void Start()
	{
		CYVINORCommon.Instance.fadeInit();
		
		fTime = 0;

		// Both arrays need DPAGE_MAX entries, because SetButtonInfo reads them at page-1, page and
		// page+1.
		sMain = new string[]{"PRODUCER\n\n\nDIRECTOR & PROGRAMMER\n\n\nGRAPHICS\nCHARACTER DESIGNER\n\n\nSOUND DESIGNER\n\n\nSOUND ADVISOR","GAME DESIGNER\n\n\n\nTEST PLAYER\n\n\n" };
		sMain2 = new string[]{"\nALEX MORGAN\n\n\nJORDAN BLAKE\n\n\n\nCASEY REED\n\n\n山田　太郎\n\n\nSAM RIVERS","\nJORDAN BLAKE\nROBIN HALE\n\n\nDREW CARTER\nROBIN HALE" };

		rButtonRect = new Rect[]{
				new Rect( OT.Sprite("Image_ButtonReturn").rect.x,OT.Sprite("Image_ButtonReturn").rect.y, OT.Sprite("Image_ButtonReturn").rect.width, OT.Sprite("Image_ButtonReturn").rect.height ),			
			};		

		iScrollDir = 0;
		iListIndex = 0;		//今どこ見てるか   0=最初
		iScrollPosX = 0;
		iScrollMoveX=0;
		
		for( int i=0;i<DPAGE_MAX;i++ )
		{
			GameObject obj;
			GameObject newObj;
			obj=null;
			newObj=null;
			obj = GameObject.Find("Image_PageControl");
			newObj = Instantiate(obj) as GameObject;
			newObj.name = "Image_PageControl_" + i;
			// Indicator dots are centred on x 240, 32 apart; with DPAGE_MAX 2 they land at 224 and
			// 256.
			newObj.transform.position  = new Vector3(240-((DPAGE_MAX-1)*32)/2+i*32,-710,-490);
		}
		GameObject objDestroy = GameObject.Find("Image_PageControl");
		Destroy(objDestroy);

		// Must run after the loop, because SetButtonInfo looks up each Image_PageControl_ clone by
		// name.
		SetButtonInfo( iListIndex );
		
		CYVINORSound.Instance.PlaySoundBGM( CYVINORCommon.DSOUND_BGM_TITLE );
		
	}
	

	void OnGUI()
	{

	}
		
	// Update is called once per frame
	void Update()
	{
		int iRes = CYVINORCommon.Instance.fadeProc();
		if( iRes != CYVINORCommon.DFADE_IDLE )
		{
			if( iRes == CYVINORCommon.DFADE_OUT_END )
			{
				Application.LoadLevel( CYVINORCommon.sFadeScene );
			}
			return;
		}

		CYVINORInput.Instance.InputControl();


		if( iScrollDir==0 )
		{
			// While a slide beyond ±10 is reported, the strip tracks it directly.
			if( CYVINORInput.Instance.SlideX()<-10 || CYVINORInput.Instance.SlideX()>10 )
			{
				iScrollPosX = (int)CYVINORInput.Instance.SlideX();
				for (int j = 0; j < DONEPAGEBUTTON_NUM; j++)
				{
					CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_L_" + j, -470 + iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_C_" + j, 20 + iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos("Image_MessageWindow_R_" + j, 510 + iScrollPosX);
				}
			}
			else if( iScrollPosX != 0 )
			{
				// Beyond ±100 the page turns, unless there is no page on that side, in which case
				// it springs back. A page turn starts at half the remaining distance: a release at
				// 150 gives (490-150)/2 = 170, so the offset goes 320, 405, 447 and so on, up to
				// 490.
				if( iScrollPosX>100 )
				{
					if( iListIndex == 0 )
					{
						iScrollDir = DRETURN_LEFT;
						iScrollMoveX = System.Math.Abs(iScrollPosX)/2;
					}
					else
					{
						iScrollDir = DRIGHT;
						iScrollMoveX = (DPAGE_SPACE-System.Math.Abs( iScrollPosX ))/2;
					}
				}
				else if( iScrollPosX<-100 )
				{
					if( iListIndex == DPAGE_MAX-1 )
					{
						iScrollDir = DRETURN_RIGHT;
						iScrollMoveX = System.Math.Abs(iScrollPosX)/2;
					}
					else
					{
						iScrollDir = DLEFT;
						iScrollMoveX = (DPAGE_SPACE-System.Math.Abs( iScrollPosX ))/2;
					}
				}
				else if( iScrollPosX>0 )
				{
					iScrollDir = DRETURN_LEFT;
					iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
				}
				else if( iScrollPosX<0 )
				{
					iScrollDir = DRETURN_RIGHT;
					iScrollMoveX = Mathf.Abs(iScrollPosX)/2;
				}
			}
			else if(CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[0]),true ) )
			{
				CYVINORCommon.Instance.SetFadeOut("Scene_Title");
			}			
		}
		else
		{
			bool ResetPos = false;
			if( iScrollDir == DLEFT )
			{
				iScrollPosX = iScrollPosX - iScrollMoveX;

				for( int i=0;i<DONEPAGEBUTTON_NUM;i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i,-470+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,20+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,510+iScrollPosX);
				}
				
				// At -490 the right window sits in the center, so the page advances, clamped to
				// the last page. The windows are then refilled and snapped home, so the new center
				// shows what was on the right.
				if( iScrollPosX<=(-1*DPAGE_SPACE) )
				{
					iListIndex++;
					if( iListIndex >= DPAGE_MAX )
					{
						iListIndex = DPAGE_MAX-1;
					}
					SetButtonInfo( iListIndex );
					ResetPos = true;
				}
			}
			else if( iScrollDir == DRIGHT )
			{
				iScrollPosX = iScrollPosX + iScrollMoveX;
				
				for( int i=0;i<DONEPAGEBUTTON_NUM;i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i,-470+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,20+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,510+iScrollPosX);
				}
				// This mirrors the left case: the page goes back, clamped to page 0.
				if( iScrollPosX>=DPAGE_SPACE )
				{
					iListIndex--;
					if( iListIndex < 0 )
					{
						iListIndex = 0;
					}
					SetButtonInfo( iListIndex );
					ResetPos = true;
				}
			}
			
			if( iScrollDir == DRETURN_LEFT )
			{
				iScrollPosX = iScrollPosX - iScrollMoveX;
				for( int i=0;i<DONEPAGEBUTTON_NUM;i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i,-470+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,20+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,510+iScrollPosX);
				}
				// Spring-back ends once the offset reaches or crosses 0.
				if( iScrollPosX <= 0 )
				{
					ResetPos=true;
				}
			}
			else if( iScrollDir == DRETURN_RIGHT )
			{
				iScrollPosX = iScrollPosX + iScrollMoveX;
				for( int i=0;i<DONEPAGEBUTTON_NUM;i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i,-470+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,20+iScrollPosX);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,510+iScrollPosX);
				}
				if( iScrollPosX >= 0 )
				{
					ResetPos=true;
				}
			}
			
			
			// The floor of 1 ensures every animation reaches its end condition.
			iScrollMoveX /= 2;
			if( iScrollMoveX<1 )
			{
				iScrollMoveX=1;
			}
			if( ResetPos )
			{
				for( int i=0;i<DONEPAGEBUTTON_NUM;i++ )
				{
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_L_"+i,-470);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_C_"+i,20);
					CYVINORSprite.Instance.ObjectSetXPos( "Image_MessageWindow_R_"+i,510);
				}
			   	iScrollDir = 0;
				iScrollPosX = 0;
			}
		}
	}
	
	/******************
			ボタンセット
	******************/	
	void SetButtonInfo( int iPage )
	{
		// On the first page the left window and its Text and Text2 children are hidden, and on the
		// last page the right window is hidden.
		if( iPage == 0 )
		{
			for( int j=0;j<DONEPAGEBUTTON_NUM;j++ )
			{
				GameObject obj;
				
				obj = GameObject.Find("Image_MessageWindow_L_"+j);
				obj.renderer.enabled = false;

				obj = GameObject.Find("Image_MessageWindow_L_"+j+"/Text");
				obj.renderer.enabled = false;

				obj = GameObject.Find("Image_MessageWindow_L_"+j+"/Text2");
				obj.renderer.enabled = false;
			}
		}
		if( iPage == DPAGE_MAX-1 )
		{
			for( int j=0;j<DONEPAGEBUTTON_NUM;j++ )
			{
				GameObject obj;
				
				obj = GameObject.Find("Image_MessageWindow_R_"+j);
				obj.renderer.enabled = false;

				obj = GameObject.Find("Image_MessageWindow_R_"+j+"/Text");
				obj.renderer.enabled = false;

				obj = GameObject.Find("Image_MessageWindow_R_"+j+"/Text2");
				obj.renderer.enabled = false;
			}
		}
		

		
		// Neighbour windows are re-enabled and refilled whenever a page exists on that side.
		if( iPage > 0 )
		{
			for( int j=0;j<DONEPAGEBUTTON_NUM;j++ )
			{
				GameObject obj;
				TextMesh textmesh;
				
				obj = GameObject.Find("Image_MessageWindow_L_"+j);
				obj.renderer.enabled = true;
				
				obj = GameObject.Find("Image_MessageWindow_L_"+j+"/Text");
				textmesh = (TextMesh)obj.GetComponent("TextMesh");
				textmesh.text = sMain[iPage-1];
				obj.renderer.enabled = true;
				
				obj = GameObject.Find("Image_MessageWindow_L_"+j+"/Text2");
				textmesh = (TextMesh)obj.GetComponent("TextMesh");
				textmesh.text = sMain2[iPage-1];
				obj.renderer.enabled = true;
			}
		}
		
		// The center window always shows the current page.
		for( int j=0;j<DONEPAGEBUTTON_NUM;j++ )
		{
			GameObject obj;
			TextMesh textmesh;
			
			obj = GameObject.Find("Image_MessageWindow_C_"+j+"/Text");
			textmesh = (TextMesh)obj.GetComponent("TextMesh");
			textmesh.text = sMain[iPage];

			obj = GameObject.Find("Image_MessageWindow_C_"+j+"/Text2");
			textmesh = (TextMesh)obj.GetComponent("TextMesh");
			textmesh.text = sMain2[iPage];
		}
		
		
		if( iPage < DPAGE_MAX-1 )
		{
			for( int j=0;j<DONEPAGEBUTTON_NUM;j++ )
			{
				GameObject obj;
				TextMesh textmesh;
				
				obj = GameObject.Find("Image_MessageWindow_R_"+j);
				obj.renderer.enabled = true;
				
				obj = GameObject.Find("Image_MessageWindow_R_"+j+"/Text");
				textmesh = (TextMesh)obj.GetComponent("TextMesh");
				textmesh.text = sMain[iPage+1];
				obj.renderer.enabled = true;
				
				obj = GameObject.Find("Image_MessageWindow_R_"+j+"/Text2");
				textmesh = (TextMesh)obj.GetComponent("TextMesh");
				textmesh.text = sMain2[iPage+1];
				obj.renderer.enabled = true;
			}
		}
		
		// All dots are dimmed, then the dot for iListIndex is lit; every caller passes iListIndex
		// as iPage.
		for( int j=0;j<DPAGE_MAX;j++ )
		{
			GameObject obj=null;
			obj = GameObject.Find("Image_PageControl_"+j);
			obj.renderer.material.SetColor("_TintColor", new Color(0.3f,0.3f,0.3f,1.0f));
			if( j==iListIndex )
			{
				obj.renderer.material.SetColor("_TintColor", new Color(1.0f,1.0f,1.0f,1.0f));
			}
		}
	}
}
