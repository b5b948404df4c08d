/*
 * Passes any collider that enters this trigger to the scene's CheckpointMng, which it looks up
 * once in Awake. That manager reads this trigger's credit and content.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour
{
	public int credit;
	public GameObject content;
	
	CheckpointMng checkpointMng;
	
	void Awake()
	{
		checkpointMng = FindObjectOfType(typeof(CheckpointMng)) as CheckpointMng;
		if(checkpointMng == null)
		{
			Debug.LogError("Can not find CheckpointMng in the scene, please create a GameObject and add CheckpointMng component on it");
		}
	}
	
	void OnTriggerEnter()
	{
		checkpointMng.Trigger(this);
	}
}
