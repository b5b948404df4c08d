/*
 * When an object tagged Player enters this trigger, it turns on the arcade camera and the orthoRT
 * camera, and turns off the perspective, 2.5D and ortho cameras; the ortho camera's children are
 * turned off too.
 */
using UnityEngine;
public class ArcadeCameraScript : MonoBehaviour
{
	public GameObject acardeCamera;
	public GameObject camera_ortho;
	public GameObject camera_pers;
	public GameObject camera_orthoRT;
	public GameObject camera_25d;
	
	int startValue;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			// Records which camera was on before the switch: perspective gives 0, 2.5D gives 1,
			// and orthoRT gives 2.
			if(camera_pers.active == true)
			{
				startValue = 0;
			}
			else
				if(camera_orthoRT.active == true)
			{
				startValue = 2;
			}
			else
				if(camera_25d.active == true)
			{
				startValue = 1;
			}
			
			acardeCamera.active = true;
			camera_orthoRT.active = true;
			camera_pers.active = false;
			camera_25d.active = false;
			camera_ortho.active = false;
			camera_ortho.SetActiveRecursively(false);
			
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		
	}
}
