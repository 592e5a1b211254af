/*
 * Turns animation events from the horse model into one-shot sounds on the parent object's
 * AudioSource. Clip arrays and volume ranges come from HorseSoundManager and are chosen by gait,
 * by the terrain type MoveToPosScript reports, and by jump state. Several footfall listeners skip
 * their event while a slower state still has weight, or while another gallop state outweighs their
 * own. Tired breathing plays on a separate scene object named Breath, with a volume that ramps
 * between events in m_breathVol. Start must run first to resolve the parent components and the
 * scene objects.
 */
using UnityEngine;


public class HorseSoundCallback : MonoBehaviour
{
	private MoveToPosScript m_MoveClass;
	private int m_previousStepNum = 0;
	private int m_breathTiredIndex=0;
	private float m_breathTiredTime=0.0f;
	private float m_breathVol=0.0f;
	private GameObject m_horseRoot;
	private GameObject m_horseBreath;
	private HorseSoundManager m_horseSoundManager;
	private GameObject m_moveAudioSource;
	private Animation m_anim;

	void Start()
	{
		m_MoveClass = (MoveToPosScript)transform.parent.gameObject.GetComponent("MoveToPosScript");
		m_horseRoot = transform.parent.gameObject;
		m_horseSoundManager = (HorseSoundManager) transform.parent.gameObject.GetComponent("HorseSoundManager");
		m_anim = (Animation) GetComponent(typeof(Animation));

		// This uses Unity's implicit bool conversion: when the parent has no manager, one on this
		// object is used instead.
		if (m_horseSoundManager == false)
		{	
			m_horseSoundManager = (HorseSoundManager) gameObject.GetComponent("HorseSoundManager");
		}

		// Missing scene objects are only logged. The listeners that use them check for null and
		// return.
		m_horseBreath = GameObject.Find("Breath");
		if (m_horseBreath == null)
		{	
			Debug.LogError("m_horseBreath Not Found");
		}
		
		m_moveAudioSource = GameObject.Find("MoveAudioSource");
		if (m_moveAudioSource == null)
		{	
			Debug.LogError("m_moveAudioSource Not Found");
		}
	}

	// Son de pas.
	public void PlaySndStepListener(AnimationEvent animationEvent)
	{


		// Walk steps stay silent while the standstill state has any weight.
		if (m_anim["C_StandStill_01"].weight != 0)
			return;


		PlayStepSound(0.4f, 0.5f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}

	// Son de trot.
	public void PlaySndTrotListener(AnimationEvent animationEvent)
	{
		if (m_anim["C_Step"].weight != 0)
			return;

		PlayStepSound(0.45f, 0.55f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Trot);
	}

	// Sons pour les meg glpSlow, glpAvg, glpFast.
	public void PlaySndGlpSlowListener(AnimationEvent animationEvent)
	{
		if (m_anim["C_Trot"].weight != 0)
			return;

		// During a jump, gallop footfalls are muted once PlaySndJumpLandListener has set m_landed.
		if (IsAnimeJumpPlaying() && m_horseSoundManager.m_landed)
			return;

		if (IsAnimeStateMaxWeight(animationEvent.animationState.name)) {

			// The event time must exactly equal one of the configured times (a float equality
			// test) for a sound to play.
			int idx = GetIndex(m_horseSoundManager.m_glpSlowSndTimes, animationEvent.time);
			if (idx != -1)
			{
				PlayStepSound(0.55f, 0.6f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Trot);
			}
		}
	}

	public void PlaySndGlpAvgListener(AnimationEvent animationEvent)
	{
		if (IsAnimeJumpPlaying() && m_horseSoundManager.m_landed)
			return;

		if (IsAnimeStateMaxWeight(animationEvent.animationState.name)) {
			
			int idx = GetIndex(m_horseSoundManager.m_glpAvgSndTimes, animationEvent.time);
			if (idx != -1)
			{
				PlayStepSound(0.60f, 0.70f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Trot);
			}
		}
	}

	public void PlaySndGlpFastListener(AnimationEvent animationEvent)
	{
		if (IsAnimeJumpPlaying() && m_horseSoundManager.m_landed)
			return;

		if (IsAnimeStateMaxWeight(animationEvent.animationState.name)) {
			
			int idx = GetIndex(m_horseSoundManager.m_glpFastSndTimes, animationEvent.time);
			if (idx != -1)
			{
				PlayStepSound(0.60f, 0.70f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Trot);
			}
		}
	}

	// Sons pour les pas et trot des natural idles.
	public void PlaySndIdleStepListener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.15f, 0.25f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}
	
	// Sons pour les rotations sur place, de 60 et 120 degrés.
	public void PlaySndRotationL60Listener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.25f, 0.35f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}
	
	public void PlaySndRotationR60Listener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.25f, 0.35f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}
	
	public void PlaySndRotationL120Listener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.25f, 0.35f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}
	
	public void PlaySndRotationR120Listener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.25f, 0.35f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Step);
	}

	public void PlaySndIdleBreathListener(AnimationEvent animationEvent)
	{
		if (m_moveAudioSource == null)
		{
			return;
		}

		if (!m_moveAudioSource.audio.isPlaying)
		{
			// With the 0.4 threshold, draws below 0.4 play a breath, draws from 0.4 to 0.8 play a
			// hoof shake, and higher draws play nothing. None of this runs while MoveAudioSource
			// is playing.
			float breathChance = 0.4f;
			float sndRand = Random.Range(0.0f, 1.0f);
			
			// On fait respirer le cheval.

			if (sndRand < breathChance)
			{
				// The int overload excludes its upper bound, so any index in the array can come
				// out.
				int index = Random.Range(0, m_horseSoundManager.m_breathAudioClips.Length);
				float volume = Random.Range(0.6f, 0.8f);
									
				if (m_horseSoundManager.m_breathAudioClips[index] != null)
					m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_breathAudioClips[index], volume);
			}
			else if (sndRand >= breathChance && sndRand < 2 * breathChance)
				
			// On fait taper le sabot du cheval dans l'herbe.
			{
				int index = Random.Range(0, m_horseSoundManager.m_shakeAudioClips.Length);
				float volume = Random.Range(0.8f, 1.1f);
				
				if (m_horseSoundManager.m_shakeAudioClips[index] != null)
					m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_shakeAudioClips[index], volume);
			}
		}
	}
	
	
	public void PlaySndBreath1Listener(AnimationEvent animationEvent)
	{
	}
	
	public void PlaySndBreath2Listener(AnimationEvent animationEvent)
	{
		
		// Always plays breath clip 1.
		m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_breathAudioClips[1], Random.Range(0.6f, 0.8f));
	}
	
	public void PlaySndBreathTiredListener(AnimationEvent animationEvent)
	{
		if (m_horseBreath == null)
			return;

		float volCoeff = m_horseSoundManager.ComputeBreathVolume();

		// fatigue de 2s
		float tiredTime = 2.0f;
		float volInc = 0.10f;
		float volDec = 0.10f;


		// In the slow gallop, the tired time follows the state time, capped at 2 s. Once it has
		// reached 2 s, each event raises m_breathVol by 0.1, up to 1. Walk or standstill events
		// lower it by 0.1, down to 0, and pull the tired time back by 0.2 s.
		if (animationEvent.animationState.name == "C_Glp_Slow") 
		{
			m_breathTiredTime = animationEvent.animationState.time;
			if (m_breathTiredTime >= tiredTime)
			{
				m_breathTiredTime = tiredTime;
				m_breathVol +=volInc;
				if(m_breathVol > 1.0f)
					m_breathVol = 1.0f;
			}
		} 
		else if (animationEvent.animationState.name == "C_Step" || animationEvent.animationState.name == "C_StandStill_01") 
		{
			m_breathTiredTime -= tiredTime/10.0f;
			if (m_breathTiredTime < 0.0f)
			{
				m_breathTiredTime =0.0f;
			}

			m_breathVol-=volDec;
			if(m_breathVol < 0.0f)
			{
				m_breathVol = 0.0f;
			}
			// Setting 2 selects clip 2 for this event; after the increment and modulo below, the
			// index becomes 1. In the gallop, the index otherwise alternates 0, 1, 0.
			m_breathTiredIndex = 2;

		}


		// A new breath starts only after the previous one has finished, and its volume is fixed
		// when it starts. For example, volCoeff 0.8 and m_breathVol 0.5 give 0.4.
		if (!m_horseBreath.audio.isPlaying && m_horseSoundManager.m_breathTiredAudioClips.Length > m_breathTiredIndex)
		{
			m_horseBreath.audio.clip = m_horseSoundManager.m_breathTiredAudioClips[m_breathTiredIndex];
			m_horseBreath.audio.volume = volCoeff * m_breathVol;
			m_horseBreath.audio.Play();
		}

		m_breathTiredIndex++;
		m_breathTiredIndex%=2;
		
	}

	public void PlaySndJumpStepListener(AnimationEvent animationEvent)
	{
		PlayStepSound(0.6f, 0.7f, m_MoveClass.GetTerrainSoundType(), HorseSoundManager.StepSoundType.Trot);
	}

	public void PlaySndJumpLandListener(AnimationEvent animationEvent)
	{
		if (m_horseSoundManager.m_jumpLandAudioClips[0] != null)
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_jumpLandAudioClips[0], 0.7f);

		m_horseSoundManager.m_landed = true;

		// The extra jump effects play only when the manager's m_success is set.
		if (m_horseSoundManager.m_success) {
			if (m_horseSoundManager.m_sfxJump1 != null)
				m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sfxJump1, 0.25f);
			
			if (m_horseSoundManager.m_sfxJump2 != null)
				m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sfxJump2, 0.7f);
		}
	}

	public void PlaySndJumpStartListener(AnimationEvent animationEvent)
	{
		m_horseSoundManager.PlayJump();
		
		if (m_horseSoundManager.m_jumpStartAudioClips[0] != null)
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_jumpStartAudioClips[0], 0.7f);

		if (m_horseSoundManager.m_sfxJump3 != null)
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sfxJump3, 0.4f);
	}

	/// <summary>
	/// Determines whether the given gallop state has the highest weight.
	/// </summary>
	/// <param name='animeStateName'>
	/// Animation state name.
	/// </param>
	private bool IsAnimeStateMaxWeight(string animeStateName)
	{
		float slowWeight = m_MoveClass.GetAnimWeight("C_Glp_Slow");
		float avgWeight = m_MoveClass.GetAnimWeight("C_Glp_Avg");
		float fastWeight = m_MoveClass.GetAnimWeight("C_Glp_Fast");

		// Ties are settled unevenly. With weights 0.5, 0.5, 0 for slow, avg and fast, only Avg
		// qualifies. If slow and fast tie above avg, no state qualifies, and no gallop sound
		// plays.
		switch (animeStateName)
		{
		case "C_Glp_Slow":
			return (slowWeight > avgWeight && slowWeight > fastWeight);
		case "C_Glp_Avg":
			return (avgWeight >= slowWeight && avgWeight > fastWeight);
		case "C_Glp_Fast":
			return (fastWeight > slowWeight && fastWeight >= avgWeight);
			
		default:
			return false;
		}
	}

	private void PlayStepSound(float minVol, float maxVol, SoundEmitterScript.SoundType terrainType, HorseSoundManager.StepSoundType stepType)
	{
		AudioClip[] chosenClip;

		// Jump mode overrides the terrain. Any terrain and step pair not listed falls back to the
		// dirt step clips.
		if (m_horseSoundManager.m_jumpMode)
		{
			chosenClip =  m_horseSoundManager.m_jumpStepAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Dirt && stepType == HorseSoundManager.StepSoundType.Step)
		{
			chosenClip = m_horseSoundManager.m_stepDirtAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Dirt && stepType == HorseSoundManager.StepSoundType.Trot)
		{
			chosenClip = m_horseSoundManager.m_trotDirtAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Wood && stepType == HorseSoundManager.StepSoundType.Step)
		{
			chosenClip = m_horseSoundManager.m_stepWoodAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Wood && stepType == HorseSoundManager.StepSoundType.Trot)
		{
			chosenClip = m_horseSoundManager.m_trotWoodAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Concrete && stepType == HorseSoundManager.StepSoundType.Step)
		{
			chosenClip = m_horseSoundManager.m_stepGroundAudioClips;
		}
		else if (terrainType == SoundEmitterScript.SoundType.Concrete && stepType == HorseSoundManager.StepSoundType.Trot)
		{
			chosenClip = m_horseSoundManager.m_trotGroundAudioClips;
		}
		else
		{
			chosenClip = m_horseSoundManager.m_stepDirtAudioClips;

		}
		
		// A repeat of the last index moves to a neighbour. For example, with 4 clips, a previous
		// index of 3 and a roll of 3, clip 2 plays. With a single clip, index 0 repeats. The last
		// index is shared by all clip arrays.
		int idx = Random.Range(0, chosenClip.Length);
		if (idx == m_previousStepNum)
		{
			if (idx + 1 < chosenClip.Length)
				idx++;
			else if (idx - 1 >= 0)
				idx--;
		}

		m_previousStepNum = idx;
			
		float volume = Random.Range(minVol, maxVol);
				
		if (chosenClip[idx] != null)
			m_horseRoot.audio.PlayOneShot(chosenClip[idx], volume);
	}

	public void PlaySndAnneauxListener(AnimationEvent animationEvent)
	{
		if (m_horseSoundManager.m_anneauxAudioClips.Length > 0) {

			// The refusal animation and jump mode both play at 0.4; all other cases play quieter,
			// at 0.15.
			if (m_anim.IsPlaying("C_Refusal_01")) {
				m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_anneauxAudioClips[Random.Range(0, m_horseSoundManager.m_anneauxAudioClips.Length)], 0.4f);
			}
			else if (m_horseSoundManager.m_jumpMode)
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_anneauxAudioClips[Random.Range(0, m_horseSoundManager.m_anneauxAudioClips.Length)], 0.4f);
			else
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_anneauxAudioClips[Random.Range(0, m_horseSoundManager.m_anneauxAudioClips.Length)], 0.15f);
		}
			
	}

	public void PlaySndSanglesListener(AnimationEvent animationEvent)
	{
		if (m_horseSoundManager.m_sanglesAudioClips.Length > 0) {
			
			// Walk, standstill and in-place rotation states play at 0.3; all other states play at
			// 0.5.
			if (IsSoftAnime(animationEvent.animationState.name)) 
			{	
				m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sanglesAudioClips[Random.Range(0, m_horseSoundManager.m_sanglesAudioClips.Length)], 0.3f);
			}
			else
			{	
				m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sanglesAudioClips[Random.Range(0, m_horseSoundManager.m_sanglesAudioClips.Length)], 0.5f);	
			}
		}
	}

	public void PlaySndSanglesIdleListener(AnimationEvent animationEvent)
	{
		if (m_horseSoundManager.m_sanglesAudioClips.Length > 0) {
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_sanglesAudioClips[Random.Range(0, m_horseSoundManager.m_sanglesAudioClips.Length)], 0.5f);
		}
	}
	
	public void PlaySndAnneauxLongListener(AnimationEvent animationEvent)
	{
        m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_anneauxLongsAudioClips[Random.Range(0, m_horseSoundManager.m_anneauxLongsAudioClips.Length)], 0.15f);	
	}
	
	public void PlayJumpBreathListener(AnimationEvent animationEvent)
	{
		if (m_horseSoundManager.m_jumpMode)
			m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_jumpBreathAudioClips[Random.Range(0, m_horseSoundManager.m_jumpBreathAudioClips.Length)], 0.6f);
		
	}


	public void PlaySndBadWhinnyListener(AnimationEvent animationEvent)
	{
		
		m_horseRoot.audio.PlayOneShot(m_horseSoundManager.m_badWhinnyAudioClips[Random.Range(0, m_horseSoundManager.m_badWhinnyAudioClips.Length)], 1.0f);	

	}
	
	/// <summary>
	/// Gets the index.
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name='arr'>
	/// Arr.
	/// </param>
	/// <param name='val'>
	/// Value.
	/// </param>
	private int GetIndex(float[] arr, float val)
	{
		if (arr == null)
		{
			return -1;
		}

		// There is no early exit, so the last matching index is returned, and -1 when nothing
		// matches.
		int index = -1;
		
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr[i] == val)
			{
				index = i;
			}
		}
		
		return index;
	}

	/// <summary>
	/// Determines whether the m_anim is playing Jump
	/// </summary>
	/// <returns>
	/// <c>true</c> if the anim is playing jump; otherwise, <c>false</c>.
	/// </returns>
	private bool IsAnimeJumpPlaying()
	{
		// True when any one of the six jump clips is playing.
		return (m_anim.IsPlaying("C_Jump_Avg_Good") || m_anim.IsPlaying("C_Jump_Avg_Bad")
			|| m_anim.IsPlaying("C_Jump_Long_Good") || m_anim.IsPlaying("C_Jump_Long_Bad")
				|| m_anim.IsPlaying("C_Jump_High_Good") || m_anim.IsPlaying("C_Jump_High_Bad"));
		
	}

	private bool IsSoftAnime(string animeStateName)
	{
		return (animeStateName == "C_Step" || animeStateName == "C_StandStill_01"
			|| animeStateName == "Rotation_L60" || animeStateName == "Rotation_R60"
		        || animeStateName == "Rotation_L120" || animeStateName == "Rotation_R120");
	}
}
