/*
 * Hides the car body and all four wheels, with their children, while this component is enabled,
 * and shows them again once it is disabled.
 */
using UnityEngine;

public class invisible_camera_script : MonoBehaviour {

	public GameObject BodyTestarossa;
	public GameObject WheelFL;
	public GameObject WheelFR;
	public GameObject WheelRL;
	public GameObject WheelRR;


	void OnEnable()
	{
		BodyTestarossa.SetActiveRecursively(false);
		WheelFL.SetActiveRecursively(false);
		WheelFR.SetActiveRecursively(false);
		WheelRL.SetActiveRecursively(false);
		WheelRR.SetActiveRecursively(false);
	}
	// Use this for initialization
	void Start () {
		BodyTestarossa.SetActiveRecursively(false);
		WheelFL.SetActiveRecursively(false);
		WheelFR.SetActiveRecursively(false);
		WheelRL.SetActiveRecursively(false);
		WheelRR.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnDisable()
	{
		// Only the body is tested; if it is null or destroyed, none of the five objects is
		// reactivated.
		if(BodyTestarossa)
		{
			BodyTestarossa.SetActiveRecursively(true);
			WheelFL.SetActiveRecursively(true);
			WheelFR.SetActiveRecursively(true);
			WheelRL.SetActiveRecursively(true);
			WheelRR.SetActiveRecursively(true);
		}
	}
}
