/*
 * Builds the 3D dungeon for the player's current floor from grid data, and works out which tile
 * shape each non-empty grid cell needs. ReplaceMapData rewrites each non-NONE cell of the static
 * iMapData into a part code chosen from which of its four neighbours are open. SetMapData reads
 * those codes to clone scene template objects, one per interior cell, at ten world units per cell
 * and turned by the code's quarter-turn. It then places the camera at the player's cell, adds
 * stairs and camera-facing event sprites from iEventData, textures them by level, and calls
 * MapUpdate. Every placed object is parented under a new "DungeonParts" object.
 */
using UnityEngine;
using System;

public partial class DungeonData : MonoBehaviour {

	/// <summary>
	/// Rebuilds the scene for iPlayerFloor and does nothing while iflag is non-zero. The camera is
	/// placed before the events are built because the event sprites at the end turn toward the
	/// camera's position.
	/// </summary>
	public void SetMapData() {

		if (iflag!=0) return;

		SetMessage(string.Empty);


		// The tiles, stairs and events created below are parented to this object, so the floor's
		// geometry hangs under one root.
		GameObject goParent=new GameObject("DungeonParts");
		GameObject.Instantiate(goParent);

		if (iDebugNum!=1) {
			// Shows the dungeon name with a basement number counted from one: iPlayerFloor 0 gives
			// "B1" and 2 gives "B3". This is skipped when iDebugNum is 1.
			SetMessage(""+sDungeonName+" B"+(iPlayerFloor+1));
		}


		// sDebugStr collects progress markers (" 0", " 1", " 3", " 4" and one entry per event), so
		// its last marker shows how far the build got.
		sDebugStr = "SetMapData() "+iPlayerFloor+", "+iPlayerMapX+", "+iPlayerMapY+", "+iPlayerDir;
		///////////////////////////////////////////////
		// Map構築
		///////////////////////////////////////////////
		Mapping(iPlayerFloor, iPlayerMapX, iPlayerMapY, iPlayerDir);
		sDebugStr = sDebugStr+" 0";



		///////////////////////////////////////////////
		// Camera_自機視点
		///////////////////////////////////////////////
		if (goCam==null) {
			// The camera is looked up by name only while goCam is unset, and the result is reused
			// on later calls.
			goCam=GameObject.Find("Camera_3DView");
		}

		// Grid-to-world mapping used throughout: column x becomes world x times 10 and row y
		// becomes world z times -10. For example, player cell (3,2) puts the camera at (30, 0,
		// -20), at eye height 0 while tiles sit at -5.
		goCam.transform.position = new Vector3(10.0f*iPlayerMapX, 0.0f, 10.0f*iPlayerMapY*-1);

		if (iPlayerDir==DDIR_NORTH) {
			// Yaw comes from the facing in quarter turns (north 0, east 90, south 180, west 270).
			// Unity applies the right-hand quaternion first, so the pitch fCameraRotX tilts the
			// camera within its own facing. A direction that matches none of the four leaves the
			// previous rotation in place.
			goCam.transform.rotation = Quaternion.AngleAxis(0, Vector3.up)*Quaternion.AngleAxis(fCameraRotX, Vector3.right);
		}else if (iPlayerDir==DDIR_EAST) {
			goCam.transform.rotation = Quaternion.AngleAxis(90, Vector3.up)*Quaternion.AngleAxis(fCameraRotX, Vector3.right);
		}else if (iPlayerDir==DDIR_SOUTH) {
			goCam.transform.rotation = Quaternion.AngleAxis(180, Vector3.up)*Quaternion.AngleAxis(fCameraRotX, Vector3.right);
		}else if (iPlayerDir==DDIR_WEST) {
			goCam.transform.rotation = Quaternion.AngleAxis(270, Vector3.up)*Quaternion.AngleAxis(fCameraRotX, Vector3.right);
		}

		
		
		string sParts=string.Empty;
		sDebugStr = sDebugStr+" 1";
		Debug.Log("iMapData["+iPlayerFloor+"].Length:"+iMapData[iPlayerFloor].Length);
		Debug.Log("iMapData["+iPlayerFloor+"][0].Length:"+iMapData[iPlayerFloor][0].Length);
		// There is one slot per grid cell, sized as the row count times the length of row 0, so
		// every row is expected to be as long as the first.
		goMap=new GameObject[iMapData[iPlayerFloor].Length*iMapData[iPlayerFloor][0].Length];
		
		int iMapCnt=0;
		for (int lp=0; lp<iMapData[iPlayerFloor].Length; lp++) {
			for (int lp2=0; lp2<iMapData[iPlayerFloor][lp].Length; lp2++) {

				GameObject goPrefab=null;
				GameObject goObject=null;
				Vector3 m_vcObjectAngle = new Vector3(0, 0, 0);
				sParts=string.Empty;
				// The counter advances before any skip, so every cell, drawn or not, uses up its
				// own goMap slot.
				iMapCnt++;

				Debug.Log(""+iMapData[iPlayerFloor][lp][lp2]);

				// Codes below DMAPPARTS_NONE, or at or above DMAPPARTS_MAX, are ignored entirely.
				if ((iMapData[iPlayerFloor][lp][lp2] >= DMAPPARTS_NONE) 
				&&  (iMapData[iPlayerFloor][lp][lp2] < DMAPPARTS_MAX)) {

					// The outermost rows and columns are never drawn, even when they hold a part
					// code. In a 10 by 10 grid, only rows and columns 1 to 8 get geometry.
					if (lp <= 0 || lp >= iMapData[iPlayerFloor].Length-1) continue;
					if (lp2 <= 0 || lp2 >= iMapData[iPlayerFloor][lp].Length-1) continue;

					///////////////////////////////////////////////////
					// MAP Parts
					///////////////////////////////////////////////////
					if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_NONE) {
						// Each code picks a template and a yaw, and the suffix 0 to 3 counts
						// quarter turns. For example, WALL_2 becomes Object_PartsWall turned 180
						// degrees, matching the side ReplaceMapData found closed. A code inside
						// the range that matches no branch leaves sParts empty and draws nothing.
						continue;					
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_FLOOR) {
						sParts = "Object_PartsFloor";

					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WAY_0) {
						sParts = "Object_PartsWay";
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WAY_1) {
						sParts = "Object_PartsWay";
						m_vcObjectAngle = new Vector3(0, 90, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WALL_0) {
						sParts = "Object_PartsWall";
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WALL_1) {
						sParts = "Object_PartsWall";
						m_vcObjectAngle = new Vector3(0, 90, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WALL_2) {
						sParts = "Object_PartsWall";
						m_vcObjectAngle = new Vector3(0, 180, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_WALL_3) {
						sParts = "Object_PartsWall";
						m_vcObjectAngle = new Vector3(0, 270, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_CORNER_0) {
						sParts = "Object_PartsCorner";				
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_CORNER_1) {
						m_vcObjectAngle = new Vector3(0, 90, 0);
						sParts = "Object_PartsCorner";	
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_CORNER_2) {
						sParts = "Object_PartsCorner";	
						m_vcObjectAngle = new Vector3(0, 180, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_CORNER_3) {
						sParts = "Object_PartsCorner";				
						m_vcObjectAngle = new Vector3(0, 270, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_DEADEND_0) {
						sParts = "Object_PartsDeadEnd";
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_DEADEND_1) {
						sParts = "Object_PartsDeadEnd";
						m_vcObjectAngle = new Vector3(0, 90, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_DEADEND_2) {
						sParts = "Object_PartsDeadEnd";
						m_vcObjectAngle = new Vector3(0, 180, 0);
					}else if (iMapData[iPlayerFloor][lp][lp2]==DMAPPARTS_DEADEND_3) {
						sParts = "Object_PartsDeadEnd";
						m_vcObjectAngle = new Vector3(0, 270, 0);
					}


					if (sParts!=string.Empty) {

						// Templates are live scene objects found by name, so each Object_Parts*
						// template must exist and be active for GameObject.Find to return it.
						goPrefab = GameObject.Find(sParts);

						goMap[iMapCnt] = Instantiate(goPrefab) as GameObject;
						// The tile's "Object_row_col" name is the path prefix for the child
						// lookups below and for the down-stair branch, so it is set before those
						// lookups.
						goMap[iMapCnt].name		= "Object_"+lp+"_"+lp2;
						// The cell at row 2, column 3 lands at (30, -5, -20), using the same grid
						// mapping as the camera but five units below eye height.
						goMap[iMapCnt].transform.position = new Vector3(10.0f*lp2,-5.0f,10.0f*lp*-1);
						goMap[iMapCnt].transform.Rotate(m_vcObjectAngle);
						// Assigning the parent keeps the world position and rotation set just
						// above.
						goMap[iMapCnt].transform.parent=goParent.transform;

						///////////////////////////////////
						//フロアによってテクスチャを変更する
						///////////////////////////////////
						int iFloor=0;
						// The texture set changes every two levels: iLevel 1 or 2 uses index 0, 3
						// or 4 uses 1, and 5 uses 2; iLevel 0 or below also uses 0. texFloor and
						// texWall need an entry for the highest level reached.
						if (iLevel>0) iFloor=(iLevel-1)/2;

						// Each template textures different child planes: a corner gets its floor
						// and two walls, a dead end its floor and three walls, a plain floor only
						// the floor, a wall its floor and one wall, and a corridor its floor and
						// two walls. A template without the named child makes Find return null
						// here.
						if (  sParts.CompareTo("Object_PartsCorner")==0 ) {
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_floor");
							goObject.renderer.material.mainTexture = texFloor[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall0");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall1");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							
						}else if (  sParts.CompareTo("Object_PartsDeadEnd")==0 ) {
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_floor");
							goObject.renderer.material.mainTexture = texFloor[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall0");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall1");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall2");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							
						}else if (  sParts.CompareTo("Object_PartsFloor")==0 ) {
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_floor");
							goObject.renderer.material.mainTexture = texFloor[iFloor];
							
						}else if (  sParts.CompareTo("Object_PartsWall")==0 ) {
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_floor");
							goObject.renderer.material.mainTexture = texFloor[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall0");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							
						}else if (  sParts.CompareTo("Object_PartsWay")==0 ) {
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_floor");
							goObject.renderer.material.mainTexture = texFloor[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall0");
							goObject.renderer.material.mainTexture = texWall[iFloor];
							goObject = GameObject.Find(""+goMap[iMapCnt].name+"/Plane_wall1");
							goObject.renderer.material.mainTexture = texWall[iFloor];
						}
					}
				}
			}
		}
		sDebugStr = sDebugStr+" len:"+iEventData[iPlayerFloor].Length;

		///////////////////////////////////////////////////////////////////
		//階段などのオブジェクトをダンジョンに設置
		///////////////////////////////////////////////////////////////////
		for (int lp=0; lp<iEventData[iPlayerFloor].Length; lp++) {

			// Each event row is read through the column indices DEVENTDATA_TYPE, POSX, POSY and
			// VAL1. POSX and POSY are the grid column and row, in the same grid as the map.
			sDebugStr = sDebugStr+" iLp:"+lp+" evt:"+iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE];
			
			GameObject goPrefab = null;
			GameObject goObject = null;
			GameObject goObject1= null;
			
			Vector3 m_vcEventAngle =new Vector3(0,0,0);
			Vector3 m_vcEventPosition=new Vector3(0,0,0);
			string	m_sObjectName=string.Empty;
			string  m_sPlaneName=string.Empty;
			
			// Events turn horizontally to face the camera. Obstacles clear this flag and keep
			// their fixed zero yaw.
			bool flgLookat=true;

			// Item, enemy, obstacle, switch and goal events only set a name, a plane prefab and a
			// position here, and the shared code after the chain builds them. Stairs are built
			// entirely inside their own branches and leave the name empty.
			if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_ITEM) {
				m_sObjectName="Object_Event_Item"+lp;
				m_sPlaneName="Plane_obj_0";
				
				m_vcEventPosition = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
												     ,-5.0f
												     ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				m_vcEventAngle    = new Vector3(0,0,0);
				
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_ENEMY) {
				m_sObjectName="Object_Event_Enemy"+lp;
				// VAL1 selects the enemy sprite, so VAL1 3 loads Plane_enm_3.
				m_sPlaneName="Plane_enm_"+iEventData[iPlayerFloor][lp][DEVENTDATA_VAL1];
				
				m_vcEventPosition = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
												     ,-5.0f
												     ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				m_vcEventAngle    = new Vector3(0,0,0);
				
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_OBSTACLE) {
				m_sObjectName="Object_Event_Obstacle"+lp;
				// VAL1 0 gives Plane_obj_1, and any other value gives Plane_obj_2.
				if (iEventData[iPlayerFloor][lp][DEVENTDATA_VAL1]==0) {
					m_sPlaneName="Plane_obj_1";
				}else {
					m_sPlaneName="Plane_obj_2";
				}
				m_vcEventPosition = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
												     ,-5.0f
												     ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				m_vcEventAngle    = new Vector3(0,0,0);

				//カメラの方向を向かない
				flgLookat=false;
				
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_SWITCH) {
				m_sObjectName="Object_Event_Switch"+lp;
				m_sPlaneName="Plane_obj_4";
				
				m_vcEventPosition = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
												     ,-5.0f
												     ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				m_vcEventAngle    = new Vector3(0,0,0);
				
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_STAIR_DOWN) {
				///////////////////////////////////////////////////
				// 降り階段の設置
				///////////////////////////////////////////////////
				goPrefab = GameObject.Find("Object_PartsStairDown");
				goObject = Instantiate(goPrefab) as GameObject;
				// Stair names put X before Y, the reverse of the tiles' row_col order. This name
				// is then the path prefix for the step-plane lookups.
				goObject.name		= "Object_StairDown_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]+"_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSY];
				goObject.transform.position = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
															   ,-5.0f
															   ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				
				///////////////////////////////////
				//Partsがあった方向に向ける
				///////////////////////////////////
				int iMapVal=iMapData[iPlayerFloor][iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]]
									              [iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]];
				
				// The stair takes the yaw of the dead-end code in its cell, with the map indexed
				// [row=POSY][column=POSX]. On any other code it keeps zero yaw.
				if 		( iMapVal==DMAPPARTS_DEADEND_0 ) {
					goObject.transform.Rotate(new Vector3(0, 0, 0));
					
				}else if ( iMapVal==DMAPPARTS_DEADEND_1 ) {
					goObject.transform.Rotate(new Vector3(0, 90, 0));
				}else if ( iMapVal==DMAPPARTS_DEADEND_2 ) {
					goObject.transform.Rotate(new Vector3(0, 180, 0));
				}else if ( iMapVal==DMAPPARTS_DEADEND_3 ) {
					goObject.transform.Rotate(new Vector3(0, 270, 0));
				}
				goObject.transform.parent=goParent.transform;
				
				///////////////////////////////////
				//フロアによってテクスチャを変更する
				///////////////////////////////////
				int iFloor=0;
				// This uses the same level-to-texture-index rule as the tiles.
				if (iLevel>0) iFloor=(iLevel-1)/2;

				//降り階段
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step");
				// The step planes alternate between floor and wall textures, starting with the
				// floor texture on Plane_step.
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step1");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step2");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step3");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step4");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step5");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				
				//行き止り側
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_wall0");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_wall1");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				
				
				///////////////////////////////////
				//足元床を非表示
				///////////////////////////////////
				goObject1 = GameObject.Find("Object_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]+"_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]+"/Plane_floor");
				// The tile in the stair's cell is found by its Object_row_col name, and its floor
				// plane is hidden and deactivated so only the stair geometry shows there. That
				// tile must exist, so the stair cell has to be an interior cell with a drawn part
				// code.
				goObject1.renderer.enabled = false;
				goObject1.SetActive(false);
				
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_STAIR_UP) {
				///////////////////////////////////////////////////
				// 上り階段の設置
				///////////////////////////////////////////////////
				goPrefab = GameObject.Find("Object_PartsStairUp");
				goObject = Instantiate(goPrefab) as GameObject;
				goObject.name		= "Object_StairDown_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]+"_"+iEventData[iPlayerFloor][lp][DEVENTDATA_POSY];
				goObject.transform.position = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
															   ,-5.0f
															   ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				
				///////////////////////////////////
				//Partsがあった方向に向ける
				///////////////////////////////////
				int iMapVal=iMapData[iPlayerFloor][iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]]
									              [iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]];
				
				// This follows the same dead-end orientation rule as the down stair.
				if 		( iMapVal==DMAPPARTS_DEADEND_0) {
					goObject.transform.Rotate(new Vector3(0, 0, 0));
					
				}else if ( iMapVal==DMAPPARTS_DEADEND_1) {
					goObject.transform.Rotate(new Vector3(0, 90, 0));
				}else if ( iMapVal==DMAPPARTS_DEADEND_2) {
					goObject.transform.Rotate(new Vector3(0, 180, 0));
				}else if ( iMapVal==DMAPPARTS_DEADEND_3) {
					goObject.transform.Rotate(new Vector3(0, 270, 0));
				}
				goObject.transform.parent=goParent.transform;
				///////////////////////////////////
				//フロアによってテクスチャを変更する
				///////////////////////////////////
				int iFloor=0;
				if (iLevel>0) iFloor=(iLevel-1)/2;
				
				//登り階段
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step1");
				// The up stair textures Plane_step1 to Plane_step9, alternating wall and floor
				// from step1. Unlike the down stair, it leaves the tile floor beneath it in place
				// and sets no wall planes.
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step2");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step3");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step4");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step5");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step6");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step7");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step8");
				goObject1.renderer.material.mainTexture = texFloor[iFloor];
				goObject1 = GameObject.Find(""+goObject.name+"/Plane_step9");
				goObject1.renderer.material.mainTexture = texWall[iFloor];
			}else if (iEventData[iPlayerFloor][lp][DEVENTDATA_TYPE]==DEVENTTYPE_GOAL) {

				m_sObjectName="Object_Event_Goal"+lp;
				m_sPlaneName="Plane_obj_3";
				
				m_vcEventPosition = new Vector3(10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSX]
												     ,-5.0f
												     ,10.0f*iEventData[iPlayerFloor][lp][DEVENTDATA_POSY]*-1);
				m_vcEventAngle    = new Vector3(0,0,0);
				
			}
			
			
			// Only the sprite event types reach the shared build below; stairs and unrecognised
			// types have an empty name and stop here.
			if (m_sObjectName.CompareTo(string.Empty)==0) continue;
			
			goPrefab = GameObject.Find("Object_Event");
			// Each event is a clone of the Object_Event scene template. A plane prefab loaded from
			// Resources under Prefabs/gamemain is attached to it as a child named "Plane", and a
			// missing prefab makes Resources.Load return null.
			goObject = Instantiate(goPrefab) as GameObject;
			goObject.name		= m_sObjectName;
			goObject1=Instantiate(Resources.Load("Prefabs/gamemain/"+m_sPlaneName)) as GameObject;
			goObject1.name="Plane";
			goObject1.transform.parent=goObject.transform;
			goObject.transform.position = m_vcEventPosition;
			goObject.transform.Rotate	(m_vcEventAngle);
			
			if (flgLookat) {
				//カメラの方向を見る
				Vector3 SelfPosi=(goCam.transform.position-goObject.transform.position);
				SelfPosi.x=0;
				SelfPosi.z=0;
				goObject.transform.LookAt(goCam.transform.position-SelfPosi);
			}
			
			goObject.transform.parent=goParent.transform;

		}
		
		// MapUpdate is called only after every tile and event of the floor is in place.
		sDebugStr=sDebugStr+" 3";

		///////////////////////
		// Map表示更新
		///////////////////////
		MapUpdate();

		sDebugStr=sDebugStr+" 4";


	}



	//=========================================================
	// Map設定データを自動計算
	//=========================================================
	public static void ReplaceMapData() {
		// Rewrites each non-NONE cell of every floor in place with a part code chosen from its
		// four neighbours, where any non-zero neighbour counts as open. Up is z-1, right is x+1,
		// down is z+1 and left is x-1. SetMapData reads these codes to choose and turn its
		// templates.
		for (int iFloor=0; iFloor<iMapData.Length; iFloor++) {
			
			// Each non-NONE cell reads all four of its neighbours, so such a cell in the first or
			// last row or column would index outside the array. The grid's outer ring therefore
			// has to hold DMAPPARTS_NONE.
			for (int z=0; z<iMapData[iFloor].Length; z++) {
				for (int x=0; x<iMapData[iFloor][z].Length; x++) {
					
					// Cells are rewritten while the scan continues, so later cells see neighbours
					// that have already been rewritten. The test only separates zero from
					// non-zero, which holds as long as every part code written here is non-zero.
					if (iMapData[iFloor][z][x]==DMAPPARTS_NONE) continue;
					
					if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]!=0) 
					  && (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]!=0)) {
						// A cell with all four neighbours open becomes a plain floor.
						iMapData[iFloor][z][x]=DMAPPARTS_FLOOR;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]==0)) {
						// A cell open only up and down becomes the corridor WAY_0. One open only
						// left and right becomes WAY_1, which SetMapData turns 90 degrees.
						iMapData[iFloor][z][x]=DMAPPARTS_WAY_0;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_WAY_1;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]!=0)) {
						// A cell with one closed side becomes a wall whose suffix names that side,
						// counting clockwise from up: up gives WALL_0, right WALL_1, down WALL_2
						// and left WALL_3.
						iMapData[iFloor][z][x]=DMAPPARTS_WALL_0;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_WALL_1;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_WALL_2;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]==0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_WALL_3;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]==0)) {
						// A cell with two adjacent closed sides becomes a corner: up and left give
						// CORNER_0, up and right CORNER_1, right and down CORNER_2, and down and
						// left CORNER_3.
						iMapData[iFloor][z][x]=DMAPPARTS_CORNER_0;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_CORNER_1;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_CORNER_2;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]==0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_CORNER_3;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]!=0) && (iMapData[iFloor][z][x-1]==0)) {
						// A cell with a single open side becomes a dead end: only down open gives
						// DEADEND_0, only left DEADEND_1, only up DEADEND_2 and only right
						// DEADEND_3. For example, a cell with only its up neighbour open becomes
						// DEADEND_2 and is drawn turned 180 degrees. A cell with no open neighbour
						// matches no branch and keeps its value.
						iMapData[iFloor][z][x]=DMAPPARTS_DEADEND_0;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]!=0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_DEADEND_1;
						
					}else if ( (iMapData[iFloor][z-1][x]!=0) && (iMapData[iFloor][z][x+1]==0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]==0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_DEADEND_2;
						
					}else if ( (iMapData[iFloor][z-1][x]==0) && (iMapData[iFloor][z][x+1]!=0) 
							&& (iMapData[iFloor][z+1][x]==0) && (iMapData[iFloor][z][x-1]==0)) {
						iMapData[iFloor][z][x]=DMAPPARTS_DEADEND_3;
						
					}
				}
			}
		}
	}

}
