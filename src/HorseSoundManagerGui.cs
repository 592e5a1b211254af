/*
 * At Start, registers AnimationEvents on the S_Conclusion clip of the HorseStd object, so Unity
 * calls the step listener at four fixed frames and the whinny listener at one.
 */
using UnityEngine;
using System;

public class HorseSoundManagerGui : MonoBehaviour
{
	private static bool m_eventInit = false;

	public enum StepSoundType {
		None,
		Step,
		Trot
	}

	public AudioClip[] m_stepPailleAudioClips;					

	public AudioClip m_tailAudioClip;					
	public AudioClip m_whinnyAudioClip;					
	
	private Animation m_anim;
	
	public int[] m_stepConclusionFrames = new int [4] { 29, 48, 106, 149 };

	public int[] m_whinnyConclusionFrames = new int [1] { 30 };
	public int[] m_tailSndFrames = new int [1] { 21 };

	void Start()
	{
		// Events are added to the clip itself, which stays loaded, so this flag, shared by every
		// instance, keeps a second registration pass from doubling the cues.
		if (!m_eventInit) {
			InitAnimationEvent(m_stepConclusionFrames, "S_Conclusion", "PlaySndStepConclusionListener");
			InitAnimationEvent(m_whinnyConclusionFrames, "S_Conclusion", "PlaySndWhinnyConclusionListener");
			
			m_eventInit = true;
		}
	}
	
	/// <summary>
	/// Looks up HorseStd's Animation on every call and skips a missing clip without logging. Frames
	/// become seconds by dividing by the clip's frame rate and rounding to two places; an event
	/// past the clip's end is logged but still added.
	/// </summary>
	private void InitAnimationEvent (int[] sndFrames, string animState, string callbackFunction)
	{	
		Animation anim;
		
		anim = (Animation) GameObject.Find("HorseStd").GetComponent(typeof(Animation));
		
		if (anim[animState]!=null) {
			for (int i = 0; i < sndFrames.Length; i++) {
				AnimationEvent animEvent = new AnimationEvent();
				
				animEvent.time  							= (float)System.Math.Round((double)(sndFrames[i]/anim[animState].clip.frameRate), 2);
				animEvent.functionName 						= callbackFunction;
				
				if (animEvent.time > anim[animState].clip.length) {
					Debug.LogError(animState + " sound event after anim length");
				}
				
				anim[animState].clip.AddEvent(animEvent);
			}
		}
	}
}
