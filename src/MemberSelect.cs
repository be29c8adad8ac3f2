/*
 * Runs the party selection screen, where a carousel of three job portraits (left, center, right)
 * is scrolled with arrow buttons. From it the player adds the centered job to the next free slot,
 * removes the most recent pick, or confirms. Start reads the capacity of the dungeon chosen in
 * DungeonSelect, clamps it, dims the slots that cannot be used and draws the first job. Each
 * Update resets button tints, lets a running fade swallow input, then either handles taps or
 * advances a scroll animation; when that animation completes it steps iListIndex with wraparound
 * and redraws through ChangeJobIcon. The chosen jobs are kept in public static fields.
 */
using UnityEngine;


public class MemberSelect : MonoBehaviour
{
	private float fTime;								//待ち用

	/// <summary>
	/// Hit areas by index: 0 left arrow, 1 right arrow, 2 add, 3 cancel, 4 decide, 5 center
	/// portrait, 6 return; Update tests them by these numbers.
	/// </summary>
	Rect[] rButtonRect;										//ボタン情報

	/// <summary>
	/// Values of iScrollDir while the carousel animates; 0 means idle and accepting taps.
	/// </summary>
	const int DLEFT = 1;
	const int DRIGHT = 2;

	string res;												//結果
	string debugStr;										// debug

	/// <summary>
	/// iListIndex is the job in the center portrait, iScrollPosX the carousel's current offset, and
	/// iScrollMoveX this frame's step, which is halved every frame but never drops below 1.
	/// </summary>
	int iScrollDir,iListIndex,iScrollPosX,iScrollMoveX;
	/// <summary>
	/// Job ids in the order they were picked, filled from index 0 upward, with DJOB_NONE marking an
	/// empty slot; iSelectedMemberNum counts the filled slots.
	/// </summary>
	public static int[] iSelectedMember;
	public static int   iMemberMax;
	public static int   iSelectedMemberNum;
	
	/// <summary>
	/// texCharFull and texIcon are indexed by job id, and texIcon must also hold an entry at
	/// DJOB_NONE for empty slots; texAttribute is indexed 0 to 4 as mapped in ChangeJobIcon.
	/// </summary>
	public Texture[] texCharFull;							//立ち絵
	public Texture[] texAttribute;							//属性
	public Texture[] texIcon;								//アイコン


	// Use this for initialization
	void Start()
	{
		CYVINORCommon.Instance.fadeInit();
		
		fTime = 0;

		// Rects are copied once here, so the center hit area stays at its starting place even
		// while the portrait sprite scrolls.
		rButtonRect = new Rect[7]{
				new Rect( OT.Sprite("Image_ButtonLeft").rect.x,OT.Sprite("Image_ButtonLeft").rect.y, OT.Sprite("Image_ButtonLeft").rect.width, OT.Sprite("Image_ButtonLeft").rect.height ),			
				new Rect( OT.Sprite("Image_ButtonRight").rect.x,OT.Sprite("Image_ButtonRight").rect.y, OT.Sprite("Image_ButtonRight").rect.width, OT.Sprite("Image_ButtonRight").rect.height ),			
				new Rect( OT.Sprite("Image_ButtonAdditive").rect.x,OT.Sprite("Image_ButtonAdditive").rect.y, OT.Sprite("Image_ButtonAdditive").rect.width, OT.Sprite("Image_ButtonAdditive").rect.height ),			
				new Rect( OT.Sprite("Image_ButtonCancel").rect.x,OT.Sprite("Image_ButtonCancel").rect.y, OT.Sprite("Image_ButtonCancel").rect.width, OT.Sprite("Image_ButtonCancel").rect.height ),			
				new Rect( OT.Sprite("Image_ButtonDecide").rect.x,OT.Sprite("Image_ButtonDecide").rect.y, OT.Sprite("Image_ButtonDecide").rect.width, OT.Sprite("Image_ButtonDecide").rect.height ),			
				new Rect( OT.Sprite("Image_JobInfo_Center").rect.x,OT.Sprite("Image_JobInfo_Center").rect.y, OT.Sprite("Image_JobInfo_Center").rect.width, OT.Sprite("Image_JobInfo_Center").rect.height ),			
				new Rect( OT.Sprite("Image_ButtonReturn").rect.x,OT.Sprite("Image_ButtonReturn").rect.y, OT.Sprite("Image_ButtonReturn").rect.width, OT.Sprite("Image_ButtonReturn").rect.height ),			
			};		
		
		iScrollDir = 0;
		iListIndex = CYVINORCommon.DJOB_WARRIOR;
		iScrollPosX = 0;
		iScrollMoveX=0;
		// The slot array is always four long, whatever DMEMBER_MAX is.
		iSelectedMember = new int []{CYVINORCommon.DJOB_NONE,CYVINORCommon.DJOB_NONE,CYVINORCommon.DJOB_NONE,CYVINORCommon.DJOB_NONE};
		// Capacity is clamped to the range 1..DMEMBER_MAX; for example, 0 becomes 1, and any value
		// above DMEMBER_MAX becomes DMEMBER_MAX.
		iMemberMax = 	DungeonSelect.iDungeonCapacity[DungeonSelect.iSelectedDungeon];
		if( iMemberMax<1 )
		{
			iMemberMax=1;
		}
		
		if( iMemberMax>=CYVINORCommon.Instance.DMEMBER_MAX )
		{
			iMemberMax=CYVINORCommon.Instance.DMEMBER_MAX;
		}
		
		iSelectedMemberNum = 0;
		
		ChangeJobIcon(iListIndex);
		SetMessage("職業:"+CYVINORCommon.Instance.sJobName[iListIndex]+"　"+CYVINORCommon.Instance.sJobInfo_Eleme[iListIndex]+"\n"+CYVINORCommon.Instance.sJobInfo_Skill[iListIndex]);
		
		// Slots at or past iMemberMax are tinted grey; with iMemberMax 2, slots 0 and 1 are bright
		// and the rest are dim.
		for( int i=0;i<CYVINORCommon.Instance.DMEMBER_MAX;i++ )
		{
			if( i>=iMemberMax )
			{
				OT.Sprite("Image_MemberBG_"+i).tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			}
			else
			{
				OT.Sprite("Image_MemberBG_"+i).tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
			}
		}
		SetMessage2("探索するメンバーを選択("+iMemberMax+"人)");
		
		CYVINORSound.Instance.PlaySoundBGM( CYVINORCommon.DSOUND_BGM_TITLE );
		
	}
	

	void OnGUI()
	{

	}
		
	// Update is called once per frame
	void Update()
	{


		// Tints are rebuilt every frame from the counts: decide and cancel dim when nobody is
		// picked, and add and all portraits dim when the party is full. ChangeIconColor runs at
		// the end of Update and can only darken, so these resets must come first.
		if( iSelectedMemberNum==0 )
		{
			OT.Sprite("Image_ButtonDecide").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			OT.Sprite("Image_ButtonCancel").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
		}
		else
		{
			OT.Sprite("Image_ButtonDecide").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
			OT.Sprite("Image_ButtonCancel").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
		}
		if( iSelectedMemberNum==iMemberMax )
		{
			OT.Sprite("Image_ButtonAdditive").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			OT.Sprite("Image_JobInfo_Left").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			OT.Sprite("Image_JobInfo_Center").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			OT.Sprite("Image_JobInfo_Right").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
		}
		else
		{
			OT.Sprite("Image_ButtonAdditive").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
			OT.Sprite("Image_JobInfo_Left").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
			OT.Sprite("Image_JobInfo_Center").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
			OT.Sprite("Image_JobInfo_Right").tintColor = new Color(1.0f,1.0f,1.0f,1.0f);
		}
		
		
		
		// While a fade is running, input is ignored; when the fade-out ends the scene named by
		// SetFadeOut is loaded.
		int iRes = CYVINORCommon.Instance.fadeProc();
		// While a fade is running, nothing below runs, so taps cannot stack scene changes.
		if( iRes != CYVINORCommon.DFADE_IDLE )
		{
			if( iRes == CYVINORCommon.DFADE_OUT_END )
			{
				Application.LoadLevel( CYVINORCommon.sFadeScene );
			}
			return;
		}

		CYVINORInput.Instance.InputControl();


		// Buttons are only read while the carousel is at rest.
		if( iScrollDir == 0 )
		{
			if(CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[0]),true ) )
			{
				// A step of 145 halves each frame: 145, 217, 253, 271, 280, 284, 286, 287, then 1
				// per frame until the offset passes 290 on the twelfth frame.
				iScrollDir = DLEFT;
				iScrollMoveX = 145;
			}		
			if(CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[1]),true ) )
			{
				iScrollDir = DRIGHT;
				iScrollMoveX = 145;
			}
			// Either the add button or a tap on the center portrait adds the centered job. A job
			// already present in any slot beeps, so each job can be picked only once, and a full
			// party also beeps.
			if( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[2]),false ) || CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[5]),false ) )
			{
				if( iSelectedMemberNum<iMemberMax )
				{
					bool Selected = false;
					for( int j=0;j<iSelectedMember.Length;j++ )
					{
						if( iListIndex == iSelectedMember[j] )
						{
							Selected = true;
						}
					}
					
					
					if( Selected==false )
					{
						// The job goes into the next free slot, and that slot's background shows
						// the job's icon.
						iSelectedMember[iSelectedMemberNum]=iListIndex;
					
						GameObject obj;
						obj = GameObject.Find("Image_MemberBG_"+iSelectedMemberNum);
						obj.renderer.material.mainTexture = texIcon[iListIndex];
					
						iSelectedMemberNum++;
						// After a pick, the carousel moves on to the next job unless the party has
						// just become full.
						if( iSelectedMemberNum!=iMemberMax )
						{
							iScrollDir = DRIGHT;
							iScrollMoveX = 145;
						}
						CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_KACHI_BTN);
					}
					else
					{
						CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_BEEP );
					}
				}
				else
				{
					CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_BEEP );
				}
			}
			// Cancel removes only the most recent pick and restores the empty icon for that slot.
			if( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[3]),false ) )
			{
				if( iSelectedMemberNum>0 )
				{
					iSelectedMember[iSelectedMemberNum-1]=CYVINORCommon.DJOB_NONE;
				
					GameObject obj;
					obj = GameObject.Find("Image_MemberBG_"+(iSelectedMemberNum-1));
					obj.renderer.material.mainTexture = texIcon[CYVINORCommon.DJOB_NONE];
				
					iSelectedMemberNum--;
					CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_KACHI_BTN);
				}
				else
				{
					CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_BEEP );
				}
			}
			// Decide needs at least one member. It only starts the fade-out; the scene is loaded
			// in a later Update when fadeProc reports DFADE_OUT_END.
			if( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[4]),false ) )
			{
				debugStr = "decide";
				if( iSelectedMemberNum>0 )
				{
					CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_STEP_STAIR);
					CYVINORCommon.Instance.SetFadeOut("Scene_GameMain");
				}
				else
				{
					CYVINORSound.Instance.PlaySoundSE( 5,CYVINORCommon.DSOUND_SE_BEEP );
				}
			}
			// Return works at any member count.
			if( CYVINORInput.Instance.CheckRelease( CYVINORCommon.Instance.HitRect(rButtonRect[6]),true ) )
			{
				debugStr = "return";
				CYVINORCommon.Instance.SetFadeOut("Scene_DungeonInfo");
			}			
		}
		else
		{
			bool ResetPos = false;
			if( iScrollDir == DLEFT )
			{
				iScrollPosX = iScrollPosX + iScrollMoveX;
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Left",-170+iScrollPosX);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Center",120+iScrollPosX);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Right",410+iScrollPosX);
				// The portraits sit 290 apart (-170, 120, 410), so passing 290 means one full
				// step. The index then drops, wrapping from DJOB_WARRIOR to DJOB_MAX-1, the
				// textures are redrawn, and ResetPos snaps the sprites home, which makes the move
				// look like a continuous rotation.
				if( iScrollPosX>290 )
				{
						iListIndex--;
						if( iListIndex < CYVINORCommon.DJOB_WARRIOR )
						{
							iListIndex = CYVINORCommon.DJOB_MAX-1;
						}
				        ChangeJobIcon(iListIndex);
						SetMessage("職業:"+CYVINORCommon.Instance.sJobName[iListIndex]+"　"+CYVINORCommon.Instance.sJobInfo_Eleme[iListIndex]+"\n"+CYVINORCommon.Instance.sJobInfo_Skill[iListIndex]);
					ResetPos = true;
				}
			}
			else if( iScrollDir == DRIGHT )
			{
				iScrollPosX = iScrollPosX - iScrollMoveX;
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Left",-170+iScrollPosX);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Center",120+iScrollPosX);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Right",410+iScrollPosX);
				if( iScrollPosX<-290 )
				{
						// Moving right wraps from DJOB_MAX-1 back to DJOB_WARRIOR.
						iListIndex++;
						if( iListIndex >= CYVINORCommon.DJOB_MAX )
						{
							iListIndex = CYVINORCommon.DJOB_WARRIOR;
						}
				        ChangeJobIcon(iListIndex);
						SetMessage("職業:"+CYVINORCommon.Instance.sJobName[iListIndex]+"　"+CYVINORCommon.Instance.sJobInfo_Eleme[iListIndex]+"\n"+CYVINORCommon.Instance.sJobInfo_Skill[iListIndex]);
					ResetPos = true;
				}
			}
			// The floor of 1 keeps the offset moving until it crosses the threshold.
			iScrollMoveX /= 2;
			if( iScrollMoveX<1 )
			{
				iScrollMoveX=1;
			}
			if( ResetPos )
			{
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Left",-170);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Center",120);
				CYVINORSprite.Instance.ObjectSetXPos( "Image_JobInfo_Right",410);
			   	iScrollPosX = 0;
				iScrollDir = 0;
			}
		}
		ChangeIconColor(iListIndex);
	}
		
	//ボタンの色
	void ChangeIconColor( int index )
	{
		// Dims each portrait whose job (center, or a neighbour computed with the same wraparound
		// as ChangeJobIcon) is already in a slot. It also dims add when the center job is taken.
		for( int i=0;i<iSelectedMember.Length;i++ )
		{
			int check = index - 1;
			if( check < CYVINORCommon.DJOB_WARRIOR )
			{
				check = CYVINORCommon.DJOB_MAX-1;
			}
			if( check==iSelectedMember[i] )
			{
				OT.Sprite("Image_JobInfo_Left").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			}

			check = index;
			if( check==iSelectedMember[i] )
			{
				OT.Sprite("Image_JobInfo_Center").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
				OT.Sprite("Image_ButtonAdditive").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			}
			
			check = index + 1;
			if( check >= CYVINORCommon.DJOB_MAX )
			{
				check = CYVINORCommon.DJOB_WARRIOR;
			}
			if( check==iSelectedMember[i] )
			{
				OT.Sprite("Image_JobInfo_Right").tintColor = new Color(0.4f,0.4f,0.4f,1.0f);
			}
		}
	}
	
	//立ち絵とメッセージ
	void ChangeJobIcon( int index )
	{
		
	    GameObject obj;
		
	    int check;
		//立ち絵
		check = index - 1;
		// The left portrait shows index-1 and the right shows index+1, each wrapping; at
		// DJOB_WARRIOR the left portrait shows DJOB_MAX-1.
		if( check < CYVINORCommon.DJOB_WARRIOR )
		{
			check = CYVINORCommon.DJOB_MAX-1;
		}
		obj = GameObject.Find("Image_JobInfo_Left");
		obj.renderer.material.mainTexture = texCharFull[check];
		
		check = index;
		obj = GameObject.Find("Image_JobInfo_Center");
		obj.renderer.material.mainTexture = texCharFull[check];
		
		check = index + 1;
		if( check >= CYVINORCommon.DJOB_MAX )
		{
			check = CYVINORCommon.DJOB_WARRIOR;
		}
		obj = GameObject.Find("Image_JobInfo_Right");
		obj.renderer.material.mainTexture = texCharFull[check];
				
		// The element is mapped to a texAttribute index: fire 0, wind 1, aqua 2, all 4, and
		// anything else 3.
		int attribute=3;
		if( CYVINORCommon.Instance.iJobElemental[index]==CYVINORCommon.Instance.DELEMENTAL_FIRE )
		{
			attribute = 0;
		}
		else if( CYVINORCommon.Instance.iJobElemental[index]==CYVINORCommon.Instance.DELEMENTAL_WIND )
		{
			attribute = 1;
		}
		else if( CYVINORCommon.Instance.iJobElemental[index]==CYVINORCommon.Instance.DELEMENTAL_AQUA )
		{
			attribute = 2;
		}
		else if( CYVINORCommon.Instance.iJobElemental[index]==CYVINORCommon.Instance.DELEMENTAL_ALL )
		{
			attribute = 4;
		}
		
		obj = GameObject.Find("Image_attribute_icon");
		obj.renderer.material.mainTexture = texAttribute[attribute];
	}
	
	void SetMessage(string str)
	{
		// Holds the job name, element and skill text of the centered job.
		GameObject textobj = GameObject.Find("Text_Message");
		TextMesh textmesh = (TextMesh)textobj.GetComponent("TextMesh") ;
		textmesh.text = str;
	}
	void SetMessage2(string str)
	{
		// Holds the prompt showing how many members may be chosen.
		GameObject textobj = GameObject.Find("Text_Message2");
		TextMesh textmesh = (TextMesh)textobj.GetComponent("TextMesh") ;
		textmesh.text = str;
	}
}
