/*
 * Handles movement input in a grid dungeon and the shared helpers that input and battles rely on.
 * Each movement key works out the tile in front of or behind the player from iPlayerDir. It then
 * either starts a battle, opens an item-use event for a door or switch, shows a message, or
 * records iPlayerAction together with the camera position and the starting tile. Event lookups
 * scan the current floor's iEventData rows, and a row's index serves as its event number, both in
 * message lookups and in scene object names such as "Object_Event_Enemy" plus that index. The
 * remaining helpers cover elemental matchups, choosing an enemy's target, party and inventory
 * checks, auto-mapping, the "sd" suspend text file, and a per-dungeon binary file holding clear
 * state and mapping.
 */
using System;
using System.IO;
using System.Text;
using System.Linq.Expressions;
using UnityEngine;

public partial class DungeonData : MonoBehaviour {

	/// <summary>
	/// Targets the tile one step ahead: north is y-1, east x+1, south y+1, west x-1, so facing east
	/// at (3,5) gives (4,5). The checks run in a fixed order (wall, enemy, obstacle, switch), and a
	/// forward move starts only when all of them pass. Every handler is guarded so input is ignored
	/// while a move, an event or a battle is in progress.
	/// </summary>
	public void KeyUp(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
			int posx = iPlayerMapX;
			int posy = iPlayerMapY;
			if(iPlayerDir == DDIR_NORTH){
				posx = iPlayerMapX;
				posy = (iPlayerMapY - 1);
			}else if(iPlayerDir == DDIR_EAST){
				posx = (iPlayerMapX + 1);
				posy = iPlayerMapY;
			}else if(iPlayerDir == DDIR_SOUTH){
				posx = iPlayerMapX;
				posy = (iPlayerMapY + 1);
			}else if(iPlayerDir == DDIR_WEST){
				posx = (iPlayerMapX - 1);
				posy = iPlayerMapY;
			}
			// The map is indexed floor, row (y), column (x). A 0 tile blocks the step with no
			// message.
			if(iMapData[iPlayerFloor][posy][posx] == 0){
				return;
			}
			// Walking into an enemy starts a battle instead of a move. The enemy's event index and
			// tile are kept for the battle code, and AdvanceAction hands the turn over.
			int num = EventCheck(DEVENTTYPE_ENEMY, posx, posy);
			if(num != -1){
				iBattleProg = DBATTLEPROG_INIT;
				iBattleEnemyNum = num;
				iBattleEnemyMapX = posx;
				iBattleEnemyMapY = posy;
				AdvanceAction();
				return;
			}
			num = EventCheck(DEVENTTYPE_OBSTACLE, posx, posy);
			if(num != -1){
				int iUseItem = 0;
				// An obstacle whose VAL1 is 1 shows only the hint message, even when a thief or a
				// key is available. Otherwise a living thief opens it with iItemProg 100. Failing
				// that, a held key is used with iItemProg 0, and iSelectedItem points at the first
				// slot holding the key. Because the thief is checked first, no key slot is
				// selected while a living thief is in the party.
				if(iEventData[iPlayerFloor][num][DEVENTDATA_VAL1] == 1){
					iUseItem = 2;
				}else if(JobCheck(CYVINORCommon.DJOB_THIEF, true)){
					iItemProg = 100;
					iUseItem = 1;
				}else if(ItemCheck(DITEM_KEY)){
					for(int i=0; i<iPlayerItem.GetLength(0); i++){
						if(iPlayerItem[i] == DITEM_KEY){
							iSelectedItem = i;
							break;
						}
					}
					iItemProg = 0;
					iUseItem = 1;
				}
				// A value of 1 passes the obstacle's event number to the item-use event, 2 shows
				// the switch hint, and 0 shows the key-needed message.
				if(iUseItem == 1){
					iTargetEventNum = num;
					iEventType = DEVENTTYPE_ITEMUSE;
				}else if(iUseItem == 2){
					SetMessage("どこかに扉を開けるスイッチが\nあるはずだ。");
				}else{
					SetMessage("扉を開けるには鍵が必要だ。");
				}

				return;
			}
			num = EventCheck(DEVENTTYPE_SWITCH, posx, posy);
			if(num != -1){
				// A VAL2 of 0 marks the switch as unpressed, so an item-use event with iItemProg
				// 110 is started for it. Any other value shows the already-pressed message.
				if(iEventData[iPlayerFloor][num][DEVENTDATA_VAL2] == 0){
					iItemProg = 110;
					iTargetEventNum = num;
					iEventType = DEVENTTYPE_ITEMUSE;
				}else{
					SetMessage("すでにスイッチは押してある。");
				}
				return;
			}
			// Reached only when the tile ahead is open and holds no enemy, obstacle or switch. The
			// camera's x/z and the current tile are saved as the starting point of the move.
			iPlayerAction = DPLAYERACTION_FORWARD;
			fPlayerSavePosX = goCam.transform.position.x;
			fPlayerSavePosZ = goCam.transform.position.z;
			iPlayerMapXOld = iPlayerMapX;
			iPlayerMapYOld = iPlayerMapY;
		}
	}
	/// <summary>
	/// Mirrors KeyUp with the offset reversed, so facing north at (3,5) targets (3,6). An enemy
	/// behind still starts a battle, but an obstacle or switch behind only blocks, without a
	/// message or interaction.
	/// </summary>
	public void KeyDown(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
			int posx = iPlayerMapX;
			int posy = iPlayerMapY;
			if(iPlayerDir == DDIR_NORTH){
				posx = iPlayerMapX;
				posy = (iPlayerMapY + 1);
			}else if(iPlayerDir == DDIR_EAST){
				posx = (iPlayerMapX - 1);
				posy = iPlayerMapY;
			}else if(iPlayerDir == DDIR_SOUTH){
				posx = iPlayerMapX;
				posy = (iPlayerMapY - 1);
			}else if(iPlayerDir == DDIR_WEST){
				posx = (iPlayerMapX + 1);
				posy = iPlayerMapY;
			}
			if(iMapData[iPlayerFloor][posy][posx] == 0){
				return;
			}
			int num = EventCheck(DEVENTTYPE_ENEMY, posx, posy);
			if(num != -1){
				iBattleProg = DBATTLEPROG_INIT;
				iBattleEnemyNum = num;
				iBattleEnemyMapX = posx;
				iBattleEnemyMapY = posy;
				AdvanceAction();
				return;
			}
			num = EventCheck(DEVENTTYPE_OBSTACLE, posx, posy);
			if(num != -1){
				return;
			}
			num = EventCheck(DEVENTTYPE_SWITCH, posx, posy);
			if(num != -1){
				return;
			}
			iPlayerAction = DPLAYERACTION_BACK;
			fPlayerSavePosX = goCam.transform.position.x;
			fPlayerSavePosZ = goCam.transform.position.z;
			iPlayerMapXOld = iPlayerMapX;
			iPlayerMapYOld = iPlayerMapY;
		}
	}
	/// <summary>
	/// Turning stays on the same tile, so no map or event check is made. The yaw matching the
	/// current facing (north 0, east 90, south 180, west 270 degrees) is saved as the starting
	/// rotation.
	/// </summary>
	public void KeyRight(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
			iPlayerAction = DPLAYERACTION_TURNRIGHT;
			fPlayerSavePosX = goCam.transform.position.x;
			fPlayerSavePosZ = goCam.transform.position.z;
			if(iPlayerDir == DDIR_NORTH){
				fPlayerSaveRotY = 0.0f;
			}else if(iPlayerDir == DDIR_EAST){
				fPlayerSaveRotY = 90.0f;
			}else if(iPlayerDir == DDIR_SOUTH){
				fPlayerSaveRotY = 180.0f;
			}else if(iPlayerDir == DDIR_WEST){
				fPlayerSaveRotY = 270.0f;
			}
			iPlayerMapXOld = iPlayerMapX;
			iPlayerMapYOld = iPlayerMapY;
		}
	}
	/// <summary>
	/// Set up exactly like KeyRight; only the action code stored in iPlayerAction differs.
	/// </summary>
	public void KeyLeft(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
			iPlayerAction = DPLAYERACTION_TURNLEFT;
			fPlayerSavePosX = goCam.transform.position.x;
			fPlayerSavePosZ = goCam.transform.position.z;
			if(iPlayerDir == DDIR_NORTH){
				fPlayerSaveRotY = 0.0f;
			}else if(iPlayerDir == DDIR_EAST){
				fPlayerSaveRotY = 90.0f;
			}else if(iPlayerDir == DDIR_SOUTH){
				fPlayerSaveRotY = 180.0f;
			}else if(iPlayerDir == DDIR_WEST){
				fPlayerSaveRotY = 270.0f;
			}
			iPlayerMapXOld = iPlayerMapX;
			iPlayerMapYOld = iPlayerMapY;
		}
	}
	/// <summary>
	/// When it is the player's turn, this switches to the enemy turn and resets iEventProg to 0. In
	/// every case the pending player action is cleared.
	/// </summary>
	private void AdvanceAction(){
		if(iTurnProg == DTURNPROG_PLAYER){
			iTurnProg = DTURNPROG_ENEMY;
			iEventProg = 0;
		}
		iPlayerAction = DPLAYERACTION_NONE;
	}
	public void KeyAttack(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	public void KeySkill(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	public void KeyTurnEnd(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	public void KeyYes(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	public void KeyNo(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	public void KeyNext(){
		if( (iPlayerAction == DPLAYERACTION_NONE) && (iEventType == DEVENTTYPE_NONE) && (iBattleProg == DBATTLEPROG_NONE)){
		}
	}
	/// <summary>
	/// GameObject.Find returns only the first active object with that exact name.
	/// </summary>
	private void DestroyObject(string name){
		GameObject goTmp = GameObject.Find(name);
		Destroy(goTmp);
	}

	/// <summary>
	/// prog is an event index on the current floor. When the event's VAL1 is DMESSAGE_GET_ITEM, its
	/// VAL2 indexes sItemName, and the item name followed by the obtained-item phrase is shown.
	/// </summary>
	private void SetMessage(int prog){
		GameObject goMessage = GameObject.Find("Text_Message");
		TextMesh tmMessage = (TextMesh)goMessage.GetComponent("TextMesh");
		string str = string.Empty;
		if(iEventData[iPlayerFloor][prog][DEVENTDATA_VAL1] == DMESSAGE_GET_ITEM){
			str = sItemName[iEventData[iPlayerFloor][prog][DEVENTDATA_VAL2]]+"を手に入れた。";
		}else{
			str = "まだできてない";
		}
		tmMessage.text = str;
	}
	/// <summary>
	/// The text object is looked up by name on every call instead of being cached.
	/// </summary>
	private void SetMessage(string str){
		GameObject goMessage = GameObject.Find("Text_Message");
		TextMesh tmMessage = (TextMesh)goMessage.GetComponent("TextMesh");
		tmMessage.text = str;
	}
	private void SetMessage2(string str){
		GameObject goMessage = GameObject.Find("Text_Message2");
		TextMesh tmMessage = (TextMesh)goMessage.GetComponent("TextMesh");
		tmMessage.text = str;
	}
	/// <summary>
	/// Turns the second message window, its text and the attribute icon on or off together. Only
	/// the renderers are toggled, so the objects stay active and GameObject.Find can still locate
	/// them afterwards.
	/// </summary>
	private void SetMessage2Draw(bool flag){
		if(flag){
			GameObject goMessage = GameObject.Find("Image_MessageWindow2");
			goMessage.renderer.enabled = true;
			goMessage = GameObject.Find("Text_Message2");
			goMessage.renderer.enabled = true;
			goMessage = GameObject.Find("Image_attribute_icon");
			goMessage.renderer.enabled = true;
		}else{
			GameObject goMessage = GameObject.Find("Image_MessageWindow2");
			goMessage.renderer.enabled = false;
			goMessage = GameObject.Find("Text_Message2");
			goMessage.renderer.enabled = false;
			goMessage = GameObject.Find("Image_attribute_icon");
			goMessage.renderer.enabled = false;

		}
	}
	/// <summary>
	/// Returns the index of the first event of any live type on the given tile of the current
	/// floor, or -1 when there is none. Every row is logged while scanning.
	/// </summary>
	private int EventCheck(int posx, int posy){
		Debug.Log("EventCheck() posx:"+posx+" posy:"+posy);
		for(int i=0; i<iEventData[iPlayerFloor].Length; i++){
			Debug.Log("iEventData["+iPlayerFloor+"][ "+i+"][ DEVENTDATA_TYPE ]:"+iEventData[iPlayerFloor][i][DEVENTDATA_TYPE]);
			if( (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] != DEVENTTYPE_NONE)
			&&  (iEventData[iPlayerFloor][i][DEVENTDATA_POSX] == posx)
			&&  (iEventData[iPlayerFloor][i][DEVENTDATA_POSY] == posy)){

				return i;

			}
		}
		return -1;
	}
	/// <summary>
	/// Same scan as above but matching a single event type. When two events of that type share a
	/// tile, the lower index wins, and -1 means no match.
	/// </summary>
	private int EventCheck(int evt, int posx, int posy){
		Debug.Log("EventCheck() posx:"+posx+" posy:"+posy);
		for(int i=0; i<iEventData[iPlayerFloor].Length; i++){
			Debug.Log("iEventData["+iPlayerFloor+"][ "+i+"][ DEVENTDATA_TYPE ]:"+iEventData[iPlayerFloor][i][DEVENTDATA_TYPE]);
			if( (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == evt)
			&&  (iEventData[iPlayerFloor][i][DEVENTDATA_POSX] == posx)
			&&  (iEventData[iPlayerFloor][i][DEVENTDATA_POSY] == posy)){

				return i;

			}
		}
		return -1;
	}
	/// <summary>
	/// Does work only when the pattern differs from iCommandPatternOld. All thirteen buttons are
	/// hidden first and then only the set for the current pattern is shown, so no button from an
	/// earlier pattern stays visible. NONE leaves every button hidden.
	/// </summary>
	private void SetCommandPattern(){
		if(iCommandPattern != iCommandPatternOld){
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonNext", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonUp", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonDown", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonLeft", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonRight", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonAttack", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonYes", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonNo", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonMenu", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonSuspend", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonRetire", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonLoad", false);
			CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonReturn", false);

			if( iCommandPattern == DCOMMANDPATTERN_NONE){
			}else if(iCommandPattern == DCOMMANDPATTERN_NEXT){
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonNext", true);
			}else if(iCommandPattern == DCOMMANDPATTERN_MOVE){
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonUp", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonDown", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonLeft", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonRight", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonMenu", true);
			}else if(iCommandPattern == DCOMMANDPATTERN_BATTLE){
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonAttack", true);
			}else if(iCommandPattern == DCOMMANDPATTERN_YESNO){
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonYes", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonNo", true);
			}else if(iCommandPattern == DCOMMANDPATTERN_MENU){
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonSuspend", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonRetire", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonLoad", true);
				CYVINORCommon.Instance.SetEnable_GameObject("Image_ButtonReturn", true);
			}
		}
	}
	/// <summary>
	/// Scores the first element against the second. ALL is tested before NONE, so ALL against NONE
	/// is a WIN for the ALL side. Apart from that, ALL beats everything and NONE loses to
	/// everything, with each one drawing against itself. Fire beats wind, wind beats aqua and aqua
	/// beats fire, and each of the three also beats NONE. For example, fire against aqua returns
	/// LOSE. Any other pairing, including values not listed, falls through to DRAW.
	/// </summary>
	private int ResultCheck(int iPlayerElemental, int iEnemyElemental){
		sDebugStr = "ResultCheck\n";
		sDebugStr += iPlayerElemental+":"+iEnemyElemental+"\n";

		if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_ALL){
			if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_ALL){
				return DRESULT_DRAW;
			}else{
				return DRESULT_WIN;
			}
		}
		if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_ALL){
			if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_ALL){
				return DRESULT_DRAW;
			}else{
				return DRESULT_LOSE;
			}
		}
		if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_NONE){
			if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_NONE){
				return DRESULT_DRAW;
			}else{
				return DRESULT_LOSE;
			}
		}
		if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_FIRE){
			if((iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_NONE) || (iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_WIND)){
				return DRESULT_WIN;
			}else if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_AQUA){
				return DRESULT_LOSE;
			}else{
				return DRESULT_DRAW;
			}
		}else if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_WIND){
			if((iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_NONE) || (iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_AQUA)){
				return DRESULT_WIN;
			}else if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_FIRE){
				return DRESULT_LOSE;
			}else{
				return DRESULT_DRAW;
			}
		}else if(iPlayerElemental == CYVINORCommon.Instance.DELEMENTAL_AQUA){
			if((iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_NONE) || (iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_FIRE)){
				return DRESULT_WIN;
			}else if(iEnemyElemental == CYVINORCommon.Instance.DELEMENTAL_WIND){
				return DRESULT_LOSE;
			}else{
				return DRESULT_DRAW;
			}
		}
		return DRESULT_DRAW;
	}
	/// <summary>
	/// Destroys the scene object tied to an item, enemy, obstacle or switch event, then sets the
	/// row's type to NONE. The row is kept, so other events keep their indices and the scene names
	/// built from them.
	/// </summary>
	private void DeleteEvent(int eventnum){
		if(iEventData[iPlayerFloor][eventnum][DEVENTDATA_TYPE] == DEVENTTYPE_ITEM){
			DestroyObject("Object_Event_Item"+eventnum);
		}else if(iEventData[iPlayerFloor][eventnum][DEVENTDATA_TYPE] == DEVENTTYPE_ENEMY){
			DestroyObject("Object_Event_Enemy"+eventnum);
		}else if(iEventData[iPlayerFloor][eventnum][DEVENTDATA_TYPE] == DEVENTTYPE_OBSTACLE){
			DestroyObject("Object_Event_Obstacle"+eventnum);
		}else if(iEventData[iPlayerFloor][eventnum][DEVENTDATA_TYPE] == DEVENTTYPE_SWITCH){
			DestroyObject("Object_Event_Switch"+eventnum);
		}
		iEventData[iPlayerFloor][eventnum][DEVENTDATA_TYPE] = DEVENTTYPE_NONE;
	}

	/// <summary>
	/// The enemy's element is passed first, so WIN here means the enemy beats that member. Living
	/// members come in four tiers of priority: a beaten member with an element, a beaten member
	/// with NONE, then the same two for draws. For example, an enemy with fire against a wind
	/// member and a NONE member, both alive, picks the wind member. iMemberLife is indexed by party
	/// slot, while iJobElemental is indexed by the job id stored in that slot.
	/// </summary>
	private void EnemyAttackTarget(int iEnemyElemental){
		int iTmpResult = -1;
		for(int i=0; i<iSelectedMemberNum; i++){
			int result = ResultCheck(iEnemyElemental, CYVINORCommon.Instance.iJobElemental[iSelectedMember[i]]);
			if( (result == DRESULT_WIN) && (iMemberLife[i] > 0)){
				if(CYVINORCommon.Instance.iJobElemental[iSelectedMember[i]] != CYVINORCommon.Instance.DELEMENTAL_NONE){
					iEnemyAttackTarget = i;
					return;
				}else{
					if(iTmpResult == -1){
						iTmpResult = i;
					}
				}
			}
		}
		if(iTmpResult != -1){
			iEnemyAttackTarget = iTmpResult;
			return;
		}
		// Reached only when iTmpResult is still -1, so the draw pass can record its own NONE
		// fallback.
		for(int i=0; i<iSelectedMemberNum; i++){
			int result = ResultCheck(iEnemyElemental, CYVINORCommon.Instance.iJobElemental[iSelectedMember[i]]);
			if( (result == DRESULT_DRAW) && (iMemberLife[i] > 0)){
				if(CYVINORCommon.Instance.iJobElemental[iSelectedMember[i]] != CYVINORCommon.Instance.DELEMENTAL_NONE){
					iEnemyAttackTarget = i;
					return;
				}else{
					if(iTmpResult == -1){
						iTmpResult = i;
					}
				}
			}
		}
		if(iTmpResult != -1){
			iEnemyAttackTarget = iTmpResult;
			return;
		}
		// -1 means no living member is beaten by or draws with the enemy, for example when every
		// living member beats it.
		iEnemyAttackTarget = -1;
	}

	/// <summary>
	/// With life set to true, a dead member with the job is skipped and the scan goes on, so a
	/// second living member with the same job still counts.
	/// </summary>
	private bool JobCheck(int job, bool life){
		for(int i=0; i<iSelectedMemberNum; i++){
			if(iSelectedMember[i] == job){

				if(life){
					if(iMemberLife[i] > 0){
						return true;
					}
				}else{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Each life change is followed by a MapUpdate call.
	/// </summary>
	private void SetMemberLife(int num, int life){
		iMemberLife[num] = life;
		MapUpdate();
	}
	/// <summary>
	/// Counts only members whose life is exactly 0 among the first iSelectedMemberNum slots.
	/// </summary>
	private int DeadCheck(){
		int num = 0;
		for(int i=0; i<iSelectedMemberNum; i++){
			if(iMemberLife[i] == 0){
				num++;
			}
		}
		return num;
	}
	private bool ItemCheck(int num){
		for(int i=0; i<iPlayerItem.GetLength(0); i++){
			if(iPlayerItem[i] == num){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Clears only the first slot that holds the item and resets that slot's icon to the DITEM_NONE
	/// texture. Nothing changes when the item is not held.
	/// </summary>
	private void DeleteItem(int num){
		for(int i=0; i<iPlayerItem.GetLength(0); i++){
			if(iPlayerItem[i] == num){
				GameObject goItem = GameObject.Find("Image_ItemBG_"+i);
				goItem.renderer.material.mainTexture = texItem[DITEM_NONE];
				iPlayerItem[i] = DITEM_NONE;
				break;
			}
		}
	}
	/// <summary>
	/// Returns false for a NONE tile or for a tile holding stairs, an item, an enemy, an obstacle,
	/// the goal or a switch. The one exception is an item on the player's own tile, which returns
	/// true. Event types outside that list never block, and the first matching event decides the
	/// result.
	/// </summary>
	private bool EnemyMoveCheck(int mapx, int mapy){
		if(iMapData[iPlayerFloor][mapy][mapx] == DMAPPARTS_NONE){
			return false;
		}
		for(int i=0; i<iEventData[iPlayerFloor].Length; i++){
			if(iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] != DEVENTTYPE_NONE){
				if( (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_STAIR_DOWN)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_STAIR_UP)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_ITEM)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_ENEMY)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_OBSTACLE)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_GOAL)
				 || (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_SWITCH) ){
					if( (iEventData[iPlayerFloor][i][DEVENTDATA_POSX] == mapx)
					 && (iEventData[iPlayerFloor][i][DEVENTDATA_POSY] == mapy)){
						if( (iEventData[iPlayerFloor][i][DEVENTDATA_TYPE] == DEVENTTYPE_ITEM)
						 && (mapx == iPlayerMapX)
						 && (mapy == iPlayerMapY) ){
							return true;
						}else{
							return false;
						}
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Switches the map view to the small size; DeleteSceneMapView below sets it to NONE.
	/// </summary>
	private void LoadLevelAdditiveMapView(){
		GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_S);
	}
	private void DeleteSceneMapView(){
		GameMapView.DisplaySizeChange(GameMapView.DDISPSIZE_NONE);
	}
	/// <summary>
	/// Marks the current tile as seen, plus the tile ahead when that tile is not a wall. The facing
	/// is taken from iPlayerDir. For example, at (2,2) facing north, (2,1) is also marked when
	/// iMapData[floor][1][2] is above 0. Debug mode 1 leaves the mapping untouched.
	/// </summary>
	private void Mapping(int floor, int mapx, int mapy, int dir){
		if(iDebugNum == 1){
			return;
		}
		iMappingData[floor][mapy][mapx] = 1;
		if(iPlayerDir == DDIR_NORTH){
			if(iMapData[floor][mapy-1][mapx] > 0){
				iMappingData[floor][mapy-1][mapx] = 1;
			}
		}else if(iPlayerDir == DDIR_EAST){
			if(iMapData[floor][mapy][mapx+1] > 0){
				iMappingData[floor][mapy][mapx+1] = 1;
			}
		}else if(iPlayerDir == DDIR_SOUTH){
			if(iMapData[floor][mapy+1][mapx] > 0){
				iMappingData[floor][mapy+1][mapx] = 1;
			}
		}else if(iPlayerDir == DDIR_WEST){
			if(iMapData[floor][mapy][mapx-1] > 0){
				iMappingData[floor][mapy][mapx-1] = 1;
			}
		}

	}
	/// <summary>
	/// Writes the suspend state as UTF-16 text lines, each ending in a comma, in this order:
	/// dungeon file, floor, x/y/dir, members, lives, dungeon name, member count, floor count,
	/// level, items, and then a FLOOR block for each floor. sDebugStr holds a checkpoint label, so
	/// after an exception it shows the last step that was reached.
	/// </summary>
	public static void MakeSuspendData(){
		//ダンジョンデータ ダンジョン名 フロア(データポインタ) マップX マップY DIR メンバー (2) メンバージョブ、メンバージョブ ... メンバーLIFE (2) メンバーLIFE
		// ダンジョン名 メンバー数 フロア数 現在のレベル
		// フロア 階段下り x y dir 階段上り x y dir 横幅 縦(y) (MAP) (横幅x)...(横幅x) (イベント数) (Type,No,2,再配置フラグ,fx, fy, fdir, sx, sy,sdir) (イベント数)...(イベント数)
		string text = string.Empty;
		// In the Windows editor, this method, DeleteSuspendData and CheckSuspendData all use the
		// same fixed folder instead of persistentDataPath, so the three stay consistent.
		string savePath = Application.persistentDataPath;
		string savefileName = "sd";

		sDebugStr = "MakeSuspendData()\n";

		if (Application.platform == RuntimePlatform.WindowsEditor) {
			savePath = "c:\\test";
		}
		sDebugStr = "000\n";
		// Whatever reads this file has to decode it as UTF-16.
		System.Text.Encoding enc = System.Text.Encoding.GetEncoding ("utf-16");

		StreamWriter writer = new StreamWriter (savePath+ "/" +savefileName, false, enc);

		sDebugStr = "001\n";
		// Debug mode 1 writes the debug dungeon and fixed placeholder values in place of the real
		// dungeon's fields.
		if(iDebugNum == 1){
			writer.WriteLine(sDebugDungeon+",");
		}else{
			writer.WriteLine(sDungeonFileName+",");
		}
		sDebugStr = "002\n";
		writer.WriteLine(iPlayerFloor+",");
		sDebugStr = "003\n";
		writer.WriteLine(iPlayerMapX+","+iPlayerMapY+","+iPlayerDir+",");
		sDebugStr = "004\n";
		text = string.Empty;
		for(int i=0; i<iSelectedMember.Length; i++){
			text += iSelectedMember[i]+",";
		}
		writer.WriteLine(text);
		sDebugStr = "005\n";
		text = string.Empty;
		for(int i=0; i<iMemberLife.Length; i++){
			text += iMemberLife[i]+",";
		}
		writer.WriteLine(text);
		sDebugStr = "006\n";
		if(iDebugNum == 1){
			writer.WriteLine("中断ダンジョン,");
		}else{
			writer.WriteLine(sDungeonName+",");
		}
		sDebugStr = "007\n";
		if(iDebugNum == 1){
			writer.WriteLine("2,");
		}else{
			writer.WriteLine(iMemberNum+",");
		}
		sDebugStr = "008\n";
		if(iDebugNum == 1){
			writer.WriteLine("2,");
		}else{
			writer.WriteLine(iFloorNum+",");
		}
		sDebugStr = "009\n";
		if(iDebugNum == 1){
			writer.WriteLine("2,");
		}else{
			writer.WriteLine(iLevel+",");
		}
		sDebugStr = "010\n";
		text = string.Empty;
		for(int i=0; i<iPlayerItem.Length; i++){
			text += iPlayerItem[i]+",";
		}
		writer.WriteLine(text);
		sDebugStr = "011\n";
		// Each floor block holds the stairs-in and stairs-out triples, the width taken from row 0,
		// the row count, the map rows, iEventNum and then every event row.
		for(int j=0; j<iMapData.Length; j++){
			writer.WriteLine("FLOOR,");
			writer.WriteLine(iIn[j,0] +","+iIn[j,1] +","+iIn[j,2] +",");
			writer.WriteLine(iOut[j,0]+","+iOut[j,1]+","+iOut[j,2]+",");
			writer.WriteLine(iMapData[j][0].Length+","); // 1行の要素数
			writer.WriteLine(iMapData[j].Length+","); // 列の数
			for(int i=0; i<iMapData[j].Length; i++){
				text = string.Empty;
				for(int k=0; k<iMapData[j][i].Length; k++){
					text += iMapData[j][i][k]+",";
				}
				writer.WriteLine(text);
			}
			writer.WriteLine(iEventNum[j]+",");
			// Rows cleared by DeleteEvent are still written, only with their type set to NONE, so
			// event indices are kept when the state is restored.
			for(int i=0; i<iEventData[j].Length; i++){
				text = string.Empty;
				for(int k=0; k<iEventData[j][i].Length; k++){
					text += iEventData[j][i][k]+",";
				}
				writer.WriteLine(text);
			}

		}
		sDebugStr = "012\n";
		writer.Close ();
		sDebugStr = "013\n";
		// The binary clear and mapping data is written once the text file has been closed.
		WriteSaveData();
		sDebugStr = "014\n";
	}
	/// <summary>
	/// Deleting is skipped when the file is absent, so calling this twice is harmless.
	/// </summary>
	private void DeleteSuspendData(){
		string savePath = Application.persistentDataPath;
		string savefileName = "sd";
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			savePath = "c:\\test";
		}
		if (File.Exists (savePath + "/" + savefileName)){
			File.Delete (savePath+ "/" +savefileName);
		}
	}
	private bool CheckSuspendData(){
		string savePath = Application.persistentDataPath;
		string savefileName = "sd";
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			savePath = "c:\\test";
		}
		if (File.Exists (savePath + "/" + savefileName)){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Uses the existence of an active GameObject with the given name to tell whether that scene is
	/// loaded.
	/// </summary>
	private bool CheckSceneLoaded(string scene){
		GameObject goTmp;
		goTmp = GameObject.Find(scene);
		if(goTmp != null){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Reads "&lt;dungeon file&gt;svd" and creates it first when it is missing. The header bytes
	/// set the clear flag and the clear members, and the remaining bytes fill iMappingData.
	/// </summary>
	private void ReadSaveData(){
		sDebugStr = "ReadSaveData()";
		string savePath = Application.persistentDataPath;
		sDebugStr += " 0:"+savePath;

		string savefileName;
		if(iDebugNum == 1){
			savefileName = sDebugDungeon+"svd";
		}else{
			savefileName = sDungeonFileName+"svd";
		}
		sDebugStr += " 1:"+savefileName;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			savePath = "c:\\test";
		}
		sDebugStr += " 2";
		int iMakeSize = 0;
		//クリア状態、クリアメンバー(4)
		iMakeSize += 5;
		//マッピングデータ
		if(iDebugNum == 1){
			// Debug mode 1 reserves a fixed 200 mapping bytes instead of summing the floor sizes.
			iMakeSize += 200;
		}else{
			for(int i=0; i<iFloorNum; i++){
				iMakeSize += iMapData[i].Length*iMapData[i][0].Length;
			}
		}
		sDebugStr += " 3:"+iMakeSize;
		if (!File.Exists (savePath + "/" + savefileName)){
			// セーブファイル作成処理
			byte[] bytes = new byte[iMakeSize];
			for(int i=0; i>iMakeSize; i++){
				bytes[i] = 0;
			}
			// A missing file is created at full size so the read below always finds iMakeSize
			// bytes. A new byte array is already all zeros.
			File.WriteAllBytes (savePath + "/" + savefileName, bytes);
		}
		sDebugStr += " 4";
		int iPointer = 0;
		byte[] readByteData;
		// ファイルの読み込み
		using FileStream fs = new FileStream (savePath+ "/" +savefileName, FileMode.Open, FileAccess.Read);
		// バイナリリーダ
		BinaryReader bin = new BinaryReader (fs);
		// The file holds 5 header bytes (clear flag, four clear members) followed by one byte per
		// tile of every floor, row by row. With two floors of 10x10 tiles iMakeSize is 5 + 100 +
		// 100 = 205 bytes.
		readByteData = bin.ReadBytes (iMakeSize);
		sDebugStr += " 5";
		// クリア判定
		iClearFlag = readByteData[0];
		// クリアメンバー
		iClearMember[0] = readByteData[1];
		iClearMember[1] = readByteData[2];
		iClearMember[2] = readByteData[3];
		iClearMember[3] = readByteData[4];
		sDebugStr += " 4";


		// 自動マッピング 順番通りに入っているはず
		for(int i=0; i<iMappingData.Length; i++){
			for(int j=0; j<iMappingData[i].Length; j++){
				for(int k=0; k<iMappingData[i][j].Length; k++){
					// Mapping bytes are consumed in floor, row, column order starting at offset 5,
					// so iMappingData must have the same shape as the floors used to size
					// iMakeSize, or the index runs past the bytes read.
					iMappingData[i][j][k] = readByteData[5+iPointer];
					iPointer++;
				}
			}
		}
		// The stream is closed before the reader that wraps it.
		fs.Close();
		bin.Close();
		sDebugStr += " 5";
	}
}
