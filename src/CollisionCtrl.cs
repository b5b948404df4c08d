/*
 * While something is touching this object, emits particles from whichever of the two emitters is
 * closer to the first contact point. It compares squared distances, and a tie goes to the right
 * emitter.
 */
using UnityEngine;

public class CollisionCtrl : MonoBehaviour
{
	public ParticleEmitter leftEmitter;
	public ParticleEmitter rightEmitter;

	void OnCollisionStay(Collision _collision)
	{
		ContactPoint contactPoint = _collision.contacts[0];
		Vector3 _point = contactPoint.point;
		
		float leftDistanceSqr = (_point-leftEmitter.transform.position).sqrMagnitude;
		float rightDistanceSqr = (_point-rightEmitter.transform.position).sqrMagnitude;
		
		if(leftDistanceSqr < rightDistanceSqr)
			leftEmitter.Emit();
		else
			rightEmitter.Emit();
	}
}
