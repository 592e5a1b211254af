/*
 * Plays a few one-shot sounds on the parent object's AudioSource, using clips from
 * HorseSoundManagerGui, in response to animation events. The empty listeners accept events with
 * those names and play nothing.
 */
using UnityEngine;


public class HorseSoundCallbackGui : MonoBehaviour
{
	private MoveToPosScript m_MoveClass;
	private int m_previousStepNum;
	private GameObject m_horseRoot;
	private HorseSoundManagerGui m_horseSoundManager;
	
	void Start()
	{
		m_horseRoot = transform.parent.gameObject;
		m_horseSoundManager = (HorseSoundManagerGui) transform.parent.gameObject.GetComponent("HorseSoundManagerGui");

		// A missing manager is only logged; the listeners below use it without checking.
		if (m_horseSoundManager == false)
		{	
			Debug.LogError("m_horseSoundManager not found");
		}
	}
	
	public void PlaySndStepConclusionListener(AnimationEvent animationEvent)
	{
		// Plays a random clip from m_stepPailleAudioClips at volume 0.9.
		m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_stepPailleAudioClips[Random.Range(0, m_horseSoundManager.m_stepPailleAudioClips.Length)], 0.9f);
	}
	
	public void PlaySndWhinnyConclusionListener(AnimationEvent animationEvent)
	{
		m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_whinnyAudioClip, 0.6f);
	}

	public void PlaySndTailListener(AnimationEvent animationEvent)
	{
		m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_tailAudioClip, 0.6f);
	}
	
	public void PlaySndTrotListener(AnimationEvent animationEvent)
	{

	}
	public void PlaySndIdleBreathListener(AnimationEvent animationEvent)
	{
		
	}
	
	public void PlaySndAnneauxListener(AnimationEvent animationEvent)
	{	
		
	}
	
	public void PlaySndSanglesListener(AnimationEvent animationEvent)
	{
		
	}

	public void PlaySndBreathTiredListener(AnimationEvent animationEvent)
	{
		
	}

}
