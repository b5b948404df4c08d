/*
 * Moves a pursuing car through a CarAnimator by setting its speed each frame from the current
 * Mode, and spins its wheels to match that speed. In Chase mode the car speeds up or slows down
 * depending on its distance to Testarossa_HQ. WaitForChase counts down waitTime and then switches
 * to Chase. The trigger collider is enabled only when Chase starts, and touching a Car-tagged
 * collider then pushes Testarossa_HQ, shows game over and stops the chaser.
 */
using UnityEngine;

public class ChaseScript : MonoBehaviour {
	
	public GameObject Testarossa_HQ;
	
	private CarAnimator		CarAnimatorScript;
	
	public GameObject GUIMngObj;
	private float	distance;
	private float	setSpeed;
	public float	startSpeed = 0.003f;
	public float	minSpeed = 0.004f;
	public float	maxSpeed = 0.010f;
	public float	acceleration = 0.0009f;
	public float	decay = 0.9f;
	public float	distanceForAcceleration = 120;
	public float	distanceForDeceleration = 119;
	public float	beginningSpeed = 0.003f;
    public float waitTime;
    public float rotation = -100f;
    public Transform[] wheels;

    private Vector3 angle;

    [System.NonSerialized]
    public Mode mode;

    private bool ishit;

	void Start () 
	{
		
		// Speed starts at zero, and the collider stays off until switchMode enters Chase, so no
		// hit can be detected before that.
		CarAnimatorScript = gameObject.GetComponent<CarAnimator>();
		
		distance = Vector3.Distance(Testarossa_HQ.transform.position,gameObject.transform.position);
		setSpeed = 0;
		CarAnimatorScript.speed = setSpeed;
		collider.enabled = false;
	}

    public void switchMode(Mode newMode)
    {
        if (newMode == Mode.WaitForBegin || newMode == Mode.WaitForChase)
        {
            CarAnimatorScript.passedTime = 0.0f;
        }
        if (newMode == Mode.Chase)
        {
            collider.enabled = true;
        }
        mode = newMode;

    }
	
	// Update is called once per frame
	void Update () 
	{
        if (mode == Mode.Before)
        {
            setSpeed = beginningSpeed;
        }else
            if (mode == Mode.WaitForBegin)
        {
            setSpeed = 0;
        }
        else if (mode == Mode.WaitForChase)
        {
            setSpeed = 0;
            // waitTime is reduced in place, so any later wait needs it set again.
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                switchMode(Mode.Chase);
            }
        }
        else if (mode == Mode.Chase)
        {
            // Starts from the animator's current speed, so each frame's change builds on the last
            // one.
            setSpeed = CarAnimatorScript.speed;
            distance = Vector3.Distance(Testarossa_HQ.transform.position, gameObject.transform.position);
            // Between the two thresholds, 119 and 120 by default, the speed stays as it is. At a
            // distance of 130, a speed of 0.0095 rises to 0.0104 and is capped at 0.010. At a
            // distance of 100, 0.0042 decays to 0.00378 and is raised to the 0.004 minimum.
            if (distance > distanceForAcceleration)
            {
                setSpeed += acceleration;
                if (setSpeed > maxSpeed)
                {
                    setSpeed = maxSpeed;
                }
            }
            else if (distance < distanceForDeceleration)
            {
                setSpeed = setSpeed * decay;
                if (setSpeed < minSpeed)
                {
                    setSpeed = minSpeed;
                }
            }
        }
        else if (mode == Mode.Hit)
        {
            setSpeed = 0;
        }
		CarAnimatorScript.speed = setSpeed;

        foreach (Transform wheel in wheels)
        {
            // Turns each wheel about its local x axis in proportion to speed. A speed of 0.005
            // with a rotation of -100 turns it 5000 degrees per second.
            wheel.Rotate(new Vector3(-setSpeed*Time.deltaTime * rotation*10000, 0F, 0F));
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Only a hit in Chase mode counts, so once the mode is Hit, later contacts are ignored.
        if (mode == Mode.Chase && other.gameObject.tag == "Car")
        {
            ishit = true;
            Testarossa_HQ.rigidbody.AddForceAtPosition(gameObject.transform.forward * 520000, gameObject.transform.position);
            GUIMngObj.GetComponent<GUIMng>().ShowGameOver();
            switchMode(Mode.Hit);
        }
    }

    public enum Mode
    {
        HoldForLoading,
        Before,
        WaitForBegin,
        WaitForChase,
        Chase,
        Hit,
    }
}
