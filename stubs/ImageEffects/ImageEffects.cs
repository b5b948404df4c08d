// Stand-ins for the engine's standard image and post effects (not the effects themselves): plain
// behaviours that src/ImageEffectAutoSwitch.cs switches on and off. Nothing is drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour { }

public class PostEffectsBase : MonoBehaviour { }
