using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	// the in-game GUI is drawn only while it is true
	public static bool showGui = true;

	// the debug console opens only in a debug build
	public static bool debugBuild = Debug.isDebugBuild;
}
