/*
 * Drives the horse's sound cues. Start finds the horse's Animation, the music, ambient, breath and
 * move-audio objects by name, then adds AnimationEvents to the horse's clips at fixed frame
 * numbers, so Unity calls listener methods by name as each gait, turn, jump or refusal plays.
 * Update watches which gait clip is playing and times standing and trotting to decide when the
 * start-moving cue may play. Public methods play start-moving and wrong-way clips on the shared
 * move audio source, track a four-step flow, compute breath volume from endurance, and lower or
 * restore music and ambient volume across the pre-jump, jump and post-jump calls.
 */
using UnityEngine;
using System;
using System.Collections;

public class HorseSoundManager : MonoBehaviour
{
	/// <summary>
	/// Guards event registration in Start; AddEvent attaches events to the clips themselves, so a
	/// second pass would make every cue fire twice.
	/// </summary>
	private bool m_eventInit = false;

	public AudioClip[] m_stepDirtAudioClips;			
	public AudioClip[] m_trotDirtAudioClips;			

	public AudioClip[] m_stepWoodAudioClips;	
	public AudioClip[] m_trotWoodAudioClips;	

	public AudioClip[] m_stepGroundAudioClips;
	public AudioClip[] m_trotGroundAudioClips;	

	public AudioClip[] m_stepGrassAudioClips;
	public AudioClip[] m_trotGrassAudioClips;

	public AudioClip[] m_breathAudioClips;
	public AudioClip[] m_breathTiredAudioClips;
	public AudioClip[] m_loopedBreathAudioClips;

	public AudioClip[] m_anneauxAudioClips;			
	public AudioClip[] m_anneauxLongsAudioClips;			
	public AudioClip[] m_sanglesAudioClips;			

	public AudioClip[] m_shakeAudioClips;				
	public AudioClip[] m_groanAudioClips;				

	public AudioClip[] m_jumpStepAudioClips;			
	public AudioClip[] m_jumpLandAudioClips;
	public AudioClip[] m_jumpStartAudioClips;
	public AudioClip[] m_jumpBgFxAudioClips;
	public AudioClip[] m_jumpBreathAudioClips;

	public AudioClip[] m_startMoveAudioClips;
	public AudioClip[] m_startMoveStepAudioClips;
	public AudioClip[] m_wrongWayAudioClips;

	public AudioClip[] m_badWhinnyAudioClips;			

	public AudioClip m_sfxJump1;
	public AudioClip m_sfxJump2;
	public AudioClip m_sfxJump3;

	public AudioClip[] m_testAudioClips;			

	public enum StepSoundType {
		None,
		Step,
		Trot
	}
	
	// Animation
	private Animation m_anim;
	/// <summary>
	/// Last gait that matters for the start-moving cue: it holds C_StandStill_01, C_Trot or empty,
	/// and C_Step leaves it unchanged.
	/// </summary>
	private string m_prevAnimState = "";
	
	// Timer
	private float m_time = 0.0f;
	/// <summary>
	/// m_timeStep counts seconds of continuous standing and is zeroed by any other clip; m_time
	/// above keeps running through standing, stepping and trotting and is zeroed only by a gallop
	/// or an unhandled clip.
	/// </summary>
	private float m_timeStep = 0.0f;
	private float m_Anim_GlpSlow = 0.0f;
	private float m_Anim_GlpMed = 0.0f;
	private float m_Anim_GlpFast = 0.0f;
	
	/// <summary>
	/// m_time must exceed this before the slow gallop may play the start-move trot cue;
	/// delayBeforeStartStep is the standing time after which m_startMoveStepSound is raised.
	/// </summary>
	public float delayBeforeStartTrot = 3.0f;						   
	public float delayBeforeStartStep = 1.0f;	
	
	/// <summary>
	/// Armed by Update; the trot flag is cleared once its cue plays, the step flag by
	/// PlayStartMoveStepSoundOnClick.
	/// </summary>
	public bool m_startMoveTrotSound = false;	
	public bool m_startMoveStepSound = false;	

	public bool m_success = false;
	public bool m_landed  = false;
	public bool m_jumpMode = false;

	private bool		m_preJumpPlayed;

	private MoveToPosScript m_MoveClass;
	private JumpableObjectScript m_JumpableClass;

	private GameObject m_moveAudioSource;
	private GameObject m_bgMusic;
	private GameObject m_bgMusicAlt;
	private GameObject m_bgMusicAlt2;
	private GameObject breathObject;
	private GameObject ambiantSounds;
	private GameObject m_horseStd;
	
	private MyRolloff ambiantSoundsMainScript;
	private BgMusicsManager bgSoundsMainScript;

	/// <summary>
	/// Endurance level below which breathing becomes audible; ComputeBreathVolume clamps its result
	/// to m_breathMaxVol.
	/// </summary>
	public int m_breathThreshold = 400;
	public float m_breathMaxVol = 0.75f;

	// Alt Bgd Musics
	public bool m_altBgMusic = true;

	/// <summary>
	/// Frame numbers, not seconds: InitAnimationEvent divides each by its clip's frame rate, and
	/// each entry becomes its own event, so order within an array does not matter.
	/// </summary>
	public int[] m_stepSndFrames = new int [4] { 2, 16, 6, 20};
	public int[] m_trotSndFrames = new int [4] { 3, 13, 14, 4 };

	public int[] m_glpSlowSndFrames = new int [3] { 1, 14, 9 };
	public float[] m_glpSlowSndTimes = new float [3] { 0.03f, 0.47f, 0.30f };

	public int[] m_glpAvgSndFrames = new int [3] { 2, 14, 10 };
	public float[] m_glpAvgSndTimes = new float [3] { 0.07f, 0.47f, 0.33f };

	public int[] m_glpFastSndFrames = new int [3] { 3, 15, 18 };
	public float[] m_glpFastSndTimes = new float [3] { 0.10f, 0.50f, 0.60f };

	public int[] m_rotationL60FastSndFrames = new int [4] { 8, 25, 32, 15 };
	public int[] m_rotationR60FastSndFrames = new int [4] { 8, 25, 32, 15 };

	public int[] m_rotationL120FastSndFrames = new int [4] { 21, 16, 23, 10 };
	public int[] m_rotationR120FastSndFrames = new int [4] { 21, 16, 23, 10 };

	private int[] m_JumpBreathFrames = new int [1] { 15 };
	
	public int[] m_anneauxIdleSndFrames = new int [1] { 20 };
	public int[] m_anneauxLongsIdleSndFrames = new int [1] { 70 };
	public int[] m_anneauxSndFrames = new int [1] { 1 };
	public int[] m_anneauxStepSndFrames = new int [2] { 1,15 };
	public int[] m_anneauxTrotSndFrames = new int [2] { 1,13 };

	public int[] m_sanglesSndFrames = new int [1] { 1 };
	public int[] m_sanglesIdleSndFrames = new int [1] { 20 };
	public int[] m_sanglesR60SndFrames = new int [1] { 1 };
	public int[] m_sanglesR120SndFrames = new int [1] { 1 };

	public int[] m_anneauxR60SndFrames = new int [2] { 5, 19 };
	public int[] m_anneauxR120SndFrames = new int [2] { 9, 22 };

	public int[] m_defeatSndFrames = new int [2] { 20, 145 };
	public int[] m_neutralSndFrames = new int [2] { 20, 145 };
	public int[] m_victorySndFrames = new int [8] { 15, 33, 54, 76, 81, 89, 96, 108 };
	public int[] m_victoryAnneauxSndFrames = new int [1] { 73 };

	/// <summary>
	/// Four progress flags, cleared by ResetStepFlow and read by IsStepFlowComplete and
	/// DisplayStepFlow.
	/// </summary>
	public bool[] m_stepFlow = new bool [4];

	public int[] m_idleStepSndFrames = new int [10] { 14, 15, 33, 36, 54, 75, 81, 89, 96, 110 };

	public int[] m_idleBreathSndFrames = new int [1] { 70 };

	private int[] m_jumpAvgGoodSndFrames  = new int[7] { 4,6,9,12,51,54,61 };
	private int[] m_jumpAvgBadSndFrames   = new int[7] { 4,6,9,12,51,54,61 };

	private int[] m_jumpHighGoodSndFrames = new int[7] { 4,6,10,12,50,56,61 };
	private int[] m_jumpHighBadSndFrames  = new int[7] { 4,6,9,12,50,56,61 };

	private int[] m_jumpLongGoodSndFrames = new int[7] { 6,9,12,21,51,54,62 };
	private int[] m_jumpLongBadSndFrames  = new int[7] { 6,9,12,21,51,54,62 };

	/// <summary>
	/// These single take-off and landing frames are reused for all six Avg, High and Long jump
	/// clips in Start.
	/// </summary>
	private int[] m_jumpAvgGoodLandSndFrames  = new int[1] { 40 };
	private int[] m_jumpAvgGoodStartSndFrames = new int[1] { 18 };

	private int[] m_jumpContrebasStepSndFrames  = new int[2] { 43,49 };
	private int[] m_jumpContrebasStartSndFrames = new int[1] { 10 };
	private int[] m_jumpContrebasLandSndFrames  = new int[1] { 31 };

	private int[] m_refusalStepSndFrames = new int[3] { 38,41,53 };
	private int[] m_refusalTrotSndFrames = new int[15] { 1,7,11,14,18,26,31,64,87,93,101,106,110,125,130};
	private int[] m_refusalWhinnySndFrames = new int[] { 43 };
	private int[] m_refusalBreathSndFrames1 = new int[] { 67 };
	private int[] m_refusalBreathSndFrames2 = new int[] { 87 };
	private int[] m_refusalSanglesSndFrames = new int[] { 67,87 };
	private int[] m_refusalAnneauxSndFrames = new int[] { 67,87 };

	void Start()
	{
		// Endurance for ComputeBreathVolume comes from this component, found under the object
		// tagged Player.
		m_MoveClass = (MoveToPosScript)GameObject.FindWithTag("Player").GetComponentInChildren(typeof(MoveToPosScript));
		m_moveAudioSource = GameObject.Find("MoveAudioSource");

		m_horseStd = GameObject.Find("HorseStd"); 
		
		// Each lookup only logs a missing object and carries on; the jump and music methods test
		// their references before use.
		if (m_horseStd == null) {
			Debug.LogError("m_horseStd Not Found");
		} else {
			m_anim = m_horseStd.animation;
			if (m_anim == null) {
				Debug.LogError("m_anim  Not Found");
			}
		}

		ambiantSounds = GameObject.Find("AmbiantSounds");
		
		if (ambiantSounds == null) {
			Debug.LogError("AmbiantSounds Not Found");
		} else {
			ambiantSoundsMainScript = (MyRolloff)ambiantSounds.GetComponent(typeof(MyRolloff));
			if (ambiantSoundsMainScript == null) {
				Debug.LogError("ambiantSoundsMainScript Not Found");
			}
		}
		
		m_bgMusic = GameObject.Find("BgMusic");
		
		if (m_bgMusic == null) {
			Debug.LogError("BgMusic Not Found");
		} else {
			bgSoundsMainScript = (BgMusicsManager)m_bgMusic.GetComponent(typeof(BgMusicsManager));
			if (bgSoundsMainScript == null) {
				Debug.LogError("bgSoundsMainScript Not Found");
			}
		}
		
		m_bgMusicAlt = GameObject.Find("BgMusicAlt");
		
		if (m_bgMusicAlt == null) {
			Debug.LogError("BgMusicAlt Not Found");
		}

		breathObject = GameObject.Find("Breath");

		if (breathObject == null) {
			Debug.LogError("breathObject Not Found");
		}

		m_anim = (Animation)GameObject.Find("HorseStd").GetComponent(typeof(Animation));
		// Update starts out treating the horse as standing still.
		m_prevAnimState = "C_StandStill_01";

		// Every listener below is invoked by name on the components of the animated object when
		// its clip reaches the event time, so a renamed method silently stops its cue.
		if (!m_eventInit) {
			InitAnimationEvent(m_stepSndFrames, "C_Step", "PlaySndStepListener");
			InitAnimationEvent(m_trotSndFrames, "C_Trot", "PlaySndTrotListener");
			
			InitAnimationEvent(m_glpSlowSndFrames, "C_Glp_Slow", "PlaySndGlpSlowListener");
			InitAnimationEvent(m_glpAvgSndFrames, "C_Glp_Avg", "PlaySndGlpAvgListener");
			InitAnimationEvent(m_glpFastSndFrames, "C_Glp_Fast", "PlaySndGlpFastListener");
			
			// The idle clip carries several listener sets: hoof steps, one breath at frame 70, and
			// further below the tired breath, rings and straps.
			InitAnimationEvent(m_idleStepSndFrames, "C_StandStill_01", "PlaySndIdleStepListener");
			InitAnimationEvent(m_idleBreathSndFrames, "C_StandStill_01", "PlaySndIdleBreathListener");
			
			// Defeat, neutral and victory reuse the idle step listener; victory also gets a long
			// ring sound.
			InitAnimationEvent(m_defeatSndFrames, "K_Defeat", "PlaySndIdleStepListener");
			InitAnimationEvent(m_neutralSndFrames, "K_Neutral", "PlaySndIdleStepListener");
			InitAnimationEvent(m_victorySndFrames, "K_Victory", "PlaySndIdleStepListener");
			InitAnimationEvent(m_victoryAnneauxSndFrames, "K_Victory", "PlaySndAnneauxLongListener");
			
			InitAnimationEvent(m_rotationL60FastSndFrames, "Rotation_L60", "PlaySndRotationL60Listener");
			InitAnimationEvent(m_rotationR60FastSndFrames, "Rotation_R60", "PlaySndRotationR60Listener");
			
			InitAnimationEvent(m_rotationL120FastSndFrames, "Rotation_L120", "PlaySndRotationL120Listener");
			InitAnimationEvent(m_rotationR120FastSndFrames, "Rotation_R120", "PlaySndRotationR120Listener");
			
			InitAnimationEvent(m_jumpAvgGoodSndFrames, "C_Jump_Avg_Good", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpAvgBadSndFrames, "C_Jump_Avg_Bad", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpHighGoodSndFrames, "C_Jump_High_Good", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpHighBadSndFrames, "C_Jump_High_Bad", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpLongGoodSndFrames, "C_Jump_Long_Good", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpLongBadSndFrames, "C_Jump_Long_Bad", "PlaySndJumpStepListener");

			// Every jump clip gets take-off at frame 18 and landing at frame 40 from the same two
			// arrays.
			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_Avg_Good", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_Avg_Good", "PlaySndJumpStartListener");

			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_Avg_Bad", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_Avg_Bad", "PlaySndJumpStartListener");

			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_Long_Good", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_Long_Good", "PlaySndJumpStartListener");

			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_Long_Bad", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_Long_Bad", "PlaySndJumpStartListener");

			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_High_Good", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_High_Good", "PlaySndJumpStartListener");

			InitAnimationEvent(m_jumpAvgGoodLandSndFrames, "C_Jump_High_Bad", "PlaySndJumpLandListener");
			InitAnimationEvent(m_jumpAvgGoodStartSndFrames, "C_Jump_High_Bad", "PlaySndJumpStartListener");

			// The jump breath hangs on the slow gallop clip at frame 15, not on a jump clip.
			InitAnimationEvent (m_JumpBreathFrames, "C_Glp_Slow", "PlayJumpBreathListener");

			// C_Jump_Contrebas has its own step, landing and take-off frames.
			InitAnimationEvent(m_jumpContrebasStepSndFrames, "C_Jump_Contrebas", "PlaySndJumpStepListener");
			InitAnimationEvent(m_jumpContrebasLandSndFrames, "C_Jump_Contrebas", "PlaySndJumpLandListener"); 
			InitAnimationEvent(m_jumpContrebasStartSndFrames, "C_Jump_Contrebas", "PlaySndJumpStartListener");

			// The refusal clip mixes walk and trot hoof sounds with a whinny, two breaths, straps
			// and rings.
			InitAnimationEvent(m_refusalStepSndFrames, "C_Refusal_01", "PlaySndStepListener"); 
			InitAnimationEvent(m_refusalTrotSndFrames, "C_Refusal_01", "PlaySndTrotListener"); 
			InitAnimationEvent(m_refusalWhinnySndFrames, "C_Refusal_01", "PlaySndBadWhinnyListener"); 
			InitAnimationEvent(m_refusalBreathSndFrames1, "C_Refusal_01", "PlaySndBreath1Listener"); 
			InitAnimationEvent(m_refusalBreathSndFrames2, "C_Refusal_01", "PlaySndBreath2Listener");
			InitAnimationEvent(m_refusalSanglesSndFrames, "C_Refusal_01", "PlaySndSanglesListener");
			InitAnimationEvent(m_refusalAnneauxSndFrames, "C_Refusal_01", "PlaySndAnneauxListener");
							
			// Frame-0 events fire the tired-breath listener each time these loops restart; the
			// idle clip gets a second one at frame 30.
			InitAnimationEvent(new int [2] { 0,30 }, "C_StandStill_01", "PlaySndBreathTiredListener");
			InitAnimationEvent(new int [1] { 0 }, "C_Step", "PlaySndBreathTiredListener");
			InitAnimationEvent(new int [1] { 0 }, "C_Trot", "PlaySndBreathTiredListener");
			InitAnimationEvent(new int [1] { 0 }, "C_Glp_Slow", "PlaySndBreathTiredListener");
			
			// Ring and strap sounds are layered on the idle, gait and turn clips; left and right
			// turns share frame arrays.
			InitAnimationEvent(m_anneauxIdleSndFrames, "C_StandStill_01", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxLongsIdleSndFrames, "C_StandStill_01", "PlaySndAnneauxLongListener");
			InitAnimationEvent(m_anneauxStepSndFrames, "C_Step", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxTrotSndFrames, "C_Trot", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxSndFrames, "C_Glp_Slow", "PlaySndAnneauxListener");
			
			InitAnimationEvent(m_anneauxR60SndFrames, "Rotation_L60", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxR60SndFrames, "Rotation_R60", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxR120SndFrames, "Rotation_L120", "PlaySndAnneauxListener");
			InitAnimationEvent(m_anneauxR120SndFrames, "Rotation_R120", "PlaySndAnneauxListener");
			
			InitAnimationEvent(m_sanglesIdleSndFrames, "C_StandStill_01", "PlaySndSanglesIdleListener");
			InitAnimationEvent(m_sanglesSndFrames, "C_Step", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesSndFrames, "C_Trot", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesSndFrames, "C_Glp_Slow", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesR60SndFrames, "Rotation_L60", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesR60SndFrames, "Rotation_R60", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesR120SndFrames, "Rotation_L120", "PlaySndSanglesListener");
			InitAnimationEvent(m_sanglesR120SndFrames, "Rotation_R120", "PlaySndSanglesListener");
			
			m_eventInit = true;
		}
	}

	/// <summary>
	/// Checks clips in priority order, so only the first playing one counts each frame. Standing
	/// and stepping arm the trot cue, and trotting marks m_prevAnimState; the cue itself is decided
	/// on entering the slow gallop.
	/// </summary>
	void Update()
	{
		if (m_anim.IsPlaying ("C_StandStill_01")) {

			m_timeStep += Time.deltaTime;
			m_time += Time.deltaTime;
			m_prevAnimState = "C_StandStill_01";
			
			if (m_timeStep > delayBeforeStartStep) {
				m_startMoveStepSound = true;
			}
			
			m_startMoveTrotSound = true;
			
		} else if (m_anim.IsPlaying ("C_Step")) {
			
			m_time += Time.deltaTime;
			m_timeStep = 0.0f;
			m_startMoveTrotSound = true;
			
		} else if (m_anim.IsPlaying ("C_Trot")) {
			
			m_prevAnimState = "C_Trot";
			m_time += Time.deltaTime;
			m_timeStep = 0.0f;
			
		} else if (m_anim.IsPlaying ("C_Glp_Slow")) {					
			
			// Example: standing 2 s then trotting 1.5 s gives m_time 3.5 > 3, so the gallop plays
			// the cue once. Going straight from Step to gallop leaves m_prevAnimState at the
			// standstill value, so no cue plays.
			if (m_prevAnimState == "C_Trot" && m_time > delayBeforeStartTrot && m_startMoveTrotSound) {
				PlayStartMoveTrotSound ();
				m_startMoveTrotSound = false;
			}
			
			// Any gallop or other clip resets both timers, so the next start-moving cue needs a
			// fresh stand or trot.
			m_prevAnimState = "";
			m_time = 0.0f;
			m_timeStep = 0.0f;
		
		} else {
			
			m_prevAnimState = "";
			m_time = 0.0f;
			m_timeStep = 0.0f;
		}
	}	
	
	/// <summary>
	/// Shares m_moveAudioSource with the start-move cues: a call while any of them is playing is
	/// dropped rather than interrupting it. The clip is picked uniformly, and the array must be
	/// non-empty since Range(0, 0) returns 0.
	/// </summary>
	public void PlayWrongWaySound() {
		if (!m_moveAudioSource.audio.isPlaying) {
			m_moveAudioSource.audio.volume  = 0.7f;
			m_moveAudioSource.audio.clip    = m_wrongWayAudioClips [UnityEngine.Random.Range (0, m_wrongWayAudioClips.Length)];
			m_moveAudioSource.audio.Play();
		}
	}

	/// <summary>
	/// Same skip-if-busy rule; Update calls it at the trot-to-gallop transition, at volume 0.7.
	/// </summary>
	public void PlayStartMoveTrotSound() {
		if (!m_moveAudioSource.audio.isPlaying) {
			m_moveAudioSource.audio.volume  = 0.7f;
			m_moveAudioSource.audio.clip    = m_startMoveAudioClips [UnityEngine.Random.Range (0, m_startMoveAudioClips.Length)];
			m_moveAudioSource.audio.Play();
		}
	}

	/// <summary>
	/// Quieter 0.4 cue from its own clip array, same skip-if-busy rule.
	/// </summary>
	public void PlayStartMoveStepSound() {
		if (!m_moveAudioSource.audio.isPlaying) {
			m_moveAudioSource.audio.volume  = 0.4f;
			m_moveAudioSource.audio.clip    = m_startMoveStepAudioClips [UnityEngine.Random.Range (0, m_startMoveStepAudioClips.Length)];
			m_moveAudioSource.audio.Play();
		}
	}
	
	/// <summary>
	/// Disarms the flag even when the play was skipped because the source was busy.
	/// </summary>
	public void PlayStartMoveStepSoundOnClick() {
			PlayStartMoveStepSound ();
			m_startMoveStepSound = false;
	}

	public void SetStartMoveSound() {
		m_startMoveStepSound = true;
	}

	public void EnableSuccess() {
		m_success = true;
	}
	
	public void DisableSuccess() {
		m_success = false;
	}

	public void ResetStepFlow() {
		for(int i=0; i<m_stepFlow.Length; i++) {
			m_stepFlow[i] = false;
		}
	}

	/// <summary>
	/// Walks the flags until the first false one. Trace with four flags all true: i reaches 4, the
	/// loop stops and 4 &gt;= 4 returns true. If flag 1 is false, i stops at 1 and 1 &gt;= 4 is
	/// false. An empty array returns true.
	/// </summary>
	public bool IsStepFlowComplete() {

		int i = -1;
		
		do {
			
			i++;
			
		} while(i < m_stepFlow.Length && m_stepFlow[i]);
		
		return (i >= m_stepFlow.Length);
	}

	/// <summary>
	/// With the first two flags set this logs "--- StepFlow : [XX--]".
	/// </summary>
	public void DisplayStepFlow() {

		string flowStr = "--- StepFlow : [";

		for(int i=0; i<m_stepFlow.Length; i++) {

			if (m_stepFlow[i]) {
				flowStr += 'X';
			}  else {
				flowStr += '-';
			}
		}

		flowStr += "]";

		Debug.Log(flowStr);
	}

	/// <summary>
	/// Converts each frame to seconds rounded to two places: at 30 fps, frame 16 gives 0.5333,
	/// stored as 0.53. A missing clip logs and adds nothing.
	/// </summary>
	private void InitAnimationEvent (int[] sndFrames, string animState, string callbackFunction)
	{	

		if (m_anim[animState]!=null) {
			for (int i = 0; i < sndFrames.Length; i++) {
				AnimationEvent animEvent = new AnimationEvent();
			
				animEvent.time  					= (float)System.Math.Round((double)(sndFrames[i]/m_anim[animState].clip.frameRate), 2);
				animEvent.functionName 				= callbackFunction;
			
				// Only logged; the event is still added and will not fire within the clip.
				if (animEvent.time > m_anim[animState].clip.length) {
					Debug.LogError(animState + " sound event after anim length");
				}
			
				m_anim[animState].clip.AddEvent(animEvent);
			}
		} else {
				Debug.LogError ("--- " + animState + " does not exist"); 
		}
	}

	/// <summary>
	/// The two terms reduce to 15 × (threshold − endurance) / max. With max 1000, threshold 400 and
	/// endurance 380: (1 − 0.38) × 15 = 9.3 minus 0.6 × 15 = 9 gives 0.3. At or above the threshold
	/// the result is clamped to 0; far below, to m_breathMaxVol.
	/// </summary>
	public float ComputeBreathVolume()
	{
		float vol = ((1.0f - m_MoveClass.GetEndurance()/m_MoveClass.GetEnduranceMax())*15.0f) - ((m_MoveClass.GetEnduranceMax() - m_breathThreshold)/m_MoveClass.GetEnduranceMax()*15.0f);
		
		if (vol < 0.0f) 
			vol = 0.0f;
		
		if (vol > m_breathMaxVol) 
			vol = m_breathMaxVol;
		
		return vol;
	}  

	/// <summary>
	/// Logs each element on its own line, prefixed with " | ".
	/// </summary>
	public static void PrintValues( System.Collections.IEnumerable myCollection )  
	{  
		System.Collections.IEnumerator myEnumerator = myCollection.GetEnumerator();  

		while ( myEnumerator.MoveNext() )
			Debug.Log ( " | " + myEnumerator.Current );
	}  

	/// <summary>
	/// Sets the pitch of the AudioSource on this object, not of the move audio source.
	/// </summary>
	public void setPitch(float pitchValue)
	{
		audio.pitch = pitchValue;
	}

	/// <summary>
	/// Jump mode lowers this object's pitch to 0.7; DisableJumpMode returns it to 1.0.
	/// </summary>
	public void EnableJumpMode()
	{
		setPitch(0.7f);
		m_jumpMode = true;				
	}

	public void DisableJumpMode()
	{
		setPitch(1.0f);
		m_jumpMode = false;		
	}
	
	/// <summary>
	/// Decides whether PlayJumpInputs raises the alternate music.
	/// </summary>
	public void EnableAltBgMusicSuccess()
	{
		m_altBgMusic = true;			
	}
	
	public void DisableAltBgMusicSuccess()
	{
		m_altBgMusic = false;		
	}

	/// <summary>
	/// First call of the jump sequence: main music capped at 0.4 and ambient at 0.3, both only when
	/// BgMusic was found. PlayPostJump restores them to 1.0.
	/// </summary>
	public void PlayPreJump()
	{
		if (m_bgMusic != null)
		{

			if (bgSoundsMainScript != null)
			{
				bgSoundsMainScript.SetBgMaxVolume(0.4f);
			}

			if (ambiantSoundsMainScript != null)
			{
				ambiantSoundsMainScript.SetAmbiantMaxVolume(0.3f);
			}
		}

		// Records that the pre-jump step ran; PlayPostJump clears it.
		if (!m_preJumpPlayed) {
			m_preJumpPlayed = true;
		}
	}

	/// <summary>
	/// Brings the alternate music in at 0.4 during the jump input phase, only while m_altBgMusic is
	/// set.
	/// </summary>
	public void PlayJumpInputs () {
		if (m_bgMusicAlt != null && m_altBgMusic) {
			m_bgMusicAlt.audio.volume = 0.4f;
		}
	}

	/// <summary>
	/// Silences the alternate music at the jump itself.
	/// </summary>
	public void PlayJump ()	{
		if (m_bgMusicAlt != null)
		{
			m_bgMusicAlt.audio.volume = 0.0f;
		}
	}

	/// <summary>
	/// Last call of the sequence: restores the music and ambient caps to full and clears the
	/// pre-jump flag.
	/// </summary>
	public void PlayPostJump()
	{
		if (m_bgMusic != null)
		{
			
			if (bgSoundsMainScript != null)
			{
				bgSoundsMainScript.SetBgMaxVolume(1.0f);
			}
			
			if (ambiantSoundsMainScript != null)
			{
				ambiantSoundsMainScript.SetAmbiantMaxVolume(1.0f);
			}
		}

		m_preJumpPlayed = false;
	}

	/// <summary>
	/// Same 0.3 ambient cap as PlayPreJump, without touching the music.
	/// </summary>
	public void lowAmbiantSounds() {
		if (ambiantSoundsMainScript != null) {
				ambiantSoundsMainScript.SetAmbiantMaxVolume(0.3f);
		}
	}

	/// <summary>
	/// Caps the main music to silence.
	/// </summary>
	public void turnOffBgMusic() {
		if (m_bgMusic != null) {
			bgSoundsMainScript.SetBgMaxVolume(0.0f);
		}	
	}

	/// <summary>
	/// Returns the ambient cap to full.
	/// </summary>
	public void restoreAmbiantSounds() {
		if (ambiantSoundsMainScript != null) {
				ambiantSoundsMainScript.SetAmbiantMaxVolume(1.0f);
		}
	}
}
