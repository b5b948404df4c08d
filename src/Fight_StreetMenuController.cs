/*
 * Runs a fight level's round timer, pause menu, game-over screen and the cycling between three
 * camera rigs. Update starts a one-second repeating timer once animationObj is gone. It turns
 * Escape presses and touch hits into button actions and holds Time.timeScale at zero while paused.
 * pause and resume share isPausing, isGamePausing and lastTimeScale, so the scale in effect before
 * pausing comes back afterwards. When time runs out, ShowGameOver calls endGame, which broadcasts
 * OnGameEnd and hides the in-game controls; a coroutine then shows the game-over buttons two
 * seconds later.
 */
using UnityEngine;
using System.Collections;
public class Fight_StreetMenuController : MonoBehaviour {
	public enum GameType{
		standard,
		augmentedReality
	}
	
	public GameType type;
	public GUITexture pauseBtn;
	public GUITexture resumeBtn;
	public GUITexture restartBtn;
	public GUITexture cameraBtn;
	public GUITexture quitBtn;
	public GUITexture gameoverRestartBtn;
	public GUITexture gameoverQuitBtn;
	public GameObject timerDisplayObj;
	private GUIText timeText;
	public GUITexture[] pauseMenuGroup;
	public GameObject cameraOne;
	public GameObject cameraTwo;
	public GameObject cameraTwo_Two;
	public GameObject cameraThree;
	public GameObject acardeCamera;
	public GameObject animationObj;
	public GameObject[] inGameGUI;
	public GameObject[] gameControlGUI;
	public GameObject[] gameOverGUI;
	public GameObject leftStick;
	public GameObject stageEndGUI;
	/// <summary>
	/// Holds the original scale of the button currently enlarged for keyboard selection, so it can
	/// be put back when the highlight moves.
	/// </summary>
	private Vector3 keyboardSelectedScale= Vector3.one;
	bool started=false;
	public int time;
	/// <summary>
	/// 0 means cameraThree is active, 1 means cameraOne and 2 means cameraTwo; switchCamera steps
	/// through them in the order 0, 1, 2, 0.
	/// </summary>
	int cameraStatus;
	[System.NonSerialized]
	public bool isGameEnd;
	[System.NonSerialized]
	bool isLoadingNewLevel;
	bool isGamePausing;
	public LevelResultGUI resultGUI;
	public AudioClip gameoverSound;
	
	bool keyboardMode;
	int keyboardSelected;
	Transform keyboardSelectedTransform;
	/// <summary>
	/// Restores the previous button's stored scale, then stores the new button's scale and enlarges
	/// it by 1.32; for example, a scale of 1 becomes 1.32.
	/// </summary>
	void switchKeyboardSelected(GUITexture next){
		if(keyboardSelectedTransform)keyboardSelectedTransform.localScale=keyboardSelectedScale;
		keyboardSelectedTransform=next.transform;
		if(keyboardSelectedTransform){
			keyboardSelectedScale = keyboardSelectedTransform.localScale;
			keyboardSelectedTransform.localScale = keyboardSelectedScale*1.32f;
		}
	}
	void Awake(){
	}
	/// <summary>
	/// Hides the pause menu, shows the starting time and hides the pause and camera buttons in
	/// arcade mode, and hides the camera button in augmented-reality mode.
	/// </summary>
	void Start(){
		foreach(GUITexture controlObj in pauseMenuGroup){
			controlObj.transform.gameObject.active = false;
			if(controlObj.transform.childCount>0){
				controlObj.transform.gameObject.SetActiveRecursively(false);
			}
				
			
		}
		cameraStatus = 0;
		// Each pass overwrites timeText, so the text comes from the last child of timerDisplayObj.
		foreach(Transform child in timerDisplayObj.transform){
			timeText=child.transform.guiText;
		}
			
		timeText.text = this.time.ToString();
		
		if(MainData.isArcade){
			pauseBtn.enabled=false;
			cameraBtn.enabled=false;
		}
		
		started=false;
		
		if(type==GameType.augmentedReality){
			cameraBtn.gameObject.active=false;
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		// The timer waits until animationObj has been destroyed, and started makes sure
		// InvokeRepeating is set up only once.
		if(animationObj==null&&!started){
			started=true;
			InvokeRepeating("timer",0f,1f);
		}
		// isGamePausing is the menu's request and isPausing records whether pause took effect;
		// pause refuses while loading or after the game ends, so in that case this runs again
		// every frame.
		if(isGamePausing && !isPausing){
			pause();
		}
		// Re-applies the zero scale every frame in case other code changed it during the pause,
		// and saves that changed value so resume restores it.
		if(isPausing){
			if(Time.timeScale>0){
				lastTimeScale=Time.timeScale;
				Time.timeScale = 0;
			}
		}
		// In standard mode, cameraTwo_Two follows cameraTwo unless the arcade camera is on.
		// cameraStatus is recomputed from whichever single rig is active, so camera changes made
		// elsewhere are tracked.
		if(type == GameType.standard){
		if(cameraTwo.active==true&&acardeCamera.active==false){
			cameraTwo_Two.active=true;
			cameraTwo_Two.SetActiveRecursively(true);
		}else if(cameraTwo.active==false&&acardeCamera.active==false){
			cameraTwo_Two.active=false;
			cameraTwo_Two.SetActiveRecursively(false);
		}
		if(cameraThree.active==true && cameraOne.active==false && cameraTwo.active==false){
			cameraStatus = 0;
		}
		if(cameraOne.active==true && cameraThree.active==false && cameraTwo.active==false){
			cameraStatus = 1;
		}
		if(cameraTwo.active==true && cameraOne.active==false && cameraThree.active==false){
			cameraStatus = 2;
		}
		}
		// Escape opens the pause menu while the pause button is visible, or closes it while the
		// resume button is visible.
		if(UnityEngine.Input.GetKeyDown(KeyCode.Escape)){
			if(pauseBtn.gameObject.active){
				isGamePausing = true;
				pause();
				pauseBtn.gameObject.active=false;
				foreach(GUITexture controlObj in pauseMenuGroup){
					controlObj.transform.gameObject.active = true;
					if(controlObj.transform.childCount>0){
						controlObj.transform.gameObject.SetActiveRecursively(true);
					}
					
					
				}
				foreach(GameObject obj in gameControlGUI){
					obj.SetActiveRecursively(false);
				}
			}else if(resumeBtn.gameObject.active){
				isGamePausing = false;
				resume();
				pauseBtn.gameObject.active=true;
				foreach(GUITexture controlObj in pauseMenuGroup){
					controlObj.transform.gameObject.active = false;
					if(controlObj.transform.childCount>0){
						controlObj.transform.gameObject.SetActiveRecursively(false);	
					}
					
				}
				foreach(GameObject obj in gameControlGUI){
					obj.SetActiveRecursively(true);	
				}
				
			}
		}
		
		// Only touches in the Began phase act. Each button is hit-tested at the touch position and
		// must also be active, so hidden buttons ignore touches.
		Touch touch=new Touch();
		int len=0;
		Vector3 pos = Vector3.zero;
		TouchPhase ph = TouchPhase.Ended;
		len = Input.touchCount;
		
		for (int t = 0;t<len;t++)
		{
			if(Input.touchCount!=0){
				touch = Input.GetTouch(t);
				pos = touch.position;
				ph = touch.phase;
			}
			
			if(ph == TouchPhase.Began){
				if(pauseBtn != null && pauseBtn.texture != null){
					// Opens the pause menu the same way the Escape key does: it freezes time,
					// swaps the pause button for the menu and hides the game controls.
					if (pauseBtn.guiTexture.HitTest(pos)&& pauseBtn.gameObject.active){
						isGamePausing = true;
						pause();
						pauseBtn.gameObject.active=false;
						foreach(GUITexture controlObj in pauseMenuGroup){
							controlObj.transform.gameObject.active = true;
							if(controlObj.transform.childCount>0){
								controlObj.transform.gameObject.SetActiveRecursively(true);
							}
							
							
						}
						foreach(GameObject obj in gameControlGUI){
							obj.SetActiveRecursively(false);
						}
						
					}
				}
				if(resumeBtn != null && resumeBtn.texture != null){	
					if (resumeBtn.guiTexture.HitTest(pos)&& resumeBtn.gameObject.active){
						resumeBtnClick();
					}
				}
				if(restartBtn != null && restartBtn.texture != null){
					if (restartBtn.guiTexture.HitTest(pos)&& restartBtn.gameObject.active){
						restartBtnClick();
					}
				}
				if(cameraBtn != null && cameraBtn.texture != null){
					if (cameraBtn.guiTexture.HitTest(pos)&& cameraBtn.gameObject.active){
						switchCamera();
					}
				}
				if(quitBtn != null && quitBtn.texture != null){
					if (quitBtn.guiTexture.HitTest(pos)&& quitBtn.gameObject.active){
						quitBtnClick();
					}
				}
				if(gameoverRestartBtn != null && gameoverRestartBtn.texture != null){
					if (gameoverRestartBtn.guiTexture.HitTest(pos)&& gameoverRestartBtn.gameObject.active){
						gameoverRestartBtnClick();
					}
				}
				if(gameoverQuitBtn != null && gameoverQuitBtn.texture != null){
					if (gameoverQuitBtn.guiTexture.HitTest(pos)&& gameoverQuitBtn.gameObject.active){
						gameoverQuitBtnClick();
					}
				}
				
			}
		}
	}
	/// <summary>
	/// Clears the pause request before calling resume, because resume restores the time scale only
	/// when no pause is requested.
	/// </summary>
	public void resumeBtnClick(){
		isGamePausing = false;
		resume();
		
		pauseBtn.gameObject.active=true;
		foreach(GUITexture controlObj in pauseMenuGroup){
			controlObj.transform.gameObject.active = false;
			if(controlObj.transform.childCount>0){
				controlObj.transform.gameObject.SetActiveRecursively(false);	
			}
			
		}
		foreach(GameObject obj in gameControlGUI){
			obj.SetActiveRecursively(true);	
		}
	}
	/// <summary>
	/// Sets the time scale back to 1 before reloading the current scene by index, because a paused
	/// scale of 0 would otherwise remain in effect. The flag set afterwards makes pause and resume
	/// do nothing.
	/// </summary>
	public void restartBtnClick(){
		Time.timeScale = 1;
		PlayerData.init();
		System.GC.Collect();
		Application.LoadLevel(Application.loadedLevel);
		isLoadingNewLevel = true;
	}
	public void quitBtnClick(){
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
		isLoadingNewLevel = true;
	}
	/// <summary>
	/// Works like restartBtnClick, but reloads the scene by name instead of by index.
	/// </summary>
	public void gameoverRestartBtnClick(){
		print(" ");
		Time.timeScale = 1;
		PlayerData.init();
		System.GC.Collect();
		Application.LoadLevel(Application.loadedLevelName);
		isLoadingNewLevel = true;
	}
	public void gameoverQuitBtnClick(){
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
		isLoadingNewLevel = true;
	}
	
	/// <summary>
	/// With the arcade camera off, this advances to the next rig; for example, status 1 turns on
	/// cameraTwo and cameraTwo_Two and becomes 2. With the arcade camera on, it only turns it off
	/// and re-enables the rig for the current status.
	/// </summary>
	public void switchCamera(){
		
		if(acardeCamera.active==false){
			switch(cameraStatus){
				case 0:
					cameraStatus++;
					cameraOne.active=true;
					cameraTwo.active=false;
					cameraTwo_Two.active=false;
					cameraTwo_Two.SetActiveRecursively(false);
					cameraThree.active=false;
					break;
				case 1:
					cameraStatus++;
					cameraOne.active=false;
					cameraTwo.active=true;
					cameraTwo_Two.active=true;
					cameraTwo_Two.SetActiveRecursively(true);
					cameraThree.active=false;
					break;
				case 2:
					cameraStatus = 0;
					cameraOne.active=false;
					cameraTwo.active=false;
					cameraTwo_Two.active=false;
					cameraTwo_Two.SetActiveRecursively(false);
					cameraThree.active=true;
					break;
			}
		}else{
			acardeCamera.active=false;
			switch(cameraStatus){
			case 0:
				cameraOne.active=false;
				cameraTwo.active=false;
				cameraTwo_Two.active=false;
				cameraTwo_Two.SetActiveRecursively(false);
				cameraThree.active=true;
				break;
			case 1:
				cameraOne.active=true;
				cameraTwo.active=false;
				cameraTwo_Two.active=false;
				cameraTwo_Two.SetActiveRecursively(false);
				cameraThree.active=false;
				break;
			case 2:
				cameraOne.active=false;
				cameraTwo.active=true;
				cameraTwo_Two.active=true;
				cameraTwo_Two.SetActiveRecursively(true);
				cameraThree.active=false;
				break;
			}
			
		}
	}
	bool isPausing=false;
	/// <summary>
	/// Records the running time scale only on the first call, so repeated calls do not overwrite
	/// lastTimeScale with 0.
	/// </summary>
	public void pause(){
		keyboardSelected = 0;
		if(isLoadingNewLevel || isGameEnd)return;
		if(isPausing==false){
			lastTimeScale = Time.timeScale;
			Time.timeScale = 0;
			isPausing = true;
		}
	}
	/// <summary>
	/// Restores the saved scale only when a pause is in effect and the menu no longer requests one.
	/// </summary>
	public void resume(){
		if(isLoadingNewLevel)return ;
		if(!isGamePausing && isPausing){
			Time.timeScale = lastTimeScale;
			isPausing = false;
		}
	}
	private float lastTimeScale;
	/// <summary>
	/// Called every second. Starting from 3, the display shows 3, 2, 1 and 0, and the tick after 0
	/// calls ShowGameOver.
	/// </summary>
	void timer(){
		if(time<=0){
			ShowGameOver();
		}
		else{
			time--;
			timeText.text = this.time.ToString();
		}
	}
	public GUITexture statusGameOver;
	/// <summary>
	/// The isGameEnd guard makes this run once. Broadcasting from each root object reaches every
	/// descendant, and cancelling the timer stops further ticks.
	/// </summary>
	public void endGame(){
		if(isGameEnd)return;
		isGameEnd = true;
		resume();
		GameObject[] all=(GameObject[])FindObjectsOfType(typeof(GameObject));
		foreach(GameObject go in all){
			if(go && go.transform.parent == null)
				go.BroadcastMessage("OnGameEnd",SendMessageOptions.DontRequireReceiver);
		}
		foreach(GameObject obj in inGameGUI){
			if(obj.transform.childCount>0){
				
				obj.SetActiveRecursively(false);
			}
			obj.active=false;
		
		}
		foreach(GameObject obj in gameControlGUI){
			
			obj.SetActiveRecursively(false);
		}
		leftStick.SetActiveRecursively(false);
		leftStick.active=false;
		CancelInvoke("timer");
	}
	/// <summary>
	/// The guard has to come before endGame, because endGame sets isGameEnd.
	/// </summary>
	public void ShowGameOver(){
		if(isGameEnd)return;
		endGame();
		statusGameOver.gameObject.active = true;
		if(gameoverSound){
			AudioSource.PlayClipAtPoint(gameoverSound,transform.position);
		}
		StartCoroutine("ShowGameOver_CO");
	}
	public void showControl(){
		foreach(GameObject obj in gameControlGUI){
			obj.SetActiveRecursively(true);
		}
	}
	public void hideControl(){
		foreach(GameObject obj in gameControlGUI){
			obj.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Ends the game and then triggers the result screen, searching the scene for one if none is
	/// assigned; nothing is shown if none is found.
	/// </summary>
	public void showStageEnd(){
		endGame();
		if(!resultGUI){
			resultGUI=FindObjectOfType(typeof(LevelResultGUI)) as LevelResultGUI;
		}
		if(resultGUI)resultGUI.Trigger();
	}
	/// <summary>
	/// After two seconds it hides the game-over status and shows the game-over GUI, whose buttons
	/// Update then hit-tests.
	/// </summary>
	public IEnumerator ShowGameOver_CO(){
		yield return new WaitForSeconds (2);
		keyboardSelected=0;
		statusGameOver.gameObject.active = false;
		foreach(GameObject obj in gameOverGUI){
			obj.active = true;
			if(obj.transform.childCount>0){
				obj.SetActiveRecursively(true);
			}
		}
	}
}
