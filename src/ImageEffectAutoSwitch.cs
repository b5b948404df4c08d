/*
 * Once, at load, turns off every image and post effect under this object on platforms other than
 * Windows and macOS, or at quality level 0, then removes this component.
 */
using UnityEngine;

public class ImageEffectAutoSwitch  : MonoBehaviour
{
	void  Awake (){
		bool switchoffEffects = false;
		
		if (Application.platform != RuntimePlatform.WindowsPlayer &&
				Application.platform != RuntimePlatform.WindowsEditor &&
				Application.platform != RuntimePlatform.OSXPlayer &&
				Application.platform != RuntimePlatform.OSXEditor) {
			switchoffEffects = true;
		}
		
		if (QualitySettings.GetQualityLevel()<1){
			switchoffEffects = true;
		}
		
		if (switchoffEffects)
		{
			ImageEffectBase[] list1 = GetComponentsInChildren<ImageEffectBase>();
			foreach( var e in list1 )
			{
				e.enabled = false;
			}		
			PostEffectsBase[] list2 = GetComponentsInChildren<PostEffectsBase>();
			foreach( var e in list2 )
			{
				e.enabled = false;
			}		
		}
		
		// Only this component is destroyed; its GameObject stays.
		Destroy (this);
	}
}
