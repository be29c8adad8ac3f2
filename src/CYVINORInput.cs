/*
 * Turns per-frame touch, mouse and Menu/Escape key input into shared button states and positions
 * that scenes query. A scene calls InputControl once per frame before any Check method. It stores
 * the first touch mapped into a 480x800 design space (or the raw mouse position on Windows), its
 * phase as a DBUTTONSTATE_* value, the start point and a held count. The Check methods only read
 * those fields, so they report the latest InputControl call. The rect versions test against
 * rectangles in the same space, such as those from CYVINORCommon.HitRect.
 */
using UnityEngine;

public class CYVINORInput : MonoBehaviour {
	/// <summary>
	/// Button states shared by touch and keys. MOVE comes only from touch, since the mouse path
	/// never sets it.
	/// </summary>
	public const int DBUTTONSTATE_NONE 		= 0;
	public const int DBUTTONSTATE_BEGAN 	= 1;
	public const int DBUTTONSTATE_STATIONARY= 2;
	public const int DBUTTONSTATE_MOVE 		= 3;
	public const int DBUTTONSTATE_ENDED 	= 4;
	
	public float fTouch_x;
	public float fTouch_y;
	public float fTouchStart_x;
	public float fTouchStart_y;
	
	/// <summary>
	/// While true, InputControl leaves all touch fields as they were but still updates the Menu and
	/// Escape states.
	/// </summary>
	public bool bMenuOpen;
	public int iTouchFrame;
	public int iTouchState;
	public int iTouchStateOld;
	public int iMenuState;
	public int iEscapeState;
	/// <summary>
	/// Counts InputControl calls in which the touch was stationary or moving since it began. It is
	/// reset on Began and whenever nothing is touched.
	/// </summary>
	public int iTouchCount;
	public int iTouchWait;
	
	public string log;
	public string log2;
	
	protected static CYVINORInput instance;

	public static CYVINORInput Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((CYVINORInput) FindObjectOfType(typeof(CYVINORInput)));
			}
			return instance;
		}
	}
	
	//***************************************************************
	//
	//	初期化
	//
	//***************************************************************
	void start()
	{
		bMenuOpen = false;
		iTouchFrame = 0;
		iTouchState = DBUTTONSTATE_NONE;
		iTouchStateOld = DBUTTONSTATE_NONE;
		iMenuState = DBUTTONSTATE_NONE;
		iEscapeState = DBUTTONSTATE_NONE;
		iTouchWait = 0;
		
		log = string.Empty;
	}
	
	//***************************************************************
	//
	//	入力処理
	//
	//***************************************************************
	public void InputControl()
	{
		if ( bMenuOpen == false )
		{
			// The previous state is saved before this call's update so the two can be compared.
			iTouchStateOld = iTouchState;
			
			iTouchWait--;
			if(iTouchWait <= 0){
				iTouchWait = 0;
			}
			
			//操作状態取得
			//スマートフォン
			if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Only the first touch is read; extra fingers do not change the result.
				switch(Input.touchCount)
				{
					case 0:
					{
						iTouchState = DBUTTONSTATE_NONE;
						fTouchStart_x = 0;
						fTouchStart_y = 0;
						iTouchCount = 0;
						break;
					}
					default:
					{
						const float designPixelWidth = 480.0f;
						const float designPixelHeight = 800.0f;
						float aspect = designPixelWidth/designPixelHeight;
						
						//ずれ
						float fDelta = 0;
						
						Touch touch = Input.GetTouch(0);
						
						Vector2 vec = touch.position;
						
						// On a screen narrower than 480:800, x is scaled to 480 and y to the
						// matching taller height, then y is shifted by half the extra height. On
						// 480x900, a touch at (240,450) gives height 900, fDelta 100 and
						// fTouch=(240,500).
						if(aspect > (float)Screen.width/(float)Screen.height){
							vec.x = vec.x / Screen.width;
							vec.x = vec.x * designPixelWidth;
							
							vec.y = vec.y / Screen.height;
							vec.y = vec.y * (designPixelWidth*((float)Screen.height/(float)Screen.width));
							
							fDelta = (designPixelWidth*((float)Screen.height/(float)Screen.width)) - designPixelHeight;
							//新
							fTouch_x = vec.x;
							fTouch_y = vec.y + (fDelta/2);
						}else{
							// Otherwise y is scaled to 800 and x to the matching wider width, then
							// x is shifted left by half the extra width. On 600x800, a touch at
							// (300,400) gives width 600, fDelta 120 and fTouch=(240,400).
							log2 = string.Empty;
							vec.x = vec.x / Screen.width;
							vec.x = vec.x * (designPixelHeight*((float)Screen.width/(float)Screen.height));
							
							log2 += "0:position.y:" + vec.y + "\n";
							
							vec.y = vec.y / Screen.height;
							
							log2 += "1:position.y:" + vec.y + "\n";
							
							vec.y = vec.y * designPixelHeight;
							
							log2 += "2:position.y:" + vec.y + "\n";
							
							fDelta = (designPixelHeight*((float)Screen.width/(float)Screen.height)) - designPixelWidth;
							//新
							fTouch_x = vec.x - (fDelta/2);
							fTouch_y = vec.y;
						}
						
						
						// Began resets the start point and count, so SlideX and SlideY measure
						// from here. Ended and Canceled both report ENDED.
						if ( touch.phase == TouchPhase.Began ) {
							iTouchState = DBUTTONSTATE_BEGAN;
							fTouchStart_x = fTouch_x;
							fTouchStart_y = fTouch_y;
							iTouchCount = 0;
						}else if ( touch.phase == TouchPhase.Stationary ) {
							iTouchState = DBUTTONSTATE_STATIONARY;
							iTouchCount++;
						}else if ( touch.phase == TouchPhase.Moved ) {
							iTouchState = DBUTTONSTATE_MOVE;
							iTouchCount++;
						}else if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ) {
							iTouchState = DBUTTONSTATE_ENDED;
						}
						break;
					}
				}
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.WindowsEditor)
			{
				// The mouse path uses raw pixel coordinates with no design-space scaling, and
				// reports a held button as STATIONARY even while it moves. Platforms other than
				// these and the two mobile ones leave the touch fields unchanged.
				if(Input.GetMouseButtonDown(0)){
					iTouchState = DBUTTONSTATE_BEGAN;
					fTouchStart_x = Input.mousePosition.x;
					fTouchStart_y = Input.mousePosition.y;
					iTouchCount = 0;
				}else if(Input.GetMouseButton(0)){
					iTouchState = DBUTTONSTATE_STATIONARY;
					iTouchCount++;
				}else if(Input.GetMouseButtonUp(0)){
					iTouchState = DBUTTONSTATE_ENDED;
				}else{
					iTouchState = DBUTTONSTATE_NONE;
					fTouchStart_x = 0;
					fTouchStart_y = 0;
					iTouchCount = 0;
				}
				
				fTouch_x = Input.mousePosition.x;
				fTouch_y = Input.mousePosition.y;
			}
		}
		
		// Menu and Escape go NONE, then BEGAN on the first held call, STATIONARY while held, ENDED
		// on the first call after release, then NONE. BEGAN and ENDED therefore each last one
		// call.
		if(Input.GetKey(KeyCode.Menu)){
			if(iMenuState == DBUTTONSTATE_NONE){
				iMenuState = DBUTTONSTATE_BEGAN;
			}else{
				iMenuState = DBUTTONSTATE_STATIONARY;
			}
		}else{
			if(iMenuState == DBUTTONSTATE_BEGAN ||
				iMenuState == DBUTTONSTATE_STATIONARY){
				iMenuState = DBUTTONSTATE_ENDED;
			}else{
				iMenuState = DBUTTONSTATE_NONE;
			}
		}
		
		if(Input.GetKey(KeyCode.Escape)){
			if(iEscapeState == DBUTTONSTATE_NONE){
				iEscapeState = DBUTTONSTATE_BEGAN;
			}else{
				iEscapeState = DBUTTONSTATE_STATIONARY;
			}
		}else{
			if(iEscapeState == DBUTTONSTATE_BEGAN ||
				iEscapeState == DBUTTONSTATE_STATIONARY){
				iEscapeState = DBUTTONSTATE_ENDED;
			}else{
				iEscapeState = DBUTTONSTATE_NONE;
			}
		}
	}
	
	public bool CheckTouch(bool se)
	{
		bool bRet = false;
		
		//タッチ開始
		if(iTouchState == DBUTTONSTATE_BEGAN){
			if(se == true){
				// The click is handed to CYVINORSound, which plays it on a free effect source.
				CYVINORSound.Instance.PlaySoundSE(5 , CYVINORCommon.DSOUND_SE_KACHI_BTN);
			}
			bRet = true;
		}
		
		return bRet;
	}
	
	public bool CheckTouching()
	{
		bool bRet = false;
		//タッチ中
		if(iTouchState == DBUTTONSTATE_STATIONARY ||
		   iTouchState == DBUTTONSTATE_MOVE){
			bRet = true;
		}
		
		return bRet;
	}
	
	public bool CheckRelease(bool se)
	{
		bool bRet = false;
		
		//開放終了
		if(iTouchState == DBUTTONSTATE_ENDED){
			if(se == true){
				CYVINORSound.Instance.PlaySoundSE(5 , CYVINORCommon.DSOUND_SE_KACHI_BTN);
			}
			bRet = true;
		}
		
		return bRet;
	}

	public bool CheckTouch(Rect rect, bool se)
	{
		bool bRet = false;
		
		Vector2 pos = new Vector2(fTouch_x,fTouch_y);
		
		//タッチ開始
		if(iTouchState == DBUTTONSTATE_BEGAN && true == rect.Contains(pos)){
			if(se == true){
				CYVINORSound.Instance.PlaySoundSE(5 , CYVINORCommon.DSOUND_SE_KACHI_BTN);
			}
			
			// Sets the touch wait to 30; InputControl lowers it by one per call and stops at 0.
			iTouchWait = 30;
			bRet = true;
		}
		
		return bRet;
	}
	
	public bool CheckTouching(Rect rect)
	{
		bool bRet = false;
		
		Vector2 pos = new Vector2(fTouch_x,fTouch_y);
		
		//タッチ中
		if(iTouchState == DBUTTONSTATE_STATIONARY ||
		   iTouchState == DBUTTONSTATE_MOVE){
			if(true == rect.Contains(pos)){
				bRet = true;
			}
		}
		
		return bRet;
	}
	
	public bool CheckRelease(Rect rect, bool se)
	{
		bool bRet = false;
		
		Vector2 pos = new Vector2(fTouch_x,fTouch_y);
		
		// Rebuilt on every call, so it holds the touch point and the last rect tested.
		log = string.Empty;
		log += "fTouch_x:" + fTouch_x + "\n";
		log += "fTouch_y:" + fTouch_y + "\n";
		log += "rect.x:" + rect.x + "\n";
		log += "rect.y:" + rect.y + "\n";
		log += "rect.w:" + rect.width + "\n";
		log += "rect.h:" + rect.height + "\n";
		
		//開放終了
		if(iTouchState == DBUTTONSTATE_ENDED && true == rect.Contains(pos)){
			if(se == true){
				CYVINORSound.Instance.PlaySoundSE(5 , CYVINORCommon.DSOUND_SE_KACHI_BTN);
			}
			bRet = true;
		}
		
		return bRet;
	}
	
	public int GetTouchCount()
	{
		return iTouchCount;
	}
	
	//X方向のスライド量
	public float SlideX(){
		// Returns 0 only in NONE; while ENDED it still gives the final offset from the start
		// point.
		if(iTouchState != DBUTTONSTATE_NONE){
			return(fTouch_x - fTouchStart_x);
		}
		return(0);
	}
	
	//Y方向のスライド量
	public float SlideY(){
		if(iTouchState != DBUTTONSTATE_NONE){
			return(fTouch_y - fTouchStart_y);
		}
		return(0);
	}
	
	//Menu
	public bool CheckMenuButton()
	{
		bool bRet = false;
		
		//開始
		if(iMenuState == DBUTTONSTATE_BEGAN)
		{
			bRet = true;
		}
		
		return bRet;
	}
	
	//Escape
	public bool CheckEscapeButton()
	{
		bool bRet = false;
		
		//開始
		if(iEscapeState == DBUTTONSTATE_BEGAN)
		{
			bRet = true;
		}
		
		return bRet;
	}
	
	//入力バッファクリア
	public void ClearInput()
	{
		// Clears the states so a pending BEGAN or ENDED is not seen again. Positions, the held
		// count and the touch wait are left as they are.
		iTouchFrame = 0;
		iTouchState = DBUTTONSTATE_NONE;
		iTouchStateOld = DBUTTONSTATE_NONE;
		iMenuState = DBUTTONSTATE_NONE;
		iEscapeState = DBUTTONSTATE_NONE;
	}
}
