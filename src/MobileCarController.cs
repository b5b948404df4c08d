using UnityEngine;

/// <summary>
/// The player car's controller. While acceptInput is on, the touch buttons (or the arrow keys on a
/// computer) drive the car's rigidbody; in the tilt layouts, which have no steer buttons, the
/// device's tilt steers.
/// </summary>
public class MobileCarController : MonoBehaviour {

	[System.Serializable]
	public class TouchButton
	{
		public GUITexture texture;
		public float alphaButtonDown = 0.5f;
		public float alphaButtonReleased = 0.25f;
	}

	public TouchButton throttleButton;
	public TouchButton brakeButton;
	public TouchButton handbrakeButton;
	public TouchButton steerLeftButton;
	public TouchButton steerRightButton;

	[System.NonSerialized]
	public bool acceptInput;
	[System.NonSerialized]
	public bool autoAccelerate;

	// units per second, units per second squared, degrees per second
	const float topSpeed = 70;
	const float acceleration = 12;
	const float brakeDeceleration = 30;
	const float handbrakeDeceleration = 60;
	const float steerSpeed = 60;

	void Update()
	{
		if(!acceptInput)
		{
			return;
		}

		bool throttle = IsHeld(throttleButton, MainData.getUp()) || autoAccelerate;
		bool brake = IsHeld(brakeButton, MainData.getDown());
		bool handbrake = IsHeld(handbrakeButton, false);
		bool left = IsHeld(steerLeftButton, MainData.getLeft());
		bool right = IsHeld(steerRightButton, MainData.getRight());

		float steer = (right ? 1 : 0) - (left ? 1 : 0);
		if(!MainData.isComputer && steerLeftButton.texture == null && steerRightButton.texture == null)
		{
			// The device axes are swapped for the landscape screen, as GUIMng does for the camera roll.
			steer = Mathf.Clamp(-Input.acceleration.y, -1, 1);
		}

		float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
		if(throttle)
		{
			speed = Mathf.Clamp(speed + acceleration * Time.deltaTime, 0, topSpeed);
		}
		if(brake)
		{
			speed = Mathf.Max(0, speed - brakeDeceleration * Time.deltaTime);
		}
		if(handbrake)
		{
			speed = Mathf.Max(0, speed - handbrakeDeceleration * Time.deltaTime);
		}

		transform.Rotate(new Vector3(0, steer * steerSpeed * Time.deltaTime, 0));
		rigidbody.velocity = transform.forward * speed;
	}

	/// <summary>
	/// A button is held while a touch that has not ended lies on it, or on a computer while its key is
	/// held. Its alpha shows which.
	/// </summary>
	bool IsHeld(TouchButton _button, bool _key)
	{
		bool held = MainData.isComputer && _key;
		if(_button.texture == null)
		{
			return held;
		}

		foreach(Touch touch in Input.touches)
		{
			if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && _button.texture.HitTest(touch.position))
			{
				held = true;
			}
		}

		Color color = _button.texture.color;
		color.a = held ? _button.alphaButtonDown : _button.alphaButtonReleased;
		_button.texture.color = color;
		return held;
	}

	void OnTriggerEnter(Collider other)
	{
		PickableRacingItem item = other.GetComponent<PickableRacingItem>();
		if(item)
		{
			item.goPick(gameObject);
		}
	}
}
