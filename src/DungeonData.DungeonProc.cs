/*
 * Runs the dungeon scene one step per call. It waits for both view scenes to load, rebuilds and
 * quick-saves a floor after a load, fades the screen in, and restyles the party and item panels.
 * When the summed life of the party reaches zero it runs a modal game-over sequence and returns
 * early. Otherwise it reads free-movement input, then runs at most one of several integer-coded
 * state machines, chosen by iBattleProg and then iEventType: menu dialogs, battle, the enemy-turn
 * event scan, stairs, pickups, traps, messages, the goal and item use. Last it animates a step or
 * turn in progress and plays hit and heal sprites on a timer. All state lives in shared fields of
 * the partial class, so a counter set in one call decides which branch runs in the next.
 */
using UnityEngine;
using System;

/// <summary>
/// ダンジョンシーンを管理するクラス
/// </summary>
public partial class DungeonData : MonoBehaviour
{
	/// <summary>
	/// Update
	/// </summary>
	public void DungeonProc ()
	{
		// cnt and cnt2 are reused as counters by many unrelated loops below. No value carries from
		// one loop to the next.
		int cnt, cnt2;
		GameObject go;
		// hpall is rebuilt from zero on every call and holds the summed life of the counted
		// members. A total of zero is what starts the game-over sequence.
		int hpall;
		
		
		hpall = 0;
		
		// Until both the 3D view and the map view scenes report loaded, the method returns before
		// touching any counter, so every state machine stays frozen during loading.
		if ( ! CheckSceneLoaded ( "GameObject_Game3DView" ) || ! CheckSceneLoaded ( "GameObject_GameMapView" ) ) {
			return;
		}
		
		// While the MappingParts scene is not loaded, the map chips are set and the loading text
		// is hidden again on every call. Execution then carries on rather than returning.
		if ( ! CheckSceneLoaded ( "MappingParts" ) ) {
			GameMapView.SetMapChip ();
			CYVINORCommon.Instance.SetEnable_GameObject( "Image_BG_Loading/Text", false );
		}
		
		// b3DViewLoadFlag is raised by the stair handlers in this method and consumed here once.
		// Map data is set first, then QuickSave captures the fresh floor, which the retry-floor
		// options later restore through QuickLoad.
		if ( b3DViewLoadFlag ) {
			SetMapData ();
			QuickSave ();
			b3DViewLoadFlag = false;

			// On a resumed game the suspend data is deleted only after the floor has been rebuilt
			// and quick-saved. Clearing bSuspendFlag keeps this to a single deletion.
			if ( bSuspendFlag ) {
				DeleteSuspendData ();
				bSuspendFlag = false;
			}
		}
		
		// The fade overlay loses 0.05 alpha per call, so from fully opaque 1.0 it clears in 20
		// calls, and the clamp stops it at 0. The retry paths set it back to 1 to replay the
		// fade-in.
		OT.Sprite ( "Image_BG_Fade" ).alpha -= 0.05f;
		if ( OT.Sprite ( "Image_BG_Fade" ).alpha <= 0 ) {
			OT.Sprite ( "Image_BG_Fade" ).alpha = 0.0f;
		}
		

		// Only the first iSelectedMemberNum life entries count toward hpall, while the panel loop
		// below walks the full length of iSelectedMember.
		for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
			hpall += iMemberLife [ cnt ];
		}
		
		// iBlinkCnt is a shared sawtooth. It falls by 2 per call through 100, 98, ..., 0, and on
		// reaching -2 it wraps to 100, giving a 51-call cycle that drives every blinking panel.
		iBlinkCnt -= 2;
		if ( iBlinkCnt < 0 ) {
			iBlinkCnt = 100;
		}
		
		// Each member panel gets a tint and a height. Dead or empty slots are greyed to 0.5 at y
		// -414. The acting member is white and raised 10 units to -404. While the player is
		// choosing in battle (iBattleProgMain 1), the other living members pulse.
		for ( cnt=0; cnt<iSelectedMember.GetLength(0); cnt++ ) {
			if ( iMemberLife [ cnt ] == 0 || iSelectedMember [ cnt ] == CYVINORCommon.DJOB_NONE ) {
				OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( 0.5f, 0.5f, 0.5f, 1f );
				go = GameObject.Find ( "Image_MemberBG_" + cnt );
				go.transform.position = new Vector3 ( go.transform.position.x, -414f, -470f );
			} else if ( iBattleAttack == DBATTLEATTACK_PLAYER && iBattleProgMain == 1 ) {
				if ( iActionMember == cnt ) {
					OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
					go = GameObject.Find ( "Image_MemberBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -404f, -470f );
				} else if ( iBlinkCnt > 50 ) {
					// First half of the pulse. A counter of 100 gives (100 - 50) / 100 = 0.5 and a
					// counter of 51 gives 0.99, so the panel brightens as the counter falls toward
					// 50.
					float col = ( 100f - ( iBlinkCnt-50 ) ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_MemberBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -414f, -470f );
				} else {
					// Second half of the pulse. A counter of 50 gives 1.0 and a counter of 0 gives
					// 0.5, so brightness falls back and the tint swings between 0.5 and 1 once per
					// cycle. For counters from 0 to 100 the clamps change nothing.
					float col = ( 50f + iBlinkCnt ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_MemberBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -414f, -470f );
				}
			} else if ( iActionMember == cnt ) {
				OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
				go = GameObject.Find ( "Image_MemberBG_" + cnt );
				go.transform.position = new Vector3 ( go.transform.position.x, -404f, -470f );
			} else {
				OT.Sprite ( "Image_MemberBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
				go = GameObject.Find ( "Image_MemberBG_" + cnt );
				go.transform.position = new Vector3 ( go.transform.position.x, -414f, -470f );
			}
		}
		
		// Item panels follow the same scheme at y -290 for rest and -283 for the selected slot.
		// iItemUseTiming is indexed by the item id held in the slot, including the empty-slot id,
		// so that table needs an entry for DITEM_NONE as well.
		for ( cnt=0; cnt<iPlayerItem.GetLength(0); cnt++ ) {
			if ( iBattleAttack == DBATTLEATTACK_PLAYER && iBattleProgMain == 1 ) {
				// During the player's battle choice, items whose timing is neither battle nor all
				// are greyed so the player can see they cannot be used here.
				if ( iItemUseTiming [ iPlayerItem [ cnt ] ] != DITEMUSETIMING_BATTLE && iItemUseTiming [ iPlayerItem [ cnt ] ] != DITEMUSETIMING_ALL ) {
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( 0.5f, 0.5f, 0.5f, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
				} else if ( iSelectedItem == cnt ) {
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -283f, -470f );
				} else if ( iBlinkCnt > 50 ) {
					float col = ( 100f - ( iBlinkCnt-50 ) ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
				} else {
					float col = ( 50f + iBlinkCnt ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
				}
			} else if ( iEventType == DEVENTTYPE_ITEM && iItemProg == 3 ) {
				if ( iSelectedItem == cnt ) {
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -283f, -470f );
				} else if ( iBlinkCnt > 50 ) {
					float col = ( 100f - ( iBlinkCnt-50 ) ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
				} else {
					float col = ( 50f + iBlinkCnt ) / 100f;
					if ( col > 1 ) {
						col = 1f;
					} else if ( col < 0 ) {
						col = 0;
					}
					OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( col, col, col, 1f );
					go = GameObject.Find ( "Image_ItemBG_" + cnt );
					go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
				}
			} else if ( iPlayerItem [ cnt ] == DITEM_NONE ) {
				OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( 0.5f, 0.5f, 0.5f, 1f );
				go = GameObject.Find ( "Image_ItemBG_" + cnt );
				go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
			} else {
				OT.Sprite ( "Image_ItemBG_" + cnt ).tintColor = new Color ( 1f, 1f, 1f, 1f );
				go = GameObject.Find ( "Image_ItemBG_" + cnt );
				go.transform.position = new Vector3 ( go.transform.position.x, -290f, -470f );
			}
		}
		
		// iGameOverProg moves from 0 to 1 only once. Later calls with hpall still zero do not
		// restart it, because the value is no longer 0.
		if ( hpall == 0 && iGameOverProg == 0 ) {
			iGameOverProg ++;
		}
		
		// Both game-over sprites gain 0.02 alpha per call. The backdrop is capped at half opacity
		// after 25 calls and the text reaches full opacity after 50. SetCommandPattern runs first
		// so the buttons match the current step.
		if ( iGameOverProg > 0 ) {
			SetCommandPattern ();
			OT.Sprite ( "Image_BG_GameOver" ).alpha += 0.02f;
			if ( OT.Sprite ( "Image_BG_GameOver" ).alpha >= 0.5f ) {
				OT.Sprite ( "Image_BG_GameOver" ).alpha = 0.5f;
			}
			
			OT.Sprite ( "Image_GameOver" ).alpha += 0.02f;
			if ( OT.Sprite ( "Image_GameOver" ).alpha >= 1 ) {
				OT.Sprite ( "Image_GameOver" ).alpha = 1;
			}
			
			// Step 1 runs in a single call. It shows the wipe-out message with a Next button,
			// plays the game-over jingle, hides the second message window, removes the map view
			// and moves on to step 2.
			if ( iGameOverProg == 1 ) {
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				SetMessage ( "パーティは全滅しました…" );
				
				CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_JINGLE_GAMEOVER );
				
				SetMessage2Draw ( false );
				DeleteSceneMapView ();
				
				iGameOverProg ++;
			} else if ( iGameOverProg == 2 ) {
				// Step 2 waits for Next, then offers to retry the floor as a yes/no prompt and
				// writes the save data. The Yes/No answer itself is read in step 3 of this block,
				// not by the menu branches further down.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					iCommandPattern = DCOMMANDPATTERN_YESNO;
					SetMessage ( "このフロアをやり直しますか？" );
					iBattleProg = DBATTLEPROG_LOAD;
					iGameOverProg ++;
					
					WriteSaveData ();
				}
			} else if ( iGameOverProg == 3 ) {
				// Yes restores the quick save taken when the floor was built, clears game-over and
				// both selections, restarts the dungeon music, hides the game-over sprites and
				// makes the fade overlay opaque so the fade-in replays. No leaves for the dungeon
				// select scene.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					
					UpdateSVMappingData ();
					QuickLoad ();
					
					iGameOverProg  = 0;
					iActionMember = -1;
					iSelectedItem = -1;
					
					CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_BGM_DUNGEON );
					
					OT.Sprite ( "Image_BG_GameOver" ).alpha = 0f;
					OT.Sprite ( "Image_GameOver" ).alpha = 0f;
					OT.Sprite ( "Image_BG_Fade" ).alpha = 1f;
				} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					Application.LoadLevel ( "Scene_DungeonSelect" );
				}
			}
			
			// Returning here keeps game over modal. Movement, events, battle and the sprite
			// animations do not run while it is shown.
			return;
		}
		
		// Only the move pattern reads input in this block. The next, yes/no and battle patterns
		// have their buttons read by the state machines further down.
		if ( iCommandPattern == DCOMMANDPATTERN_NEXT ) {
		} else if ( iCommandPattern == DCOMMANDPATTERN_YESNO ) {
		} else if ( iCommandPattern == DCOMMANDPATTERN_BATTLE ) {
		} else if ( iCommandPattern == DCOMMANDPATTERN_MOVE ) {
			// Free-movement input is read only on the player's turn, so taps made while enemies
			// are moving are ignored.
			if ( iTurnProg == DTURNPROG_PLAYER ) {
			
				// Tapping a member panel only shows that member's job, element and skill text. The
				// break makes the first matching panel win.
				for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [DBUTTON_MEMBER0 + cnt] ), true ) ) {
						sDebugStr = "member select\n";
						SetMessage ( "職業:" + CYVINORCommon.Instance.sJobName [ iSelectedMember [ cnt ] ] + "　" + CYVINORCommon.Instance.sJobInfo_Eleme [ iSelectedMember [ cnt ] ] + "\n" + CYVINORCommon.Instance.sJobInfo_Skill [ iSelectedMember [ cnt ] ] );
						break;
					}
				}
				
				// A tap on an occupied slot clicks. An item with move or all timing starts the
				// item-use machine at step 0, unless it is a revival item and DeadCheck returns 0.
				// Any other item only shows its name and description.
				for ( cnt=0; cnt<iPlayerItem.GetLength(0); cnt++ ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_ITEM0 + cnt ] ), false ) && iPlayerItem [ cnt ] != DITEM_NONE ) {
						CYVINORSound.Instance.PlaySoundSE ( 5, CYVINORCommon.DSOUND_SE_KACHI_BTN );
						if ( iItemUseTiming [ iPlayerItem [ cnt ] ] == DITEMUSETIMING_MOVE || iItemUseTiming [ iPlayerItem [ cnt ] ] == DITEMUSETIMING_ALL ) {
							if ( iPlayerItem [ cnt ] == DITEM_REVIVAL && DeadCheck () == 0 ) {
								SetMessage ( "死亡しているメンバーが\nいません。" );
							} else {
								iSelectedItem = cnt;
								iEventType = DEVENTTYPE_ITEMUSE;
								iItemProg = 0;
							}
						} else {
							SetMessage ( "名前:" + sItemName [ iPlayerItem [ cnt ] ] + "\n" + sItemInfo [ iPlayerItem [ cnt ] ] );
						}
						break;
					}
				}
				
				// Left and right fire once per fresh touch. Up and down also fire on every call
				// while their button is held and GetTouchCount reports more than 30, so holding
				// the button keeps walking.
				if ( CYVINORInput.Instance.CheckTouch ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_LEFT ] ), false ) ) {
					KeyLeft ();
				}
				if ( CYVINORInput.Instance.CheckTouch ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_RIGHT ] ), false ) ) {
					KeyRight ();
				}
				if ( CYVINORInput.Instance.CheckTouch ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_UP ] ), false ) || ( CYVINORInput.Instance.CheckTouching ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_UP ] ) ) && CYVINORInput.Instance.GetTouchCount () > 30 ) ) {
					KeyUp ();
				}
				if ( CYVINORInput.Instance.CheckTouch ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_DOWN ] ), false ) || ( CYVINORInput.Instance.CheckTouching ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_DOWN ] ) ) && CYVINORInput.Instance.GetTouchCount () > 30 ) ) {
					KeyDown ();
				}

				// The menu button switches to the menu pattern and the menu state. Input is
				// cleared because the menu branch just below runs later in this same call, and the
				// release that opened the menu must not also count as a choice.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_MENU ] ), true ) ) {
					iCommandPattern = DCOMMANDPATTERN_MENU;
					iBattleProg = DBATTLEPROG_MENU;
					SetMessage ( "項目を選択してください。" );
					
					CYVINORInput.Instance.ClearInput ();
				}
			}
		}


// コマンドパターンの更新


		SetCommandPattern ();


		// At most one of the branches from here on runs per call. Menu dialogs are checked first,
		// then battle, then the enemy-turn scan, then the event handlers keyed by iEventType.
		// While a battle is in progress, no event handler runs.
		if ( iBattleProg == DBATTLEPROG_MENU ) {
			// Each menu choice turns into a yes/no prompt and sets its own confirmation state.
			// Return goes straight back to free movement with an empty message.
			if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_SUSPEND ] ), true ) ) {
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				SetMessage ( "ゲームを中断しますか？\n次に始めるときは、この続きか\nら始まります。" );
				iBattleProg = DBATTLEPROG_SUSPEND;
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_RETIRE ] ), true ) ) {
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				SetMessage ( "探索を中止してダンジョン選択\nに戻ります。よろしいですか？" );
				iBattleProg = DBATTLEPROG_RETIRE;
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_LOAD ] ), true ) ) {
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				SetMessage ( "このフロアをやり直しますか？" );
				iBattleProg = DBATTLEPROG_LOAD;
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_RETURN ] ), true ) ) {
				iBattleProg = DBATTLEPROG_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				SetMessage ( string.Empty );
			}
		} else if ( iBattleProg == DBATTLEPROG_SUSPEND ) {
			// Yes writes the suspend data and goes to the title scene. No returns to free
			// movement.
			if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
				MakeSuspendData ();
				Application.LoadLevel ( "Scene_Title" );
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
				iBattleProg = DBATTLEPROG_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				SetMessage ( string.Empty );
			}
		} else if ( iBattleProg == DBATTLEPROG_RETIRE ) {
			// Yes starts loading dungeon select, and the method keeps running after the LoadLevel
			// call, so WriteSaveData still runs in this call.
			if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
				Application.LoadLevel ( "Scene_DungeonSelect" );
				
				WriteSaveData ();
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
				iBattleProg = DBATTLEPROG_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				SetMessage ( string.Empty );
			}
		} else if ( iBattleProg == DBATTLEPROG_LOAD ) {
			// Yes restores the quick save, clears both selections and replays the fade-in.
			// iBattleProg and iCommandPattern are not reset here, so what runs next depends on
			// what QuickLoad restores.
			if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
				QuickLoad ();
				iActionMember = -1;
				iSelectedItem = -1;
				OT.Sprite ( "Image_BG_Fade" ).alpha = 1f;
			} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
				iBattleProg = DBATTLEPROG_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				SetMessage ( string.Empty );
			}
		} else if ( iBattleProg != DBATTLEPROG_NONE ) {
			// INIT decides who strikes first. The player attacks first only when the enemy stands
			// on the side the player faces. Map Y shrinks toward the north, so when facing north
			// the enemy must have a smaller Y, and any other approach gives the enemy the first
			// move.
			if ( iBattleProg == DBATTLEPROG_INIT ) {
				if ( iPlayerDir == DDIR_NORTH ) {
					if ( iBattleEnemyMapY < iPlayerMapY ) {
						iBattleAttack = DBATTLEATTACK_PLAYER;
					} else {
						iBattleAttack = DBATTLEATTACK_ENEMY;
					}
				} else if ( iPlayerDir == DDIR_EAST ) {
					if ( iBattleEnemyMapX > iPlayerMapX ) {
						iBattleAttack = DBATTLEATTACK_PLAYER;
					} else {
						iBattleAttack = DBATTLEATTACK_ENEMY;
					}
				} else if ( iPlayerDir == DDIR_SOUTH ) {
					if ( iBattleEnemyMapY > iPlayerMapY ) {
						iBattleAttack = DBATTLEATTACK_PLAYER;
					} else {
						iBattleAttack = DBATTLEATTACK_ENEMY;
					}
				} else if ( iPlayerDir == DDIR_WEST ) {
					if ( iBattleEnemyMapX < iPlayerMapX ) {
						iBattleAttack = DBATTLEATTACK_PLAYER;
					} else {
						iBattleAttack = DBATTLEATTACK_ENEMY;
					}
				}
				
				// The battle coordinates come from the enemy's square before the move that would
				// have landed on the player, so the enemy is one cell away. iBattleEnemyDir is the
				// side it stands on, with the vertical checks taking priority.
				if ( iBattleEnemyMapY < iPlayerMapY ) {
					iBattleEnemyDir = DDIR_NORTH;
				} else if ( iBattleEnemyMapY > iPlayerMapY ) {
					iBattleEnemyDir = DDIR_SOUTH;
				} else if ( iBattleEnemyMapX < iPlayerMapX ) {
					iBattleEnemyDir = DDIR_WEST;
				} else if ( iBattleEnemyMapX > iPlayerMapX ) {
					iBattleEnemyDir = DDIR_EAST;
				}
				
				if ( iBattleAttack == DBATTLEATTACK_PLAYER ) {
					SetMessage ( "魔物と遭遇した！" );
				} else {
					SetMessage ( "魔物が襲いかかってきた！" );
				}
				
				// The next call enters START, whose prompts use the Next button.
				iBattleProg = DBATTLEPROG_START;
				iCommandPattern = DCOMMANDPATTERN_NEXT;
			} else if ( iBattleProg == DBATTLEPROG_START ) {
				// START first turns the player toward the enemy. While the headings differ, each
				// call requests a turn, and the turn animation at the end of the method carries it
				// out 8 degrees at a time. Once the headings match, Next (with iTouchWait at zero
				// or below) reveals the enemy.
				if ( iPlayerDir == iBattleEnemyDir ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) && CYVINORInput.Instance.iTouchWait <= 0 ) {
						// The enemy's element lives in VAL1 of its event row. Each known element
						// sets its own label and icon texture. A value matching none of them
						// leaves the label and icon unchanged.
						if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_NONE ) {
							SetMessage2 ( "無の魔物\n属性:無" );
							go = GameObject.Find ( "Image_attribute_icon" );
							go.renderer.material.mainTexture = texAttribute [ CYVINORCommon.Instance.DELEMENTAL_NONE ];
						} else if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_FIRE ) {
							SetMessage2 ( "赤の魔物\n属性:火" );
							go = GameObject.Find ( "Image_attribute_icon" );
							go.renderer.material.mainTexture = texAttribute [ CYVINORCommon.Instance.DELEMENTAL_FIRE ];
						} else if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_WIND ) {
							SetMessage2 ( "緑の魔物\n属性:木" );
							go = GameObject.Find ( "Image_attribute_icon" );
							go.renderer.material.mainTexture = texAttribute [ CYVINORCommon.Instance.DELEMENTAL_WIND ];
						} else if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_AQUA ) {
							SetMessage2 ( "青の魔物\n属性:水" );
							go = GameObject.Find ( "Image_attribute_icon" );
							go.renderer.material.mainTexture = texAttribute [ CYVINORCommon.Instance.DELEMENTAL_AQUA ];
						} else if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_ALL ) {
							SetMessage2 ( "黒の魔物\n属性:闇" );
							go = GameObject.Find ( "Image_attribute_icon" );
							go.renderer.material.mainTexture = texAttribute [ CYVINORCommon.Instance.DELEMENTAL_ALL ];
						}
						// The element label goes to the second message window, and the battle
						// music replaces whatever was playing.
						SetMessage2Draw ( true );
						
						CYVINORSound.Instance.StopSoundBGM ();
						CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_BGM_BATTLE );
						
						// The fight begins at main step 0. If the enemy struck first and JobCheck
						// finds a guardian, step -10 runs the guardian block before the enemy can
						// act.
						iBattleProg = DBATTLEPROG_MAIN;
						iBattleProgMain = 0;
						iCommandPattern = DCOMMANDPATTERN_NONE;

						if ( iBattleAttack == DBATTLEATTACK_ENEMY && JobCheck ( CYVINORCommon.DJOB_GUARDIAN, true ) ) {
							iBattleProgMain = -10;
						}

						MapUpdate ();
					}
				} else if ( iPlayerDir == DDIR_NORTH ) {
					// The turn direction follows the clockwise order north, east, south, west. For
					// example, facing north with the enemy to the west turns left, while an enemy
					// to the east or south turns right, and an enemy behind takes two right turns.
					if ( iBattleEnemyDir == DDIR_WEST ) {
						iPlayerAction = DPLAYERACTION_TURNLEFT;
					} else {
						iPlayerAction = DPLAYERACTION_TURNRIGHT;
					}
				} else if ( iPlayerDir == DDIR_EAST ) {
					if ( iBattleEnemyDir == DDIR_NORTH ) {
						iPlayerAction = DPLAYERACTION_TURNLEFT;
					} else {
						iPlayerAction = DPLAYERACTION_TURNRIGHT;
					}
				} else if ( iPlayerDir == DDIR_SOUTH ) {
					if ( iBattleEnemyDir == DDIR_EAST ) {
						iPlayerAction = DPLAYERACTION_TURNLEFT;
					} else {
						iPlayerAction = DPLAYERACTION_TURNRIGHT;
					}
				} else if ( iPlayerDir == DDIR_WEST ) {
					if ( iBattleEnemyDir == DDIR_SOUTH ) {
						iPlayerAction = DPLAYERACTION_TURNLEFT;
					} else {
						iPlayerAction = DPLAYERACTION_TURNRIGHT;
					}
				}
			} else if ( iBattleProg == DBATTLEPROG_MAIN ) {
				// On the player's side iBattleProgMain is a step number in groups: 0-1 choose,
				// 20-23 attack, 25-27 enemy falls, 30-33 member falls, 35-38 both fall, 50-57
				// skills, 60-65 sacrifice revival, 80-86 battle items, 90-95 revival item.
				if ( iBattleAttack == DBATTLEATTACK_PLAYER ) {
					// Step 0 clears both selections and asks for a member or an item. It is also
					// where every turn action that does not end the fight loops back.
					if ( iBattleProgMain == 0 ) {
						SetMessage ( "プレイヤーのターン\n行動するメンバーを選択、\nまたは使用するアイテムを選択" );
						
						iActionMember = -1;
						iSelectedItem = -1;
						
						iBattleProgMain ++;
						iCommandPattern = DCOMMANDPATTERN_NONE;
					} else if ( iBattleProgMain == 1 ) {
						bool memberSelect = false;
						
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [DBUTTON_MEMBER0 + cnt] ), false ) ) {
								SetMessage ( "職業:" + CYVINORCommon.Instance.sJobName [ iSelectedMember [ cnt ] ] + "　" + CYVINORCommon.Instance.sJobInfo_Eleme [ iSelectedMember [ cnt ] ] + "\n" + CYVINORCommon.Instance.sJobInfo_Skill [ iSelectedMember [ cnt ] ] );
								if ( iMemberLife [ cnt ] > 0 ) {
									iCommandPattern = DCOMMANDPATTERN_BATTLE;
									
									iActionMember = cnt;
									memberSelect = true;
									
									CYVINORSound.Instance.PlaySoundSE ( 5, CYVINORCommon.DSOUND_SE_KACHI_BTN );
								} else {
									iCommandPattern = DCOMMANDPATTERN_NONE;
									
									iActionMember = -1;
									
									CYVINORSound.Instance.PlaySoundSE ( 5, CYVINORCommon.DSOUND_SE_BEEP );
								}
								
								iSelectedItem = -1;
								break;
							}
						}
						
						if ( ! memberSelect ) {
							for ( cnt=0; cnt<iPlayerItem.GetLength(0); cnt++ ) {
								if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [DBUTTON_ITEM0 + cnt] ), false ) && iPlayerItem [ cnt ] != DITEM_NONE ) {
									iActionMember = -1;
									// Items with battle or all timing ask for confirmation. A
									// revival item is refused when DeadCheck returns 0. Anything
									// else beeps and says it cannot be used in battle.
									if ( iItemUseTiming [ iPlayerItem [ cnt ] ] == DITEMUSETIMING_BATTLE || iItemUseTiming [ iPlayerItem [ cnt ] ] == DITEMUSETIMING_ALL ) {
										CYVINORSound.Instance.PlaySoundSE ( 5, CYVINORCommon.DSOUND_SE_KACHI_BTN );
										if ( iPlayerItem [ cnt ] == DITEM_REVIVAL && DeadCheck () == 0 ) {
											SetMessage ( "死亡しているメンバーが\nいません。" );
											iCommandPattern = DCOMMANDPATTERN_NONE;
										} else {
											SetMessage ( sItemName [ iPlayerItem [ cnt ] ] + "\nを使用しますか？\n" + sItemInfo [ iPlayerItem [ cnt ] ] );
											iSelectedItem = cnt;
											iCommandPattern = DCOMMANDPATTERN_YESNO;
										}
									} else {
										CYVINORSound.Instance.PlaySoundSE ( 5, CYVINORCommon.DSOUND_SE_BEEP );
										SetMessage ( sItemName [ iPlayerItem [ cnt ] ] + "は\n戦闘中に使えません。" );
										iCommandPattern = DCOMMANDPATTERN_NONE;
									}
								}
							}
						}
						
						// The attack button goes to step 50 for a member whose job skill is the
						// samurai skill and to step 20 for everyone else. In the item prompt, Yes
						// goes to step 80 and No returns to step 0.
						if ( iCommandPattern == DCOMMANDPATTERN_BATTLE ) {
							if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_ATTACK ] ), true ) ) {
								if ( CYVINORCommon.Instance.iJobSkill [ iSelectedMember [ iActionMember ] ] == CYVINORCommon.Instance.DSKILL_SAMURAI ) {
									iBattleProgMain = 50;
								} else {
									iBattleProgMain = 20;
								}
								iCommandPattern = DCOMMANDPATTERN_NEXT;
							}
						} else if ( iCommandPattern == DCOMMANDPATTERN_YESNO ) {
							if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
								iBattleProgMain = 80;
							} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
								iBattleProgMain = 0;
							}
						}
					} else if ( iBattleProgMain == 20 ) {
						// Step 20 names the attacker, and step 21 waits for Next before the hit is
						// resolved.
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "の攻撃。" );
						iBattleProgMain ++;
					} else if ( iBattleProgMain == 21 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain ++;
						}
					} else if ( iBattleProgMain == 22 ) {
						// ResultCheck is called here for the animation and again in state 23 for
						// the outcome. Both calls pass the same arguments, so both must give the
						// same result. DRESULT_WIN means the enemy falls, DRESULT_LOSE means the
						// member dies, DRESULT_DRAW means both.
						int effectType = ResultCheck ( CYVINORCommon.Instance.iJobElemental [ iSelectedMember [ iActionMember ] ], iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] );
						
						// iAnimeState 1 is picked up by the animation block at the end of this
						// same call. A win flags the member-attack sprite, a loss flags the
						// enemy-attack sprite over the acting member's slot, and a draw flags
						// both.
						iAnimeState = 1;
						if ( effectType == DRESULT_WIN ) {
							iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_ATTACK ] = 1;
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_ATTACK );
						} else if ( effectType == DRESULT_LOSE ) {
							iAnimeObjectNum [ DANIMEOBJNUM_ENEMY_ATTACK_0 + iActionMember ] = 1;
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_DAMAGE );
						} else if ( effectType == DRESULT_DRAW ) {
							iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_ATTACK ] = 1;
							iAnimeObjectNum [ DANIMEOBJNUM_ENEMY_ATTACK_0 + iActionMember ] = 1;
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_ATTACK );
						}
						iBattleProgMain ++;
					} else if ( iBattleProgMain == 23 ) {
						// Step 23 routes the outcome: win to 25, lose to 30, draw to 35. It does
						// not wait for the hit animation, which runs on its own timer, and
						// iEffectCnt is reset for the sinking effect.
						int result = ResultCheck ( CYVINORCommon.Instance.iJobElemental [ iSelectedMember [ iActionMember ] ], iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] );
						if ( result == DRESULT_WIN ) {
							iBattleProgMain = 25;
						} else if ( result == DRESULT_LOSE ) {
							iBattleProgMain = 30;
						} else if ( result == DRESULT_DRAW ) {
							iBattleProgMain = 35;
						}
						
						iEffectCnt = 0;
					} else if ( iBattleProgMain == 25 ) {
						// The defeated enemy object sinks 0.7 units per call, with the sound
						// played only on the first call. iEffectCnt must pass 10, so the object
						// moves 11 times, 7.7 units in all, before the next step.
						if ( iEffectCnt == 0 ) {
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_FM );
						}
						Vector3 Pos = new Vector3 ( 0, -0.7f, 0 );
						go = GameObject.Find ( "Object_Event_Enemy" + iBattleEnemyNum );
						go.transform.position += Pos;
						
						iEffectCnt ++;
						if ( iEffectCnt > 10 ) {
							iBattleProgMain ++;
						}
					} else if ( iBattleProgMain == 26 ) {
						// Step 26 removes the enemy's event and plays the victory jingle. Step 27
						// waits for Next and hands over to RESULT.
						SetMessage ( "魔物を倒した！" );
						DeleteEvent ( iBattleEnemyNum );
						CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_JINGLE_WIN );
						iBattleProgMain ++;
					} else if ( iBattleProgMain == 27 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProg = DBATTLEPROG_RESULT;
						}
					} else if ( iBattleProgMain == 30 ) {
						// Steps 30 to 33 report the counterattack and then the death, setting the
						// member's life to 0 only after the second Next. The turn then goes back
						// to step 0 and stays with the player. If nobody is left alive, the hpall
						// check starts game over on the next call.
						iBattleProgMain++;
					} else if ( iBattleProgMain == 31 ) {
						SetMessage ( "返り討ちにされた。" );
						iBattleProgMain++;
					} else if ( iBattleProgMain == 32 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "は死亡した。" );
							iBattleProgMain++;
						}
					} else if ( iBattleProgMain == 33 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMemberLife ( iActionMember, 0 );
							iBattleProgMain = 0;
						}
					} else if ( iBattleProgMain == 35 ) {
						// The draw path sinks the enemy exactly like the win path, 11 moves of 0.7
						// units, before the loss is reported.
						if ( iEffectCnt == 0 ) {
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_FM );
						}
						Vector3 Pos = new Vector3 ( 0, -0.7f, 0 );
						go = GameObject.Find ( "Object_Event_Enemy" + iBattleEnemyNum );
						go.transform.position += Pos;
						
						iEffectCnt ++;
						if ( iEffectCnt > 10 ) {
							iBattleProgMain ++;
						}
					} else if ( iBattleProgMain == 36 ) {
						// In the draw path the enemy's event is removed at step 36, the member's
						// life is zeroed at step 37 after Next, and step 38 ends the fight on the
						// next Next.
						SetMessage ( "魔物を倒したが、\n" + CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "も致命傷を負った。" );
						DeleteEvent ( iBattleEnemyNum );
						iBattleProgMain++;
					} else if ( iBattleProgMain == 37 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "は死亡した。" );
							SetMemberLife ( iActionMember, 0 );
							iBattleProgMain ++;
						}
					} else if ( iBattleProgMain == 38 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProg = DBATTLEPROG_RESULT;
						}
					} else if ( iBattleProgMain == 50 ) {
						// Step 50 checks the job skill again. A samurai goes to 55, and any other
						// job goes to 51, which says the skill cannot be used and returns to step
						// 0. iSelectedSkill is reset before either path.
						if ( CYVINORCommon.Instance.iJobSkill [ iSelectedMember [ iActionMember ] ] == CYVINORCommon.Instance.DSKILL_SAMURAI ) {
							iBattleProgMain = 55;
						} else {
							iBattleProgMain = 51;
						}
						iSelectedSkill = -1;
					} else if ( iBattleProgMain == 51 ) {
						SetMessage ( "戦闘中は使えません。" );
						iBattleProgMain++;
					} else if ( iBattleProgMain == 52 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain = 0;
						}
					} else if ( iBattleProgMain == 55 ) {
						// The samurai path announces the skill, plays the member-attack animation
						// on Next, and on the following Next joins the draw path at 35 whatever
						// the enemy's element. So the enemy always falls and the samurai always
						// dies.
						SetMessage ( "サムライのスキル発動！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
						iBattleProgMain++;
					} else if ( iBattleProgMain == 56 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMessage ( "サムライは捨て身の攻撃を行な\nった！" );
							
							iAnimeState = 1;
							iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_ATTACK ] = 1;
							CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_ATTACK );
							
							iBattleProgMain++;
						}
					} else if ( iBattleProgMain == 57 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain = 35;
						}
					} else if ( iBattleProgMain == 60 ) {
						// Steps 60 to 65: only dead members' panels respond, and the chosen slot
						// is stored in iSelectedSkill. Yes revives it at life 1, then the acting
						// member's life is set to 0. No goes back to 60 to choose again.
						SetMessage ( "誰を復活させますか？" );
						iCommandPattern = DCOMMANDPATTERN_NONE;
						iBattleProgMain++;
					} else if ( iBattleProgMain == 61 ) {
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_MEMBER0 + cnt ] ), true ) && iMemberLife [ cnt ] == 0 ) {
								SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ cnt ] ] + "でよろしいですか？" );
								iCommandPattern = DCOMMANDPATTERN_YESNO;
								iSelectedSkill = cnt;
								iBattleProgMain++;
								break;
							}
						}
					} else if ( iBattleProgMain == 62 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
							iBattleProgMain++;
							iCommandPattern = DCOMMANDPATTERN_NEXT;
						}
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
							iBattleProgMain = 60;
						}
					} else if ( iBattleProgMain == 63 ) {
						SetMessage ( "クレリックは自分の命と引き\n換えに" + CYVINORCommon.Instance.sJobName [ iSelectedMember [ iSelectedSkill ] ] + "を\n復活させた！" );
						SetMemberLife ( iSelectedSkill, 1 );
						iBattleProgMain++;
					} else if ( iBattleProgMain == 64 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMessage ( "クレリックは死亡した。" );
							SetMemberLife ( iActionMember, 0 );
							iBattleProgMain++;
						}
					} else if ( iBattleProgMain == 65 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain = 0;
						}
					} else if ( iBattleProgMain == 80 ) {
						// The item name is read for the message before the slot is emptied.
						// DITEM_FIRE works only on DELEMENTAL_WIND enemies, DITEM_WIND only on
						// DELEMENTAL_AQUA and DITEM_AQUA only on DELEMENTAL_FIRE, with a match
						// going to 81 and a miss to 85. The talisman always goes to 81 and revival
						// to 90.
						SetMessage ( sItemName [ iPlayerItem [ iSelectedItem ] ] + "を使った！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER23 );
						iCommandPattern = DCOMMANDPATTERN_NEXT;
						if ( iPlayerItem [ iSelectedItem ] == DITEM_FIRE ) {
							if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_WIND ) {
								iBattleProgMain = 81;
							} else {
								iBattleProgMain = 85;
							}
						} else if ( iPlayerItem [ iSelectedItem ] == DITEM_WIND ) {
							if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_AQUA ) {
								iBattleProgMain = 81;
							} else {
								iBattleProgMain = 85;
							}
						} else if ( iPlayerItem [ iSelectedItem ] == DITEM_AQUA ) {
							if ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] == CYVINORCommon.Instance.DELEMENTAL_FIRE ) {
								iBattleProgMain = 81;
							} else {
								iBattleProgMain = 85;
							}
						} else if ( iPlayerItem [ iSelectedItem ] == DITEM_TALISMAN ) {
							iBattleProgMain = 81;
						} else if ( iPlayerItem [ iSelectedItem ] == DITEM_REVIVAL ) {
							iBattleProgMain = 90;
						}
						
						// The slot's texture and contents are cleared in the same call whatever
						// the outcome, so the item is spent even when it fails.
						go = GameObject.Find ( "Image_ItemBG_" + iSelectedItem );
						go.renderer.material.mainTexture = texItem [ DITEM_NONE ];
						iPlayerItem [ iSelectedItem ] = DITEM_NONE;
					} else if ( iBattleProgMain == 81 ) {
						// A working item joins the win path at 25 on Next. A failed one reports no
						// effect at 85, and step 86 returns to step 0 for another action.
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain = 25;
						}
					} else if ( iBattleProgMain == 85 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							SetMessage ( "しかし、魔物には効果が\nなかった。" );
							iBattleProgMain ++;
						}
					} else if ( iBattleProgMain == 86 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iBattleProgMain = 0;
						}
					} else if ( iBattleProgMain == 90 ) {
						// When DeadCheck returns 1, the first slot with life 0 is picked
						// automatically and the choice steps are skipped by jumping to 94.
						// Otherwise steps 91 to 93 let the player pick, and No at 93 restarts the
						// choice.
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							if ( DeadCheck () == 1 ) {
								for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
									if ( iMemberLife [ cnt ] == 0 ) {
										iActionMember = cnt;
										break;
									}
								}
								iBattleProgMain = 94;
							} else {
								iBattleProgMain++;
							}
						}
					} else if ( iBattleProgMain == 91 ) {
						SetMessage ( "誰を復活させますか？" );
						iCommandPattern = DCOMMANDPATTERN_NONE;
						iActionMember = -1;
						iBattleProgMain++;
					} else if ( iBattleProgMain == 92 ) {
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_MEMBER0 + cnt ] ), true ) && iMemberLife [ cnt ] == 0 ) {
								SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ cnt ] ] + "を\n復活させますか？" );
								iCommandPattern = DCOMMANDPATTERN_YESNO;
								iActionMember = cnt;
								iBattleProgMain++;
								break;
							}
						}
					} else if ( iBattleProgMain == 93 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
							iBattleProgMain++;
							iCommandPattern = DCOMMANDPATTERN_NEXT;
						}
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
							iBattleProgMain = 91;
							iCommandPattern = DCOMMANDPATTERN_NONE;
							iActionMember = -1;
						}
					} else if ( iBattleProgMain == 94 ) {
						// Step 94 revives the chosen member at life 1 and flags the heal sprite
						// over that slot. Step 95 returns to step 0, so using the item still
						// leaves the turn with the player.
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "は復活した！" );
						SetMemberLife ( iActionMember, 1 );
						
						iAnimeState = 1;
						iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_HEAL_0+ iActionMember ] = 1;
						CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_POWER14 );
						
						iBattleProgMain ++;
					} else if ( iBattleProgMain == 95 ) {
						if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
							iCommandPattern = DCOMMANDPATTERN_NONE;
							iBattleProgMain = 0;
						}
					}
				} else if ( iBattleProgMain == -10 ) {
					// With the enemy striking first, steps -10 and -9 are the guardian block. On
					// Next it jumps to step 20, which skips the enemy's attack and passes the turn
					// to the player.
					SetMessage ( "ガーディアンのスキル発動！" );
					CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
					iCommandPattern = DCOMMANDPATTERN_NEXT;
					iBattleProgMain ++;
				} else if ( iBattleProgMain == -9 ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						SetMessage ( "ガーディアンは持っていた大盾\nで敵の攻撃を防いだ！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_METAL32 );
						iBattleProgMain = 20;
						
					}
				} else if ( iBattleProgMain == 0 ) {
					// Step 0 announces the enemy's turn. On Next, step 1 calls EnemyAttackTarget
					// with the enemy's element, which fills iEnemyAttackTarget, and -1 means the
					// enemy holds back and the turn goes through step 20.
					SetMessage ( "魔物のターン" );
					
					iCommandPattern = DCOMMANDPATTERN_NEXT;
					iBattleProgMain ++;
				} else if ( iBattleProgMain == 1 ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						
						EnemyAttackTarget ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ] );
						if ( iEnemyAttackTarget == -1 ) {
							SetMessage ( "魔物は怯えている。" );
							iBattleProgMain = 20;
						} else {
							// ResultCheck gets the enemy's element first here, the reverse of the
							// player's attack, so DRESULT_WIN means the enemy wins this exchange.
							int result = ResultCheck ( iEventData [ iPlayerFloor ] [ iBattleEnemyNum ] [ DEVENTDATA_VAL1 ], CYVINORCommon.Instance.iJobElemental [ iSelectedMember [ iEnemyAttackTarget ] ] );
							
							SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember[ iEnemyAttackTarget ] ] + "に\n襲い掛かってきた！" );
							
							iAnimeState = 1;
							// Any result other than DRESULT_WIN on the enemy's attack means the member
							// dies but takes the enemy down too (state 10).
							if ( result == DRESULT_WIN ) {
								iAnimeObjectNum [ DANIMEOBJNUM_ENEMY_ATTACK_0 + iEnemyAttackTarget ] = 1;
								CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_DAMAGE );
								iBattleProgMain = 5;
							} else {
								iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_ATTACK ] = 1;
								iAnimeObjectNum [ DANIMEOBJNUM_ENEMY_ATTACK_0 + iEnemyAttackTarget ] = 1;
								CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_HIT_DAMAGE );
								iBattleProgMain = 10;
							}
						}
					}
				} else if ( iBattleProgMain == 5 ) {
					// Step 5 zeroes the target's life on Next. Step 6 moves straight to 20 without
					// waiting, and 20 hands the turn to the player on the next Next.
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember[ iEnemyAttackTarget ] ] + "は死亡した。" );
						SetMemberLife ( iEnemyAttackTarget, 0 );
						iBattleProgMain++;
					}
				} else if ( iBattleProgMain == 6 ) {
					iBattleProgMain = 20;
				} else if ( iBattleProgMain == 10 ) {
					// Steps 10 to 12 remove the enemy's event first, then zero the target's life,
					// then end the fight with RESULT.
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember[ iEnemyAttackTarget ] ] + "は\n致命傷を負ったが最後の力で\n魔物を倒した！" );
						DeleteEvent ( iBattleEnemyNum );
						iBattleProgMain ++;
					}
				} else if ( iBattleProgMain == 11 ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember[ iEnemyAttackTarget ] ] + "は死亡した。" );
						SetMemberLife ( iEnemyAttackTarget, 0 );
						iBattleProgMain++;
					}
				} else if ( iBattleProgMain == 12 ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						iBattleProg = DBATTLEPROG_RESULT;
					}
				} else if ( iBattleProgMain == 20 ) {
					// Returning the turn resets the main step to 0, so the player's machine starts
					// over with its prompt on the next call.
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
						iBattleAttack = DBATTLEATTACK_PLAYER;
						iBattleProgMain = 0;
					}
				}
			} else if ( iBattleProg == DBATTLEPROG_RESULT ) {
				// RESULT finishes in one call. It hides the second window, restores the dungeon
				// music and free movement, and clears the acting member. Setting iEventType to
				// NONE lets the enemy-turn scan resume if iTurnProg still shows the enemy turn.
				SetMessage2Draw ( false );
				
				CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_BGM_DUNGEON );
				
				iBattleProg = DBATTLEPROG_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				
				iActionMember = -1;
				MapUpdate ();
				
				iEventType = DEVENTTYPE_NONE;
			}
		} else if ( iEventType == DEVENTTYPE_NONE && iTurnProg == DTURNPROG_ENEMY ) {
			Debug.Log ( "iEventProg:" + iEventProg );
			Debug.Log ( "iEventData[" + iPlayerFloor + "].Length:" + iEventData [ iPlayerFloor ].Length );
			for ( iEventProg=iEventProg; iEventProg<iEventData [ iPlayerFloor ].Length; iEventProg++ ) {
				
				if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ] == DEVENTTYPE_NONE ) {
					continue;
				}
				
				if ( ( iPlayerMapX == iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ] && iPlayerMapY == iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ] ) 
					|| ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ] == DEVENTTYPE_ENEMY && iTurnProg == DTURNPROG_ENEMY ) ) {
				
					iEventType = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ];
					
					if ( iEventType == DEVENTTYPE_ENEMY ) {
						Debug.Log ( "DEVENTTYPE_ENEMY val3:" + iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ] );
						// For an enemy row, VAL2 holds the movement mode (random, go or chase) and
						// VAL3 holds the current heading, which every move below rewrites.
						if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ] == DENEMYMOVE_RANDOM ) {
							// Random mode counts the open neighbours in the order north, east,
							// south, west. An index from 0 to num-1 picks one: each open side
							// decrements the index until it reaches 0. Example: north blocked and
							// east and west open gives num 2, and index 1 skips east and picks
							// west.
							Vector3 Pos = new Vector3 ( 0, 0, 0 );
							int num = 0;
							int enemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
							int enemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
							
							if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
								num ++;
							}
							if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
								num ++;
							}
							if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
								num ++;
							}
							if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
								num ++;
							}
							
							Debug.Log ( "num:" + num );
							
							// When num is 0 the enemy is boxed in and stays put, with its
							// position, heading and object unchanged.
							if ( num > 0 ) {
							
								int randomIndex = CYVINORCommon.Instance.getRandom ( num );
								
								Debug.Log ( "cnt:" + randomIndex );
								
								if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
									Debug.Log ( "ue check" );
									if ( randomIndex == 0 ) {
										Debug.Log ( "ue" );
										enemyMapY--;
										iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_NORTH;
										Pos = new Vector3 ( 0, 0, 10 );
									}
									randomIndex--;
								}
								if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
									Debug.Log ( "migi check" );
									if ( randomIndex == 0 ) {
										Debug.Log ( "migi" );
										enemyMapX ++;
										iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_EAST;
										Pos = new Vector3 ( 10, 0, 0 );
									}
									randomIndex--;
								}
								if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
									Debug.Log ( "sita check" );
									if ( randomIndex == 0 ) {
										Debug.Log ( "sita" );
										enemyMapY ++;
										iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_SOUTH;
										Pos = new Vector3 ( 0, 0, -10 );
									}
									randomIndex--;
								}
								if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
									Debug.Log ( "hidari check" );
									if ( randomIndex == 0 ) {
										Debug.Log ( "hidari" );
										enemyMapX --;
										iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_WEST;
										Pos = new Vector3 ( -10, 0, 0 );
									}
									randomIndex--;
								}
								
								// Moving onto the player starts a battle instead of a move, and
								// the stored position stays on the old square. Otherwise the new
								// cell is stored and the object slides 10 world units, one cell,
								// with north as +Z because map Y is negated into the camera's Z.
								if ( enemyMapX == iPlayerMapX && enemyMapY == iPlayerMapY ) {
									iBattleProg = DBATTLEPROG_INIT;
									iBattleEnemyNum = iEventProg;
									iBattleEnemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
									iBattleEnemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
								} else {
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ] = enemyMapX;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ] = enemyMapY;
									
									go = GameObject.Find ( "Object_Event_Enemy" + iEventProg );
									go.transform.position += Pos;
								}
							}
						} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ] == DENEMYMOVE_GO ) {
							// Go mode keeps its heading if it can. Otherwise it tries the two side
							// turns in an order fixed per heading, and it reverses only as a last
							// resort. Heading north tries north, east, west, then south. dir stays
							// -1 when all four sides are closed, and then nothing moves.
							int dir = -1;
							Vector3 Pos = new Vector3 ( 0, 0, 0 );
							int enemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
							int enemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
							
							// この向きから行く
							if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] == DDIR_NORTH ) {
								if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
									dir = DDIR_NORTH;
								} else if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
									dir = DDIR_EAST;
								} else if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
									dir = DDIR_WEST;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) { // 今来た道を戻る
									dir = DDIR_SOUTH;
								}
							} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] == DDIR_EAST ) {
								if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
									dir = DDIR_EAST;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
									dir = DDIR_SOUTH;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
									dir = DDIR_NORTH;
								} else if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) { // 今来た道を戻る
									dir = DDIR_WEST;
								}
							} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] == DDIR_SOUTH ) {
								if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
									dir = DDIR_SOUTH;
								} else if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
									dir = DDIR_WEST;
								} else if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
									dir = DDIR_EAST;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) { // 今来た道を戻る
									dir = DDIR_NORTH;
								}
							} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] == DDIR_WEST ) {
								if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
									dir = DDIR_WEST;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
									dir = DDIR_NORTH;
								} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
									dir = DDIR_SOUTH;
								} else if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) { // 今来た道を戻る
									dir = DDIR_EAST;
								}
							}
							
							if ( dir != -1 ) {
								if ( dir == DDIR_NORTH ) {
									enemyMapY--;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_NORTH;
									Pos = new Vector3 ( 0, 0, 10 );
								} else if ( dir == DDIR_EAST ) {
									enemyMapX ++;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_EAST;
									Pos = new Vector3 ( 10, 0, 0 );
								} else if ( dir == DDIR_SOUTH ) {
									enemyMapY ++;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_SOUTH;
									Pos = new Vector3 ( 0, 0, -10 );
								} else if ( dir == DDIR_WEST ) {
									enemyMapX --;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_WEST;
									Pos = new Vector3 ( -10, 0, 0 );
								}
								
								if ( enemyMapX == iPlayerMapX && enemyMapY == iPlayerMapY ) {
									iBattleProg = DBATTLEPROG_INIT;
									iBattleEnemyNum = iEventProg;
									iBattleEnemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
									iBattleEnemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
								} else {
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ] = enemyMapX;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ] = enemyMapY;
									go = GameObject.Find ( "Object_Event_Enemy" + iEventProg );
									go.transform.position += Pos;
								}
							}
						} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ] == DENEMYMOVE_CHASE ) {
							// Chase mode moves along the axis with the larger distance to the
							// player, and a tie uses the vertical axis. If that step is blocked it
							// tries the side toward the player first, then the other side.
							// Example: player (5,2) and enemy (2,3) try east, then north, then
							// south.
							int dir = -1;
							Vector3 Pos = new Vector3 ( 0, 0, 0 );
							int enemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
							int enemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
							
							if ( Math.Abs ( iPlayerMapX - enemyMapX ) > Math.Abs ( iPlayerMapY - enemyMapY ) ) {
								if ( iPlayerMapX > enemyMapX ) {
									if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
										dir = DDIR_EAST;
									} else if ( iPlayerMapY < enemyMapY ) {
										if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
											dir = DDIR_NORTH;
										} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
											dir = DDIR_SOUTH;
										}
									} else if ( iPlayerMapY >= enemyMapY ) {
										if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
											dir = DDIR_SOUTH;
										} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
											dir = DDIR_NORTH;
										}
									}
								} else if ( iPlayerMapX < enemyMapX ) {
									if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
										dir = DDIR_WEST;
									} else if ( iPlayerMapY <= enemyMapY ) {
										if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
											dir = DDIR_NORTH;
										} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
											dir = DDIR_SOUTH;
										}
									} else if ( iPlayerMapY > enemyMapY ) {
										if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
											dir = DDIR_SOUTH;
										} else if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
											dir = DDIR_NORTH;
										}
									}
								}
							} else {
								if ( iPlayerMapY < enemyMapY ) {
									if ( EnemyMoveCheck ( enemyMapX, enemyMapY - 1 ) ) {
										dir = DDIR_NORTH;
									} else if ( iPlayerMapX >= enemyMapX ) {
										if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
											dir = DDIR_EAST;
										} else if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
											dir = DDIR_WEST;
										}
									} else if ( iPlayerMapX < enemyMapX ) {
										if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
											dir = DDIR_WEST;
										} else if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
											dir = DDIR_EAST;
										}
									}
								} else if ( iPlayerMapY > enemyMapY ) {
									if ( EnemyMoveCheck ( enemyMapX, enemyMapY + 1 ) ) {
										dir = DDIR_SOUTH;
									} else if ( iPlayerMapX > enemyMapX ) {
										if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
											dir = DDIR_EAST;
										} else if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
											dir = DDIR_WEST;
										}
									} else if ( iPlayerMapX <= enemyMapX ) {
										if ( EnemyMoveCheck ( enemyMapX - 1, enemyMapY ) ) {
											dir = DDIR_WEST;
										} else if ( EnemyMoveCheck ( enemyMapX + 1, enemyMapY ) ) {
											dir = DDIR_EAST;
										}
									}
								} 
							}
							
							// The chosen step is applied just as in go mode: one cell on the map,
							// the heading rewritten into VAL3, and a 10-unit slide of the object.
							if ( dir != -1 ) {											
								if ( dir == DDIR_NORTH ) {
									enemyMapY--;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_NORTH;
									Pos = new Vector3 ( 0, 0, 10 );
								} else if ( dir == DDIR_EAST ) {
									enemyMapX ++;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_EAST;
									Pos = new Vector3 ( 10, 0, 0 );
								} else if ( dir == DDIR_SOUTH ) {
									enemyMapY ++;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_SOUTH;
									Pos = new Vector3 ( 0, 0, -10 );
								} else if ( dir == DDIR_WEST ) {
									enemyMapX --;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ] = DDIR_WEST;
									Pos = new Vector3 ( -10, 0, 0 );
								}
								
								if ( enemyMapX == iPlayerMapX && enemyMapY == iPlayerMapY ) {
									iBattleProg = DBATTLEPROG_INIT;
									iBattleEnemyNum = iEventProg;
									iBattleEnemyMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ];
									iBattleEnemyMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ];
									// Breaking here leaves iEventType as the enemy type and
									// iEventProg on this row. The scan then cannot reach the end
									// in this call, so the turn is not handed back yet.
									break;
								} else {
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSX ] = enemyMapX;
									iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_POSY ] = enemyMapY;
									go = GameObject.Find ( "Object_Event_Enemy" + iEventProg );
									go.transform.position += Pos;
								}
							}
						}
						// Clearing the type after a move lets the scan go on to the next row in
						// the same call.
						iEventType = DEVENTTYPE_NONE;
					} else if ( iEventType == DEVENTTYPE_ENEMY_ORDER ) {
						// An order row, triggered when the player stands on it, retargets enemy
						// rows VAL1 through VAL2 inclusive. Each gets this row's VAL3 as its
						// movement mode and, unless VAL4 is DDIR_NONE, VAL4 as its heading. The
						// order row then clears its own type, so it fires only once.
						for ( cnt=iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ]; cnt<=iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ]; cnt++ ) {
							if ( iEventData [ iPlayerFloor ] [ cnt ] [ DEVENTDATA_TYPE ] == DEVENTTYPE_ENEMY ) {
								iEventData [ iPlayerFloor ] [ cnt ] [ DEVENTDATA_VAL2 ] = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ];
								
								if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ] != DDIR_NONE ) {
									iEventData [ iPlayerFloor ] [ cnt ] [ DEVENTDATA_VAL3 ] = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ];
								}
							}
						}
						
						iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ] = DEVENTTYPE_NONE;
						iEventType = DEVENTTYPE_NONE;
					} else if ( iEventType == DEVENTTYPE_OBSTACLE ) {
						iEventType = DEVENTTYPE_NONE;
					} else if ( iEventType == DEVENTTYPE_SWITCH ) {
						iEventType = DEVENTTYPE_NONE;
					} else if ( iEventType == DEVENTTYPE_ITEM && iPlayerMapX == iPlayerMapXOld && iPlayerMapY == iPlayerMapYOld ) {
						iEventType = DEVENTTYPE_NONE;
					}
					
					// Any other type (stairs, pickup, trap, message, goal) ends the scan with
					// iEventType set. Its handler runs from the next call, and the item, trap and
					// message handlers move iEventProg past the row when they finish.
					if ( iEventType != DEVENTTYPE_NONE ) {
						break;
					}
				}
				// ObjectRedrawEvent runs for each non-empty row the scan completes. Skipped empty
				// rows and the row that stopped the scan are not redrawn here.
				ObjectRedrawEvent ( iEventProg );
			}
			
			// Only a scan that reached the last row ends the enemy turn. The turn goes back to the
			// player and the index is reset to 0 for the next scan, and MapUpdate runs each time
			// because this branch always has iTurnProg at the enemy turn.
			if ( iEventProg == iEventData [ iPlayerFloor ].Length ) {
				Debug.Log ( "DTURNPROG_PLAYER" );
				if ( iTurnProg == DTURNPROG_ENEMY ) {
					MapUpdate ();
				}
				iTurnProg = DTURNPROG_PLAYER;
				iEventProg = 0;
			}
		} else if ( iEventType == DEVENTTYPE_STAIR_END ) {
			// STAIR_END waits until FadeIN reports done, then clears the event type, the scan
			// index and the stair counter.
			if ( FadeIN () ) {
				iEventType = DEVENTTYPE_NONE;
				iEventProg = 0;
				iStairProg = 0;
			}
		} else if ( iEventType == DEVENTTYPE_STAIR_DOWN ) {
			// Stairs take three steps: update the map and play the stair sound, call FadeOUT until
			// it returns true, then jump. floorNum keeps the old floor because iPlayerFloor is
			// overwritten before the position and heading are read from the same row.
			if ( iStairProg == 0 ) {
				MapUpdate ();
				CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_STEP_STAIR );
				iStairProg ++;
			} else if ( iStairProg == 1 ) {
				if ( FadeOUT () ) {
					iStairProg ++;
				}
			} else if ( iStairProg == 2 ) {
				int floorNum = iPlayerFloor;
				iPlayerFloor = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL1 ];
				iPlayerMapX = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL2 ];
				iPlayerMapY = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL3 ];
				iPlayerDir = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL4 ];
				iEventType = DEVENTTYPE_STAIR_END;
				iEventProg = 0;
				
				// Destroying the current dungeon parts and raising b3DViewLoadFlag makes the block
				// near the top rebuild and quick-save the destination floor.
				DestroyObject ( "DungeonParts" );
				DestroyObject ( "DungeonParts(Clone)" );
				
				b3DViewLoadFlag = true;
				
				iTurnProg = DTURNPROG_PLAYER;
				iStairProg = 0;
			}
		} else if ( iEventType == DEVENTTYPE_STAIR_UP ) {
			if ( iStairProg == 0 ) {
				MapUpdate ();
				CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_STEP_STAIR );
				iStairProg ++;
			} else if ( iStairProg == 1 ) {
				if ( FadeOUT () ) {
					iStairProg ++;
				}
			} else if ( iStairProg == 2 ) {
				int floorNum = iPlayerFloor;
				iPlayerFloor = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL1 ];
				iPlayerMapX = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL2 ];
				iPlayerMapY = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL3 ];
				iPlayerDir = iEventData [ floorNum ] [ iEventProg ] [ DEVENTDATA_VAL4 ];
				iEventType = DEVENTTYPE_STAIR_END;
				iEventProg = 0;
				
				DestroyObject ( "DungeonParts" );
				DestroyObject ( "DungeonParts(Clone)" );
				
				// A negative destination floor on upward stairs leaves the dungeon: it loads
				// dungeon select and writes the save. Only a floor of 0 or more triggers a
				// rebuild.
				if ( iPlayerFloor < 0 ) {
					Application.LoadLevel ( "Scene_DungeonSelect" );
					
					WriteSaveData ();
				} else {
					b3DViewLoadFlag = true;
				}
				
				iTurnProg = DTURNPROG_PLAYER;
				iStairProg = 0;
			}
		} else if ( iEventType == DEVENTTYPE_ITEM ) {
			if ( iItemProg == 0 ) {
				// The obtained message is shown whether or not the bag has room. The item id comes
				// from VAL1 of the event row.
				SetMessage ( sItemName[ iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] ] + "\nを手に入れた。" );
				CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_CLOSE );
				
				// The item goes into the first empty slot, which also gets its texture and deletes
				// the event, and the pickup ends through step 11. Reaching the last slot with
				// nothing empty sets step 1 for the swap dialog.
				for ( cnt=0; cnt<iPlayerItem.GetLength(0); cnt++ ) {
					if ( iPlayerItem [ cnt ] == DITEM_NONE ) {
						iPlayerItem [ cnt ] = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ];
						
						go = GameObject.Find ( "Image_ItemBG_" + cnt );
						go.renderer.material.mainTexture = texItem [ iPlayerItem [ cnt ] ];
						
						DeleteEvent ( iEventProg );
						iItemProg = 11;
						break;
					}
					if ( cnt == iPlayerItem.GetLength(0)-1 ) {
						iItemProg = 1;
					}
				}
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				
				MapUpdate ();
			} else if ( iItemProg == 1 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "しかし、これ以上は持てない。\n持っているアイテムと入れ替え\nますか？" );
					iItemProg = 2;
					iCommandPattern = DCOMMANDPATTERN_YESNO;
				}
			} else if ( iItemProg == 2 ) {
				// Yes asks which item to replace. No gives the item up and ends without deleting
				// the event, so it stays on the map.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					SetMessage ( "入れ替えるアイテムを選択して\nください。" );
					iCommandPattern = DCOMMANDPATTERN_NONE;
					iItemProg = 3;
					iSelectedItem = -1;
				}
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					SetMessage ( sItemName[ iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] ] + "を諦めた。" );
					iItemProg = 11;
					iCommandPattern = DCOMMANDPATTERN_NEXT;
				}
			} else if ( iItemProg == 3 ) {
				// Only occupied slots can be picked for the swap. The choice is kept in
				// iSelectedItem and confirmed in step 4.
				for ( cnt=0; cnt<iPlayerItem.GetLength(0); cnt++ ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_ITEM0 + cnt ] ), true ) && iPlayerItem [ cnt ] != DITEM_NONE ) {
						SetMessage ( sItemName [ iPlayerItem [ cnt ] ] + "を捨てて\n" + sItemName[ iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] ] + "を\n入手しますか？" );
						
						iSelectedItem = cnt;
						
						iCommandPattern = DCOMMANDPATTERN_YESNO;
						iItemProg = 4;
						break;
					}
				}
			} else if ( iItemProg == 4 ) {
				// Yes overwrites the chosen slot and its texture with the new item and deletes the
				// event. No goes back to choosing a slot.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					SetMessage ( sItemName[ iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] ] + "\nを手に入れた。" );
					
					go = GameObject.Find ( "Image_ItemBG_" + iSelectedItem );
					go.renderer.material.mainTexture = texItem [ iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] ];
					iPlayerItem [ iSelectedItem ] = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ];
					
					DeleteEvent ( iEventProg );
					iItemProg = 11;
					iCommandPattern = DCOMMANDPATTERN_NEXT;
				}
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					SetMessage ( "入れ替えるアイテムを選択して\nください。" );
					iCommandPattern = DCOMMANDPATTERN_NONE;
					iItemProg = 3;
					iSelectedItem = -1;
				}
			}
			
			// This check sits outside the step chain, so steps 0, 2 and 4 finish in the same call
			// that sets 11. The scan index then moves past the pickup row.
			if ( iItemProg == 11 ) {
				iEventType = DEVENTTYPE_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				iItemProg = 0;
				iEventProg++;
			}
		} else if ( iEventType == DEVENTTYPE_TRAP ) {
			if ( iTrapProg == 0 ) {
				// The trap kind is VAL1. The KN teleport runs at once with no message. If VAL5
				// names a direction it moves the player only when facing that way, to VAL2/VAL3,
				// with VAL4 as the new heading unless it is DDIR_NONE. Both outcomes end at 1001.
				if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_TELEPORT_KN ) {
					bool setflag = false;
					if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL5 ] != DDIR_NONE ) {
						if ( iPlayerDir == iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL5 ] ) {
							setflag = true;
						}
					} else {
						setflag = true;
					}
					
					if ( setflag ) {
						iPlayerMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ];
						iPlayerMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ];
						if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ] != DDIR_NONE ) {
							iPlayerDir = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ];
						}
						
						// The camera sits at 10 world units per cell, with map Y negated into Z,
						// so cell (3, 2) gives (30, 0, -20). Yaw is 0, 90, 180 or 270 for north,
						// east, south or west, combined with the fixed pitch fCameraRotX.
						goCam.transform.position = new Vector3 ( 10f * iPlayerMapX, 0f, 10f * iPlayerMapY * -1 );
						if ( iPlayerDir == DDIR_NORTH ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 0.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_EAST ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 90.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_SOUTH ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 180.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_WEST ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 270.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						}
						
						Mapping ( iPlayerFloor, iPlayerMapX, iPlayerMapY, iPlayerDir );
					}
					ObjectRedraw ();
					iTrapProg = 1001;
				} else {
					iTrapProg ++;
				}
			} else if ( iTrapProg == 1 ) {
				// Step 1 announces that something was stepped on and switches to the Next button.
				// Step 2 picks the sub-sequence on Next: pitfall 40, arrow 50, needle 60, bomb 70,
				// ceiling 80, teleport 90.
				SetMessage ( "なにか踏んだ…" );
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_ON_TRAP );
				
				MapUpdate ();
				
				iTrapProg ++;
			} else if ( iTrapProg == 2 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_PITFALL ) {
						SetMessage ( "落とし穴だ！" );
						iTrapProg = 40;
					} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_ARROW ) {
						SetMessage ( "矢が飛んできた！" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_ARROW );
						iTrapProg = 50;
					} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_NEEDLE ) {
						SetMessage ( "針が突き出してきた！" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_ARROW );
						iTrapProg = 60;
					} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_BOMB ) {
						SetMessage ( "爆弾が起動した！" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_WEAPON );
						iTrapProg = 70;
					} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_CEILING ) {
						SetMessage ( "天井が落ちてきた！" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_GORO );
						iTrapProg = 80;
					} else if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL1 ] == DTRAP_TELEPORT ) {
						SetMessage ( "テレポートの罠だ！" );
						iTrapProg = 90;
					}
				}
			} else if ( iTrapProg == 40 ) {
				// Defences are tried in order. First comes a job skill (the ranger, ninja and
				// mechanic for pitfall, arrow and bomb), then a protective item, which is
				// consumed, then a knight who dies in the party's place. The needle and ceiling
				// have no job check.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( JobCheck ( CYVINORCommon.DJOB_RANGER, true ) ) {
						SetMessage ( "レンジャーのスキル発動！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
						iTrapProg = 45;
					} else if ( ItemCheck ( DITEM_GRAPNEL ) ) {
						SetMessage ( "しかしハルピュイアローブを使\nい危機を乗り切った。" );
						DeleteItem ( DITEM_GRAPNEL );
						iTrapProg = 999;
					} else if ( JobCheck ( CYVINORCommon.DJOB_KNIGHT, true ) ) {
						iTrapProg = 100;
					} else {
						SetMessage ( "パーティは奈落に落ちていった" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_FALL );
						iTrapProg ++;
					}
				}
			} else if ( iTrapProg == 41 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					// Step 41 zeroes every entry of iMemberLife, not only the selected count. It
					// never advances, so the hpall check at the top takes over with game over on
					// the next call.
					for ( cnt=0; cnt<iMemberLife.Length; cnt++ ) {
						SetMemberLife ( cnt, 0 );
					}
				}
			} else if ( iTrapProg == 45 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "レンジャーの経験と勘により落\n下をまぬがれた！" );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 50 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( JobCheck ( CYVINORCommon.DJOB_NINJA, true ) ) {
						SetMessage ( "ニンジャのスキル発動！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
						iTrapProg = 55;
					} else if ( ItemCheck ( DITEM_BOARD ) ) {
						SetMessage ( "しかしシールドを使い危機を乗\nり切った。" );
						DeleteItem ( DITEM_BOARD );
						iTrapProg = 999;
					} else if ( JobCheck ( CYVINORCommon.DJOB_KNIGHT, true ) ) {
						iTrapProg = 100;
					} else {
						// Arrows and needles hit the first living member in slot order. The slot
						// is kept in iTrapTargetMember until the death step.
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								iTrapTargetMember = cnt;
								break;
							}
						}
						
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iTrapTargetMember ] ] + "に命中！" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_HIT_ARROW );
						
						iTrapProg ++;
					}
				}
			} else if ( iTrapProg == 51 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iTrapTargetMember ] ] + "は死亡した。" );
					SetMemberLife ( iTrapTargetMember, 0 );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 55 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "ニンジャは、すばやく矢を払い\n落とした！" );
					CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_METAL27 );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 60 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( ItemCheck ( DITEM_NEEDLE ) ) {
						SetMessage ( "しかしペンデュラムが反応して\nいたため寸前で避けることがで\nきた。" );
						DeleteItem ( DITEM_NEEDLE );
						iTrapProg = 999;
					} else if ( JobCheck ( CYVINORCommon.DJOB_KNIGHT, true ) ) {
						iTrapProg = 100;
					} else {
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								iTrapTargetMember = cnt;
								break;
							}
						}
						
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iTrapTargetMember ] ] + "に命中！" );
						iTrapProg ++;
					}
				}
			} else if ( iTrapProg == 61 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iTrapTargetMember ] ] + "は死亡した。" );
					SetMemberLife ( iTrapTargetMember, 0 );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 70 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( JobCheck ( CYVINORCommon.DJOB_MECHANICAL, true ) ) {
						SetMessage ( "メカニックのスキル発動！" );
						CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
						iTrapProg = 75;
					} else if ( ItemCheck ( DITEM_TOOL ) ) {
						SetMessage ( "しかしドワーフツールを使い危\n機を乗り切った。" );
						DeleteItem ( DITEM_TOOL );
						iTrapProg = 999;
					} else if ( JobCheck ( CYVINORCommon.DJOB_KNIGHT, true ) ) {
						iTrapProg = 100;
					} else {
						// The bomb kills up to two members. Each pass kills the first still-living
						// slot, so the second pass lands on the next one. Example: slots 0 and 2
						// alive and 1 dead gives deaths in 0 then 2 and a count of 2, while a lone
						// survivor gives 1.
						int deadCount = 0;
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								SetMemberLife ( cnt, 0 );
								deadCount ++;
								break;
							}
						}
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								SetMemberLife ( cnt, 0 );
								deadCount ++;
								break;
							}
						}
						SetMessage ( "爆発により" + deadCount + "人が死亡した。" );
						CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_BOM );
						iTrapProg = 999;
					}
				}
			} else if ( iTrapProg == 75 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "メカニックは、すばやく爆弾を\n解体した！" );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 80 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					if ( ItemCheck ( DITEM_STICK ) ) {
						SetMessage ( "しかしオークロッドを使い危機\nを乗り切った。" );
						DeleteItem ( DITEM_STICK );
						iTrapProg = 999;
					} else if ( JobCheck ( CYVINORCommon.DJOB_KNIGHT, true ) ) {
						iTrapProg = 100;
					} else {
						// The ceiling repeats the same pass three times, so it kills up to three
						// members, and the count in the message is the number actually killed.
						int deadCount = 0;
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								SetMemberLife ( cnt, 0 );
								deadCount ++;
								break;
							}
						}
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								SetMemberLife ( cnt, 0 );
								deadCount ++;
								break;
							}
						}
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] > 0 ) {
								SetMemberLife ( cnt, 0 );
								deadCount ++;
								break;
							}
						}
						SetMessage ( "下敷きになって" + deadCount + "人が死亡した。" );
						iTrapProg = 999;
					}
				}
			} else if ( iTrapProg == 90 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					// The visible teleport follows the same rules as the KN teleport, then
					// redraws, updates the map and plays the warp sound. It ends through 1000,
					// which, unlike 999, leaves the trap row active.
					bool setflag = false;
					SetMessage ( "同じフロアのどこかに飛ばされ\nた。" );
					if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL5 ] != DDIR_NONE ) {
						if ( iPlayerDir == iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL5 ] ) {
							setflag = true;
						}
					} else {
						setflag = true;
					}
					
					if ( setflag ) {
						iPlayerMapX = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL2 ];
						iPlayerMapY = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL3 ];
						if ( iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ] != DDIR_NONE ) {
							iPlayerDir = iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_VAL4 ];
						}
						goCam.transform.position = new Vector3 ( 10f * iPlayerMapX, 0f, 10f * iPlayerMapY * -1 );
						if ( iPlayerDir == DDIR_NORTH ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 0.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_EAST ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 90.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_SOUTH ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 180.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						} else if ( iPlayerDir == DDIR_WEST ) {
							goCam.transform.rotation = Quaternion.AngleAxis ( 270.0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
						}
						
						Mapping ( iPlayerFloor, iPlayerMapX, iPlayerMapY, iPlayerDir );
					}
					
					ObjectRedraw ();
					MapUpdate ();
					CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_WARP );
					iTrapProg = 1000;
				}
			} else if ( iTrapProg == 100 ) {
				// The knight path takes three calls: the skill announcement, the substitution
				// message on Next, and on the next Next the death of the first member whose job is
				// knight.
				SetMessage ( "ナイトのスキル発動！" );
				CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER32 );
				iTrapProg ++;
			} else if ( iTrapProg == 101 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ("ナイトが身代わりになった！" );
					iTrapProg ++;
					// ナイトの身代わり。食らったトラップに関係なく一人死ぬ
				}
			} else if ( iTrapProg == 102 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "ナイトは死亡した。" );
					for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
						if ( iSelectedMember [ cnt ] == CYVINORCommon.DJOB_KNIGHT ) {
							iTrapTargetMember = cnt;
							break;
						}
					}
					SetMemberLife ( iTrapTargetMember, 0 );
					iTrapProg = 999;
				}
			} else if ( iTrapProg == 999 ) {
				// Step 999 disarms the row by setting its type to NONE, so that trap fires only
				// once. Step 1000 only waits for Next.
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ] = DEVENTTYPE_NONE;
					iTrapProg = 1001;
				}
			} else if ( iTrapProg == 1000 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					iTrapProg = 1001;
				}
			} else if ( iTrapProg == 1001 ) {
				// Step 1001 ends the trap, returns to free movement and moves the scan index past
				// the trap row.
				iEventType = DEVENTTYPE_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				iTrapProg = 0;
				iEventProg++;
			}
		} else if ( iEventType == DEVENTTYPE_ACTION_MOVE ) {
			// Action rows need no handling here. They only move the scan index on.
			iEventType = DEVENTTYPE_NONE;
			iEventProg ++;
		} else if ( iEventType == DEVENTTYPE_ACTION_DIR ) {
			iEventType = DEVENTTYPE_NONE;
			iEventProg ++;
		} else if ( iEventType == DEVENTTYPE_MESSAGE ) {
			if ( iMessageProg == 0 ) {
				// This SetMessage call gets the event index rather than text. After Next, the
				// final step clears the row, so the message appears only once, and moves the scan
				// past it.
				SetMessage ( iEventProg );
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				iMessageProg ++;
			} else if ( iMessageProg == 1 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					iMessageProg ++;
				}
			} else {
				iEventData [ iPlayerFloor ] [ iEventProg ] [ DEVENTDATA_TYPE ] = DEVENTTYPE_NONE;
				iEventType = DEVENTTYPE_NONE;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				iMessageProg = 0;
				iEventProg ++;
			}
		} else if ( iEventType == DEVENTTYPE_GOAL ) {
			// The clear image gains 0.02 alpha per call and reaches full opacity after 50 calls,
			// while three Next presses step through the goal messages. Step 0 also plays the goal
			// jingle and calls DisplaySizeChange with DDISPSIZE_NONE.
			OT.Sprite ( "Image_Clear" ).alpha += 0.02f;
			if ( OT.Sprite ( "Image_Clear" ).alpha >= 1 ) {
				OT.Sprite ( "Image_Clear" ).alpha = 1;
			}
			if ( iGoalProg == 0 ) {
				SetMessage ( "踏破の証を発見した！" );
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				
				CYVINORSound.Instance.PlaySoundBGM ( CYVINORCommon.DSOUND_JINGLE_GOAL );
				GameMapView.DisplaySizeChange ( GameMapView.DDISPSIZE_NONE );
				
				iGoalProg ++;
			} else if ( iGoalProg == 1 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "このダンジョンはここで終わり\nのようだ。" );
					iGoalProg ++;
				}
			} else if ( iGoalProg == 2 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					SetMessage ( "帰還します。" );
					iGoalProg ++;
				}
			} else if ( iGoalProg == 3 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					// The dungeon name is recorded only on the first clear, while iClearFlag is 0.
					// Later clears keep that name but rewrite the flag and the member slots.
					// Exactly slots 0 to 3 are copied, so iSelectedMember needs at least four
					// entries.
					if ( iClearFlag == 0 ) {
						sClearDungeonName = sDungeonName;
					}
					
					iClearFlag = 1;
					iClearMember [ 0 ] = iSelectedMember [ 0 ];
					iClearMember [ 1 ] = iSelectedMember [ 1 ];
					iClearMember [ 2 ] = iSelectedMember [ 2 ];
					iClearMember [ 3 ] = iSelectedMember [ 3 ];
					
					// The save is written before the scene change is requested.
					WriteSaveData ();
					
					Application.LoadLevel ( "Scene_DungeonSelect" );
				}
			}
		} else if ( iEventType == DEVENTTYPE_ITEMUSE ) {
			// Item use from free movement. Step 0 asks for confirmation, and step 1 goes to 2 on
			// Yes or ends through 999 on No.
			if ( iItemProg == 0 ) {
				SetMessage ( sItemName [ iPlayerItem [ iSelectedItem ] ] + "を使用しますか？\n" + sItemInfo [ iPlayerItem [ iSelectedItem ] ] );
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				iItemProg ++;
			} else if ( iItemProg == 1 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					iItemProg = 2;
				} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					iItemProg = 999;
				}
			} else if ( iItemProg == 2 ) {
				// The item name is read for the message before the slot is cleared. A key goes on
				// to 10, a revival item to 90, and anything else ends at 999, with the slot
				// emptied in every case.
				SetMessage ( sItemName [ iPlayerItem [ iSelectedItem ] ] + "を使った！" );
				CYVINORSound.Instance.PlaySoundSE( 1, CYVINORCommon.DSOUND_SE_POWER23 );
				iCommandPattern = DCOMMANDPATTERN_NEXT;
				
				if ( iPlayerItem [ iSelectedItem ] == DITEM_KEY ) {
					iItemProg = 10;
				} else if ( iPlayerItem [ iSelectedItem ] == DITEM_REVIVAL ) {
					iItemProg = 90;
				} else {
					iItemProg = 999;
				}
				
				go = GameObject.Find ( "Image_ItemBG_" + iSelectedItem );
				go.renderer.material.mainTexture = texItem [ DITEM_NONE ];
				iPlayerItem [ iSelectedItem ] = DITEM_NONE;
			} else if ( iItemProg == 10 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					// The key deletes the event whose index is in iTargetEventNum and plays the
					// door sound.
					SetMessage ( "扉が開いた。" );
					DeleteEvent ( iTargetEventNum );
					CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_DOOR );
					iItemProg = 999;
				}
			} else if ( iItemProg == 11 ) {
				// むいみ
			} else if ( iItemProg == 90 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					// Revival from free movement mirrors battle steps 90 to 95, including the
					// automatic pick when DeadCheck returns 1, but it ends through 999 rather than
					// going back to a battle turn.
					if ( DeadCheck () == 1 ) {
						for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
							if ( iMemberLife [ cnt ] == 0 ) {
								iActionMember = cnt;
								break;
							}
						}
						iItemProg = 94;
					} else {
						iItemProg++;
					}
				}
			} else if ( iItemProg == 91 ) {
				SetMessage ( "誰を復活させますか？" );
				iCommandPattern = DCOMMANDPATTERN_NONE;
				iActionMember = -1;
				iItemProg++;
			} else if ( iItemProg == 92 ) {
				for ( cnt=0; cnt<iSelectedMemberNum; cnt++ ) {
					if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_MEMBER0 + cnt ] ), true ) && iMemberLife [ cnt ] == 0 ) {
						SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ cnt ] ] + "を\n復活させますか？" );
						iCommandPattern = DCOMMANDPATTERN_YESNO;
						iActionMember = cnt;
						iItemProg++;
						break;
					}
				}
			} else if ( iItemProg == 93 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					iItemProg++;
					iCommandPattern = DCOMMANDPATTERN_NEXT;
				}
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					iItemProg = 91;
					iCommandPattern = DCOMMANDPATTERN_NONE;
					iActionMember = -1;
				}
			} else if ( iItemProg == 94 ) {
				SetMessage ( CYVINORCommon.Instance.sJobName [ iSelectedMember [ iActionMember ] ] + "は復活した！" );
				SetMemberLife ( iActionMember, 1 );
						
				iAnimeState = 1;
				iAnimeObjectNum [ DANIMEOBJNUM_MEMBER_HEAL_0+ iActionMember ] = 1;
				CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_POWER14 );
						
				iItemProg ++;
			} else if ( iItemProg == 95 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NEXT ] ), true ) ) {
					iItemProg = 999;
					iActionMember = -1;
				}
			} else if ( iItemProg == 100 ) {
				// Steps 100 and 101 are a door prompt that deletes the iTargetEventNum event on
				// Yes. Steps 110 and 111 are a switch prompt.
				SetMessage ( "シーフの能力で\n扉を開けますか？" );
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				iItemProg ++;
			} else if ( iItemProg == 101 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					SetMessage ( "シーフは扉を開けた。" );
					DeleteEvent ( iTargetEventNum );
					CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_DOOR );
					iItemProg = 999;
				} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					iItemProg = 999;
				}
			} else if ( iItemProg == 110 ) {
				SetMessage ( "スイッチを押しますか？" );
				iCommandPattern = DCOMMANDPATTERN_YESNO;
				iItemProg ++;
			} else if ( iItemProg == 111 ) {
				if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_YES ] ), true ) ) {
					SetMessage ( "スイッチを押した。" );
					// The switch deletes the event named in its own row's VAL1 and marks itself
					// with VAL2 = 1.
					DeleteEvent ( iEventData [ iPlayerFloor ] [ iTargetEventNum ] [ DEVENTDATA_VAL1 ] );
					iEventData [ iPlayerFloor ] [ iTargetEventNum ] [ DEVENTDATA_VAL2 ] = 1;
					CYVINORSound.Instance.PlaySoundSE ( 1, CYVINORCommon.DSOUND_SE_KACHI_SWITCH );
					iItemProg = 999;
				} else if ( CYVINORInput.Instance.CheckRelease ( CYVINORCommon.Instance.HitRect ( rButtonRect [ DBUTTON_NO ] ), true ) ) {
					iItemProg = 999;
				}
			} else if ( iItemProg == 999 ) {
				// Step 999 ends item use, returns to free movement and refreshes the map.
				// iEventProg is left as it is.
				iItemProg = 0;
				iCommandPattern = DCOMMANDPATTERN_MOVE;
				iEventType = DEVENTTYPE_NONE;
				MapUpdate ();
			}
		}
		
		// flagMove becomes true only in a call where a step or a quarter turn completes.
		bool flagMove = false;
		
		// Steps move the camera 1 unit per call away from the saved cell position, and past 10
		// units it snaps to exactly one cell over. That takes 11 calls, and the map coordinate
		// changes only then. Forward north is +Z with Y-1, east +X with X+1, and south and west
		// the reverse.
		if ( iPlayerAction == DPLAYERACTION_FORWARD ) {
			if ( iPlayerDir == DDIR_NORTH ) {
				goCam.transform.position += new Vector3 ( 0, 0, 1 * 1 );

				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.z > fPlayerSavePosZ + 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX, 0, fPlayerSavePosZ + 10 * 1 );
					
					iPlayerMapY--;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_EAST ) {
				goCam.transform.position += new Vector3 ( 1 * 1, 0, 0 );

				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.x > fPlayerSavePosX + 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX + 10 * 1, 0, fPlayerSavePosZ );
					
					iPlayerMapX++;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_SOUTH ) {
				goCam.transform.position -= new Vector3 ( 0, 0, 1 * 1 );

				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.z < fPlayerSavePosZ - 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX, 0, fPlayerSavePosZ - 10 * 1 );
					
					iPlayerMapY++;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_WEST ) {
				goCam.transform.position -= new Vector3 ( 1 * 1, 0, 0 );

				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.x < fPlayerSavePosX - 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX - 10 * 1, 0, fPlayerSavePosZ );
					
					iPlayerMapX--;
					flagMove = true;
				}
			}
			if ( flagMove ) {
				CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_STEP_ONE );
			}
		} else if ( iPlayerAction == DPLAYERACTION_BACK ) {
			// Backing up uses the opposite axis sign of each heading, with the same 11-call step,
			// snap and sound.
			if ( iPlayerDir == DDIR_NORTH ) {
				goCam.transform.position -= new Vector3 ( 0, 0, 1 * 1 );
			
				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.z < fPlayerSavePosZ - 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX, 0, fPlayerSavePosZ - 10 * 1 );
					
					iPlayerMapY++;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_EAST ) {
				goCam.transform.position -= new Vector3 ( 1 * 1, 0, 0 );
				
				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.x < fPlayerSavePosX - 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX - 10 * 1, 0, fPlayerSavePosZ );
					
					iPlayerMapX--;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_SOUTH ) {
				goCam.transform.position += new Vector3 ( 0, 0, 1 * 1 );

				Vector3 camPos = goCam.transform.position;
				
				if ( camPos.z > fPlayerSavePosZ + 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX, 0, fPlayerSavePosZ + 10 * 1 );
					
					iPlayerMapY--;
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_WEST ) {
				goCam.transform.position += new Vector3 ( 1 * 1, 0, 0 );

				if ( goCam.transform.position.x > fPlayerSavePosX + 10 ) {
					goCam.transform.position = new Vector3 ( fPlayerSavePosX + 10 * 1, 0, fPlayerSavePosZ );
					
					iPlayerMapX++;
					flagMove = true;
				}
			}
			if ( flagMove ) {
				CYVINORSound.Instance.PlaySoundSE ( 0, CYVINORCommon.DSOUND_SE_STEP_ONE );
			}
		} else if ( iPlayerAction == DPLAYERACTION_TURNRIGHT ) {
			Debug.Log ( "fPlayerSaveRotY:" + fPlayerSaveRotY + " iPlayerDir:" + iPlayerDir );
			// A right turn adds 8 degrees per call and applies the angle at once. Starting from 0,
			// the 12th call reaches 96, which snaps to exactly 90 and updates the heading. Turning
			// right from west wraps 360 back to 0.
			fPlayerSaveRotY += 8f;
			goCam.transform.rotation = Quaternion.AngleAxis ( fPlayerSaveRotY, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
			
			if ( iPlayerDir == DDIR_NORTH ) {
				if ( fPlayerSaveRotY >= 90 ) {
					fPlayerSaveRotY = 90f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 90f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_EAST;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_EAST ) {
				if ( fPlayerSaveRotY >= 180 ) {
					fPlayerSaveRotY = 180f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 180f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_SOUTH;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_SOUTH ) {
				if ( fPlayerSaveRotY >= 270 ) {
					fPlayerSaveRotY = 270f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 270f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_WEST;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_WEST ) {
				if ( fPlayerSaveRotY >= 360 ) {
					fPlayerSaveRotY = 0f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_NORTH;
					
					flagMove = true;
				}
			}
		} else if ( iPlayerAction == DPLAYERACTION_TURNLEFT ) {
			// Left turns subtract 8 degrees. From north the angle runs down to -90 and is then
			// stored as 270, so west keeps the same 270 value that right turns use and each
			// heading's thresholds stay consistent.
			fPlayerSaveRotY -= 8f;
			goCam.transform.rotation = Quaternion.AngleAxis ( fPlayerSaveRotY, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
			
			if ( iPlayerDir == DDIR_NORTH ) {
				if ( fPlayerSaveRotY <= -90 ) {
					fPlayerSaveRotY = 270f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 270f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_WEST;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_EAST ) {
				if ( fPlayerSaveRotY <= 0 ) {
					fPlayerSaveRotY = 0f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 0f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_NORTH;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_SOUTH ) {
				if ( fPlayerSaveRotY <= 90 ) {
					fPlayerSaveRotY = 90f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 90f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_EAST;
					
					flagMove = true;
				}
			} else if ( iPlayerDir == DDIR_WEST ) {
				if ( fPlayerSaveRotY <= 180 ) {
					fPlayerSaveRotY = 180f;
					goCam.transform.rotation = Quaternion.AngleAxis ( 180f, Vector3.up ) * Quaternion.AngleAxis ( fCameraRotX, Vector3.right );
					
					iPlayerDir = DDIR_SOUTH;
					
					flagMove = true;
				}
			}
		}
		
		// After a completed move or turn, AdvanceAction runs, then Mapping with the new position
		// and heading, then ObjectRedraw. With iDebugNum 1, suspend data is also written after
		// each one.
		if ( flagMove ) {
			AdvanceAction ();
			Mapping ( iPlayerFloor, iPlayerMapX, iPlayerMapY, iPlayerDir );
			if ( iDebugNum == 1 ) {
				MakeSuspendData ();
			}
			
			ObjectRedraw ();
		}
		
		// State 1, set by the battle and revival steps, shows every flagged sprite at frame 0 and
		// stamps Environment.TickCount, which counts milliseconds.
		if ( iAnimeState == 1 ) {
			iAnimeFrame = 0;
			lAnimeTime = Environment.TickCount;
			
			iAnimeState = 2;
			
			for ( cnt=0; cnt<DANIMEOBJNUM_MAX; cnt ++ ) {
				if ( iAnimeObjectNum [ cnt ] == 1 ) {
					go = GameObject.Find ( sAnimeObjectName [ cnt ] );
					go.renderer.enabled = true;
					OT.Sprite ( sAnimeObjectName [ cnt ] ).frameIndex = iAnimeFrame;
				}
			}

		} else if ( iAnimeState == 2 ) {
			// Frames advance only after more than DANIME_TIME milliseconds. The timer is restamped
			// whenever a frame is shown, so a slow call delays the later frames instead of
			// skipping them. After DANIME_KOMA frames the state moves to 3.
			if ( Environment.TickCount > lAnimeTime + DANIME_TIME ) {
				iAnimeFrame++;
				if ( iAnimeFrame >= DANIME_KOMA ) {
					iAnimeState = 3;
					
				} else {
					for ( cnt2=0; cnt2<DANIMEOBJNUM_MAX; cnt2 ++ ) {
						if ( iAnimeObjectNum [ cnt2 ] == 1 ) {
							OT.Sprite ( sAnimeObjectName [ cnt2 ] ).frameIndex = iAnimeFrame;
						}
					}
				}
				lAnimeTime = Environment.TickCount;
			}
		} else if ( iAnimeState == 3 ) {
			// State 3 hides every named animation sprite, flagged or not, and clears all flags, so
			// each entry of sAnimeObjectName must find an object.
			for ( cnt=0; cnt<DANIMEOBJNUM_MAX; cnt ++ ) {
				go = GameObject.Find ( sAnimeObjectName [ cnt ] );
				go.renderer.enabled = false;
				iAnimeObjectNum [ cnt ] = 0;
			}
			
			iAnimeState = 0;
		}
	}
}
