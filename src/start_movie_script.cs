/*
 * Plays the intro movie full screen at startup, then after two seconds removes both GUI textures,
 * activates the player control and music objects, and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class start_movie_script : MonoBehaviour {
	public GameObject player_control;
	public GameObject music;
	public GUITexture movieGUI;
	public GUITexture movieBG;
	// Use this for initialization
	void Start () {
		// Removes this object's own audio component before the movie starts.
		Destroy(audio);
		Handheld.PlayFullScreenMovie("INTRO.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

		StartCoroutine("wait");
	}

	IEnumerator playMovieTexture ()
    {
		yield return null;
    }

	IEnumerator wait()
	{
		yield return new WaitForSeconds(2);
		Destroy(movieGUI.gameObject);
		Destroy(movieBG.gameObject);
		player_control.active = true;
		music.active = true;
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
