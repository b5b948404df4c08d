using UnityEngine;

public class Camera_Follow_Script : MonoBehaviour {
	
	public GameObject playerObj;
	public float smoothness;
	
	/// <summary>
	/// SmoothDamp's velocity state; it must persist between frames for the smoothing to work.
	/// </summary>
	float currentV;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Only x follows the player, easing in over roughly smoothness seconds; y and z stay where
		// they are.
		gameObject.transform.position = new Vector3(Mathf.SmoothDamp(gameObject.transform.position.x, playerObj.transform.position.x, ref currentV, smoothness),gameObject.transform.position.y,gameObject.transform.position.z);
	}
}
