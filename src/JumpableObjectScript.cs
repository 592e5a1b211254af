/*
 * Watches the player's horse, found through its MoveToPosScript under the Player tag, and runs one
 * fence's jump. If the horse enters the approach zone behind the fence heading toward it, a
 * heading that is too wide triggers a refusal; otherwise the autopilot approach starts. A jump
 * clock, m_JumpTime, rises to 0 at the jump's start and is scaled by the move script's speed
 * factor. During the Inputs phase clicks are counted in three timed windows, and these counts
 * choose the good or bad jump animation and the success sound. MoveToPosScript ends the sequence
 * by calling Deactivate.
 */
using UnityEngine;

// A fence. Its forward axis is the jump direction: the horse comes from behind it and lands in
// front of it. Times of the jump timeline are in game seconds, 0 being the start of the jump
// animation; before it they are negative.
public
class
JumpableObjectScript
: MonoBehaviour {

	/// <summary>
	/// The autopilot holds this speed and begins the jump at m_JumpStartDistance. StartApproach
	/// uses both values to set the clock.
	/// </summary>
	public
	float
	m_SpeedTargetBeforeJump = 6.0f;
	
	public
	float
	m_SpeedFactor = 0.5f;
	
	/// <summary>
	/// Together with m_ApproachHalfWidth this forms the trigger zone: up to 20 units behind the
	/// fence along the jump direction and at most 4 units to either side.
	/// </summary>
	public
	float
	m_ApproachDistance = 20.0f;
	
	public
	float
	m_ApproachHalfWidth = 4.0f;
	
	/// <summary>
	/// A heading more than this many degrees off the jump direction, but still under 90, is
	/// refused.
	/// </summary>
	public
	float
	m_MaxApproachAngle = 40.0f;
	
	public
	float
	m_JumpStartDistance = 6.0f;
	
	/// <summary>
	/// With the defaults, inputs open at -1.6 and the windows are [-1.3,-1.0), [-0.8,-0.5) and
	/// [-0.3,0.0), so the last window closes exactly when the jump starts.
	/// </summary>
	public
	float
	m_InputsStartTime = -1.6f;
	
	public
	float
	m_FirstWindowTime = -1.3f;
	
	public
	float
	m_WindowInterval = 0.5f;
	
	public
	float
	m_WindowDuration = 0.3f;
	
	public
	float
	m_StopDistanceAfterJump = 10.0f;
	
	public
	string
	m_GoodJumpAnimation = "C_Jump_Avg_Good";
	
	public
	string
	m_BadJumpAnimation = "C_Jump_Avg_Bad";
	
	enum
	JumpPhase
	{
		Waiting,
		Approach,
		Inputs,
		Jumping,
		Refused,
		Done
	}
	
	enum
	IndicatorState
	{
		Hidden,
		Far,
		Near,
		Go
	}
	
	const
	int
	m_NbWindows = 3;
	
	JumpPhase
	m_Phase = JumpPhase.Waiting;
	
	IndicatorState
	m_Indicator = IndicatorState.Hidden;
	
	/// <summary>
	/// Set from outside. WatchApproach runs only while this is true and m_Validated is false, and
	/// Deactivate clears it.
	/// </summary>
	bool
	m_Jumpable;
	
	/// <summary>
	/// Only Deactivate sets this, whether after a jump or after a refusal, and nothing in this
	/// class clears it, so a fence is watched for a single attempt.
	/// </summary>
	bool
	m_Validated;
	
	bool
	m_Paused;
	
	int
	m_NbSuccess;
	
	/// <summary>
	/// Set by a click while no unhit window is open, including a second click in a window already
	/// hit.
	/// </summary>
	bool
	m_ClickedOutsideWindow;
	
	int
	m_NbRefusals;
	
	float
	m_JumpTime;
	
	bool[]
	m_WindowHit = new bool[m_NbWindows];
	
	bool[]
	m_WindowClosed = new bool[m_NbWindows];
	
	MoveToPosScript
	m_MoveScript;
	
	HorseSoundManager
	m_HorseSoundManager;
	
	CameraPickScript
	m_CameraPickScript;
	
	InGameGUIScript
	m_GUIScript;
	
	
	void
	Start()
	{
		GameObject player = GameObject.FindWithTag( "Player" );
		if( player ) {
			m_MoveScript = (MoveToPosScript) player.GetComponentInChildren( typeof(MoveToPosScript) );
		}
		
		if( m_MoveScript ) {
			m_HorseSoundManager = (HorseSoundManager) m_MoveScript.GetComponent( "HorseSoundManager" );
			m_CameraPickScript = (CameraPickScript) m_MoveScript.GetComponent( "CameraPickScript" );
		}
	}
	
	public
	void
	SetGUIScript( InGameGUIScript GUIScript )
	{
		m_GUIScript = GUIScript;
	}
	
	public
	void
	DestroyAll()
	{
		Destroy( gameObject );
	}
	
	public
	void
	PauseGame()
	{
		m_Paused = true;
	}
	
	public
	void
	RestoreGame()
	{
		m_Paused = false;
	}
	
	public
	bool
	GetJumpable()
	{
		return
		m_Jumpable;
	}
	
	public
	void
	SetJumpable( bool jumpable )
	{
		m_Jumpable = jumpable;
	}
	
	public
	bool
	IsValidated()
	{
		return
		m_Validated;
	}
	
	public
	int
	GetNbRefusals()
	{
		return
		m_NbRefusals;
	}
	
	public
	int
	NbSuccess()
	{
		return
		m_NbSuccess;
	}
	
	public
	bool
	ClickedOutsideWindow()
	{
		return
		m_ClickedOutsideWindow;
	}
	
	public
	float
	GetSpeedFactor()
	{
		return
		m_SpeedFactor;
	}
	
	public
	float
	GetStopDistanceAfterJump()
	{
		return
		m_StopDistanceAfterJump;
	}
	
	// the outcome test of MoveToPosScript's end of jump and of CSOScript's penalties
	bool
	JumpMissed()
	{
		// A jump counts as missed with no hits, or with exactly one hit and no stray click. Two or
		// three hits count as good, and so does one hit together with a stray click.
		return
		m_NbSuccess == 0 || ( m_NbSuccess == 1 && !m_ClickedOutsideWindow );
	}
	
	public
	string
	GetJumpAnimation()
	{
		if( JumpMissed() ) {
			return
			m_BadJumpAnimation;
		}
		return
		m_GoodJumpAnimation;
	}
	
	// called by MoveToPosScript at the end of the jump (false) or of the refusal (true)
	public
	void
	Deactivate( bool refused )
	{
		// Repeated calls do nothing, so a second call cannot replay the post-jump sounds.
		if( m_Phase == JumpPhase.Done ) {
			return;
		}
		
		m_Phase = JumpPhase.Done;
		m_Validated = true;
		m_Jumpable = false;
		SetIndicator( IndicatorState.Hidden );
		
		// A refusal returns here because the jump sound mode, the camera pause and the cinematic
		// fade are started only by StartApproach, which a refusal never reaches.
		if( refused ) {
			return;
		}
		
		if( m_HorseSoundManager ) {
			m_HorseSoundManager.PlayPostJump();
			m_HorseSoundManager.DisableJumpMode();
			m_HorseSoundManager.DisableSuccess();
		}
		
		if( m_CameraPickScript ) {
			m_CameraPickScript.RestoreGame();
		}
		
		if( m_GUIScript ) {
			m_GUIScript.FadeOutFromBlackBorders();
		}
	}
	
	
	void
	Update()
	{
		// Without a move script, found in Start, the fence never reacts.
		if( m_Paused || !m_MoveScript ) {
			return;
		}
		
		if( m_Phase == JumpPhase.Waiting ) {
			if( m_Jumpable && !m_Validated ) {
				WatchApproach();
			}
			return;
		}
		
		// In Jumping, Refused and Done the clock stops, and MoveToPosScript carries the rest of
		// the sequence.
		if( m_Phase != JumpPhase.Approach && m_Phase != JumpPhase.Inputs ) {
			return;
		}
		
		// The clock is scaled by the move script's speed factor, so slowed time also stretches the
		// input windows.
		m_JumpTime += Time.deltaTime * m_MoveScript.GetSpeedFactor();
		
		// Runs once, at the Approach to Inputs change, which is when the move script is told to
		// slow time.
		if( m_Phase == JumpPhase.Approach && m_JumpTime >= m_InputsStartTime ) {
			m_Phase = JumpPhase.Inputs;
			m_MoveScript.SetAutopilotTimeSlow( this );
			if( m_HorseSoundManager ) {
				m_HorseSoundManager.PlayJumpInputs();
			}
		}
		
		if( m_Phase == JumpPhase.Approach ) {
			SetIndicator( IndicatorState.Far );
			return;
		}
		
		UpdateInputs();
		
		// At 0 the success sound is fixed from the same JumpMissed test that picks the jump
		// animation.
		if( m_JumpTime >= 0.0f ) {
			m_Phase = JumpPhase.Jumping;
			SetIndicator( IndicatorState.Hidden );
			
			if( m_HorseSoundManager ) {
				if( JumpMissed() ) {
					m_HorseSoundManager.DisableSuccess();
				} else {
					m_HorseSoundManager.EnableSuccess();
				}
				m_HorseSoundManager.PlayJump();
			}
		}
	}
	
	void
	WatchApproach()
	{
		if( m_MoveScript.UnderControl() || m_MoveScript.MissionFinished() || m_MoveScript.GetSpeed() <= 0.0f ) {
			return;
		}
		
		Vector3
		jumpDir = transform.forward;
		jumpDir.y = 0.0f;
		jumpDir.Normalize();
		
		Vector3
		fenceToHorse = m_MoveScript.transform.position - transform.position;
		fenceToHorse.y = 0.0f;
		
		// before is the distance behind the fence along the jump direction and is positive only
		// behind it. aside is the sideways offset. A horse 10 units behind and 2 to the side gives
		// before 10 and aside ±2, which lies inside the default zone.
		float
		before = -Vector3.Dot( fenceToHorse, jumpDir );
		
		float
		aside = Vector3.Dot( fenceToHorse, Vector3.Cross( Vector3.up, jumpDir ) );
		
		if( before <= 0.0f || before > m_ApproachDistance || Mathf.Abs( aside ) > m_ApproachHalfWidth ) {
			return;
		}
		
		Vector3
		heading = m_MoveScript.transform.forward;
		heading.y = 0.0f;
		
		float
		angle = Vector3.Angle( heading, jumpDir );
		
		// A horse at 90 degrees or more moves sideways or away from the jump, so it is neither
		// refused nor started.
		if( angle >= 90.0f ) {
			return;
		}
		
		if( angle > m_MaxApproachAngle ) {
			Refuse();
		} else {
			// The full flat distance, including the sideways offset, sets the starting clock.
			StartApproach( fenceToHorse.magnitude );
		}
	}
	
	void
	Refuse()
	{
		// The Refused phase halts Update until MoveToPosScript calls Deactivate(true).
		m_Phase = JumpPhase.Refused;
		++m_NbRefusals;
		
		// the refusal sequence of MoveToPosScript runs only while its target is not reached
		m_MoveScript.SetNewTarget( transform.position, true );
		m_MoveScript.SetRefusal( gameObject );
		
		TutorialScript.Broadcast( TutorialScript.TypeMessage.JumpingRefusal, null );
	}
	
	/// <summary>
	/// Resets the input results and starts the clock. At a distance of 18 with a start distance of
	/// 6 and a speed of 6, the clock starts at -(18-6)/6 = -2, and inputs open 0.4 scaled seconds
	/// later, at -1.6.
	/// </summary>
	void
	StartApproach( float distance )
	{
		m_Phase = JumpPhase.Approach;
		m_NbSuccess = 0;
		m_ClickedOutsideWindow = false;
		for( int i = 0 ; i < m_NbWindows ; ++i ) {
			m_WindowHit[i] = false;
			m_WindowClosed[i] = false;
		}
		
		// the autopilot keeps m_SpeedTargetBeforeJump and starts the jump at m_JumpStartDistance
		m_JumpTime = -( distance - m_JumpStartDistance ) / m_SpeedTargetBeforeJump;
		
		m_MoveScript.SetAutoPilot( gameObject );
		
		if( m_HorseSoundManager ) {
			m_HorseSoundManager.m_landed = false;
			m_HorseSoundManager.EnableJumpMode();
			m_HorseSoundManager.PlayPreJump();
		}
		
		if( m_CameraPickScript ) {
			m_CameraPickScript.PauseGame();
		}
		
		if( m_GUIScript ) {
			m_GUIScript.FadeOutToCinematic();
		}
		
		TutorialScript.Broadcast( TutorialScript.TypeMessage.JumpingAutopilotStart, null );
	}
	
	void
	UpdateInputs()
	{
		// With the defaults, an interval of 0.5 and a duration of 0.3, the windows never overlap.
		// If they did overlap, the later window would win.
		int
		openWindow = -1;
		
		for( int i = 0 ; i < m_NbWindows ; ++i ) {
			float windowStart = m_FirstWindowTime + i * m_WindowInterval;
			
			if( m_JumpTime >= windowStart && m_JumpTime < windowStart + m_WindowDuration ) {
				openWindow = i;
			} else if( m_JumpTime >= windowStart + m_WindowDuration && !m_WindowClosed[i] ) {
				m_WindowClosed[i] = true;
				if( !m_WindowHit[i] ) {
					TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOInputMissed, null );
				}
			}
		}
		
		SetIndicator( openWindow >= 0 ? IndicatorState.Go : IndicatorState.Near );
		
		// Either mouse button counts as a click, and each window can score at most one success.
		if( Input.GetMouseButtonDown( 0 ) || Input.GetMouseButtonDown( 1 ) ) {
			if( openWindow >= 0 && !m_WindowHit[openWindow] ) {
				m_WindowHit[openWindow] = true;
				++m_NbSuccess;
				TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOInputOkay, null );
			} else {
				m_ClickedOutsideWindow = true;
				TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOInputOutOfWindow, null );
			}
		}
	}
	
	void
	SetIndicator( IndicatorState state )
	{
		// Only a change of state is broadcast, and a change to Hidden broadcasts nothing.
		if( state == m_Indicator ) {
			return;
		}
		
		m_Indicator = state;
		
		if( state == IndicatorState.Far ) {
			TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOIndicatorFarState, null );
		} else if( state == IndicatorState.Near ) {
			TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOIndicatorNearState, null );
		} else if( state == IndicatorState.Go ) {
			TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOIndicatorGoState, null );
		}
	}
}
