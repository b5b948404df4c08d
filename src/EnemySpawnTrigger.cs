/*
 * Performs one configured effect on the target object when trigger is called: it plays the
 * target's animation, plays its particle system, or destroys it.
 */
using UnityEngine;

public class EnemySpawnTrigger : MonoBehaviour {

    public GameObject target;
    public Action action;

    public enum Action
    {
        Animation,ParticleSystem,Destroy,
    }

    public void trigger()
    {
        if(action == Action.Animation)
        {
            target.animation.Play();
        }else if(action == Action.ParticleSystem)
        {
            target.GetComponent<ParticleSystem>().Play();
        }else if(action == Action.Destroy)
        {
            Destroy(target);
        }
    }
}
