/*
 * Loads dungeon layouts into DungeonData's fields, which are static because the static asset
 * reader writes them, so every instance shares one loaded dungeon. One reader takes the layout
 * from a file path and a second takes it from a Resources TextAsset. The third reads a save file
 * that puts the player's dungeon file name, floor, position, party and life ahead of a full copy
 * of the layout. Each reader walks a line-driven state machine in which a state consumes its
 * lines, fills fields and picks the next state. The per-floor arrays are sized once from the floor
 * count and filled in order by a floor counter that advances after each floor's event rows. The
 * two layout readers hand the result to ReplaceMapData once parsing stops.
 */
using UnityEngine;
using System.IO;

public partial class DungeonData : MonoBehaviour
{
	/// <summary>
	/// Reads a dungeon file from the Resources folder under Application.dataPath through a
	/// line-driven state machine. The order is name, party size, floor count, level, three starting
	/// items, then per floor a "FLOOR" marker, entrance, exit, width, height, map rows, event count
	/// and event rows. Any malformed number throws FormatException and a short line throws
	/// IndexOutOfRangeException; the reader is closed either way.
	/// </summary>
	public void ReadDungeonData(string fileName) {
		// The state moves strictly forward through the header states; only the per-floor states
		// repeat, returning to DREADSTATE_IN after each floor's event rows.
		int iReadstate = DREADSTATE_NAME;
		// Index of the floor being filled; it grows by one per floor, so the file must hold no
		// more FLOOR blocks than the declared floor count or the per-floor arrays are indexed past
		// their end.
		int iDataCount = 0;
		string strPath;


		strPath = Application.dataPath + "/Resources/" + fileName;

		Debug.Log("ReadDungeonData() path:" + strPath);
		// OpenRead throws FileNotFoundException when nothing exists at the path.
		FileInfo fi = new FileInfo(strPath);
		using System.IO.StreamReader sr = new System.IO.StreamReader(fi.OpenRead());

		// Peek returns -1 at end of stream, so a file ending right after its last event row stops
		// here; inner states read more lines without this check, so a file cut short inside a
		// block gets a null line and Split throws.
		while (sr.Peek() != -1) {
			if (iReadstate == DREADSTATE_NAME) {
				string[] workText = sr.ReadLine().Split(',');
				sDungeonName = workText[0];
				Debug.Log("sDungeonName:" + sDungeonName);

				iReadstate = DREADSTATE_MEMBERNUM;
			}
			else if (iReadstate == DREADSTATE_MEMBERNUM) {
				string[] workText = sr.ReadLine().Split(',');

				iMemberNum = int.Parse(workText[0]);
				Debug.Log("iMemberNum:" + iMemberNum);

				iReadstate = DREADSTATE_FLOORNUM;
			}
			else if (iReadstate == DREADSTATE_FLOORNUM) {
				string[] workText = sr.ReadLine().Split(',');

				iFloorNum = int.Parse(workText[0]);
				Debug.Log("iFloorNum:" + iFloorNum);

				// Every per-floor array is reallocated here, which drops any earlier load; each
				// floor slot is then filled by the states below through iDataCount.
				iIn = new int[iFloorNum, 3];
				iOut = new int[iFloorNum, 3];
				iMapSize = new int[iFloorNum, 2];
				iMapData = new int[iFloorNum][][];
				iEventNum = new int[iFloorNum];
				iEventData = new int[iFloorNum][][];
				iMappingData = new int[iFloorNum][][];

				iReadstate = DREADSTATE_LEVEL;
			}
			else if (iReadstate == DREADSTATE_LEVEL) {
				string[] workText = sr.ReadLine().Split(',');

				iLevel = int.Parse(workText[0]);
				Debug.Log("iLevel:" + iLevel);

				iReadstate = DREADSTATE_ITEM;
			}
			else if (iReadstate == DREADSTATE_ITEM) {
				string[] workText = sr.ReadLine().Split(',');

				// Exactly three items are read: extra fields on the line are ignored and fewer
				// than three throw.
				iPlayerItem = new int[3];
				for (int i = 0; i < iPlayerItem.Length; i++) {
					iPlayerItem[i] = int.Parse(workText[i]);
				}
				iReadstate = DREADSTATE_IN;
			}
			else if (iReadstate == DREADSTATE_IN) {

				string[] workText = sr.ReadLine().Split(',');
				string strWork = workText[0];
				// Any other first field, such as a blank trailing line or an end marker, ends
				// parsing and leaves any remaining floor slots unfilled.
				if (strWork.CompareTo("FLOOR") == 0) {
					workText = sr.ReadLine().Split(',');
					// The entrance is three integers, and the exit line below uses the same
					// three-field layout.
					iIn[iDataCount, 0] = int.Parse(workText[0]);
					iIn[iDataCount, 1] = int.Parse(workText[1]);
					iIn[iDataCount, 2] = int.Parse(workText[2]);
					Debug.Log("iIn:" + iIn[iDataCount, 0] + " " + iIn[iDataCount, 1] + " " + iIn[iDataCount, 2]);

					iReadstate = DREADSTATE_OUT;
				}
				else {
					break;
				}
			}
			else if (iReadstate == DREADSTATE_OUT) {

				string[] workText = sr.ReadLine().Split(',');
				iOut[iDataCount, 0] = int.Parse(workText[0]);
				iOut[iDataCount, 1] = int.Parse(workText[1]);
				iOut[iDataCount, 2] = int.Parse(workText[2]);
				Debug.Log("iOut:" + iOut[iDataCount, 0] + " " + iOut[iDataCount, 1] + " " + iOut[iDataCount, 2]);

				iReadstate = DREADSTATE_MAPSIZE;
			}
			else if (iReadstate == DREADSTATE_MAPSIZE) {

				string[] workText = sr.ReadLine().Split(',');
				// Width and height sit on two separate lines, and only the first field of each is
				// used.
				iMapSize[iDataCount, 0] = int.Parse(workText[0]);
				workText = sr.ReadLine().Split(',');
				iMapSize[iDataCount, 1] = int.Parse(workText[0]);
				Debug.Log("iMapSize:" + iMapSize[iDataCount, 0] + " " + iMapSize[iDataCount, 1]);

				// Rows are indexed by y and each holds width entries, so cells are addressed
				// [floor][y][x]; width 3 and height 2 gives two rows of three ints, and
				// iMappingData gets the same shape.
				iMapData[iDataCount] = new int[iMapSize[iDataCount, 1]][];
				iMappingData[iDataCount] = new int[iMapSize[iDataCount, 1]][];

				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					iMapData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
					iMappingData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
				}
				iReadstate = DREADSTATE_MAPDATA;
			}
			else if (iReadstate == DREADSTATE_MAPDATA) {
				// Each of the height lines must carry at least width comma-separated integers;
				// extra columns are ignored.
				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					string[] workText = sr.ReadLine().Split(',');
					
					for (int ix = 0; ix < iMapSize[iDataCount, 0]; ix++) {
						iMapData[iDataCount][iy][ix] = int.Parse(workText[ix]);
						// iMappingData starts at zero for every cell of a freshly loaded floor.
						iMappingData[iDataCount][iy][ix] = 0;
						Debug.Log("iMapData[" + iDataCount + "][" + iy + "][" + ix + "]:" + iMapData[iDataCount][iy][ix]);
					}
				}

				iReadstate = DREADSTATE_EVENTSIZE;
			}
			else if (iReadstate == DREADSTATE_EVENTSIZE) {
				string[] workText = sr.ReadLine().Split(',');
				iEventNum[iDataCount] = int.Parse(workText[0]);
				Debug.Log("iEventNum[" + iDataCount + "]:" + iEventNum[iDataCount]);

				// Every event row gets DEVENTDATA_MAX slots; a count of zero yields an empty
				// array, and the next state then reads no lines.
				iEventData[iDataCount] = new int[iEventNum[iDataCount]][];
				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					iEventData[iDataCount][ie] = new int[DEVENTDATA_MAX];
				}

				iReadstate = DREADSTATE_EVENTDATA;
			}
			else if (iReadstate == DREADSTATE_EVENTDATA) {

				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					string[] workText = sr.ReadLine().Split(',');

					for (int id = 0; id < DEVENTDATA_MAX; id++) {
						// Each event line must hold at least DEVENTDATA_MAX fields; extra fields
						// are ignored.
						iEventData[iDataCount][ie][id] = int.Parse(workText[id]);
						Debug.Log("iEventData[" + iDataCount + "][" + ie + "][" + id + "]:" + iEventData[iDataCount][ie][id]);
					}
				}

				// Going back to DREADSTATE_IN with the counter bumped makes the next line the
				// following floor's FLOOR marker.
				iReadstate = DREADSTATE_IN;
				iDataCount++;
			}

		}
		sr.Close();

		// ReplaceMapData runs after parsing stops, whether by end of file or a non-FLOOR line, so
		// it sees whatever floors were filled.
		ReplaceMapData();
	}

	/// <summary>
	/// Follows the same state sequence as ReadDungeonData but walks an in-memory line array with a
	/// cursor instead of a stream.
	/// </summary>
	static public void ReadDungeonDataAssets(string fileName) {
		int iReadstate = DREADSTATE_NAME;
		int iDataCount = 0;
		string[] textLines;
		// Cursor into textLines; every state advances it once for each line it consumes.
		int index = 0;

		Debug.Log("ReadDungeonDataAssets() fileName:" + fileName);

		// Resources.Load takes a path under a Resources folder without extension; when no
		// TextAsset is found there, ta is null and reading its text throws.
		TextAsset ta = Resources.Load("MapData/" + fileName) as TextAsset;
		// CRLF endings are turned into '\n' before the split, so no line keeps a trailing '\r'.
		textLines = ta.text.Replace("\r\n", "\n").Split('\n');

		// Parsing stops at the first empty line, which also covers the empty element after a final
		// newline; inner states read ahead with no such check, so an empty line inside a block
		// fails int.Parse and a block cut off at the end throws IndexOutOfRangeException.
		while (index < textLines.Length && textLines[index].CompareTo(string.Empty) != 0) {
			if (iReadstate == DREADSTATE_NAME) {
				string[] workText = textLines[index].Split(',');
				index++;
				sDungeonName = workText[0];
				Debug.Log("sDungeonName:" + sDungeonName);

				iReadstate = DREADSTATE_MEMBERNUM;
			}
			else if (iReadstate == DREADSTATE_MEMBERNUM) {
				string[] workText = textLines[index].Split(',');
				index++;

				iMemberNum = int.Parse(workText[0]);
				Debug.Log("iMemberNum:" + iMemberNum);

				iReadstate = DREADSTATE_FLOORNUM;
			}
			else if (iReadstate == DREADSTATE_FLOORNUM) {
				string[] workText = textLines[index].Split(',');
				index++;

				iFloorNum = int.Parse(workText[0]);
				Debug.Log("iFloorNum:" + iFloorNum);

				iIn = new int[iFloorNum, 3];
				iOut = new int[iFloorNum, 3];
				iMapSize = new int[iFloorNum, 2];
				iMapData = new int[iFloorNum][][];
				iEventNum = new int[iFloorNum];
				iEventData = new int[iFloorNum][][];
				iMappingData = new int[iFloorNum][][];

				iReadstate = DREADSTATE_LEVEL;
			}
			else if (iReadstate == DREADSTATE_LEVEL) {
				string[] workText = textLines[index].Split(',');
				index++;

				iLevel = int.Parse(workText[0]);
				Debug.Log("iLevel:" + iLevel);

				iReadstate = DREADSTATE_ITEM;
			}
			else if (iReadstate == DREADSTATE_ITEM) {
				string[] workText = textLines[index].Split(',');
				index++;

				iPlayerItem = new int[3];
				for (int i = 0; i < iPlayerItem.Length; i++) {
					iPlayerItem[i] = int.Parse(workText[i]);
				}
				iReadstate = DREADSTATE_IN;
			}
			else if (iReadstate == DREADSTATE_IN) {

				string[] workText = textLines[index].Split(',');
				index++;
				string strWork = workText[0];
				// The same stop rule as the stream reader applies: a first field other than FLOOR
				// ends parsing.
				if (strWork.CompareTo("FLOOR") == 0) {
					workText = textLines[index].Split(',');
					index++;
					iIn[iDataCount, 0] = int.Parse(workText[0]);
					iIn[iDataCount, 1] = int.Parse(workText[1]);
					iIn[iDataCount, 2] = int.Parse(workText[2]);
					Debug.Log("iIn:" + iIn[iDataCount, 0] + " " + iIn[iDataCount, 1] + " " + iIn[iDataCount, 2]);

					iReadstate = DREADSTATE_OUT;
				}
				else {
					break;
				}
			}
			else if (iReadstate == DREADSTATE_OUT) {

				string[] workText = textLines[index].Split(',');
				index++;
				iOut[iDataCount, 0] = int.Parse(workText[0]);
				iOut[iDataCount, 1] = int.Parse(workText[1]);
				iOut[iDataCount, 2] = int.Parse(workText[2]);
				Debug.Log("iOut:" + iOut[iDataCount, 0] + " " + iOut[iDataCount, 1] + " " + iOut[iDataCount, 2]);

				iReadstate = DREADSTATE_MAPSIZE;
			}
			else if (iReadstate == DREADSTATE_MAPSIZE) {

				string[] workText = textLines[index].Split(',');
				index++;
				iMapSize[iDataCount, 0] = int.Parse(workText[0]);
				// The cursor moves twice in this state because width and height take one line
				// each.
				workText = textLines[index].Split(',');
				index++;
				iMapSize[iDataCount, 1] = int.Parse(workText[0]);
				Debug.Log("iMapSize:" + iMapSize[iDataCount, 0] + " " + iMapSize[iDataCount, 1]);

				iMapData[iDataCount] = new int[iMapSize[iDataCount, 1]][];
				iMappingData[iDataCount] = new int[iMapSize[iDataCount, 1]][];

				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					iMapData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
					iMappingData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
				}
				iReadstate = DREADSTATE_MAPDATA;
			}
			else if (iReadstate == DREADSTATE_MAPDATA) {
				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					string[] workText = textLines[index].Split(',');
					index++;

					for (int ix = 0; ix < iMapSize[iDataCount, 0]; ix++) {
						iMapData[iDataCount][iy][ix] = int.Parse(workText[ix]);
						iMappingData[iDataCount][iy][ix] = 0;
						Debug.Log("iMapData[" + iDataCount + "][" + iy + "][" + ix + "]:" + iMapData[iDataCount][iy][ix]);
					}
				}

				iReadstate = DREADSTATE_EVENTSIZE;
			}
			else if (iReadstate == DREADSTATE_EVENTSIZE) {
				string[] workText = textLines[index].Split(',');
				index++;
				iEventNum[iDataCount] = int.Parse(workText[0]);
				Debug.Log("iEventNum[" + iDataCount + "]:" + iEventNum[iDataCount]);

				iEventData[iDataCount] = new int[iEventNum[iDataCount]][];
				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					iEventData[iDataCount][ie] = new int[DEVENTDATA_MAX];
				}

				iReadstate = DREADSTATE_EVENTDATA;
			}
			else if (iReadstate == DREADSTATE_EVENTDATA) {

				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					string[] workText = textLines[index].Split(',');
					index++;

					for (int id = 0; id < DEVENTDATA_MAX; id++) {
						iEventData[iDataCount][ie][id] = int.Parse(workText[id]);
						Debug.Log("iEventData[" + iDataCount + "][" + ie + "][" + id + "]:" + iEventData[iDataCount][ie][id]);
					}
				}

				iReadstate = DREADSTATE_IN;
				iDataCount++;
			}

		}

		// A static method can only call static members here, so ReplaceMapData works on the same
		// shared fields.
		ReplaceMapData();
	}

	/// <summary>
	/// Reads the save file named sd: five states restore the player's dungeon file, floor,
	/// position, party and life, then control enters the layout states at DREADSTATE_NAME.
	/// </summary>
	private void ReadSuspendData() {
		string strPath;
		string strFileName = "sd";
		int iWorkState = DREADSTATE_FILENAME;
		int iDataCount = 0;


		strPath = Application.persistentDataPath;
		// The Windows editor reads from c:\test instead of persistentDataPath.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			strPath = "c:\\test";
		}

		Debug.Log("ReadDungeonData() path:" + strPath + "/" + strFileName);
		FileInfo fi = new FileInfo(strPath + "/" + strFileName);
		using System.IO.StreamReader sr = new System.IO.StreamReader(fi.OpenRead());
		
		while (sr.Peek() != -1) {
			if (iWorkState == DREADSTATE_FILENAME) {
				string[] workText = sr.ReadLine().Split(',');
				// Only the first field is kept as the dungeon file name.
				sDungeonFileName = workText[0];

				iWorkState = DREADSTATE_NOW_FLOOR;
			}
			else if (iWorkState == DREADSTATE_NOW_FLOOR) {
				string[] workText = sr.ReadLine().Split(',');

				iPlayerFloor = int.Parse(workText[0]);

				iWorkState = DREADSTATE_NOW_POS;
			}
			else if (iWorkState == DREADSTATE_NOW_POS) {
				// One line holds x, y and direction, in that order.
				string[] workText = sr.ReadLine().Split(',');

				iPlayerMapX = int.Parse(workText[0]);
				iPlayerMapY = int.Parse(workText[1]);
				iPlayerDir = int.Parse(workText[2]);

				iWorkState = DREADSTATE_MEMBER_INFO;
			}
			else if (iWorkState == DREADSTATE_MEMBER_INFO) {
				string[] workText = sr.ReadLine().Split(',');

				// The count is rebuilt from the member line rather than stored, counting every
				// slot that is not CYVINORCommon.DJOB_NONE.
				iSelectedMemberNum = 0;
				// iSelectedMember must already be allocated, and its length sets how many fields
				// are read; with four slots of which one equals DJOB_NONE, iSelectedMemberNum ends
				// at 3.
				for (int i = 0; i < iSelectedMember.Length; i++) {
					iSelectedMember[i] = int.Parse(workText[i]);
					if (iSelectedMember[i] != CYVINORCommon.DJOB_NONE) {
						iSelectedMemberNum++;
					}
				}
				iWorkState = DREADSTATE_MEMBER_LIFE;
			}
			else if (iWorkState == DREADSTATE_MEMBER_LIFE) {
				string[] workText = sr.ReadLine().Split(',');

				// iMemberLife must already be allocated, and its length sets how many fields are
				// read.
				for (int i = 0; i < iMemberLife.Length; i++) {
					iMemberLife[i] = int.Parse(workText[i]);
				}

				// Hands off to the layout states, so the rest of the save file has the same format
				// as a dungeon file.
				iWorkState = DREADSTATE_NAME;
			}
			else if (iWorkState == DREADSTATE_NAME) {
				string[] workText = sr.ReadLine().Split(',');
				sDungeonName = workText[0];
				Debug.Log("sDungeonName:" + sDungeonName);

				iWorkState = DREADSTATE_MEMBERNUM;
			}
			else if (iWorkState == DREADSTATE_MEMBERNUM) {
				string[] workText = sr.ReadLine().Split(',');

				iMemberNum = int.Parse(workText[0]);
				Debug.Log("iMemberNum:" + iMemberNum);

				iWorkState = DREADSTATE_FLOORNUM;
			}
			else if (iWorkState == DREADSTATE_FLOORNUM) {
				string[] workText = sr.ReadLine().Split(',');

				iFloorNum = int.Parse(workText[0]);
				Debug.Log("iFloorNum:" + iFloorNum);
				
				iIn = new int[iFloorNum, 3];
				iOut = new int[iFloorNum, 3];
				iMapSize = new int[iFloorNum, 2];
				iMapData = new int[iFloorNum][][];
				iEventNum = new int[iFloorNum];
				iEventData = new int[iFloorNum][][];
				iMappingData = new int[iFloorNum][][];

				iWorkState = DREADSTATE_LEVEL;
			}
			else if (iWorkState == DREADSTATE_LEVEL) {
				string[] workText = sr.ReadLine().Split(',');

				iLevel = int.Parse(workText[0]);
				Debug.Log("iLevel:" + iLevel);

				iWorkState = DREADSTATE_ITEM;
			}
			else if (iWorkState == DREADSTATE_ITEM) {
				string[] workText = sr.ReadLine().Split(',');

				iPlayerItem = new int[3];
				for (int i = 0; i < iPlayerItem.Length; i++) {
					iPlayerItem[i] = int.Parse(workText[i]);
				}
				iWorkState = DREADSTATE_IN;
			}
			else if (iWorkState == DREADSTATE_IN) {
				
				string[] workText = sr.ReadLine().Split(',');
				string strWork = workText[0];
				// A first field other than FLOOR ends parsing, as in the other readers.
				if (strWork.CompareTo("FLOOR") == 0) {
					workText = sr.ReadLine().Split(',');
					iIn[iDataCount, 0] = int.Parse(workText[0]);
					iIn[iDataCount, 1] = int.Parse(workText[1]);
					iIn[iDataCount, 2] = int.Parse(workText[2]);
					Debug.Log("iIn:" + iIn[iDataCount, 0] + " " + iIn[iDataCount, 1] + " " + iIn[iDataCount, 2]);
					
					iWorkState = DREADSTATE_OUT;
				}
				else {
					break;
				}
			}
			else if (iWorkState == DREADSTATE_OUT) {
				
				string[] workText = sr.ReadLine().Split(',');
				iOut[iDataCount, 0] = int.Parse(workText[0]);
				iOut[iDataCount, 1] = int.Parse(workText[1]);
				iOut[iDataCount, 2] = int.Parse(workText[2]);
				Debug.Log("iOut:" + iOut[iDataCount, 0] + " " + iOut[iDataCount, 1] + " " + iOut[iDataCount, 2]);
				
				iWorkState = DREADSTATE_MAPSIZE;
			}
			else if (iWorkState == DREADSTATE_MAPSIZE) {
				
				string[] workText = sr.ReadLine().Split(',');
				iMapSize[iDataCount, 0] = int.Parse(workText[0]);
				workText = sr.ReadLine().Split(',');
				iMapSize[iDataCount, 1] = int.Parse(workText[0]);
				Debug.Log("iMapSize:" + iMapSize[iDataCount, 0] + " " + iMapSize[iDataCount, 1]);
				
				iMapData[iDataCount] = new int[iMapSize[iDataCount, 1]][];
				iMappingData[iDataCount] = new int[iMapSize[iDataCount, 1]][];
				
				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					iMapData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
					iMappingData[iDataCount][iy] = new int[iMapSize[iDataCount, 0]];
				}
				iWorkState = DREADSTATE_MAPDATA;
			}
			else if (iWorkState == DREADSTATE_MAPDATA) {
				for (int iy = 0; iy < iMapSize[iDataCount, 1]; iy++) {
					string[] workText = sr.ReadLine().Split(',');
					
					for (int ix = 0; ix < iMapSize[iDataCount, 0]; ix++) {
						iMapData[iDataCount][iy][ix] = int.Parse(workText[ix]);
						iMappingData[iDataCount][iy][ix] = 0;
						Debug.Log("iMapData[" + iDataCount + "][" + iy + "][" + ix + "]:" + iMapData[iDataCount][iy][ix]);
					}
				}
				
				iWorkState = DREADSTATE_EVENTSIZE;
			}
			else if (iWorkState == DREADSTATE_EVENTSIZE) {
				string[] workText = sr.ReadLine().Split(',');
				iEventNum[iDataCount] = int.Parse(workText[0]);
				Debug.Log("iEventNum[" + iDataCount + "]:" + iEventNum[iDataCount]);
				
				iEventData[iDataCount] = new int[iEventNum[iDataCount]][];
				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					iEventData[iDataCount][ie] = new int[DEVENTDATA_MAX];
				}
				
				iWorkState = DREADSTATE_EVENTDATA;
			}
			else if (iWorkState == DREADSTATE_EVENTDATA) {
				
				for (int ie = 0; ie < iEventNum[iDataCount]; ie++) {
					string[] workText = sr.ReadLine().Split(',');
					
					for (int id = 0; id < DEVENTDATA_MAX; id++) {
						iEventData[iDataCount][ie][id] = int.Parse(workText[id]);
						Debug.Log("iEventData[" + iDataCount + "][" + ie + "][" + id + "]:" + iEventData[iDataCount][ie][id]);
					}
				}
				
				iWorkState = DREADSTATE_IN;
				// Each finished floor moves the counter on, so floors land in the order they
				// appear in the file.
				iDataCount++;
			}
		}
		// No ReplaceMapData call follows, so the map arrays stay exactly as parsed from the save
		// file.
		sr.Close();
		
	}
}
