/*
 * Drives a horse character every frame. It turns a picked destination into a smoothed steering
 * target and keeps a history of earlier targets. It then moves speed and heading toward that
 * target, checking for obstacles in a collision texture and in tagged colliders, keeps the body on
 * the ground, and picks locomotion animations by speed. Awake must run before Update because it
 * allocates the target history and the controller queue, and it reads per-level values indexed by
 * profile points. When m_AlternativeSystem is set, MoveIteration advances one step either for the
 * live m_FrameData on the horse's transform or for a scratch FrameData on helper sphere
 * transforms, so Update can simulate ahead and drop targets whose simulated path ends blocked.
 * Jumpable objects queue themselves through SetAutoPilot or SetRefusal, which hand steps to
 * autopilot or to a timed refusal, fade and teleport sequence.
 */
using UnityEngine;

public partial
class
MoveToPosScript
: MonoBehaviour {

	public 
	string
  	m_MissionName;
  
  	/// <summary>
  	/// Awake reads the entry at index m_EndurancePoints, so the points must be a valid index into
  	/// this array.
  	/// </summary>
  	public
  	float[]
  	m_EnduranceLevelValues;

  	public
  	int
  	m_EndurancePoints;

  	/// <summary>
  	/// Read in Awake at index m_SpeedPoints, together with the acceleration and braking time arrays
  	/// below, so all three need an entry at that index.
  	/// </summary>
  	public
  	float[]
  	m_MaxSpeedLevelValues;

  	public
  	float[]
  	m_AccelTimeLevelValues;
  
  	public
  	float[]
  	m_BrakeTimeLevelValues;
  
  	public
  	int
  	m_SpeedPoints;

  	/// <summary>
  	/// GetHorseJumpingLevel looks this up with m_JumpPoints.
  	/// </summary>
  	public
  	int[]
  	m_JumpLevelValues;

  	public
  	int
  	m_JumpPoints;
  
  	/// <summary>
  	/// Caps on in-place rotation rate, in radians per second, since they feed RotateTowards after
  	/// multiplying by frame time; the fast cap is used for the largest angles.
  	/// </summary>
  	public
  	float
  	m_TurnSpeedAtStop;

  	public
  	float
  	m_FastTurnSpeedAtStop;
  
  	/// <summary>
  	/// IncreaseSpeed starts from rest directly at this value and DecreaseSpeed drops anything below
  	/// it to zero.
  	/// </summary>
  	public
  	float
  	m_MinSpeed;
      
  	/// <summary>
  	/// Distance at or beyond which MoveIteration asks for full speed; closer targets scale the
  	/// target speed down linearly.
  	/// </summary>
  	public
  	float
  	m_PointDistanceForMaxSpeed;
  
  	/// <summary>
  	/// Degree thresholds: MoveIteration compares them with the angle to the target to choose
  	/// in-place turning, and Update converts them with Deg2Rad to compare with rotation speed when
  	/// choosing the 60 or 120 rotation animation.
  	/// </summary>
  	public
  	float
  	m_AngleRotationSurPlace1;
  
  	public
  	float
  	m_AngleRotationSurPlace2;
	
	/// <summary>
	/// Multiplies movement steps, elapsed time and animation playback. PauseGame sets it to 0,
	/// SetAutopilotTimeSlow to 0.3 and SetAutoPilot to the jumpable object's factor, and
	/// RestoreGame puts back m_PreviousSpeedFactor.
	/// </summary>
	float
  	m_SpeedFactor = 1.0f;
	
	float
	m_PreviousSpeedFactor;
  
  	float
  	m_FullSpeed;
  
  	float
  	m_TimeToReachMaxSpeed;

  	float
  	m_TimeToStop;

    float
	m_MaxEndurance;
  
  	string
	m_CurrentJumpingAnimation;
	
	bool
	m_Paused;

	float
	m_JumpingAnimationTimer;
  	
	/// <summary>
	/// Game time scaled by m_SpeedFactor; the refusal wait, the end of a real jump and the rider
	/// impulsion cycle are all measured against it, so they stretch when time slows.
	/// </summary>
	float
  	m_ElapsedTime;

      
	/// <summary>
	/// Per-step motion state, held once for the live horse and once as scratch for simulated steps;
	/// MoveIteration works on either through a ref parameter.
	/// </summary>
	struct
	FrameData
	{
		public
		float
		m_Speed;
		
		public
		float
		m_YSpeed;
		
		public
		Vector3
		m_Heading2D;

		public
		float
		m_RotationSpeed;

		public
		float
		m_TargetSpeed;
		
		public
		bool
		m_PathBlocked;
		
		public
		bool
		m_TargetReached;
		
		public
		bool
		m_FacingTarget;
		
		public
		bool
		m_Cabrement;
		
		public
		bool
		m_AutoPilot;
		
		public
		bool
		m_Jumping;
	
		public
		bool
		m_RefusalFadeOut;
		
		public
		bool
		m_Refusal;
		
		public
		bool
		m_RefusalTeleportWait;
		
		public
		float
		m_RefusalTeleportTimer;
		
		/// <summary>
		/// Gives a fresh state with a forward heading, no speed and m_TargetReached true. A field
		/// of this struct that never runs this constructor starts all-zero instead, with a zero
		/// heading and m_TargetReached false.
		/// </summary>
		FrameData( float f )
		{
			m_Speed			= 0.0f;
			m_YSpeed		= 0.0f;
			m_Heading2D		= Vector3.forward;
			m_RotationSpeed	= 0.0f;
			m_TargetSpeed	= 0.0f;
			m_PathBlocked	= false;
			m_TargetReached	= true;
			m_FacingTarget	= false;
			m_Cabrement		= false;
			m_AutoPilot		= false;
			m_Jumping		= false;
			m_Refusal		= false;
			m_RefusalFadeOut = false;
			m_RefusalTeleportWait = false;
			m_RefusalTeleportTimer = 0.0f;
		}
		
		/// <summary>
		/// Copies live state into scratch state before a simulation; m_PathBlocked is cleared
		/// rather than copied, so the simulation reports only the blocking it finds itself.
		/// </summary>
		public
		void
		CopyFrom( FrameData
		          data )
		{
			m_Speed				= data.m_Speed;
			m_YSpeed			= data.m_YSpeed;
			m_Heading2D			= data.m_Heading2D;
			m_RotationSpeed		= data.m_RotationSpeed;
			m_TargetSpeed		= data.m_TargetSpeed;
			m_PathBlocked		= false;
			m_TargetReached		= data.m_TargetReached;	
			m_FacingTarget		= data.m_FacingTarget;	
			m_Cabrement			= data.m_Cabrement;
			m_AutoPilot			= data.m_AutoPilot;
			m_Jumping			= data.m_Jumping;
			m_Refusal			= data.m_Refusal;
			m_RefusalTeleportWait = data.m_RefusalTeleportWait;
			m_RefusalTeleportTimer	= data.m_RefusalTeleportTimer; 
		}
	}
	
	/// <summary>
	/// Set by FinishMission; while it is true, MoveIteration keeps target speed and rotation at
	/// zero. The lost, won and neutral flags only choose which standstill animation Update plays.
	/// </summary>
	bool
	m_MissionFinished;

    bool
	m_MissionLost;
	
	bool
	m_MissionWon;
	
	bool
	m_MissionNeutral;

	public
	bool
	MissionFinished()
	{
		return m_MissionFinished;
	}
	
	/// <summary>
	/// CameraPickScript must be on this object, since its result is used directly to lock picking.
	/// </summary>
	public
	void
	FinishMission()
	{
		m_MissionFinished = true;
		CameraPickScript camp = (CameraPickScript)GetComponent("CameraPickScript");
		camp.LockPicking( true );
	}
	
	/// <summary>
	/// Each outcome setter raises its flag before FinishMission, so the next Update can play
	/// K_Defeat, K_Victory or K_Neutral once the horse stands still and is not turning.
	/// </summary>
	public
	void
	LoseMission()
	{
		m_MissionLost = true;
		FinishMission();
	}
	
	public
	void
	WinMission()
	{
		m_MissionWon = true;
		FinishMission();
	}
	
	public
	void
	MissionNeutral()
	{
		m_MissionNeutral = true;
		FinishMission();
	}
	
	/// <summary>
	/// Aligns the transform at once, using the normal of the last ground hit in m_Hit, without
	/// waiting for the next step.
	/// </summary>
	public
	void
	SetHeading2D( Vector3 heading2D )
	{
		m_FrameData.m_Heading2D = heading2D;
		Transform trs = transform;
		UpdateRotationWithSlope( ref trs, ref heading2D );
	}
	
	FrameData
	m_FrameData;
  
	/// <summary>
	/// Scratch state advanced by the look-ahead loops in Update; ExtrapolatedPathBlocked reports
	/// its m_PathBlocked after the most recent simulation.
	/// </summary>
	FrameData
	m_ExtrapolatedFrameData;
  
  /// <summary>
  /// Steering targets, newest at index 0. Update shifts every entry down a slot whenever it moves
  /// slot 0 toward pickedPos, dropping the oldest of the 30, and the back-in-time control shifts
  /// them up to fall back to older targets.
  /// </summary>
  Vector3[]
  m_TargetPos;
  
  /// <summary>
  /// Latest requested destination; Update walks m_TargetPos[0] toward it over several frames unless
  /// a forced SetNewTarget writes both at once.
  /// </summary>
  Vector3
  pickedPos;
  
  /// <summary>
  /// Signed radius from GetTurnRadiusToTarget; it is positive when the target lies to the right of
  /// the heading.
  /// </summary>
  float
  turnRadiusToTarget;
  
  public
  float
  turnRadiusAtMinSpeed;
  
  public
  float
  turnRadiusAtFullSpeed;
  
  /// <summary>
  /// When stopped, UpdateHeading2Dnew rotates in place if the dot product of heading and direction
  /// to target falls below this value.
  /// </summary>
  public
  float
  inplaceTurnDot;
  
  /// <summary>
  /// Blend between the angle of the target's own arc (0) and the angle of the tightest allowed arc
  /// (1) in UpdateHeading2Dnew.
  /// </summary>
  public
  float
  mediumTurnBlendRatio;
  
  /// <summary>
  /// Each look-ahead takes m_ExtrapolNumber steps of this increment times m_SpeedFactor; for
  /// example 10 steps of 0.2 at factor 1 cover 2 seconds.
  /// </summary>
  public
  float
  m_ExtrapolTimeIncrement;
  
  public
  int
  m_ExtrapolNumber;
  
  RaycastHit
  m_Hit;
  
  /// <summary>
  /// Chooses the Update path: true uses MoveIteration with obstacle probing, look-ahead, animation
  /// and endurance; false uses the arc steering of UpdateHeading2Dnew with none of those.
  /// </summary>
  public
  bool
  m_AlternativeSystem;
  
  public
  bool
  m_BlocageParInterpolation;
  
  /// <summary>
  /// When set, Update runs a look-ahead after the real move and drops the newest targets while the
  /// simulated path stays blocked.
  /// </summary>
  public
  bool
  m_BackInTimeTrajectoryControl;
  
  /// <summary>
  /// Queue of up to five jumpable objects, with slot 0 the one in control. SetAutoPilot and
  /// SetRefusal append to it, and Update shifts it forward when a jump or refusal ends.
  /// </summary>
  GameObject[] m_Controller;
  
  float
  m_TotalDistance;
  
  /// <summary>
  /// Drained by one unit per unit of distance in the player's Update and refilled by Refuel. At
  /// zero, SetNewTarget ignores new targets and MoveIteration stops the horse.
  /// </summary>
  float
  m_HorseEndurance;
  
  /// <summary>
  /// Last gallop weights written by UpdateAnimation, returned by GetAnimWeight.
  /// </summary>
  float
  m_Anim_GlpSlow;
  
  float
  m_Anim_GlpMed;
  
  float
  m_Anim_GlpFast;
  
  ParticleEmitter
  m_ParticleEmitterTrail;
  
  public
  bool
  showDebugBoxes;
  
  TerrainData
  m_TerrainData;
  
  int
  m_TexWidth;
  
  int
  m_TexHeight;
  
  float
  m_WidthOffset;
  
  float
  m_HeightOffset;
  
  TerrainSoundEmitterScript
  m_TerrainSoundScript;
  
  CameraLateralOffsetScript
  m_CameraScript;
  
  /// <summary>
  /// Terrain points whose red channel here is 0.9 or more count as obstacles for the texture
  /// probes.
  /// </summary>
  Texture2D
  collTex;
  
  bool
  m_UseEndurance = true;
  
  GameObject
  m_FPSCamera;
  
  GameObject
  m_MainCamera;

  float
  m_ImpulsionTimer;

  /// <summary>
  /// When this is zero or more it replaces m_FullSpeed in the target speed in MoveIteration; -1
  /// means no cap, and SetNewTarget(Vector3, bool) resets it.
  /// </summary>
  float
  m_LockedMaxSpeed = -1.0f;
  
  
  public
  bool UseEndurance()
  {
	return
	m_UseEndurance;
  }
  
  public
  void DeactivateEndurance()
  {
	m_UseEndurance = false;
  }
  
  /// <summary>
  /// Set by the first unforced SetNewTarget, so the target Awake forces just ahead of the horse
  /// does not count as having started.
  /// </summary>
  bool m_StartedMoving = false;
  
  public bool StartedMoving()
  {
    return
    m_StartedMoving;
  }

  public void ResetElapsedTime()
  {
      m_ElapsedTime = 0.0f;
  }
  
  public float GetElapsedTime()
  {
      return
	  m_ElapsedTime;
  }
  
  public float GetCoveredDistance()
  {
	return
	m_TotalDistance;
  }
  
  public void ResetCoveredDistance()
  {
	m_TotalDistance = 0.0f;
  }
	
    /// <summary>
    /// Needs a LevelBlockingMap object with a LevelCollision component, and for the player a
    /// Terrain in the scene, because both are used without checks.
    /// </summary>
    void
	Awake()
	{
		m_ParticleEmitterTrail = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		m_CameraScript = (CameraLateralOffsetScript)GetComponent("CameraLateralOffsetScript");
        
        GameObject LevelBlockingMapGO = GameObject.Find( "LevelBlockingMap" );
        collTex = ((LevelCollision)LevelBlockingMapGO.GetComponent(typeof(LevelCollision))).CollisionMap;
        
		if( CompareTag("Player") ) {
			
			Terrain
			levelTerrain = (Terrain) Object.FindObjectOfType( typeof(Terrain) );
			m_TerrainSoundScript = (TerrainSoundEmitterScript)levelTerrain.GetComponent("TerrainSoundEmitterScript");
			
			m_TerrainData = levelTerrain.terrainData;
			if( GameObject.Find( "PickedObject"  ) ) {
				GameObject.Find( "PickedObject"  ).renderer.enabled = false;
			}
		}
		
		if( GameObject.Find( "ExtrapoSpheres" ) != null ) {
			Destroy( GameObject.Find( "ExtrapoSpheres" ) );
		}
		
		if( GameObject.Find( "TargetDest"     ) != null ) {
			Destroy( GameObject.Find( "TargetDest"     ) );
		}
		
		if( GameObject.Find( "PickFeedback"   ) != null ) {
			Destroy( GameObject.Find( "PickFeedback"   ) );
		}
		
		// The FPS camera starts disabled; in debug builds the F key toggles it against the main
		// camera.
		if( GameObject.Find( "FPSCamera"      ) != null ) {
		    m_FPSCamera = GameObject.Find( "FPSCamera" );
			m_FPSCamera.active = false;
		}

		if( GameObject.Find( "Camera" ) != null ) {
            m_MainCamera = GameObject.Find( "Camera" );
		}
		
		// An empty slot 0 means no jumpable object has control.
		m_Controller = new GameObject[5];
		m_Controller[0] = null;
		
		// Only slot 0 is seeded; the other 29 start at the zero vector.
		m_TargetPos = new Vector3[30];
		m_TargetPos[0] = transform.position;
		
		pickedPos = m_TargetPos[0];
		
		// The heading is kept horizontal and of unit length; ApplyTurnAngle and MoveIteration rely
		// on that.
		m_FrameData.m_Heading2D = transform.forward;
		m_FrameData.m_Heading2D.y = 0.0f;
		m_FrameData.m_Heading2D.Normalize();
		
		// Seeds the ground hit with an up normal, so slope alignment works before the first
		// raycast.
		m_Hit.point = transform.position;
		m_Hit.normal = transform.up;
		
		m_FrameData.m_AutoPilot = false;

		// For the player, the current profile's mission and points replace the inspector values;
		// without a profile or mission the inspector values stay.
		if( CompareTag("Player") ) {
			
			if( ProfilesManager.instance.GetCurrentProfile() != null &&
			    ProfilesManager.instance.GetCurrentProfile().GetCurrentMission() != null ) {
				m_MissionName = ProfilesManager.instance.GetCurrentProfile().GetCurrentMission().ObjectiveName;
				m_SpeedPoints = ProfilesManager.instance.GetCurrentProfile().GetFullCarac( HorseCarac.Vitesse );
				m_EndurancePoints = ProfilesManager.instance.GetCurrentProfile().GetFullCarac( HorseCarac.Endurance );
				m_JumpPoints = ProfilesManager.instance.GetCurrentProfile().GetFullCarac( HorseCarac.Saut );
			}
		}
		
		// The points serve as array indices, so a value at or past an array's length throws here.
		m_FullSpeed = m_MaxSpeedLevelValues[m_SpeedPoints]; 
		m_TimeToReachMaxSpeed = m_AccelTimeLevelValues[m_SpeedPoints]; 
		m_TimeToStop = m_BrakeTimeLevelValues[m_SpeedPoints]; 
		
		// Endurance is filled before the SetNewTarget call below because SetNewTarget ignores
		// targets while endurance is zero or less.
		m_MaxEndurance = m_EnduranceLevelValues[m_EndurancePoints];
		m_HorseEndurance = m_MaxEndurance;

		// Every object not tagged AutomatedIA sends its mission name to all
		// ObjectivesManagerScript instances.
		if( !gameObject.CompareTag( "AutomatedIA" ) ) {
			Object[] missions = Object.FindObjectsOfType( typeof(ObjectivesManagerScript) );
			foreach( ObjectivesManagerScript script in missions )
			{
				script.BroadcastMessage( "ControlMission", m_MissionName );
			}
		}

		// Forcing a target 0.2 units ahead leaves the live state not reached; the raycast then
		// puts the horse on the highest Walkable or terrain surface below it.
		Transform trs = transform;
		SetNewTarget( transform.position + 0.2f * transform.forward, true );
		RaycastBelow( ref trs );

	}
	
	
    public
    string
    GetMissionName()
    {
		return
		m_MissionName;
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
	GetSpeed()
	{
		return
		m_FrameData.m_Speed;
	}
	
	public
	bool
	GetTargetReached()
	{
		return
		m_FrameData.m_TargetReached;
	}
	
	public
	float
	GetFullSpeed()
	{
		return
		m_FullSpeed;
	}
	
	
	/// <summary>
	/// With meeToo true, freezes the horse by zeroing the speed factor and animation speeds,
	/// pausing the controlling jumpable object and stopping the trail. A call while already paused
	/// is ignored. The camera picker is paused either way; with meeToo false the saved factor
	/// equals the current one.
	/// </summary>
	public
	void
	PauseGame( bool meeToo )
	{
		if( m_Paused ) {
			return;
		}
		
		m_Paused = meeToo;
		
		m_PreviousSpeedFactor = m_SpeedFactor;
		
		if( meeToo ) {
			
			m_SpeedFactor = 0.0f;
			
			Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
			if( anim ) {
				foreach (AnimationState anState in anim)
				{
					anState.speed = m_SpeedFactor;
				}
			}
			
			if( m_Controller[0] ) {
				((JumpableObjectScript)m_Controller[0].GetComponent("JumpableObjectScript")).PauseGame();
			}
			
			if( m_ParticleEmitterTrail != null ) {
				m_ParticleEmitterTrail.emit =  false;
			}
		}
		
		CameraPickScript camp = (CameraPickScript)GetComponent("CameraPickScript");
		if( camp ) {
			camp.PauseGame();
		}
	}
	
	/// <summary>
	/// Restores the factor saved by PauseGame, so it belongs after a PauseGame call;
	/// m_PreviousSpeedFactor starts at 0. The trail emitter is not switched back on here.
	/// </summary>
	public
	void
	RestoreGame()
	{
		m_Paused = false;
		m_SpeedFactor = m_PreviousSpeedFactor;
		
		Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
		if( anim ) {
			foreach (AnimationState anState in anim)
			{
				anState.speed = m_SpeedFactor;
			}
		}
		
		CameraPickScript camp = (CameraPickScript)GetComponent("CameraPickScript");
		if( camp ) {
			camp.RestoreGame();
		}
		
		if( m_Controller[0] ) {
			((JumpableObjectScript)m_Controller[0].GetComponent("JumpableObjectScript")).RestoreGame();
		}
	}
	
	
	/// <summary>
	/// Linear in speed between the two radii: with min speed 2, full speed 10 and radii 3 and 15, a
	/// speed of 6 gives 9. Below min speed it returns the min-speed radius.
	/// </summary>
	float
	GetMinTurnRadiusFromSpeed()
	{
		if( m_FrameData.m_Speed < m_MinSpeed ) {
			return
			turnRadiusAtMinSpeed;
		}
		float f = Mathf.InverseLerp( m_MinSpeed, m_FullSpeed, m_FrameData.m_Speed );
		return
		Mathf.Lerp( turnRadiusAtMinSpeed, turnRadiusAtFullSpeed, f );
	}
	
	/// <summary>
	/// Turns the heading toward the flat direction to the target by at most rotatingLimit radians
	/// per second of unscaled frame time.
	/// </summary>
	void
	PerformInPlaceRotation( float rotatingLimit )
	{
		Vector3 diff = m_TargetPos[0] - transform.position;
		diff.y = 0.0f;
		diff.Normalize();
		
		// force a deltatime value
		float angleLimit = rotatingLimit * Time.deltaTime;
		
		m_FrameData.m_Heading2D = Vector3.RotateTowards( m_FrameData.m_Heading2D, diff, angleLimit, 1.0f );
		m_FrameData.m_Heading2D.Normalize();
	}
	
	// Applies changes to m_FrameData.m_Heading2D
	// Returns -1 when rotating in place or close to the target, 0 when the turn is too tight, 1 otherwise
	int
	UpdateHeading2Dnew()
	{
		// we are in 2D
		Vector3 dirToTarget = m_TargetPos[0] - transform.position;
		// Height is dropped so slopes do not affect the turn side or the distance.
		dirToTarget.y = 0.0f;
		Vector3 dirToTargetNormalized = dirToTarget.normalized;
		
		float distToTarget = dirToTarget.magnitude;
		
		// if target is behind, rotate in place, unless already moving straight forward !
		if( dirToTargetNormalized != Vector3.zero &&
			Vector3.Dot( dirToTargetNormalized, m_FrameData.m_Heading2D ) <= 0.0f && m_FrameData.m_Speed == 0.0f )
		{
			// A dot product of 0 or less means the target is 90 degrees or more off; this uses the
			// faster rate, and the zero-vector check skips it when standing on the target.
			PerformInPlaceRotation( m_FastTurnSpeedAtStop );
			return -1;
		}
		
		// there is a turn to perform
		
		// compute radius for arc or disc case
		turnRadiusToTarget = GetTurnRadiusToTarget();
		
		// if radius is zero, the target is strictly in front of us, no change !
		if( turnRadiusToTarget == 0.0f ) {
			// Lateral offsets of 0.01 or less come back as 0; the heading is kept and the caller
			// accelerates.
			return 1;
		}
		
		
		// special case for target exactly behind us
		if( m_FrameData.m_Speed == 0.0f && Vector3.Dot( dirToTargetNormalized, m_FrameData.m_Heading2D ) < inplaceTurnDot ) {
			// Only while stopped: the slower in-place rate is used for any target whose dot
			// product is below inplaceTurnDot.
			PerformInPlaceRotation( m_TurnSpeedAtStop );
			return -1;
		}
		
		// normal case
		float turnRadius = GetMinTurnRadiusFromSpeed();
		
		// set the direction (right/left )
		float dir;
		// Positive radius turns right through ApplyTurnAngle, negative turns left.
		if( turnRadiusToTarget > 0.0f ) {
			dir = 1.0f;
		}
		else {
			dir = -1.0f;
		}


		if( Mathf.Abs( turnRadiusToTarget ) < turnRadius ) {
			// we can't reach the target with our turn exactly
			
			// if not moving, rotate in place until we face the target
			if( m_FrameData.m_Speed == 0.0f ) {
				PerformInPlaceRotation( m_TurnSpeedAtStop );
				return 0;
			}
			
			// try to go as close as possible from the target
			ApplyTurnRadius( turnRadius * dir );
			// Returning 0 makes Update brake while the horse follows its tightest arc.
			return 0;
		}
		
		// the target can be reached by circular displacement
		
		if( distToTarget > m_MinSpeed ) {
			// better turn with a blend between 2 radius
			float angleToTargetDueToMovement = Mathf.Asin( (m_FrameData.m_Speed * Time.deltaTime) / Mathf.Abs( turnRadiusToTarget ) );
			float angleToTargetDueToRotationLimit = Mathf.Asin( (m_FrameData.m_Speed * Time.deltaTime) / Mathf.Abs( turnRadius ) );
			
			// With blend 0.5 and angles 0.01 and 0.02, the turn is 0.015 radians, between
			// following the target's arc and the tightest one.
			float minAngle = dir * Mathf.Lerp( angleToTargetDueToMovement, angleToTargetDueToRotationLimit, mediumTurnBlendRatio );
			
			ApplyTurnAngle( minAngle );
			return 1;
		}
		
		// close from target
		return -1;
	}
	
	
	/// <summary>
	/// The sign of radius_ picks the side; speed times frame time over radius_ must stay within -1
	/// and 1 for Asin to return a number.
	/// </summary>
	void
	ApplyTurnRadius( float radius_ )
	{
		float
		angle;
		
		angle = Mathf.Asin( m_FrameData.m_Speed * Time.deltaTime / radius_ );
		ApplyTurnAngle( angle );
	}
	
	
	/// <summary>
	/// Rotates the heading about the vertical as heading·cos + right·sin, with right = up ×
	/// heading, so positive angles turn right. A unit horizontal heading stays unit: forward with
	/// angle 0.1 gives about (0.0998, 0, 0.995).
	/// </summary>
	void
	ApplyTurnAngle( float angle_ )
	{
		Vector3 right;
		
		right = Vector3.Cross( Vector3.up, m_FrameData.m_Heading2D );
		
		m_FrameData.m_Heading2D = m_FrameData.m_Heading2D * Mathf.Cos( angle_ ) + right * Mathf.Sin( angle_ ); 
	}
	
	
	/// <summary>
	/// Casts down from 100 units above and puts the transform on the highest hit that is tagged
	/// Walkable or is a terrain collider; with no such hit the position is unchanged. m_Hit takes
	/// each matching hit in turn, so it keeps the last one in RaycastAll's array, and its normal
	/// feeds UpdateRotationWithSlope.
	/// </summary>
	public
	void
	RaycastBelow( ref Transform inTransform )
	{
		Vector3
      	pos = inTransform.position;  
		
		Vector3
		bumperOffset = new Vector3( 0.0f, 100.0f, 0.0f );
      
		RaycastHit[] hit;
		
		hit = Physics.RaycastAll( pos + bumperOffset, -Vector3.up );
        
        bool walkableHit = false;
      
		foreach( RaycastHit pint in hit ) {
				
			if( pint.collider.CompareTag( "Walkable" ) ) {
				if (walkableHit == false) {
					inTransform.position = pint.point;
					walkableHit = true;
				}
				else {
				inTransform.position = new Vector3( inTransform.position.x,
					Mathf.Max( pint.point.y, inTransform.position.y ),
					inTransform.position.z );
				}
				
				m_Hit = pint;
			}
			
			TerrainCollider tCol = pint.collider as TerrainCollider;
			
			if( tCol ) {
				
				if (walkableHit == false) {
					inTransform.position = pint.point;
					walkableHit = true;
				}
				else {
						inTransform.position = new Vector3(
						inTransform.position.x,
						Mathf.Max( pint.point.y, inTransform.position.y ),
						inTransform.position.z );
				}
				m_Hit = pint;
			} 
			
        }
	}

	
	/// <summary>
	/// Signed radius of the circle tangent to the heading at the horse that passes through the
	/// target, worked out on the horizontal plane.
	/// </summary>
	float
	GetTurnRadiusToTarget()
	{
		Vector3 currentPos = transform.position;
		currentPos.y = 0.0f;
		
		Vector3 target = m_TargetPos[0];
		target.y = 0.0f;
		
		Vector3 difference = target - currentPos;
		
		Vector3 perpendicularLine = Vector3.Cross( Vector3.up, m_FrameData.m_Heading2D );
		
		float
		alpha;
		
		// alpha is the target's offset along the right vector; what remains of the offset is
		// straight ahead.
		alpha = Vector3.Dot( difference, perpendicularLine );
		Vector3 perpUnitPos = currentPos + alpha * perpendicularLine;
		
		Vector3 perpUnitToTarget = target - perpUnitPos;
		Vector3 perpUnitToCurrent = perpUnitPos - currentPos;
		
		if( Mathf.Abs( alpha ) > 0.01 ) {
			// radius = alpha + beta = (ahead² + alpha²) / (2·alpha). A target 2 right and 2 ahead
			// gives beta 0 and radius 2, a quarter circle; 1 right and 3 ahead gives 5.
			float beta = (perpUnitToTarget.sqrMagnitude - perpUnitToCurrent.sqrMagnitude) / (2.0f * alpha);
			float radius = alpha + beta;
			return radius;
		}
		else {
			return 0.0f;
		}
	}

	/// <summary>
	/// Brakes at the rate that takes full speed to zero in m_TimeToStop, goes to zero below
	/// m_MinSpeed, and never drops under targetSpeed. Full speed 10, stop time 2 and a 0.1 s step
	/// take off 0.5.
	/// </summary>
	void
	DecreaseSpeed( float inDeltaTime, float targetSpeed, ref float inSpeed )
	{
		inSpeed -= (m_FullSpeed * inDeltaTime) / m_TimeToStop;
		
		if( inSpeed < m_MinSpeed ) {
			inSpeed = 0.0f;
		}
		
		if( inSpeed < targetSpeed ) {
			inSpeed = targetSpeed;
		}
	}
	
	
	/// <summary>
	/// Accelerates at the rate that takes zero to full speed in m_TimeToReachMaxSpeed, capped by
	/// full speed and by targetSpeed.
	/// </summary>
	void
	IncreaseSpeed( float inDeltaTime, float targetSpeed, ref float inSpeed )
	{
		// From rest, a target under m_MinSpeed keeps the horse at rest; any other target starts it
		// directly at m_MinSpeed.
		if( inSpeed == 0.0f && targetSpeed < m_MinSpeed ) {
			return;
		}
		
		if( inSpeed == 0.0f ) {
			inSpeed = m_MinSpeed;
		}	
		else {
			inSpeed	+= (m_FullSpeed * inDeltaTime) / m_TimeToReachMaxSpeed; // accel time
		}
		
		if( inSpeed > m_FullSpeed ) {
			inSpeed = m_FullSpeed;
		}
		
		if( inSpeed > targetSpeed ) {
			inSpeed = targetSpeed;
		}
	}
	
	public
	void
	UpdateRotationWithoutSlope( ref Transform inTransform, Vector3 inHeading2D )
	{
		inTransform.forward = inHeading2D;
		inTransform.right = Vector3.Cross( inTransform.up, inTransform.forward );
	}
	
	
	/// <summary>
	/// Projects the flat heading onto the ground plane of m_Hit.normal (right = normal × heading,
	/// forward = right × normal), so on flat ground the heading is returned unchanged. A zero
	/// forward leaves the transform as it was.
	/// </summary>
	void
	UpdateRotationWithSlope( ref Transform inTransform, ref Vector3 inHeading2D )
	{
        Vector3
		flatHeading = inHeading2D;
        flatHeading.y = 0.0f;
        flatHeading.Normalize();
      
        Vector3
		right = Vector3.Cross( m_Hit.normal, flatHeading );
        
		Vector3
		forward = Vector3.Cross( right, m_Hit.normal );
      
		forward.Normalize();
      
		if( forward != Vector3.zero )
		{
			inTransform.forward = forward;
			
			Vector3
			up = Vector3.Cross( inTransform.forward, right );
			
			up.Normalize();
				
			inTransform.up = up;
			inTransform.right = right;
			inTransform.LookAt( inTransform.position + forward, up ); 
        }
	}
	
	
	public
	bool
	ExtrapolatedPathBlocked()
	{
		return
		m_ExtrapolatedFrameData.m_PathBlocked;
	}
    
	
	/// <summary>
	/// Two-second cycle from m_ImpulsionTimer: in its first half second the additive leg impulsion
	/// fades in if the horse is accelerating and otherwise fades out, and after two seconds the
	/// timer restarts.
	/// </summary>
	void
	UpdateRiderImpulsion( Animation anim )
	{
		
		anim[ "Sub_RiderLeg_Impulsion" ].blendMode = AnimationBlendMode.Additive;
		if( m_ElapsedTime - m_ImpulsionTimer <= 0.5f && m_FrameData.m_TargetSpeed > m_FrameData.m_Speed ) {
			anim.Blend( "Sub_RiderLeg_Impulsion", 1.0f, 0.1f );
		}
		else if( m_ElapsedTime - m_ImpulsionTimer <= 2.0f ) {
			anim.Blend( "Sub_RiderLeg_Impulsion", 0.0f, 0.1f );
		}
		else {
			m_ImpulsionTimer = m_ElapsedTime;
		}
	}
	
	
	void
	Update() {
		
		if( ProfilesManager.debugBuild && Input.GetKeyUp( KeyCode.F ) && m_FPSCamera != null ) {
			m_FPSCamera.active = !m_FPSCamera.active;
            m_MainCamera.active = !m_FPSCamera.active;
		}
		
		if( ProfilesManager.debugBuild && Input.GetKeyUp( KeyCode.Space ) ) {
			m_HorseEndurance = m_MaxEndurance;
		}
		
		// A pause skips movement, animation choice and endurance drain; the debug keys above still
		// work.
		if( m_Paused ) {
			return;
		}
		
		// compute elapsed time using the speed factor
        m_ElapsedTime += Time.deltaTime * m_SpeedFactor;
		
		if( m_AlternativeSystem ) {

			Vector3
			lastHeading;
			
			// The heading before this frame's move is compared with the new right vector to tell
			// left turns from right turns for the rotation animations.
			lastHeading = m_FrameData.m_Heading2D;
			
			// verify blockings
			if( m_BlocageParInterpolation && CompareTag("Player") ) {
				Transform
				tempTrs = transform;
                
				Vector3
				tempTarget = m_TargetPos[0];
                
				// Each simulation starts from the live state and position and steps a chain of
				// ExtrapoSphere objects, each placed where the previous step ended, so the horse's
				// transform does not move; a missing sphere skips its step.
				m_ExtrapolatedFrameData.CopyFrom( m_FrameData );
				
				for( int i = 0 ; i < m_ExtrapolNumber  ; ++i ) {
					
					var extrapolSphere = GameObject.Find( "ExtrapoSphere" + i );

					if( extrapolSphere ) {
					    Color extrapolSphereColor = new Color(0.4f, 1.0f, 0.4f, 1.0f);
					    extrapolSphere.renderer.material.color = extrapolSphereColor;
						extrapolSphere.renderer.enabled = false;
						
						Transform trs = extrapolSphere.transform;
						trs.position = tempTrs.position;
						trs.rotation = tempTrs.rotation;
						// Simulated steps pass realMove false, so they skip the tutorial messages,
						// GUI fades and animation changes of the real move.
						MoveIteration( m_ExtrapolTimeIncrement * m_SpeedFactor, ref trs, ref m_ExtrapolatedFrameData, ref tempTarget, false, false, false );
						
						tempTrs = trs;
					}
				}
			}
			
			// real move //
			
            bool
			jumpingOrRefusing = m_FrameData.m_Jumping || m_FrameData.m_Refusal;
            
            Transform
			moveTrs = transform;
            
			// The real move steps the live state on the horse's own transform and, through
			// SetNewTarget in the refusal branch, can rewrite m_TargetPos[0].
			MoveIteration( Time.deltaTime * m_SpeedFactor, ref moveTrs, ref m_FrameData, ref m_TargetPos[0], false, false, true );
          
            // Trail emission is touched only at normal time and then follows speed above 4.
            if( m_ParticleEmitterTrail != null &&
			    m_SpeedFactor == 1.0f ) {
				m_ParticleEmitterTrail.emit =  m_FrameData.m_Speed > 4.0f;
			}
			
			// A jump or refusal ended this frame: the queue moves forward one slot, and a waiting
			// jumpable object puts autopilot back on at once.
			if( jumpingOrRefusing &&
			    !m_FrameData.m_Jumping &&
				!m_FrameData.m_Refusal ) {
				// jump over, we may have new targets
				for( int i = 0 ; i < 4 ; ++i ) {
					m_Controller[i] = m_Controller[i + 1];
				}
				m_Controller[4] = null;
				
				if( m_Controller[0] ) {
					m_FrameData.m_AutoPilot  = true;
				    if( m_ParticleEmitterTrail != null ) {
                        m_ParticleEmitterTrail.gameObject.active = false;
					}
				}
			}
			
			// move the current target progressively towards the picked position
			if( pickedPos != m_TargetPos[0] && !m_FrameData.m_Cabrement && !m_FrameData.m_FacingTarget ) {
				// Slot 0 moves toward pickedPos at 150 minus the horse's distance to the pick,
				// never under 40 units per second: a pick 30 away gives 120, or 2.4 per 0.02 s
				// frame. The history shift keeps the previous target in slot 1.
				float limitSpeed = 150.0f - Vector3.Distance( pickedPos, transform.position );
				limitSpeed = Mathf.Max( limitSpeed, 40.0f );
				
				// When the gap fits in one frame's step, slot 0 lands exactly on pickedPos and
				// this block is idle until the next pick.
				if( Vector3.Distance( pickedPos, m_TargetPos[0] ) > limitSpeed * Time.deltaTime ) {
					Vector3 vec = pickedPos - m_TargetPos[0];
					vec.Normalize();
					
					for( int numTarget = 29 ; numTarget >= 1 ; --numTarget ) {
						m_TargetPos[numTarget] = m_TargetPos[numTarget - 1];
					}
					
					m_TargetPos[0] += vec * limitSpeed * Time.deltaTime;
				}
				else {
					for( int numTarget = 29 ; numTarget >= 1 ; --numTarget ) {
						m_TargetPos[numTarget] = m_TargetPos[numTarget - 1];
					}
					m_TargetPos[0] = pickedPos;
				}	
			}
			
			// retrotropic control
			// this control try to simulate future !
			// it tries to compute where the horse would be if some targets are changed
			// w/in a short period of time for a better and more smooth behavior
			if( m_BackInTimeTrajectoryControl ) {
				
				// Look-ahead from the live state; while the simulated path ends blocked, the
				// newest target is dropped and the simulation rerun, at most 29 times.
				Transform
				tempTrs = transform;
				
				Vector3
				tempTarget = m_TargetPos[0];
				
				m_ExtrapolatedFrameData.CopyFrom( m_FrameData );
				
				for( int i = 0 ; i < m_ExtrapolNumber  ; ++i ) {
					var extrapolSphere = GameObject.Find( "ExtrapoSphere" + i );
					if( extrapolSphere ) {
					    Color extrapolSphereColor = new Color(0.4f, 1.0f, 0.4f, 1.0f);
					    extrapolSphere.renderer.material.color = extrapolSphereColor;
						extrapolSphere.renderer.enabled = false;
						
						Transform trs = extrapolSphere.transform;
						trs.position = tempTrs.position;
						trs.rotation = tempTrs.rotation;
						MoveIteration( m_ExtrapolTimeIncrement * m_SpeedFactor, ref trs, ref m_ExtrapolatedFrameData, ref tempTarget, false, false, false );
						
						tempTrs = trs;
					}
				}
				
				for( int i = 0 ; i < 29 && m_ExtrapolatedFrameData.m_PathBlocked  ; ++i ) {
					
					// target unreachable
					// remove this target !
					
					for( int j = 0 ; j < 28 ; ++j ) {
						// Slot 0 takes slot 1's older target; slots 28 and 29 keep their values,
						// so slot 27 becomes a copy of slot 28.
						m_TargetPos[j] = m_TargetPos[j + 1];
					}
					
					tempTrs = transform;
					
					tempTarget = m_TargetPos[0];
					
					m_ExtrapolatedFrameData.CopyFrom( m_FrameData );
					
					for( int j = 0 ; j < m_ExtrapolNumber  ; ++j ) {
						var extrapolSphere = GameObject.Find( "ExtrapoSphere" + j );
						if( extrapolSphere ) {
						    Color extrapolSphereColor = new Color(0.4f, 1.0f, 0.4f, 1.0f);
						    extrapolSphere.renderer.material.color = extrapolSphereColor;
							extrapolSphere.renderer.enabled = false;
						
							Transform trs = extrapolSphere.transform;
							trs.position = tempTrs.position;
							trs.rotation = tempTrs.rotation;
							MoveIteration( m_ExtrapolTimeIncrement * m_SpeedFactor, ref trs, ref m_ExtrapolatedFrameData, ref tempTarget, false, false, false );
						
							tempTrs = trs;
						}
					}
				}
			}
			
			
			Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
			
			if( anim ) {
				// While jumping, only the jump animation's speed follows m_SpeedFactor.
				if( m_FrameData.m_Jumping ) {
					anim[m_CurrentJumpingAnimation].speed = m_SpeedFactor;
					anim.CrossFade( m_CurrentJumpingAnimation, 0.4f );
				}
				else {
					foreach (AnimationState anState in anim)
					{
						anState.speed = m_SpeedFactor;
					}
					
					if( m_FrameData.m_Refusal ) {
						anim.CrossFade( "C_Refusal_01", 0.0f );
					}
					else if( m_FrameData.m_Speed == 0.0f ) {
						
						// Rotation animations start only above 5 degrees per second while a target
						// is still pending; m_AngleRotationSurPlace2 is checked before
						// m_AngleRotationSurPlace1, and below both nothing new starts.
						if( m_FrameData.m_RotationSpeed > 5.0f * Mathf.Deg2Rad && !m_FrameData.m_TargetReached ) {
							// An old heading 90 degrees or more from the new right vector lay on
							// the left, so the horse has turned right.
							if( Vector3.Angle( lastHeading, transform.right ) >= 90.0f ) {  
								if( m_FrameData.m_RotationSpeed > Mathf.Deg2Rad * m_AngleRotationSurPlace2 ) {
									anim.CrossFade( "Rotation_R120", 0.3f );
								}
								else if( m_FrameData.m_RotationSpeed > Mathf.Deg2Rad * m_AngleRotationSurPlace1 ) {
									anim.CrossFade( "Rotation_R60", 0.3f );
								}
							}
							else {
								if( m_FrameData.m_RotationSpeed > Mathf.Deg2Rad * m_AngleRotationSurPlace2 ) {
									anim.CrossFade( "Rotation_L120", 0.3f );
								}
								else if( m_FrameData.m_RotationSpeed > Mathf.Deg2Rad * m_AngleRotationSurPlace1 ) {
									anim.CrossFade( "Rotation_L60", 0.3f );
								}
							}
						}
						else if( m_MissionLost ) {
							anim.CrossFade( "K_Defeat", 0.3f );
						} else if( m_MissionWon ) {
							anim.CrossFade( "K_Victory", 0.3f );
						} else if( m_MissionNeutral ) {
							anim.CrossFade( "K_Neutral", 0.3f );
						} else {
							anim.CrossFade( "C_StandStill_01", 0.3f );
						}
					}
					else if( m_FrameData.m_Speed < 2.375f ) {
						// Speed bands: below 2.375 step, below 3.425 trot, otherwise the gallop
						// blend.
						anim.CrossFade( "C_Step", 0.3f );
					}
					else if( m_FrameData.m_Speed < 3.425f ) {
						anim.CrossFade( "C_Trot", 0.3f );
					}
					else {
						
						// desactivate trot and step when falling into walk state
						if( anim.IsPlaying( "C_StandStill_01" ) ) {
							// Fully faded states are stopped and the rest faded to zero over 0.3
							// s, so standstill, trot and step drop out of the gallop blend.
							if( anim[ "C_StandStill_01" ].weight == 0.0 ) {
								anim.Stop( "C_StandStill_01" );
							} else {
								anim.Blend( "C_StandStill_01", 0.0f, 0.3f );
							}
						}
						if( anim.IsPlaying( "C_Trot" ) ) {
							if( anim[ "C_Trot" ].weight == 0.0 ) {
								anim.Stop( "C_Trot" );
							} else {
								anim.Blend( "C_Trot", 0.0f, 0.3f );
							}
						}
						if( anim.IsPlaying( "C_Step" ) ) {
							if( anim[ "C_Step" ].weight == 0.0 ) {
								anim.Stop( "C_Step" );
							} else {
								anim.Blend( "C_Step", 0.0f, 0.3f );
							}
						}
						
						// Each gallop has a triangle of previous, ideal and next speeds shared
						// with its neighbours, so adjacent weights add to one: at 4.5, C_Glp_Slow
						// gets 1 − 0.75/1.55 ≈ 0.52 and C_Glp_Avg 0.75/1.55 ≈ 0.48.
						UpdateAnimation( "C_Glp_Slow", 3.1f, 3.75f, 5.3f, ref m_Anim_GlpSlow, anim );
						
						UpdateAnimation( "C_Glp_Avg", 3.75f, 5.3f, 7.2f, ref m_Anim_GlpMed, anim );
						
						UpdateAnimation( "C_Glp_Fast", 5.3f, 7.2f, 1000.0f, ref m_Anim_GlpFast, anim );
						
						// sync animation speed so that they're the same at blending points
						anim[ "C_Glp_Avg"  ].speed = anim[ "C_Glp_Fast" ].speed;
						// All three gallops take C_Glp_Fast's playback speed, which the loop above
						// set to m_SpeedFactor and UpdateAnimation raises only above 7.2.
						anim[ "C_Glp_Slow" ].speed = anim[ "C_Glp_Avg"  ].speed;
					}
					
					UpdateRiderImpulsion( anim );

				}
			}
			
			// distance covered and endurance
			if( CompareTag("Player") ) {
				
				// Distance and endurance both grow by speed times frame time; at speed 8, an
				// endurance of 500 lasts 62.5 seconds.
				m_TotalDistance += m_FrameData.m_Speed * Time.deltaTime;
				
				if (m_UseEndurance) {
					bool hadEndurance = m_HorseEndurance > 0.0f;
					m_HorseEndurance -= m_FrameData.m_Speed * Time.deltaTime;
					m_HorseEndurance = Mathf.Max( m_HorseEndurance, 0.0f );
					
					// Fires once, on the frame endurance first reaches zero, to every
					// ObjectivesManagerScript and to the tutorial.
					if( hadEndurance && m_HorseEndurance == 0.0f ) {
						Object[] missions = Object.FindObjectsOfType( typeof(ObjectivesManagerScript) );
						foreach( ObjectivesManagerScript script in missions ) {
							script.BroadcastMessage( "EnduranceDepleted" );
						}
						TutorialScript.Broadcast( TutorialScript.TypeMessage.EnduranceDepleted, null );
					}
				}
			}
			
			// The camera updates after the move, so it follows this frame's position.
			m_CameraScript.GeneralUpdate();
		}
		else {
			// Arc-steering path: no obstacle probing, look-ahead, animation or endurance.
			if( !m_FrameData.m_TargetReached ) {
			
				float
				turnResult = UpdateHeading2Dnew();
				
				Transform
				trs = transform;
				
				UpdateRotationWithoutSlope( ref trs, m_FrameData.m_Heading2D );
				
				transform.position = trs.position;
				
				// A result of -1 already brakes below; for 0 and 1 the braking distance decides.
				if( turnResult >= 0.0f ) { // normal or long distance

					Vector3 distance = m_TargetPos[0] - transform.position;
					distance.y = 0.0f;
					
					float euclidDistance = distance.magnitude;
					
					// Braking distance is speed times the time left to slow to m_MinSpeed: full
					// 10, min 1 and stop time 2 give 4.5 per second, so at speed 10 braking starts
					// within 20 units.
					float brakingDeceleration = (m_FullSpeed - m_MinSpeed) / m_TimeToStop;
					float remainingBrakingTime = (m_FrameData.m_Speed - m_MinSpeed) / brakingDeceleration;

					if( euclidDistance < remainingBrakingTime * m_FrameData.m_Speed ) {
						turnResult = 0.0f;
						// The target is reached when this frame's travel would pass it, or when
						// crawling at min speed within 0.5 units.
						if( m_FrameData.m_Speed * Time.deltaTime > euclidDistance ) {
							m_FrameData.m_TargetReached = true;
						}
						if (m_FrameData.m_Speed <= m_MinSpeed && euclidDistance < 0.5) {
							m_FrameData.m_TargetReached = true;
						}
					}
				}
				
				if( turnResult <= 0.0f ) {
					DecreaseSpeed( Time.deltaTime, 0.0f, ref m_FrameData.m_Speed );
				}
				else {
					IncreaseSpeed( Time.deltaTime, m_FullSpeed, ref m_FrameData.m_Speed );
				}
				
			}
			else {
				DecreaseSpeed( Time.deltaTime, 0.0f, ref m_FrameData.m_Speed );
			}
			
			// Moves along the forward just set from the new heading.
			transform.position += m_FrameData.m_Speed * transform.forward * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Sets one gallop's weight from m_FrameData.m_Speed over its triangle and stores it in
	/// poidsAnim: 1 at the ideal speed, linear ramps on each side and 0.01 outside, never zero. The
	/// triangle whose next speed is 1000 keeps full weight above its ideal and speeds up playback
	/// instead.
	/// </summary>
	public
	void
	UpdateAnimation( string animName, 
	                 float idealSpeedForPreviousAnim, 
	                 float idealSpeedForAnim, 
	                 float idealSpeedForNextAnim, 
	                 ref float poidsAnim,
	                 Animation anim )
	{
		if( anim ) {
			if( m_FrameData.m_Speed >= idealSpeedForPreviousAnim && m_FrameData.m_Speed <= idealSpeedForNextAnim ) {
				if( idealSpeedForAnim == m_FrameData.m_Speed ) {
					anim.Blend( animName, 1.0f, 0.5f );
					poidsAnim = 1.0f;
				}
				else if( m_FrameData.m_Speed < idealSpeedForAnim ) {
					float poids = (m_FrameData.m_Speed - idealSpeedForPreviousAnim) / (idealSpeedForAnim - idealSpeedForPreviousAnim);
	                poids = Mathf.Max( poids, 0.01f );
	                anim.Blend( animName, poids, 0.5f );
					poidsAnim = poids;
				}
				else if( m_FrameData.m_Speed <= idealSpeedForNextAnim && idealSpeedForNextAnim == 1000.0f ) {
				    
					// Playback rises at half the rate of speed past the ideal: at speed 9 with
					// ideal 7.2, reducedSpeed is 0.9 and the factor 8.1/7.2 = 1.125.
					float speedRatioLimitForEnduranceImpact = 2.0f;
					float reducedSpeed = (m_FrameData.m_Speed - idealSpeedForAnim) / speedRatioLimitForEnduranceImpact;
					
					float newSpeed = (m_FrameData.m_Speed - reducedSpeed ) / idealSpeedForAnim;

					anim.Blend( animName, 1.0f, 0.5f );
					poidsAnim = 1.0f;
					anim[ animName ].speed = newSpeed * m_SpeedFactor;
				}
				else if( m_FrameData.m_Speed <= idealSpeedForNextAnim ) {
					float poids = 1 - (m_FrameData.m_Speed - idealSpeedForAnim) / (idealSpeedForNextAnim - idealSpeedForAnim);
					poids = Mathf.Max( poids, 0.01f );
					anim.Blend( animName, poids, 0.5f );
					poidsAnim = poids;
                }
			}
             else {
				 anim.Blend( animName, 0.01f, 0.5f );
				 poidsAnim = 0.01f;
            }
        }
	}
	
	
	public
	bool
	GetFacingTarget()
	{
		return
		m_FrameData.m_FacingTarget;
	}
	
	public
	void
	SetFacingTarget( bool newVal )
	{
		m_FrameData.m_FacingTarget = newVal;
	}
	
	/// <summary>
	/// Angle taken in 3D, height included; a target at the same point counts as in front.
	/// </summary>
	public
	bool
	InFrontOfTarget( Transform inTransform, Vector3 inTargetPos )
	{
		Vector3
		toTarget = (inTargetPos - inTransform.position);
		
		if( toTarget == Vector3.zero ) {
			return true;
		}
		
		Vector3
		facing = inTransform.forward;
		
		float
		angle = Vector3.Angle( toTarget, facing );
		
		return
		angle < 15.0f;
	}
	
	/// <summary>
	/// One jump step: moves along the heading at the current speed, lowers vertical speed by 18 per
	/// second and keeps the body grounded. m_Controller[0] must hold the jumped object when the
	/// jump ends.
	/// </summary>
	void
	JumpingUpdate( ref float inDeltaTime, ref Transform inTransform, ref FrameData inFrameData, ref Vector3 inTargetPos, bool realMove )
	{
	    inTransform.Translate( inFrameData.m_Speed * inFrameData.m_Heading2D * inDeltaTime, Space.World );
		
		inFrameData.m_YSpeed -= 0.6f * inDeltaTime * 30;
		
		RaycastBelow( ref inTransform );

		// && binds before ||: real jumps end 1.8 s of scaled time after m_JumpingAnimationTimer,
		// simulated ones when vertical speed reaches −8, about 0.44 s from 0.
		if( realMove && m_ElapsedTime - m_JumpingAnimationTimer >= 1.8f || 
			!realMove && inFrameData.m_YSpeed <= -8.0f ) {
			inFrameData.m_Jumping = false;
			inFrameData.m_AutoPilot = false;
			
			if( m_ParticleEmitterTrail != null ) {
				m_ParticleEmitterTrail.gameObject.active = true;
			}
			
			if( realMove ) {
				Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
				// Gallop clocks restart and weights are recomputed so running resumes once the
				// jump animation stops.
				anim[ "C_Glp_Slow" ].time = 0.0f;
				anim[ "C_Glp_Avg"  ].time = 0.0f;
				anim[ "C_Glp_Fast" ].time = 0.0f;
				anim.Stop( m_CurrentJumpingAnimation );
				
				HorseSoundManager horseSndMgr = (HorseSoundManager) this.gameObject.GetComponent("HorseSoundManager");
				horseSndMgr.ResetStepFlow();
				
				UpdateAnimation( "C_Glp_Slow", 3.1f, 3.75f, 5.3f, ref m_Anim_GlpSlow, anim );
				
				UpdateAnimation( "C_Glp_Avg", 3.75f, 5.3f, 7.2f, ref m_Anim_GlpMed, anim );
				
				UpdateAnimation( "C_Glp_Fast", 5.3f, 7.2f, 1000.0f, ref m_Anim_GlpFast, anim );
				
				
				JumpableObjectScript joc = (JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" );
				// Three successes with no click outside the window is great; zero, or one with no
				// outside click, is missed; anything else is okay.
				if( joc.NbSuccess() == 3 && !joc.ClickedOutsideWindow() ) {
					TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOJumpGreat, null );
				} else if( joc.NbSuccess() == 0 ||
				                            ( joc.NbSuccess() == 1 && !joc.ClickedOutsideWindow() ) ) {
					TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOJumpMissed, null );
				} else {
					TutorialScript.Broadcast( TutorialScript.TypeMessage.CSOJumpOkay, null );
				}
				
				joc.Deactivate( false );
				
			}

			// Real and simulated jumps both aim the next target ahead of the jumped object by its
			// stop distance; SetNewTarget also updates pickedPos and the live reached flag.
			SetNewTarget( ref inTargetPos, m_Controller[0].transform.position + m_Controller[0].transform.forward * 
			                                             ((JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" )).GetStopDistanceAfterJump() );
		}
	}
	

	// fullBrake flag : utilisé pour arrêter le cheval lors de l'extrapolation
	// et pour empêcher les refus associés si le joueur fait stop
	void
	MoveIteration
	(	float inDeltaTime,
		ref Transform inTransform,
		ref FrameData inFrameData,
		ref Vector3 inTargetPos,
		bool fullBrake,
		bool ignoreCollisions,
		bool realMove )
	{
		// take over per jumpable objects !
		if( inFrameData.m_AutoPilot ) {
			// While autopilot is on, AutopilotUpdate takes the whole step.
			AutopilotUpdate( ref inDeltaTime, ref inTransform, ref inFrameData, ref inTargetPos, realMove );
			return;
		}
		// -------------------------------
		
		// in 2D, remove height from vector
		Vector3 targetDiff = inTargetPos - inTransform.position;
		targetDiff.y = 0.0f;
		
		float targetDist = targetDiff.magnitude;
		
		// Arrival needs all of: within 1.5 units, at or below min speed, within 15 degrees of
		// facing, and no refusal. The state then stops and its facing and Cabrement flags clear.
		if( targetDist <= 1.5f && inFrameData.m_Speed <= m_MinSpeed && InFrontOfTarget( inTransform, inTargetPos ) &&
			!inFrameData.m_Refusal ) {
			inFrameData.m_TargetReached = true;
			inFrameData.m_Speed = 0.0f;
			inFrameData.m_FacingTarget = false;
			inFrameData.m_Cabrement = false;
		}
		
		if( !inFrameData.m_TargetReached ) {
			
			Vector3 targetDir = targetDiff;
			Vector3 facing = inTransform.forward;
			
			float angleDiff = Vector3.Angle( targetDir, facing ); // in angles
			
			// compute target speed
			inFrameData.m_TargetSpeed = Mathf.Min( m_PointDistanceForMaxSpeed, targetDist ) / m_PointDistanceForMaxSpeed * (m_LockedMaxSpeed >= 0.0f ? m_LockedMaxSpeed : m_FullSpeed);
			// Target speed grows with distance up to m_PointDistanceForMaxSpeed: with that at 20
			// and full speed 8, a target 10 away asks for 4, floored here at m_MinSpeed.
			inFrameData.m_TargetSpeed = Mathf.Max( inFrameData.m_TargetSpeed, m_MinSpeed );
			
			// Degrees times 0.03, used as radians per second: a target 90 degrees off asks for
			// 2.7.
			float targetRotationSpeed = angleDiff * 0.03f;
			
			// Two texture probes slanted 0.1 radians to each side; each returns 1.5, 3, 4.5, 6, or
			// 100 when clear.
			float distFwd = Mathf.Min( NextTextureObstacleDistance( inTransform.position, inTransform.forward, inTransform.right, inTransform.up, true,  false ) , 
					NextTextureObstacleDistance( inTransform.position, inTransform.forward, inTransform.right, inTransform.up, false, true  ) );
				
			
			// The AntiRetour and SuperGlu3 probes return -1 on no hit, so they only lower distFwd
			// when they find something.
			float distNextColliderFwd = NextAntiRetourDistance( inTransform.position, inTransform.forward, inTransform.right, true, false );
			
			float distNextColliderBwd = NextColliderObstacleDistance( inTransform.position, inTransform.forward, inTransform.right, true, false );
			
			if( distNextColliderFwd >= 0.0f ) {
				distFwd = Mathf.Min( distFwd, distNextColliderFwd );
			}
			
			if( distNextColliderBwd >= 0.0f ) {
				distFwd = Mathf.Min( distFwd, distNextColliderBwd );
			}
			
			if( ignoreCollisions ) {
				distFwd = 100.0f;
			}
			
			// Within 20 units, the target speed is (distFwd − 3) × 3.5 / acceleration time,
			// floored at min speed; 10 units and 2 s give 12.25. Under 3 the horse stops dead, so
			// a texture hit at 1.5 stops it and one at 3 leaves min speed.
			if( distFwd < 20.0f ) {
				if( distFwd >= 3.0f ) {
					inFrameData.m_TargetSpeed = Mathf.Min( ( distFwd - 3.0f ) * 3.5f / m_TimeToReachMaxSpeed, inFrameData.m_TargetSpeed );
					if( inFrameData.m_TargetSpeed < m_MinSpeed ) {
						inFrameData.m_TargetSpeed = m_MinSpeed;
					}
				} else if( distFwd >= 0.0f ) {
					inFrameData.m_TargetSpeed = 0.0f;
					inFrameData.m_Speed = 0.0f;
					
					// The stop marks the path blocked only when the target is within 15 degrees of
					// the facing.
					if( inFrameData.m_Speed >= 0.0f && InFrontOfTarget( inTransform, inTargetPos ) ) {
						inFrameData.m_PathBlocked = true;
					}
				}
			}
			
			if( fullBrake ) {
				inFrameData.m_TargetSpeed = 0.0f;
			} else if( inFrameData.m_Refusal ) {
				// refusal case (d'obstacle non sauté par exemple)
				if( inFrameData.m_Speed == 0.0f &&
				    inFrameData.m_RefusalTeleportWait &&
					m_ElapsedTime - inFrameData.m_RefusalTeleportTimer > 3.0f &&
					!m_FrameData.m_RefusalFadeOut ) {
						
					// start fading
					m_FrameData.m_RefusalFadeOut = true;
					
					Object[] guis = Object.FindObjectsOfType( typeof(InGameGUIScript) );
					foreach( InGameGUIScript gui in guis ) {
						gui.FadeOutOfCinematic();
					}				
				} else if( inFrameData.m_Speed == 0.0f &&
				           inFrameData.m_RefusalTeleportWait &&
						   m_ElapsedTime - inFrameData.m_RefusalTeleportTimer < 4.0f ) { 
						// wait until exceeded duration
				} else if( inFrameData.m_Speed == 0.0f &&
				           !inFrameData.m_RefusalTeleportWait ) {
					// refusal end
					inFrameData.m_RefusalTeleportWait = true;
					// Refusal timeline in scaled time: once stopped, the wait starts here, the
					// fade-out starts after 3 s, steps up to 4 s just wait, and after that the
					// horse is teleported 5 units along the jumpable object's forward from its
					// position.
					inFrameData.m_RefusalTeleportTimer = m_ElapsedTime;
				} else if( inFrameData.m_Speed == 0.0f ) {
					// cancel flag, turn to target a teleport at +5 fwd
					
					// new target in front of obstacle by x metres
					SetNewTarget( ref inTargetPos, m_Controller[0].transform.position + m_Controller[0].transform.forward * 5.0f + inTransform.forward * 0.25f );
					
					// teleport (clamped)
					inTransform.position = m_Controller[0].transform.position + m_Controller[0].transform.forward * 5.0f;
					
					// end flags
                    inFrameData.m_Speed = 0.0f;
					
              	    // With the refusal flags cleared, this step still ends with zero target speed
              	    // and rotation below.
              	    inFrameData.m_Refusal = false;
					
					inFrameData.m_RefusalTeleportWait = false;
					
					targetDiff = inTargetPos - inTransform.position;
					targetDist = targetDiff.magnitude;
					
					if( realMove ) {
						
						Object[] guis = Object.FindObjectsOfType( typeof(InGameGUIScript) );
						foreach( InGameGUIScript gui in guis ) {
							gui.FadeInToGame();
						}

                        // In the real move the live target is marked reached, so the horse stands
                        // until the next pick.
                        m_FrameData.m_TargetReached = true;							
						
						((JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" )).Deactivate( true );

						Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
						if( anim ) {
							anim.CrossFade( "C_StandStill_01", 0.0f );
						}
					}
				}

				inFrameData.m_TargetSpeed = 0.0f;
				targetRotationSpeed = 0.0f;
			}
			
			// First matching case wins: inside 1.5 units forward speed stops but the computed
			// rotation is kept.
			if( targetDist <= 1.5f ) {
				// put here to avoid turning inplace. The horse must reach the target before re-orienting.
				inFrameData.m_TargetSpeed = 0.0f;
			} else if( m_HorseEndurance == 0.0f || m_MissionFinished ) {
				inFrameData.m_TargetSpeed = 0.0f;
				targetRotationSpeed = 0.0f;
			} else if( inFrameData.m_FacingTarget ) {
				// Facing mode turns in place at a rate between 0.01 and m_TurnSpeedAtStop until
				// the target is within 15 degrees.
				inFrameData.m_TargetSpeed = 0.0f;
				targetRotationSpeed = Mathf.Min( targetRotationSpeed, m_TurnSpeedAtStop );
				targetRotationSpeed = Mathf.Max( 0.01f, targetRotationSpeed );
				
				// cancel condition !
				if( InFrontOfTarget( inTransform, inTargetPos ) ) {
					inFrameData.m_FacingTarget = false;
				}
			} else if( inFrameData.m_Speed > 0.0f && Vector3.Dot( targetDiff, inFrameData.m_Heading2D ) <= 0.0f ) {
				// stop case
				inFrameData.m_TargetSpeed = 0.0f;
				// Moving with the target at or behind the side line: brake without turning; the
				// standstill cases turn in place afterwards.
				targetRotationSpeed = 0.0f;
			} else if( inFrameData.m_Speed == 0.0f && angleDiff > m_AngleRotationSurPlace2 ) {
				// stop by raw permission at next, but being totally against the target advised
				// the rotation we apply is slower that the "OnPlace" animation
				inFrameData.m_TargetSpeed = 0.0f;
				// Standing and far off-angle: turn in place, capped by the fast rate past
				// m_AngleRotationSurPlace2 and by the normal rate past m_AngleRotationSurPlace1.
				targetRotationSpeed = Mathf.Min( targetRotationSpeed, m_FastTurnSpeedAtStop );
			} else if( inFrameData.m_Speed == 0.0f && angleDiff > m_AngleRotationSurPlace1 ) {
				// stop by raw permission at next
				inFrameData.m_TargetSpeed = 0.0f;
				targetRotationSpeed = Mathf.Min( targetRotationSpeed, m_TurnSpeedAtStop );
			}
			
			 
			// ROTATION CALCULATION //
			
			if( inFrameData.m_RotationSpeed > targetRotationSpeed ) {
				// Rotation speed moves toward its target by 0.1 per thirtieth of a second, 3
				// radians per second squared, without overshooting.
				inFrameData.m_RotationSpeed -= 0.1f * (inDeltaTime * 30);
				if( inFrameData.m_RotationSpeed < targetRotationSpeed ) {
					inFrameData.m_RotationSpeed = targetRotationSpeed;
				}
			}
			else {
				inFrameData.m_RotationSpeed += 0.1f * (inDeltaTime * 30);
				if( inFrameData.m_RotationSpeed > targetRotationSpeed ) {
					inFrameData.m_RotationSpeed = targetRotationSpeed;
				}
			}
			
			float angle = inFrameData.m_RotationSpeed * inDeltaTime;
			
			Vector3 newHeading2D = inFrameData.m_Heading2D;
			
			// maxMagnitudeDelta 1 lets the length change; the result is flattened and normalized,
			// and a zero result falls back to the current forward.
			newHeading2D = Vector3.RotateTowards( inFrameData.m_Heading2D, targetDiff, angle, 1.0f );
			
			if( newHeading2D == Vector3.zero ) {
				newHeading2D = inTransform.forward;
			}
			
			newHeading2D.y = 0.0f;
			newHeading2D.Normalize();

            // don't turn if obstacle towards new direction
			if( ignoreCollisions ) {
				distFwd = 100.0f; 
			} else {
			    distFwd = NextTextureObstacleDistance( inTransform.position, newHeading2D, inTransform.right, inTransform.up, false, false );
            }
			// While moving, the turn is refused if the probe along the new heading finds an
			// obstacle at its first sample, the only result under 2.
			if(! ( distFwd < 2.0f && distFwd >= 0.0f && inFrameData.m_Speed != 0.0f ) ) {
				inFrameData.m_Heading2D = newHeading2D;
			}
			
			float lastSpeed = inFrameData.m_Speed;
			
            if( inFrameData.m_Speed > inFrameData.m_TargetSpeed ) {
				DecreaseSpeed( inDeltaTime, inFrameData.m_TargetSpeed, ref inFrameData.m_Speed );
			}
			else if( inFrameData.m_Speed < inFrameData.m_TargetSpeed ) {
				IncreaseSpeed( inDeltaTime, inFrameData.m_TargetSpeed, ref inFrameData.m_Speed );
			}
			
			if( realMove ) {
				// MaxSpeedReached goes to the tutorial only on the real step that first reaches
				// full speed.
				if ( lastSpeed < m_FullSpeed && inFrameData.m_Speed >= m_FullSpeed ) {
					TutorialScript.Broadcast( TutorialScript.TypeMessage.MaxSpeedReached, null );
				}
			}
			
			// Translation uses the forward from before this step's heading change; the new heading
			// reaches the transform after grounding.
			inTransform.Translate( inFrameData.m_Speed * inTransform.forward * inDeltaTime, Space.World );
			
			RaycastBelow( ref inTransform );
			UpdateRotationWithoutSlope( ref inTransform, inFrameData.m_Heading2D );
			
			
			if( ignoreCollisions ) {
				inFrameData.m_PathBlocked = inFrameData.m_PathBlocked || InTextureCollision( inTransform.position );
			}
			
		} else if( targetDist > 5.0f ) {
			// A reached state becomes active again only beyond 5 units, or on a new target,
			// leaving a gap above the 1.5-unit arrival.
			inFrameData.m_TargetReached = false;
		}
	}


	/// <summary>
	/// Casts from 1 unit above along the direction, slanted 0.1 radians if asked, and returns the
	/// nearest SuperGlu3 collider distance, or -1 when there is none.
	/// </summary>
	public
	float
	NextColliderObstacleDistance( Vector3 inPosition, Vector3 inForward, Vector3 inRight, bool leftDir, bool rightDir )
	{
		Vector3
		dir = inForward;
		
		if( leftDir ) {
			dir = Vector3.RotateTowards( dir, -inRight, 0.1f, 1);
		}
		else if( rightDir ) {
			dir = Vector3.RotateTowards( dir, inRight, 0.1f, 1);
		}
		
		dir.Normalize();
		
		Vector3 pos = inPosition;
		
		Vector3
		bumperOffset = new Vector3( 0.0f, 1, 0.0f );
      
		RaycastHit[] hit;
		
		hit = Physics.RaycastAll( pos + bumperOffset, dir );
		
		float dist = -1;
		
		foreach( RaycastHit pint in hit ) {
				
			if( dist == -1 || pint.distance < dist ) {
				if( pint.collider.tag == "SuperGlu3" ) {
					dist = pint.distance;
				}
			}
		}
		
		return dist;
	}
	
	
	/// <summary>
	/// Same cast, counting only AntiRetour colliders whose forward has a positive dot product with
	/// inForward, so they block travel in one direction only.
	/// </summary>
	public
	float
	NextAntiRetourDistance( Vector3 inPosition, Vector3 inForward, Vector3 inRight, bool leftDir, bool rightDir )
	{
		Vector3
		dir = inForward;
		
		if( leftDir ) {
			dir = Vector3.RotateTowards( dir, -inRight, 0.1f, 1);
		}
		else if( rightDir ) {
			dir = Vector3.RotateTowards( dir, inRight, 0.1f, 1);
		}
		
		dir.Normalize();
		
		Vector3 pos = inPosition;
		
		Vector3
		bumperOffset = new Vector3( 0.0f, 1, 0.0f );
      
		RaycastHit[] hit;
		
		hit = Physics.RaycastAll( pos + bumperOffset, dir );
		
		float dist = -1;
		
		foreach( RaycastHit pint in hit ) {
				
			if( dist == -1 || pint.distance < dist ) {
				if( pint.collider.tag == "AntiRetour" ) {
					Vector3 antiRetourDir = pint.collider.transform.forward;
					
					if( Vector3.Dot( antiRetourDir, inForward ) > 0.0f ) { 
						dist = pint.distance;
					}
				}
			}
		}
		
		return dist;
	}

	/// <summary>
	/// Samples the collision map under points 1.5, 3, 4.5 and 6 units along the direction, each by
	/// a downward ray from 10 above, and returns the first blocked distance, or 100 when all are
	/// clear.
	/// </summary>
	public
	float
	NextTextureObstacleDistance( Vector3 inPosition, Vector3 inForward, Vector3 inRight, Vector3 inUp, bool leftDir, bool rightDir )
	{		
		Vector3
		dir = inForward;
		
		if( leftDir ) {
			dir = Vector3.RotateTowards( dir, -inRight, 0.1f, 1);
		}
		else if( rightDir ) {
			dir = Vector3.RotateTowards( dir, inRight, 0.1f, 1);
		}
		
		dir.Normalize();
		
		int
		texWidth = collTex.width;
		int
		texHeight = collTex.height;
		
		float offsetW = 0.5f / ( float )texWidth;
		float offsetH = 0.5f / ( float )texHeight;
		
		float raycastOffset = 1.5f;
		
		float obstacleDist = 100.0f;
		
		for( int i = 1 ; i < 5 ; ++i ) {
			
			Vector3 pos = inPosition;
		
			RaycastHit[] pints;
      
			Vector3 bumperOffset = new Vector3( 0.0f, 10, 0.0f );
      
			pints = Physics.RaycastAll( pos + bumperOffset + dir * ( i * raycastOffset ), -inUp );
        
			foreach( RaycastHit pint in pints ) {
				
				TerrainCollider tCol = pint.collider as TerrainCollider;
				
				if( tCol ) {
					
					// Doubling and subtracting 0.5 maps terrain coordinates 0.25–0.75 onto the
					// map's 0–1, so 0.5 stays 0.5 and 0.25 becomes 0; half a texel is then taken
					// off before sampling.
					Vector3 coord = (Vector3) (pint.textureCoord * 2.0f);
					
					coord -= 0.5f * Vector3.one;
				
					Color tx = collTex.GetPixelBilinear( coord.x - offsetW, coord.y - offsetH );
                    
					if( tx.r >= 0.9f ) { // collider
						return (i * raycastOffset);
					}
				} 
				
			}
		}
		
		return obstacleDist;
	}
	
	/// <summary>
	/// Same texture test at the single point straight below inPosition.
	/// </summary>
	public
	bool
	InTextureCollision( Vector3 inPosition )
	{
		int
		texWidth = collTex.width;
		int
		texHeight = collTex.height;
		
		float offsetW = 0.5f / ( float )texWidth;
		float offsetH = 0.5f / ( float )texHeight;
		
		Vector3 pos = inPosition;
		
		RaycastHit[] pints;
		
		Vector3 bumperOffset = new Vector3( 0.0f, 10, 0.0f );
		pints = Physics.RaycastAll( pos + bumperOffset, -Vector3.up );
		
		foreach( RaycastHit pint in pints ) {
				
			TerrainCollider tCol = pint.collider as TerrainCollider;
			
			if( tCol ) {
				
				Vector3 coord = (Vector3) (pint.textureCoord * 2.0f);
				
				coord -= 0.5f * Vector3.one;
			
				Color tx = collTex.GetPixelBilinear( coord.x - offsetW, coord.y - offsetH );
				
				if( tx.r >= 0.9f ) { // collider
					return true;
				}
			} 
				
		}
		
		return false;
	}	
	
	// cf passive UI feedback sound emission
	
	public
	SoundEmitterScript.SoundType
	GetTerrainSoundType()
	{
		// Casts down from 1000 above. A Walkable collider with a SoundEmitterScript returns its
		// sound; a terrain hit reads the first alphamap, with red over 0.5 giving layer 0, then
		// green 1, blue 2, else 3. Otherwise the result is None.
		Vector3
        pos = transform.position;
      
        Vector3
		bumperOffset = new Vector3( 0.0f, 1000, 0.0f );
      
		RaycastHit[] hit;
		
		hit = Physics.RaycastAll( pos + bumperOffset, -Vector3.up );
       
		SoundEmitterScript.SoundType
		soundType = SoundEmitterScript.SoundType.None;
		
      	foreach( RaycastHit pint in hit ) {
			
        	if( pint.collider.CompareTag( "Walkable" ) && pint.collider.GetComponent( "SoundEmitterScript" ) ) {
				soundType = ((SoundEmitterScript)pint.collider.GetComponent( "SoundEmitterScript" )).GetSoundType();
				return
				soundType;
			}
			
			TerrainCollider tCol = pint.collider as TerrainCollider;
			
			if( tCol ) {
				
				Vector3 coord = (Vector3) pint.textureCoord;
				
				if( m_TerrainSoundScript && m_TerrainData.alphamapTextureCount > 0 ) {
					Color tx = m_TerrainData.alphamapTextures[0].GetPixelBilinear( coord.x - m_WidthOffset, coord.y - m_HeightOffset );
					
					if( tx.r > 0.5f ) {
						return m_TerrainSoundScript.GetSoundType( 0 );
					} else if( tx.g > 0.5f ) {
						return m_TerrainSoundScript.GetSoundType( 1 );
					} else if( tx.b > 0.5f ) {
						return m_TerrainSoundScript.GetSoundType( 2 );
					} else {
						return m_TerrainSoundScript.GetSoundType( 3 );
					}
				}
			} 
      	}
		
     	return
		soundType;
	}
	
	public
	float
	GetCurrentSpeed()
	{
		return
		m_FrameData.m_Speed;
	}
	
	// little func to set target back-end controlled data
	public
	void
	SetNewTarget( ref Vector3 inTargetPos, Vector3 newTarget )
	{
		if( m_HorseEndurance <= 0.0f ) {
			return;
		}
		
		// Writes the given slot and pickedPos together, so no smoothing follows, and clears the
		// live reached flag even when inTargetPos belongs to a simulation.
		inTargetPos = newTarget;
		pickedPos = newTarget;

		CameraLateralOffsetScript cam = (CameraLateralOffsetScript)GetComponent("CameraLateralOffsetScript");
		if( cam ) {
			cam.OnNewTarget( inTargetPos );
		}

		m_FrameData.m_TargetReached = false; // force front-end update
	}
	
	/// <summary>
	/// Unforced calls only move pickedPos and mark that moving has started, leaving Update to walk
	/// slot 0 there; forced calls also set slot 0 at once. Any speed cap is dropped.
	/// </summary>
	public
	void
	SetNewTarget( Vector3 newTarget, bool forced )
	{
		if( m_HorseEndurance <= 0.0f ) {
			return;
		}
		
		if( !forced ) {
			m_StartedMoving = true;
		}
		
		if( m_LockedMaxSpeed >= 0.0f ) {
			m_LockedMaxSpeed = -1.0f;
		}
		
		
		pickedPos = newTarget;
		
		if( forced ) {
			m_TargetPos[0] = pickedPos;
		}
		
		CameraLateralOffsetScript cam = (CameraLateralOffsetScript)GetComponent("CameraLateralOffsetScript");
		if( cam ) {
			cam.OnNewTarget( pickedPos );
		}
		
		m_FrameData.m_TargetReached = false; // force front-end update
	}
	
	
	public
	int
	GetHorseJumpingLevel()
	{
		return
		m_JumpLevelValues[m_JumpPoints];
	}
	
	
	public
	bool
	GetAutoPilot()
	{
		return
		m_FrameData.m_AutoPilot;
	}
	
	/// <summary>
	/// Slows time to 0.3 and sends it to every MissionScript through SetSpeedFactor messages.
	/// </summary>
	public
	void
	SetAutopilotTimeSlow( JumpableObjectScript script )
	{
		Object[] speed_missions = Object.FindObjectsOfType( typeof(MissionScript) );
		m_SpeedFactor = 0.3f;
		foreach( MissionScript missionScript in speed_missions )
		{
			missionScript.BroadcastMessage( "SetSpeedFactor", m_SpeedFactor );
		}		
	}
	
	/// <summary>
	/// Appends controller to the first empty slot with autopilot on; the same object queued twice
	/// in a row is skipped after the flag is set. The first controller also aims the heading at
	/// itself, and slot 0's JumpableObjectScript supplies the speed factor and starting speed.
	/// </summary>
	public
	void
	SetAutoPilot( GameObject controller )
	{
		m_FrameData.m_AutoPilot = true;
		
		if( m_ParticleEmitterTrail != null ) {
			m_ParticleEmitterTrail.gameObject.active = false;
		}
		
		int i;
		for( i = 0; i < 5 && m_Controller[i] != null ; ++i ) {
			
		}

		if( i > 0 && m_Controller[i-1] == controller ) {
			return;
		}
		
		m_Controller[i] = controller;
		
		if( i == 0 ) {
			
			m_FrameData.m_Heading2D = m_Controller[i].transform.position - transform.position ;
			m_FrameData.m_Heading2D.Normalize();
		}
		Object[] speed_missions = Object.FindObjectsOfType( typeof(MissionScript) );
		m_SpeedFactor = ((JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" )).GetSpeedFactor();
		foreach( MissionScript script in speed_missions )
		{
			script.BroadcastMessage( "SetSpeedFactor", m_SpeedFactor );
		}
	
		Animation
		anim = (Animation) GetComponentInChildren(typeof(Animation));
		if( anim ) {
			// Gallops blend to full weight, and every animation time is reset to zero.
			anim.Blend( "C_Glp_Slow" , 1.0f );
			anim.Blend( "C_Glp_Avg"  , 1.0f );
			anim.Blend( "C_Glp_Fast" , 1.0f );
			
			foreach (AnimationState animState in anim)
			{
				animState.time = 0.0f;
			}
		}
		
		m_FrameData.m_Speed = ((JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" )).m_SpeedTargetBeforeJump;
	}
	
	public
	bool
	GetRefusal()
	{
		return
		m_FrameData.m_Refusal;
	}
	
	/// <summary>
	/// Starts a refusal at once with speed zero and the fade flag cleared, then queues the
	/// controller with the same duplicate check as SetAutoPilot; MoveIteration runs the wait, fade
	/// and teleport.
	/// </summary>
	public
	void
	SetRefusal( GameObject controller )
	{
		m_FrameData.m_Refusal = true;
		m_FrameData.m_RefusalFadeOut = false;
		m_FrameData.m_Speed = 0.0f;
		
		int i;
		for( i = 0; i < 5 && m_Controller[i] != null ; ++i ) {
			
		}
		
		if( i > 0 && m_Controller[i-1] == controller ) {
			return;
		}
		
		m_Controller[i] = controller;
		
		if( i == 0 ) {
			
			m_FrameData.m_Heading2D = m_Controller[i].transform.position - transform.position ;
			m_FrameData.m_Heading2D.Normalize();
		}
	}
	
	public
	bool
	GetCabrement()
	{
		return
		m_FrameData.m_Cabrement;
	}
	
	public
	void 
	ActivateCabrement()
	{
		m_FrameData.m_Cabrement = true;
	}
	
	public
	void
	StopCamAutoControl()
	{
		((CameraPickScript)GetComponent( typeof(CameraPickScript) )).Activate( false );
		((CameraLateralOffsetScript)GetComponent( typeof(CameraLateralOffsetScript) )).Activate( false );
	}
	
	/// <summary>
	/// Both camera scripts are reactivated and updated once, so the camera catches up this frame.
	/// </summary>
	public
	void
	RestoreCamAutoControl()
	{
		((CameraPickScript)GetComponent( typeof(CameraPickScript) )).Activate( true );
		((CameraLateralOffsetScript)GetComponent( typeof(CameraLateralOffsetScript) )).Activate( true );
		((CameraPickScript)GetComponent( typeof(CameraPickScript) )).Update();
		((CameraLateralOffsetScript)GetComponent( typeof(CameraLateralOffsetScript) )).GeneralUpdate();
	}
	
	public
	bool
	UnderControl()
	{
		// A Unity object converts to false when null or destroyed, so this tells whether slot 0
		// holds a live controller.
		return
		m_Controller[0];
	}
	
	public
	void
	Refuel( int value )
	{
		m_HorseEndurance += value;
		// Endurance is capped at m_MaxEndurance.
		m_HorseEndurance = Mathf.Min( m_MaxEndurance, m_HorseEndurance );
	}
	
	public
	float
	GetEndurance()
	{
		return
		m_HorseEndurance;
	}
	
	public
	float
	GetEnduranceMax()
	{
		return
		m_MaxEndurance;
	}
	
	public
	float
	GetAnimWeight( string animState )
	{
		if( animState == "C_Glp_Slow" ) {
			return
			m_Anim_GlpSlow;
		} else if( animState == "C_Glp_Avg" ) {
			return
			m_Anim_GlpMed;
		} else if( animState == "C_Glp_Fast" ) {
			return
			m_Anim_GlpFast;
		}
		// Any name other than the three gallops gives -1.
		return -1.0f;
	}
}
