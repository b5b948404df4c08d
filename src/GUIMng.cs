/*
 * Runs the race's screen flow: a countdown with staged cameras and sounds, then the driving HUD, a
 * pause menu, checkpoint banners, and a finish or game-over screen. Awake hides every group, and
 * the StartCounting coroutine reveals them in order, unlocking input on the car controller and on
 * this manager only after the final GO step. Update then sends touches to exactly one handler,
 * chosen by isGameOver first, then isPaused, then the HUD. Gyro and auto-accelerate choices and
 * the camera index are kept in PlayerPrefs, so a restart reuses them.
 */
using UnityEngine;
using System.Collections;

public class GUIMng : MonoBehaviour {

	/// <summary>
	/// Holds the countdown and race-state banners; Init must run before Show, because Show reads
	/// statusList.
	/// </summary>
	[System.Serializable]
	public class StatusGroup
	{
		/// <summary>
		/// Each enum value's integer is the statusList slot Init fills, so status_GO = 6 maps to
		/// statusGO.
		/// </summary>
		public enum Type
		{
			status_1,
			status_2,
			status_3,
			status_Checkpiont,
			status_Finish,
			status_GameOver,
			status_GO,
		}
		public GameObject root;
		public GUITexture status1;
		public GUITexture status2;
		public GUITexture status3;
		public GUITexture statusCheckpiont;
		public GUITexture statusFinish;
		public GUITexture statusGameOver;
		public GUITexture statusBusted;
		public GUITexture statusGO;

		private GUITexture[] statusList = new GUITexture[7];

		public void Init()
		{
			statusList[0] = status1;
			statusList[1] = status2;
			statusList[2] = status3;
			statusList[3] = statusCheckpiont;
			statusList[4] = statusFinish;
			statusList[5] = statusGameOver;
			statusList[6] = statusGO;
		}

		/// <summary>
		/// Activates only the texture at slot _id and deactivates the other six; an _id outside 0
		/// to 6 hides all of them.
		/// </summary>
		public void Show(int _id)
		{
			for(int i = 0; i < statusList.Length; i++)
			{
				if(i == _id)
				{
					statusList[i].gameObject.active = true;
				}
				else
				{
					statusList[i].gameObject.active = false;
				}
			}
		}
	}

	[System.Serializable]
	public class HUDGroup
	{
		public GameObject root;
		public GUITexture btnLeft;
		public GUITexture btnRight;
		public GUITexture btnBrake;
		public GUITexture btnHandbrake;
		public GUITexture btnAcceleration;
		public GUITexture btnPause;
		public GUITexture btnCamera;
		/// <summary>
		/// Binds this HUD's textures to the controller's touch buttons and to the manager's pause
		/// and camera button info, so later HitTest calls use whichever HUD is active.
		/// </summary>
		public void Apply(MobileCarController _controller,GUIMng _mng)
		{
			_controller.throttleButton.texture = btnAcceleration;
			_controller.brakeButton.texture = btnBrake;
			_controller.handbrakeButton.texture = btnHandbrake;
			_controller.steerLeftButton.texture = btnLeft;
			_controller.steerRightButton.texture = btnRight;
			_mng.pauseButtonInfo.texture = btnPause;
			_mng.cameraButtonInfo.texture = btnCamera;
		}
	}

	[System.Serializable]
	public class PauseMenuGroup
	{
		public GameObject root;
		
		public GUITexture btnResume;
		public GUITexture btnRestart;
		public GUITexture btnQuit;
		public GUITexture btnAutoAccelerationON;
		public GUITexture btnAutoAccelerationOFF;
		public GUITexture btnGyroON;
		public GUITexture btnGyroOFF;
		public GUITexture btnIconsON;
		public GUITexture btnIconsOFF;

		/// <summary>
		/// In gyro mode the gyro-on and icons-off buttons show, otherwise gyro-off and icons-on, so
		/// one visible button per pair is the tap target in HandlePause. The settings are saved as
		/// 1 or 0, matching the default of 1 that Awake reads back.
		/// </summary>
		public void Apply(bool _isGyro,bool _isAA)
		{
			if(_isGyro)
			{
				btnGyroON.gameObject.active = true;
				btnGyroOFF.gameObject.active = false;
				btnIconsON.gameObject.active = false;
				btnIconsOFF.gameObject.active = true;
			}
			else
			{
				btnGyroON.gameObject.active = false;
				btnGyroOFF.gameObject.active = true;
				btnIconsON.gameObject.active = true;
				btnIconsOFF.gameObject.active = false;
			}

			btnAutoAccelerationON.gameObject.active = _isAA;
			btnAutoAccelerationOFF.gameObject.active = !_isAA;

			PlayerPrefs.SetInt("OutRun777.isGyro",_isGyro?1:0);
			PlayerPrefs.SetInt("OutRun777.isAA",_isAA?1:0);
		}

		public void Show(bool _show)
		{
			root.active = _show;
			btnResume.gameObject.active = _show;
			btnRestart.gameObject.active = _show;
			btnQuit.gameObject.active = _show;
			btnAutoAccelerationON.gameObject.active = _show;
			btnAutoAccelerationOFF.gameObject.active = _show;
			btnGyroON.gameObject.active = _show;
			btnGyroOFF.gameObject.active = _show;
			btnIconsON.gameObject.active = _show;
			btnIconsOFF.gameObject.active = _show;
		}
	}

	[System.Serializable]
	public class FinishMenuGroup
	{
		public GameObject root;

		public GUITexture btnRestart;
		public GUITexture btnQuit;

		public void Show(bool _show)
		{
			root.active = _show;
			btnRestart.gameObject.active = _show;
			btnQuit.gameObject.active = _show;
		}
	}
	
	public HUDGroup gyroMA;
	public HUDGroup gyroAA;
	public HUDGroup iconMA;
	public HUDGroup iconAA;
	public HUDGroup comCtrl;
	public PauseMenuGroup pauseMenu;
	public FinishMenuGroup finishMenu;
	public GUITexture next;
	/// <summary>
	/// Assigned by HUDGroup.Apply; HandleHUD hit-tests and tints this texture.
	/// </summary>
	public MobileCarController.TouchButton pauseButtonInfo;
	public MobileCarController.TouchButton cameraButtonInfo;
	public DashBoard dashboard;
	public StatusGroup status;
	public GUIText credit;

	/// <summary>
	/// Set by InitHUD; it stays null until the countdown finishes.
	/// </summary>
	private HUDGroup activeHUD;
	private bool isPaused;
	private bool isGyro;
	private bool isAA;		// is autoaccelerate on?
	private bool acceptInput;
	[System.NonSerialized]
	public bool isGameOver;
	/// <summary>
	/// True only after ShowFinish, so HandleGameOver watches the next button instead of the restart
	/// and quit menu.
	/// </summary>
	private bool showNext;

	// camera
	public GameObject Camera3;
	public GameObject Camera2;
	public GameObject Camera1;
	public Camera[] cameras = new Camera[3];
	public float cameraRotateMultiplier = 60.0f; 			// this is a multiplier, how big will be the camera rotation
	/// <summary>
	/// Fraction of the remaining gap closed per second; LateUpdate turns it into a per-frame step.
	/// </summary>
	public float cameraRotateRatePerSecond = 0.99f;		// camera will change the rotaion to the target by this rate in one second.
	/// <summary>
	/// Dead zone in degrees: the roll moves only while the target differs by more than this.
	/// </summary>
	public float cameraRotateNoiseRange = 2.5f;
	/// <summary>
	/// Index into cameras, read from PlayerPrefs once the countdown ends and advanced by the camera
	/// button.
	/// </summary>
	private int curCamIndex;

	// audio
	public AudioClip countDown3Sound;
	public AudioClip countDown2Sound;
	public AudioClip countDown1Sound;
	public AudioClip startSound;
	public AudioClip gameoverSound;
	public AudioSource Music;
	public AudioSource Siren;

	// hidden before start
	public GameObject[] guiHiddenBeforeStart;

	// chase
	public Transform chasePivot;
	public ChaseScript chaseScript;

	// keyboard
	private bool keyboardMode;
	private int keyboardSelected;
	private Vector3 keyboardSelectedScale = Vector3.one;
	private Transform keyboardSelectedTransform;

	/// <summary>
	/// Restores the previous selection's saved scale, then remembers the new target's scale and
	/// enlarges it 1.32 times, so a unit scale becomes 1.32.
	/// </summary>
	void switchKeyboardSelected(GUITexture next)
	{
		if(keyboardSelectedTransform)
		{
			keyboardSelectedTransform.localScale = keyboardSelectedScale;
		}
		keyboardSelectedTransform = next.transform;
		if(keyboardSelectedTransform)
		{
			keyboardSelectedScale = keyboardSelectedTransform.localScale;
			keyboardSelectedTransform.localScale = keyboardSelectedScale * 1.32f;
		}
	}

	/// <summary>
	/// Current smoothed camera roll in degrees, carried between LateUpdate calls.
	/// </summary>
	private float angle = 0f;
	/// <summary>
	/// Both preferences default to 1, so a first run starts with gyro and auto-accelerate on.
	/// </summary>
	void Awake() 
	{
		// status
		status.Init();

		// loading user pref
		isGyro = PlayerPrefs.GetInt("OutRun777.isGyro",1) == 1;
		isAA = PlayerPrefs.GetInt("OutRun777.isAA",1) == 1;

		// make sure all is hidden on start
		dashboard.gameObject.SetActiveRecursively(false);
		status.root.SetActiveRecursively(false);
		pauseMenu.root.SetActiveRecursively(false);
		finishMenu.root.SetActiveRecursively(false);
		next.gameObject.SetActiveRecursively(false);
		
		gyroAA.root.SetActiveRecursively(false);
		gyroMA.root.SetActiveRecursively(false);
		iconAA.root.SetActiveRecursively(false);
		iconMA.root.SetActiveRecursively(false);
		comCtrl.root.SetActiveRecursively(false);

		// sound
		StartCoroutine("playAudio");

		// bonus
		foreach(GameObject _obj in guiHiddenBeforeStart)
		{
			_obj.SetActiveRecursively(false);
		}
	}
	
	// Sound Control
	IEnumerator playAudio() {
		yield return new WaitForSeconds (1);
		if( Music != null ){
			Music.Play();
			}
		if( Siren != null ){
			Siren.Play ();
			}
		}

	void Start()
	{
		// start
		StartCoroutine(StartCounting());

		// find control and lock it
		MobileCarController _controller = FindObjectOfType(typeof(MobileCarController)) as MobileCarController;
		if(_controller != null)
		{
			_controller.acceptInput = false;
		}

		// In arcade mode the computer HUD's pause and camera textures are switched off.
		if(MainData.isArcade)
		{
			comCtrl.btnPause.enabled = false;
			comCtrl.btnCamera.enabled = false;
		}
	}

	IEnumerator StartCounting()
	{
		CheckpointMng checkpointMng = FindObjectOfType(typeof(CheckpointMng)) as CheckpointMng;
		if(checkpointMng != null)
		{
			checkpointMng.started = false;
		}

		acceptInput = false;
		// wait for the framerate to become stable
		float lastTime = Time.realtimeSinceStartup;
		int passFrame = 0;
		yield return new WaitForEndOfFrame();
		for(int i = 0; i < 30;i++)
		{
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			if(deltaTime < 1f/24f)
			{
				passFrame += 1;
				if(passFrame >= 3)
				{
					break;
				}
			}
			else
			{
				passFrame = 0;
			}
			yield return new WaitForEndOfFrame();
		}

		chaseScript.switchMode(ChaseScript.Mode.Before);
		
		// Countdown: 3, 2 and 1 each last one second, and each step swaps in its own intro camera
		// and destroys the previous one.
		yield return new WaitForSeconds (3);
		status.root.SetActiveRecursively(true);
		status.Show((int)StatusGroup.Type.status_3);
		Camera3.gameObject.SetActiveRecursively(true);
		if(countDown3Sound)
		{
			AudioSource.PlayClipAtPoint(countDown3Sound,transform.position);
		}

		yield return new WaitForSeconds (1);
		
		status.Show((int)StatusGroup.Type.status_2);
		Camera2.gameObject.SetActiveRecursively(true);
		Destroy (Camera3.gameObject);
		if(countDown2Sound)
		{
			AudioSource.PlayClipAtPoint(countDown2Sound,transform.position);
		}

		chaseScript.switchMode(ChaseScript.Mode.WaitForBegin);
		if(chasePivot)
		{
			foreach(Transform _tr in chasePivot)
			{
				_tr.gameObject.SetActiveRecursively(false);
			}
		}

		yield return new WaitForSeconds (1);
		
		status.Show((int)StatusGroup.Type.status_1);
		Camera1.gameObject.SetActiveRecursively(true);
		Destroy (Camera2.gameObject);
		if(countDown1Sound)
		{
			AudioSource.PlayClipAtPoint(countDown1Sound,transform.position);
		}

		yield return new WaitForSeconds (1);
		
		status.Show((int)StatusGroup.Type.status_GO);
		Destroy (Camera1.gameObject);
		if(startSound)
		{
			AudioSource.PlayClipAtPoint(startSound,transform.position);
		}

		chaseScript.switchMode(ChaseScript.Mode.WaitForChase);

		if(chasePivot)
		{
			foreach(Transform _tr in chasePivot)
			{
				_tr.gameObject.SetActiveRecursively(true);
			}
		}

		// Restores the saved gameplay camera, which defaults to index 0, and deactivates the rest.
		curCamIndex = PlayerPrefs.GetInt("OutRun777.camera",0);
		for(int i = 0; i< cameras.Length;i++)
		{
			if(i == curCamIndex)
			{
				cameras[i].gameObject.SetActiveRecursively(true);
			}
			else
			{
				cameras[i].gameObject.SetActiveRecursively(false);
			}
		}

		if( checkpointMng != null ){
			checkpointMng.started = true;
		}

		// The HUD is built only after the checkpoints start, and the dashboard and input open
		// right after it.
		InitHUD();
		dashboard.gameObject.SetActiveRecursively(true);
		acceptInput = true;
		
		MobileCarController ctrl = FindObjectOfType(typeof(MobileCarController)) as MobileCarController;
		if(ctrl != null)
		{
			ctrl.acceptInput = true;
		}

		credit.text = "0";

		credit.gameObject.SetActiveRecursively(true);
		foreach(GameObject gObj in guiHiddenBeforeStart)
		{
			gObj.SetActiveRecursively(true);
		}
		
		// The GO banner stays for half a second.
		yield return new WaitForSeconds (0.5f);
		status.root.SetActiveRecursively(false);
	}
	
	public void ShowCheckPoint()
	{
		if(isGameOver)
		{
			return;
		}

		// Restarting by name resets the one-second timer, so the banner always stays a full second
		// after the latest checkpoint.
		StopCoroutine("ShowCheckPoint_CO");
		StartCoroutine("ShowCheckPoint_CO");
	}
	
	IEnumerator ShowCheckPoint_CO()
	{
		status.root.SetActiveRecursively(true);
		status.Show((int)GUIMng.StatusGroup.Type.status_Checkpiont);
		
		yield return new WaitForSeconds (1);
		status.root.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Callers run this as a coroutine; after two seconds it replaces the race UI with the
	/// next-level button.
	/// </summary>
	public IEnumerator ShowNext_CO()
	{
		yield return new WaitForSeconds (2);

		// UI
		dashboard.gameObject.SetActiveRecursively(false);
		status.root.SetActiveRecursively(false);
		credit.gameObject.SetActiveRecursively(false);
		activeHUD.root.SetActiveRecursively(false);
		next.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Runs two seconds after the game-over banner, then swaps the race UI for the restart and quit
	/// menu.
	/// </summary>
	public IEnumerator ShowGameOver_CO()
	{
		yield return new WaitForSeconds(2);
		
		// UI
		keyboardSelected = 0;
		dashboard.gameObject.SetActiveRecursively(false);
		status.root.SetActiveRecursively(false);
		credit.gameObject.SetActiveRecursively(false);
		activeHUD.root.SetActiveRecursively(false);
		finishMenu.root.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Stops any checkpoint banner so the finish banner is not hidden by its timer, and freezes the
	/// car while the HUD is taken down.
	/// </summary>
	public void ShowFinish()
	{
		if(isGameOver)
		{
			return;
		}

		isGameOver = true;
		showNext = true;
		
		StopCoroutine("ShowCheckPoint_CO");
		status.root.SetActiveRecursively(true);
		status.Show((int)GUIMng.StatusGroup.Type.status_Finish);
		
		MobileCarController _controller = FindObjectOfType(typeof(MobileCarController)) as MobileCarController;
		if(_controller != null)
		{
			_controller.acceptInput = false;
		}
		
		// ui
		dashboard.gameObject.SetActiveRecursively(false);
		credit.gameObject.SetActiveRecursively(false);
		activeHUD.root.SetActiveRecursively(false);
	}

	public void ShowGameOver()
	{
		if(isGameOver)
		{
			return;
		}

		isGameOver = true;
		StopCoroutine("ShowCheckPoint_CO");
		status.root.SetActiveRecursively(true);
		status.Show((int)GUIMng.StatusGroup.Type.status_GameOver);
		if(gameoverSound)
		{
			AudioSource.PlayClipAtPoint(gameoverSound,transform.position);
		}
			
		MobileCarController _controller = FindObjectOfType(typeof(MobileCarController)) as MobileCarController;
		if(_controller != null)
		{
			_controller.acceptInput = false;
		}
		
		StartCoroutine("ShowGameOver_CO");
	}

	/// <summary>
	/// Picks the HUD: the computer layout on computer platforms, otherwise one of four layouts
	/// chosen by the gyro and auto-accelerate pair, for example gyro on with auto-accelerate off
	/// selects gyroMA. Called at race start and after a pause-menu setting change; while paused it
	/// hides the new HUD and dashboard again so the menu stays alone.
	/// </summary>
	private void InitHUD()
	{
		// find control 
		MobileCarController _controller = FindObjectOfType(typeof(MobileCarController)) as MobileCarController;
		if(_controller == null)
		{
			Debug.LogError("Can't find MobileCarController in the scene.");
		}

		_controller.autoAccelerate = isAA;

		if(MainData.isComputer)
		{
			gyroAA.root.SetActiveRecursively(false);
			gyroMA.root.SetActiveRecursively(false);
			iconAA.root.SetActiveRecursively(false);
			iconMA.root.SetActiveRecursively(false);
			comCtrl.root.SetActiveRecursively(true);
			activeHUD = comCtrl;
		}
		else
		{
			if(isGyro && isAA)
			{
				gyroAA.root.SetActiveRecursively(true);
				gyroMA.root.SetActiveRecursively(false);
				iconAA.root.SetActiveRecursively(false);
				iconMA.root.SetActiveRecursively(false);
				activeHUD = gyroAA;
			}
			else if(!isGyro && isAA)
			{
				gyroAA.root.SetActiveRecursively(false);
				gyroMA.root.SetActiveRecursively(false);
				iconAA.root.SetActiveRecursively(true);
				iconMA.root.SetActiveRecursively(false);
				activeHUD = iconAA;
			}
			else if(isGyro && !isAA)
			{
				gyroAA.root.SetActiveRecursively(false);
				gyroMA.root.SetActiveRecursively(true);
				iconAA.root.SetActiveRecursively(false);
				iconMA.root.SetActiveRecursively(false);
				activeHUD = gyroMA;
			}
			else if(!isGyro && !isAA)
			{
				gyroAA.root.SetActiveRecursively(false);
				gyroMA.root.SetActiveRecursively(false);
				iconAA.root.SetActiveRecursively(false);
				iconMA.root.SetActiveRecursively(true);
				activeHUD = iconMA;
			}
		}

		// apply data
		if(activeHUD != null && _controller != null)
		{
			activeHUD.Apply(_controller,this);

			if(isPaused)
			{
				dashboard.gameObject.SetActiveRecursively(false);
				activeHUD.root.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Nothing is handled until StartCounting enables input; game over takes priority over pause.
	/// </summary>
	void Update()
	{
		if(!acceptInput)
		{
			return;
		}

		if(isGameOver)
		{
			HandleGameOver();
		}
		else if(isPaused)
		{
			HandlePause();
		}
		else
		{
			HandleHUD();
		}
	}

	void LateUpdate()
	{
		// A time scale of 0 while paused freezes physics and WaitForSeconds timers, and
		// Time.deltaTime drops to 0.
		Time.timeScale = isPaused?0:1;
		if(isGyro && curCamIndex == 0)
		{
			// The device's x and y are swapped and x is negated before use, and only the resulting
			// x drives the roll.
			Vector3 _acce = Input.acceleration;
			float _tmp = _acce.x;
			_acce.x = -_acce.y;
			_acce.y = _tmp;

			Vector3 _euler = cameras[0].transform.localEulerAngles ;
			float _t = Mathf.Clamp(_acce.x, -1, 1);

			// Target roll ranges from -60 to 60 degrees at the default multiplier.
			float _targetAngle = _t*cameraRotateMultiplier;
			if(Mathf.Abs(angle - _targetAngle) > cameraRotateNoiseRange)
			{
				// Frame-rate independent easing: with a rate of 0.99 a one-second frame closes 99
				// percent of the gap, while a 1/60 s frame closes about 7.4 percent (1 -
				// 0.01^(1/60)).
				angle += (_targetAngle - angle)*(1-Mathf.Pow(1-cameraRotateRatePerSecond,Time.deltaTime));
			}

			_euler.z = angle;
			cameras[0].transform.localEulerAngles = _euler;
		}
		else
		{
			Vector3 _euler = cameras[0].transform.localEulerAngles;
			// When gyro is off or another camera is active, camera 0's roll eases back toward
			// zero.
			_euler.z = Mathf.LerpAngle(_euler.z,0,5*Time.deltaTime);
			cameras[0].transform.localEulerAngles = _euler;
		}
	}

	void HandleHUD()
	{
		bool isSwitchCamera = false;
		int count = 0;
		Touch touch = new Touch();
		Vector3 position = Vector3.zero;
		TouchPhase phase = TouchPhase.Ended;
		count = Input.touchCount;
		bool isPause = false;
		for(int i = 0; i < count; i++)
		{
			if(Input.touchCount != 0)
			{
				touch = Input.GetTouch(i);
				position = touch.position;
				phase = touch.phase;
			}

			// Only touches that begin this frame count, so holding a finger does not repeat the
			// action.
			if(phase == TouchPhase.Began)
			{
				if(pauseButtonInfo != null && pauseButtonInfo.texture != null)
				{
					if(pauseButtonInfo.texture.HitTest(position))
					{
						isPause = true;
					}
				}

				if(cameraButtonInfo != null && cameraButtonInfo.texture != null)
				{
					if(cameraButtonInfo.texture.HitTest(position))
					{
						Color color = cameraButtonInfo.texture.color;
						color.a = cameraButtonInfo.alphaButtonDown;
						cameraButtonInfo.texture.color = color;
						isSwitchCamera = true;
					}
				}
				
			}
		}

		if(Input.GetKeyDown (KeyCode.Escape)) 
		{
			isPause = true;
		}

		// Pausing mutes every AudioSource in the scene; btnResumeClick unmutes them.
		if(isPause)
		{
			Color color = pauseButtonInfo.texture.color;
			color.a = pauseButtonInfo.alphaButtonDown;
			pauseButtonInfo.texture.color = color;
			isPaused = true;
			pauseMenu.root.SetActiveRecursively(true);
			pauseMenu.Apply(isGyro,isAA);
			activeHUD.root.SetActiveRecursively(!isPaused);
			dashboard.gameObject.SetActiveRecursively(!isPaused);
			
			// stop sound
			AudioSource[] _audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach(AudioSource _a in _audios)
			{
				_a.mute = true;
			}
		}

		// Each unpaused frame resets the pause button's tint to its released alpha.
		if(!isPaused)
		{
			keyboardSelected = 0;
			Color color = pauseButtonInfo.texture.color;
			color.a = pauseButtonInfo.alphaButtonReleased;
			pauseButtonInfo.texture.color = color;
		}

		if(isSwitchCamera)
		{
			// Cycles through the cameras, for example index 2 wraps to 0 with three cameras, and
			// saves the choice for the next race.
			curCamIndex = (curCamIndex+1)%cameras.Length;
			PlayerPrefs.SetInt("OutRun777.camera",curCamIndex);
			for(int i = 0; i< cameras.Length;i++)
			{
				if(i == curCamIndex)
				{
					cameras[i].gameObject.SetActiveRecursively(true);
				}
				else
				{
					cameras[i].gameObject.SetActiveRecursively(false);
				}
			}
		}
		else
		{
			// The camera button returns to its released alpha on every frame without a new tap.
			Color color = cameraButtonInfo.texture.color;
			color.a = cameraButtonInfo.alphaButtonReleased;
			cameraButtonInfo.texture.color = color;
		}
	}
	
	/// <summary>
	/// Each toggle branch checks the current value, so a tap can only flip a setting away from its
	/// present state.
	/// </summary>
	void HandlePause()
	{
		bool isMenuChange = false;
		int count = 0;
		Touch touch = new Touch();
		Vector3 position = Vector3.zero;
		TouchPhase phase = TouchPhase.Ended;
		count = Input.touchCount;
		for(int i = 0; i < count; i++)
		{
			if(Input.touchCount != 0)
			{
				touch = Input.GetTouch(i);
				position = touch.position;
				phase = touch.phase;
			}
			
			if(phase == TouchPhase.Began)
			{
				if(pauseMenu.btnResume.HitTest(position))
				{
					btnResumeClick();
				}
				else if(pauseMenu.btnRestart.HitTest(position))
				{
					// Restart collects garbage and then reloads the current scene by name.
					System.GC.Collect();
					Application.LoadLevel(Application.loadedLevelName);
				}
				else if(pauseMenu.btnQuit.HitTest(position))
				{
					Application.LoadLevel("MainMenu");
				}
				else if( !isGyro && pauseMenu.btnGyroOFF.HitTest(position))
				{
					isMenuChange = true;
					isGyro = true;
				}
				else if(isGyro && pauseMenu.btnIconsOFF.HitTest(position))
				{
					isMenuChange = true;
					isGyro = false;
				}
				else if(!isAA && pauseMenu.btnAutoAccelerationON.HitTest(position))
				{
					isMenuChange = true;
					isAA = true;
				}
				else if(isAA && pauseMenu.btnAutoAccelerationOFF.HitTest(position))
				{
					isMenuChange = true;
					isAA = false;
				}
			}
		}

		if(Input.GetKeyDown (KeyCode.Escape)) 
		{
			btnResumeClick();
		}
		
		// The current camera is deactivated and reactivated on every paused frame.
		cameras[curCamIndex].gameObject.SetActiveRecursively(false);
		cameras[curCamIndex].gameObject.SetActiveRecursively(true);
		
		// A changed setting is saved and shown by Apply, and InitHUD then switches to the matching
		// HUD layout.
		if(isMenuChange)
		{
			// apply setting
			pauseMenu.Apply(isGyro,isAA);

			// re-init HUD
			InitHUD();
		}
	}

	void btnResumeClick()
	{
		isPaused = false;
		pauseMenu.root.SetActiveRecursively(false);
		activeHUD.root.SetActiveRecursively(!isPaused);
		dashboard.gameObject.SetActiveRecursively(!isPaused);
		AudioSource[] _audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach(AudioSource _a in _audios)
		{
			_a.mute = false;
		}
	}

	void HandleGameOver()
	{
		Touch touch = new Touch();
		Vector3 position = Vector3.zero;
		TouchPhase phase = TouchPhase.Ended;
		int count = Input.touchCount;
		for(int i = 0; i < count; i++)
		{
			if(Input.touchCount != 0)
			{
				touch = Input.GetTouch(i);
				position = touch.position;
				phase = touch.phase;
			}
			
			if(phase == TouchPhase.Began)
			{
				if(showNext)
				{
					if(next.HitTest(position))
					{
						// Loads the scene at the next build index.
						Application.LoadLevel(Application.loadedLevel+1);
					}
				}
				else
				{
					if(finishMenu.btnRestart.HitTest(position))
					{
						Application.LoadLevel(Application.loadedLevelName);
					}
					else if(finishMenu.btnQuit.HitTest(position))
					{
						Application.LoadLevel("MainMenu");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts at -1, which no non-negative floored time matches, so the first call always writes
	/// the text.
	/// </summary>
	int lastTotalTime = -1;
	public void SetTimeCredit(float _totalTime)
	{
		if(isGameOver)
		{
			return;
		}

		// Text is rewritten only when the whole second changes; the "00" format pads, so 7.9 shows
		// "07" and 123.4 shows "123".
		int timet=Mathf.FloorToInt(_totalTime);
		if (lastTotalTime != timet){
			credit.text=Mathf.FloorToInt(_totalTime).ToString("00");
			lastTotalTime = timet;
		}
	}
	
	void OnApplicationQuit()
	{
		if(Music)
		{
			Music.Stop();
		}
		
		if(Siren)
		{
			Siren.Stop();
		}
	}
}
