/*
 * Adds or subtracts num1 from a checkpoint manager's remaining time when picked, plays its sound,
 * sends onPicking to the picker without requiring a receiver, and destroys itself.
 */
using UnityEngine;

public class PickableRacingItem : MonoBehaviour
{
    public enum ItemType
    {
        timePlus,
        timeMinus,
    }
    public ItemType type;
    public AudioClip sound;

    public Texture2D particleTexture;
    public float num1 = 5;
	
	static CheckpointMng	mng = null;
	static float			lastCheck = 0;
	
	void Start(){
        // The static manager is looked up again when it is null or when the last lookup was under
        // 0.5 s of fixed time ago, so items starting together all search.
        if(Time.fixedTime - lastCheck < 0.5f || mng==null){
	        mng = FindObjectOfType(typeof(CheckpointMng)) as CheckpointMng;
            lastCheck = Time.fixedTime;
        }
	}
	
    public bool goPick(GameObject gameobject)
    {
        if (type == ItemType.timePlus)
        {
            mng.curTimeRemain+=num1;
        }
        else if (type == ItemType.timeMinus)
        {
            mng.curTimeRemain -= num1;
        }

        if (sound)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position);
        }

        gameobject.SendMessage("onPicking",this,SendMessageOptions.DontRequireReceiver);

        Destroy(gameObject);
        return true;
    }
}
