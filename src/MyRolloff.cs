/*
 * Sets the volume of this object's AudioSource, used for ambient sound.
 */
using UnityEngine;

public class MyRolloff : MonoBehaviour
{
	public void SetAmbiantMaxVolume(float volume)
	{
		audio.volume = volume;
	}
}
