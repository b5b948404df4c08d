using UnityEngine;

/// <summary>
/// Marks the car's dashboard, which GUIMng shows after GO and hides on pause, finish and game over.
/// </summary>
public class DashBoard : MonoBehaviour {
}
