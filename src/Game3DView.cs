/*
 * At start, fits Camera_3DView to a 480x362 area at the top of a 480x800 reference layout scaled
 * to the screen with letterboxing.
 */
using UnityEngine;

public class Game3DView : MonoBehaviour
{
	void Start()
	{
		// 1 : ダンジョンビューポート
		float fLeft_1 = 0, fBottom_1 = 0, fWidth_1 = 0, fHeight_1 = 0;
		float sx = 0, sy = 0;
		float width = 480, height = 362;
		float rate = 0.6f;
		float rateW = (float)Screen.width / (float)Screen.height;
		float rateH = (float)Screen.height / (float)Screen.width;
		float screenW = Screen.width;
		float screenH = Screen.height;

		/* 16:9 相当のwidthになるように調整 */
		if(rate > screenW/screenH) {
			// rateW*rateH is 1, so this branch gives left 0 and width 1. A 450x900 screen scales
			// the layout to 960 high, giving bottom (438+80)/960 ≈ 0.54.
			fLeft_1 = (sx + (480f/rateW/rateH - 480f)/2f)*(screenW/(480f/rateW/rateH))/screenW;
			fWidth_1 = width*(screenW/(480f/rateW/rateH))/screenW;
			fBottom_1 = (800f - (sy + height) + (480f/rateW - 800f)/2f)*(screenH/(480f/rateW))/screenH;
			fHeight_1 = height*(screenH/(480f/rateW))/screenH;
		}
		/* 4:3 相当のwidthになるように調整 */
		else {
			fLeft_1 = (sx + (800f/rateH - 480f)/2f)*(screenW/(800f/rateH))/screenW;
			fWidth_1 = width*(screenW/(800f/rateH))/screenW;
			fBottom_1 = (800f - (sy + height) + (800f/rateH/rateW - 800f)/2f)*(screenH/(800f/rateH/rateW))/screenH;
			fHeight_1 = height*(screenH/(800f/rateH/rateW))/screenH;
		}

		GameObject goCam = GameObject.Find("Camera_3DView");
		goCam.camera.rect = new Rect(fLeft_1, fBottom_1, fWidth_1, fHeight_1);
		goCam.camera.enabled = true;
	}
    void Update()
    {
    }
}
