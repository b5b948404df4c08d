using UnityEngine;

public class interior_camera_script : MonoBehaviour {

	public GameObject dashBoard;
	public GameObject interior;

	/// <summary>
	/// Hides the dashboard and interior while this camera is active; OnDisable shows them again.
	/// </summary>
	void OnEnable()
	{
		// dashBoard may be left unassigned.
		if(dashBoard)
		{
			dashBoard.active = false;
		}
		interior.active = false;
	}
	// Use this for initialization
	void Start () {
		if(dashBoard)
		{
			dashBoard.active = false;
		}
		interior.active = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDisable()
	{
		if(dashBoard)
		{
			dashBoard.active = true;
		}
		interior.active = true;
	}
}
