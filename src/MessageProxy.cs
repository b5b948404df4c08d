/*
 * Relays animation event messages from this object to target's AnimationEventReceive.
 */
using UnityEngine;

public class MessageProxy : MonoBehaviour {

    public GameObject target;
    void AnimationEventReceive(string msg)
    {
        target.SendMessage("AnimationEventReceive", msg);
    }


}
