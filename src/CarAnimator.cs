using UnityEngine;

/// <summary>
/// Drives a car along its path. passedTime is how far along the path it is (0 at the start, 1 at the
/// end) and speed how much of the path it covers per second. The car stands on its point of the path
/// and faces the way it drives.
/// </summary>
public class CarAnimator : MonoBehaviour {

	public Transform[] path;
	[System.NonSerialized]
	public float speed;
	[System.NonSerialized]
	public float passedTime;

	void Update()
	{
		if(path.Length < 2)
		{
			return;
		}

		passedTime = Mathf.Clamp01(passedTime + speed * Time.deltaTime);

		float total = 0;
		for(int i = 1; i < path.Length; i++)
		{
			total += Vector3.Distance(path[i - 1].position, path[i].position);
		}

		// Walks the segments until the distance covered so far is used up.
		float left = passedTime * total;
		for(int i = 1; i < path.Length; i++)
		{
			Vector3 from = path[i - 1].position;
			Vector3 to = path[i].position;
			float length = Vector3.Distance(from, to);
			if(left <= length || i == path.Length - 1)
			{
				transform.position = Vector3.Lerp(from, to, length > 0 ? left / length : 1);
				if(length > 0)
				{
					transform.forward = to - from;
				}
				break;
			}
			left -= length;
		}
	}
}
