/*
 * Plays looping background music chosen by MusicEnum and one-shot jingles through this object's
 * AudioSource. Asking for the clip that is already playing leaves it running rather than
 * restarting it.
 */
using UnityEngine;

public class BgMusicsManager : MonoBehaviour
{
	public enum MusicEnum
	{
		TitleScreen,
		ProfileScreen,
		NewProfileScreen,
		HarasScreen
	}

	// one clip per MusicEnum value
	public AudioClip[] musics;
	// 0 bronze, 1 silver, 2 mission start
	public AudioClip[] jingles;

	public void PlayMusic(MusicEnum music)
	{
		AudioClip clip = musics[(int)music];
		if (audio.clip == clip && audio.isPlaying)
		{
			return;
		}
		audio.clip = clip;
		audio.loop = true;
		audio.Play();
	}

	public void PlayJingle(int index)
	{
		// An index outside the jingles array throws IndexOutOfRangeException.
		audio.PlayOneShot(jingles[index]);
	}

	public void SetBgMaxVolume(float volume)
	{
		audio.volume = volume;
	}
}
