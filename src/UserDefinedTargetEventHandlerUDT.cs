/*
 * Handles Vuforia user-defined target events and runs a three-page touch UI (instructions, scan,
 * skip confirm) through which the player turns camera frames into new image targets. Start
 * registers this handler with the sibling UserDefinedTargetBuildingBehaviour, and OnInitialized
 * creates and activates the dataset that built targets go into. Update turns touches, or the
 * editor mouse, into button presses for the page chosen by modeUI, and displayPage redraws that
 * page and starts or stops scanning to match it. A scan press builds a target only at medium or
 * high frame quality, and the builder then hands the result to OnNewTrackableSource. While
 * TrackableDetected is set, every page is hidden.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A custom handler that implements the IUserDefinedTargetEventHandler interface.
///
/// Changes made to this file could be overwritten when upgrading the Vuforia version. 
/// When implementing custom event handler behavior, consider inheriting from this class instead.
/// </summary>
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDefinedTargetEventHandlerUDT : MonoBehaviour, IUserDefinedTargetEventHandler {
	
	#region PRIVATE_MEMBER_VARIABLES
	
	private const string ERROR_TEXT_ORIENTATION = "The User Defined Targets sample must have a landscape left orientation";
	
	/// <summary>
	/// Last quality reported by the builder; it gates the scan button and sets the button and frame
	/// colours.
	/// </summary>
	ImageTargetBuilder.FrameQuality mFrameQuality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;
	
	private UserDefinedTargetBuildingBehaviour mTargetBuildingBehaviour;
	private ImageTracker mImageTracker;
	private DataSet mBuiltDataSet;
	private bool mOnInitializedCalled = false;
	/// <summary>
	/// Counts sources added in OnNewTrackableSource; BuildNewTarget uses it as the name suffix, so
	/// the first target is named with "-0".
	/// </summary>
	private int mTargetCounter = 0;
	private string mCurrentTargetName;
	private bool mDrawInstructionsFlag = false;
	
	// By default, show instructions on startup
	private bool mDoShowInstructions = true;
	/// <summary>
	/// curUDT counts builds up to maxUDT; after that each build deletes the trackable whose name
	/// ends in "-" plus currentDelete.
	/// </summary>
	public int curUDT=0;
	public int maxUDT=2;
	public int currentDelete=0;
	public bool TrackableDetected = false;
	/// <summary>
	/// 0 is the instruction page, 1 the scan page, 2 the skip confirmation.
	/// </summary>
	private int modeUI = 0;
	private bool deletedFlag=false;
	/// <summary>
	/// Cleared when pages are hidden for a detection, so Update redraws the current page once
	/// detection ends.
	/// </summary>
	private bool isDisplaying = false;
	
	#endregion // PRIVATE_MEMBER_VARIABLES
	
	#region INSPECTOR_SETTINGS
	
	// Prefab to create new targets from, the prefab
	// should contain an ImageTargetBehaviour to assign the
	// new target to. If not, only the augmentation will be shown
	// but the target will not be tracked
	public ImageTargetBehaviour ImageTargetTemplate;
	#endregion // INSPECTOR_SETTINGS


	/// <summary>
	/// A GUI texture whose alpha switches between normal when idle and down while pressed.
	/// </summary>
	[Serializable]
	public class Button {
		public GUITexture texture;
		public float normal = 0.25f;
		public float down = 0.50f;
		public Button () {}
		public void setAlpha (float alpha) {
			Color color = texture.color;
			color.a = alpha;
			texture.color = color;
		}
	}

	[Serializable]
	public class InstructionPage {
		public GUITexture instruction;
		public Button btnOK;
		public InstructionPage () {}
		public void setVisible (bool v) {
			btnOK.setAlpha (btnOK.normal);
			btnOK.texture.active = v;
			instruction.active = v;
		}
	}
	
	[Serializable]
	public class ScanPage {
		public Button btnInstruction;
		public Button btnScan;
		public Button btnSkip;
		public GUITexture cameraFrame;
		public float messageDisplayTime = 3f;
		public GUIElement warningMessage;
		public GUIElement warningPanel;
		public GUIElement bottomMessage;
		public GUIElement bottomPanel;
		
		/// <summary>
		/// Starts far in the past so the three-second warning check in Update is false until the
		/// first low-quality scan press.
		/// </summary>
		[NonSerialized]
		public float messageDisplayTimer = -999;
		
		public ScanPage () {}

		/// <summary>
		/// Alphas are reset to normal so a button never stays in its pressed look after a page
		/// switch; the optional panels and messages are null-checked.
		/// </summary>
		public void setVisible (bool v) {
			btnInstruction.setAlpha (btnInstruction.normal);
			btnScan.setAlpha (btnScan.normal);
			btnSkip.setAlpha (btnSkip.normal);
			
			btnInstruction.texture.active = v;
			btnScan.texture.active = v;
			btnSkip.texture.active = v;
			cameraFrame.active = v;
			if (warningPanel) {
				warningPanel.active = v;
			}
			if (warningMessage) {
				warningMessage.active = v;
			}
			if (bottomPanel) {
				bottomPanel.active = v;
			}
			if (bottomMessage) {
				bottomMessage.active = v;
			}
		}
	}
	
	[Serializable]
	public class SkipPage {
		public Button btnYes;
		public Button btnNo;
		public GUIElement centerMessage;
		public GUIElement centerPanel;
		
		public SkipPage () {}

		public void setVisible (bool v) {
			btnYes.setAlpha (btnYes.normal);
			btnNo.setAlpha (btnNo.normal);

			btnYes.texture.active = v;
			btnNo.texture.active = v;
			if (centerPanel) {
				centerPanel.active = v;
			}
			if (centerMessage) {
				centerMessage.active = v;
			}
		}
	}

	public InstructionPage instructionPage;
	public ScanPage scanPage;
	public SkipPage skipPage;
	
	/// <summary>
	/// The button that received the last Began touch; a release counts as a press only on this same
	/// button.
	/// </summary>
	private Button lastPressButton = null;
	private bool isScanStarted = false;

	public LevelResultGUI resultGUI;
	private Fight_StreetMenuController ctrl;
	
	#region PUBLIC_METHODS
	/// <summary>
	/// This method initializes the DataSet
	/// </summary>
	public void OnInitialized()
	{
		// Get a reference to the Image Tracker
		mImageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
		
		// With no image tracker, no dataset is created and mOnInitializedCalled stays false.
		if (mImageTracker != null)
		{
			// Create the data set:
			mBuiltDataSet = mImageTracker.CreateDataSet();
			
			// Active the data set:
			mImageTracker.ActivateDataSet(mBuiltDataSet);
			
			mOnInitializedCalled = true;
		}
	}
	
	
	/// <summary>
	/// Called when the frame quality does change
	/// </summary> 
	public void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality)
	{
		mFrameQuality = frameQuality;
	}
	
	/// <summary>
	/// Called when UserDefinedTargetBuildingBehaviour has a new TrackableSource
	/// ready. Add it to the tracker.
	/// </summary> 
	public void OnNewTrackableSource(TrackableSource trackableSource)
	{
		// The dataset is deactivated while trackables are destroyed or created and reactivated
		// afterwards.
		mImageTracker.DeactivateDataSet(mBuiltDataSet);
		// When the dataset is full, the first trackable it returns is destroyed to make room for
		// the new one.
		if (mBuiltDataSet.HasReachedTrackableLimit())
		{
			Debug.Log ("Trackable Limit reached, destroying first trackable in dataset!");
			mBuiltDataSet.Destroy(mBuiltDataSet.GetTrackables().First(),true);
		}
		
		// Create the new Target
		ImageTargetBehaviour imageTargetBehaviour = (ImageTargetBehaviour)
			Instantiate(ImageTargetTemplate);
		
		// Create a new trackable from the source, and configure it with the current augmentation
		mBuiltDataSet.CreateTrackable(trackableSource, imageTargetBehaviour.gameObject);

		mTargetCounter++;
		
		mImageTracker.ActivateDataSet(mBuiltDataSet);
	}
	#endregion //PUBLIC_METHODS
	
	
	#region UNITY_MONOBEHAVIOUR_METHODS
	void Start()
	{
		// The menu controller is needed for ending the game from the skip page.
		ctrl = FindObjectOfType(typeof(Fight_StreetMenuController)) as Fight_StreetMenuController;
		// Register to UserDefinedTargetBuildingBehaviour:
		mTargetBuildingBehaviour = GetComponent<UserDefinedTargetBuildingBehaviour>();
		if (mTargetBuildingBehaviour)
		{
			mTargetBuildingBehaviour.RegisterEventHandler(this);
		}
		mTargetBuildingBehaviour.StartScanning();
		displayPage ();
	}
	
	void Update(){
		// While a trackable is detected, all pages are hidden and isDisplaying is cleared.
		if (this.TrackableDetected || curUDT >= maxUDT && TrackableDetected) {
			instructionPage.setVisible (false);
			scanPage.setVisible (false);
			skipPage.setVisible (false);
			isDisplaying = false;
		} else {
			if (!isDisplaying) {
					displayPage ();
			}
			Touch touch = new Touch ();
			int tCount = 0;
			Vector3 tPosition = Vector3.zero;
			TouchPhase tPhase = TouchPhase.Ended;
			// In the editor with no real touches, mouse button 0 becomes one synthetic touch; with
			// no mouse activity it stays Ended at the origin.
			if (Application.isEditor && Input.touchCount == 0) {
					tCount = 1;
					if (Input.GetMouseButtonDown (0)) {
							tPhase = TouchPhase.Began;
							tPosition = Input.mousePosition;
					} else if (Input.GetMouseButtonUp (0)) {
							tPhase = TouchPhase.Ended;
							tPosition = Input.mousePosition;
					} else if (Input.GetMouseButton (0)) {
							tPhase = TouchPhase.Moved;
							tPosition = Input.mousePosition;
					}
			} else {
					tCount = Input.touchCount;
			}
			
			for (int i = 0; i < tCount; ++i) {
					// On a device, or with real touches in the editor, each actual touch replaces
					// the synthetic values.
					if (!Application.isEditor || Input.touchCount != 0) {
							touch = Input.GetTouch (i);
							tPosition = touch.position;
							tPhase = touch.phase;
					}
					switch (modeUI) {
					case 0:
							// Instruction
							if (testPress (tPhase, tPosition, instructionPage.btnOK)) {
									modeUI = 1;
									displayPage ();
							}
							break;
						
					case 1:
							// Scanning
							if (testPress (tPhase, tPosition, scanPage.btnInstruction)) {
									modeUI = 0;
									displayPage ();
							} else if (testPress (tPhase, tPosition, scanPage.btnScan)) {
									// Builds only at medium or high quality; otherwise stamps the
									// current time so the warning shows for three seconds.
									if (mFrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM || mFrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH) {
											BuildNewTarget ();
											modeUI = 0;
											displayPage ();
									} else {
											scanPage.messageDisplayTimer = Time.realtimeSinceStartup;
									}
							} else if (testPress (tPhase, tPosition, scanPage.btnSkip)) {
									modeUI = 2;
									displayPage ();
							}
							break;
						
					case 2:
							// Skip Confirm
							if (testPress (tPhase, tPosition, skipPage.btnYes)) {
								// Time scale is restored before ending the game; the result GUI is
								// looked up lazily if not assigned.
								Time.timeScale = 1f;
								ctrl.endGame ();
								if (resultGUI == null) {
									resultGUI = FindObjectOfType (typeof(LevelResultGUI)) as LevelResultGUI;
								}
								if (resultGUI) {
									resultGUI.TriggerAsSkip ();
								}
							} else if (testPress (tPhase, tPosition, skipPage.btnNo)) {
									modeUI = 1;
									displayPage ();
							}
							break;
					}
			}
			// After checking button event
			switch (modeUI) {
			case 0: // Instruction
					break;
			case 1:
			// Scan
				Color color = scanPage.btnScan.texture.color;
				if (mFrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM || mFrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH) {
						color.r = 0.6f;
						color.g = 1f;
						color.b = 0.2f;
						scanPage.cameraFrame.color = Color.green;
				} else {
						color.r = color.g = color.b = 0.5f;
						scanPage.cameraFrame.color = Color.white;
				}
				scanPage.btnScan.texture.color = color;
				// True while under three seconds have passed since the stamp: stamped at 10.0, it
				// is true at 12.5 (10 > 9.5) and false at 13.1.
				bool t = scanPage.messageDisplayTimer > Time.realtimeSinceStartup - 3f;
				if (scanPage.warningPanel) {
						scanPage.warningPanel.active = t;
				}
				if (scanPage.warningMessage) {
						scanPage.warningMessage.active = t;
				}
				break;
			case 2:
			// SkipConfirm
				break;
			}
		}
	}
	#endregion
	/// <summary>
	/// Returns true only when a touch ends over the same button it began on; Began sets the down
	/// alpha, and leaving the button cancels the press and restores the normal alpha.
	/// </summary>
	private bool testPress (TouchPhase touchPhase, Vector3 touchPosition, Button btn) {
		// Null 或者 GuiTextureNull 或者 GuiTextureInv -> False
		if (btn == null || btn.texture == null || !btn.texture.gameObject.active) {
			return false;
		}
		// The colour is copied, changed by the cases below and written back at the end, so the
		// alpha change takes effect.
		Color color = btn.texture.color;
		if (btn.texture.HitTest(touchPosition)) {
				if (touchPhase == TouchPhase.Ended) {
						if (lastPressButton == btn) {
							color.a = btn.normal;
							btn.texture.color = color;
							return true;
						}
				} else if (touchPhase == TouchPhase.Began) {
					color.a = btn.down;
					lastPressButton = btn;
				}
		} else {
				if (lastPressButton == btn) {
					lastPressButton = null;
					color.a = btn.normal;
				}
		}
		btn.texture.color = color;
		return false;
	}
	
	/// <summary>
	/// Hides all three pages, then shows the one for modeUI; scanning runs only on the scan page,
	/// and isScanStarted keeps StartScanning and StopScanning from being called twice in a row.
	/// </summary>
	private void displayPage () {
		instructionPage.setVisible (false);
		scanPage.setVisible (false);
		skipPage.setVisible (false);
		switch (modeUI) {
		case 0: // Instruction
				instructionPage.setVisible (true);
				if (isScanStarted) {
					this.mTargetBuildingBehaviour.StopScanning ();
				}
				isScanStarted = false;
				break;
		case 1: // Scan
				scanPage.setVisible (true);
				print (this.mTargetBuildingBehaviour);
				if (!isScanStarted) {
					this.mTargetBuildingBehaviour.StartScanning ();
				}
				isScanStarted = true;
				break;
		case 2: // SkipConfirm
				skipPage.setVisible (true);
				if (isScanStarted) {
					this.mTargetBuildingBehaviour.StopScanning ();
				}
				isScanStarted = false;
				break;
		}
		isDisplaying = true;
	}
	
	/// <summary>
	/// Names the target from the template's trackable name and mTargetCounter, and uses the
	/// template's width as the target size.
	/// </summary>
	private void BuildNewTarget()
	{
		mCurrentTargetName = string.Format("{0}-{1}", ImageTargetTemplate.TrackableName, mTargetCounter);
		Debug.Log("ImageTargetBuilder.Build with target name " + mCurrentTargetName);
		// start the build process
		mTargetBuildingBehaviour.BuildNewTarget(mCurrentTargetName, ImageTargetTemplate.GetSize().x);

		
		// With maxUDT 2, the first two builds raise curUDT to 2; the third deletes the trackable
		// ending in "-0" from the last dataset and sets currentDelete to 1.
		if (curUDT >= maxUDT) {
			DataSet ds = mImageTracker.GetDataSets().Last();
			mImageTracker.DeactivateDataSet (ds);
			IEnumerable<Trackable> trackables = ds.GetTrackables();
			foreach (Trackable t in trackables) {
				// The trackable whose name ends in "-" and currentDelete is the oldest one left.
				// currentDelete advances only when a match is destroyed.
				if (t.Name.EndsWith("-" + currentDelete)) {
					ds.Destroy(t,true);
					currentDelete++;
					break;
				}
			}
			// The dataset is activated again whether or not a matching trackable was found.
			mImageTracker.ActivateDataSet (ds);
		}else{
		curUDT++;
		}
	}
}
