/*
 * Plays music on one source and effects on a pool of 16 sources, picking clips by the
 * CYVINORCommon sound indexes. Awake keeps one tagged copy across scene loads. Update chains the
 * win and goal jingles into dungeon and goal music once they finish.
 */
using UnityEngine;

public class CYVINORSound : MonoBehaviour {
	AudioSource[] asSE = new AudioSource[16];
	
	AudioSource asBGM;
	
	public AudioClip[] acBGM; 
	
	public AudioClip[] acSE; 
	
	public string dbglog;
	
	protected static CYVINORSound instance;

	public static CYVINORSound Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((CYVINORSound) FindObjectOfType(typeof(CYVINORSound)));
			}
			return instance;
		}
	}
	
	void Awake () 
	{
		GameObject[] obj = GameObject.FindGameObjectsWithTag ("CYVINORSound"); 
		// The count includes this object when it carries the tag; with another copy present, this
		// one is destroyed.
		if (obj.Length > 1){ 
			Destroy(gameObject);
		}
		else{ 
			DontDestroyOnLoad(gameObject);
		}
		
		asBGM = gameObject.AddComponent<AudioSource>();
		asBGM.loop = true;
		
		for(int i = 0 ; i < asSE.Length ; i++){
			asSE[i] = gameObject.AddComponent<AudioSource>();
		}
	}
	
	void Start(){}
	
	void Update() {
		if(asBGM != null){
			if(asBGM.isPlaying == false && asBGM.clip == acBGM[CYVINORCommon.DSOUND_JINGLE_WIN]){
				PlaySoundBGM(CYVINORCommon.DSOUND_BGM_DUNGEON);
			}else if(asBGM.isPlaying == false && asBGM.clip == acBGM[CYVINORCommon.DSOUND_JINGLE_GOAL]){
				PlaySoundBGM(CYVINORCommon.DSOUND_BGM_GOAL);
			}else if(asBGM.clip == acBGM[CYVINORCommon.DSOUND_JINGLE_GAMEOVER]){
				asBGM.loop = false;
			}
		}
	}
	
	public void PlaySoundBGM(int index)
	{
		if((0 > index) || (acBGM.Length <= index)){
			return;
		}
		
		// The clip stays assigned after it stops, so the same index is ignored until StopSoundBGM
		// clears it.
		if(asBGM.clip == acBGM[index]){
			//曲が被らないように
			return;
		}
		
		CYVINORLog.Instance.TRACE("PlaySoundBGM in: index:" + index);
		
		asBGM.Stop();// いったん停止
		
        asBGM.clip = acBGM[index];
		asBGM.Play();
		
		// Jingles, indexes 4 to 6, play once; music loops.
		if(index >= CYVINORCommon.DSOUND_JINGLE_GAMEOVER && index <= CYVINORCommon.DSOUND_JINGLE_WIN){
			asBGM.loop = false;
		}else{
			asBGM.loop = true;
		}
	}
	
	public void PlaySoundSE(int track, int index)
	{
		// Takes the first idle source; with all 16 busy, the effect is dropped.
		foreach(AudioSource chkSE in asSE)
		{
			if(!chkSE.isPlaying)
			{
        		chkSE.clip = acSE[index];
				chkSE.Play();
				
				return;
			}
		}
		return;
	}
	
	public void StopSoundBGM()
	{
		asBGM.Stop();
		asBGM.clip = null;
	}
	
	public void StopSoundSE(int track)
	{
		asSE[track].Stop();
		asSE[track].clip = null;
	}
}
