using UnityEngine;

/// <summary>
/// Sits on the ImageTargetTemplate, so every target built from it carries one: tells the scene's
/// UserDefinedTargetEventHandlerUDT whether its target is tracked.
/// </summary>
public class TrackableEventHandlerUDT : MonoBehaviour, ITrackableEventHandler {
	
	void Start()
	{
		TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
		if (trackable)
		{
			trackable.RegisterTrackableEventHandler(this);
		}
	}
	
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		UserDefinedTargetEventHandlerUDT handler = FindObjectOfType(typeof(UserDefinedTargetEventHandlerUDT)) as UserDefinedTargetEventHandlerUDT;
		if (handler)
		{
			handler.TrackableDetected = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED;
		}
	}
}
