/*
 * Runs a race against a time credit. The first checkpoint's credit starts the clock, and each
 * checkpoint reached adds score from the whole seconds left plus the next checkpoint's credit.
 * Checkpoint content is loaded and unloaded as the player moves: reaching a checkpoint hides the
 * content two checkpoints back and shows the content one ahead. The children of that content are
 * queued so that Update changes only a few objects each frame. The last checkpoint shows the
 * finish screen, triggers the result GUI and saves progress and the best credit in PlayerPrefs.
 * Update does nothing until started is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointMng : MonoBehaviour
{
	public LevelResultGUI resultGUI;
	public string nextScene;
	public List<CheckpointTrigger> checkpoints = new List<CheckpointTrigger>();
	public GameObject beginContent;
	
	public float nextSceneDelay = 2.0f;
	
	public int objectsStateSwitchPerFrame = 5;
	
	public AudioClip checkpointSound;
	
	[System.NonSerialized]
	public bool started;
	CheckpointTrigger curCheckpoint;
	[System.NonSerialized]
	public float curTimeRemain;
	
	GUIMng guiMng;
	
	public List<GameObject> objectsToEnable = new List<GameObject>();
	public List<GameObject> objectsToDisable = new List<GameObject>();
	
	float totalTime;
	
	// Use this for initialization
	void Start()
	{
		if(checkpoints.Count > 0)
			curTimeRemain = checkpoints[0].credit;
		// Only checkpoint 0's content is left as it is at the start; all later content is hidden.
		for(int i = 1; i < checkpoints.Count; i++)
		{
			if(checkpoints[i].content)
				checkpoints[i].content.SetActiveRecursively(false);
		}
		
		guiMng = FindObjectOfType(typeof(GUIMng)) as GUIMng;
	}
	
	public void Trigger(CheckpointTrigger _trigger)
	{
		if(guiMng.isGameOver)
			return;
		// Entering the current checkpoint again is ignored, so its score and credit are not given
		// twice.
		if(curCheckpoint == _trigger)
			return;
		
		int _index = checkpoints.IndexOf(_trigger);
		if(_index == -1)
		{
			Debug.LogError("Can not find checkpoint trigger " + _trigger.gameObject.name + " in the CheckpointMng");
			return;
		}
		
		if(_index == 1)
		{
			if(beginContent)
			{
				beginContent.active = false;
				foreach(Transform t in beginContent.transform)
				{
					objectsToDisable.Add(t.gameObject);
				}
			}
		}
		else
			if(_index > 1)
		{
			// At index 3, for example, checkpoint 1's content is hidden and checkpoint 4's content
			// is shown.
			GameObject _obj = checkpoints[_index - 2].content;
			if(_obj)
			{
				_obj.active = false;
				foreach(Transform t in _obj.transform)
				{
					objectsToDisable.Add(t.gameObject);
				}
			}
		}
		
		if(_index < checkpoints.Count - 1)
		{
			GameObject _obj = checkpoints[_index + 1].content;
			if(_obj)
			{
				_obj.active = true;
				foreach(Transform t in _obj.transform)
				{
					objectsToEnable.Add(t.gameObject);
				}
			}
		}
		

		curCheckpoint = checkpoints[_index];
		
		// plus score
		PlayerData.score += ((int)curTimeRemain)*10;
		
		// With 12.7 seconds left, 120 points were just added above.
		if(_index == checkpoints.Count - 1)
		{
			guiMng.ShowFinish();
			
			if(!resultGUI)
				resultGUI = FindObjectOfType(typeof(LevelResultGUI)) as LevelResultGUI;
			
			if(resultGUI)
				resultGUI.Trigger();

			// save progress
			int _prog = PlayerPrefs.GetInt("OutRun777.Progress",0);
			if(_prog < Application.loadedLevel)
				PlayerPrefs.SetInt("OutRun777.Progress",Application.loadedLevel);

			// set best record time
			float _time = PlayerPrefs.GetFloat("OutRun777." + Application.loadedLevelName + ".Credit",-1);
			// A stored value of zero or less, including the -1 default, counts as no record yet.
			if(_time <= 0 || curTimeRemain > _time)
			{
				PlayerPrefs.SetFloat("OutRun777." + Application.loadedLevelName + ".Credit",curTimeRemain);
				Debug.Log("New Record! Time Credit is " + curTimeRemain);
			}
			else
			{
				Debug.Log("Total Time = " + totalTime + ", Time Credit = " + curTimeRemain);
			}
		}
		else
		{
			curTimeRemain += checkpoints[_index+1].credit;
			guiMng.ShowCheckPoint();
			
			if(checkpointSound)
				AudioSource.PlayClipAtPoint(checkpointSound,transform.position);
		}
	}
	
	void Update()
	{
		if(!started)
			return;
		
		totalTime += Time.deltaTime;
		curTimeRemain -= Time.deltaTime;
		if(curTimeRemain <= 0)
		{
			guiMng.ShowGameOver();
		}		
		guiMng.SetTimeCredit(curTimeRemain);
		
		// The i-- stops an object that is already in the wanted state from using up this frame's
		// budget. The enable queue is always emptied before the disable queue.
		for(int i = 0; i < objectsStateSwitchPerFrame; i++)
		{
			if(objectsToEnable.Count > 0)
			{
				GameObject _obj = objectsToEnable[0];
				if(!_obj.active)
				{
					_obj.gameObject.SetActiveRecursively(true);
				}
				else
				{
					i--;
				}
				objectsToEnable.RemoveAt(0);
			}
			else
				if(objectsToDisable.Count > 0)
			{
				GameObject _obj = objectsToDisable[0];
				if(_obj.active)
				{
					_obj.gameObject.SetActiveRecursively(false);
				}
				else
				{
					i--;
				}
				objectsToDisable.RemoveAt(0);
			}
			else
			{
				break;
			}
		}
	}
}
