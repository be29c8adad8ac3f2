/*
 * Sends trace text to Unity's console through Debug.Log, via an instance found in the scene.
 */
using UnityEngine;

public class CYVINORLog : MonoBehaviour {
	protected static CYVINORLog instance;

	public static CYVINORLog Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((CYVINORLog) FindObjectOfType(typeof(CYVINORLog)));
			}
			return instance;
		}
	}
	
	public void TRACE(string str)
	{
		Debug.Log(str);
	}
}
