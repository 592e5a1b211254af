using UnityEngine;

public partial
class
MoveToPosScript
: MonoBehaviour {

	// The horse runs straight at the fence of m_Controller[0] at its m_SpeedTargetBeforeJump,
	// starts the jump at its m_JumpStartDistance, and JumpingUpdate carries the jump to its end.
	void
	AutopilotUpdate( ref float inDeltaTime, ref Transform inTransform, ref FrameData inFrameData, ref Vector3 inTargetPos, bool realMove )
	{
		if( !m_Controller[0] ) {
			inFrameData.m_AutoPilot = false;
			inFrameData.m_Jumping = false;
			return;
		}
		
		if( inFrameData.m_Jumping ) {
			JumpingUpdate( ref inDeltaTime, ref inTransform, ref inFrameData, ref inTargetPos, realMove );
			
			if( realMove && !inFrameData.m_Jumping ) {
				// back from the slowed time of the jump
				m_SpeedFactor = 1.0f;
				
				Object[] speed_missions = Object.FindObjectsOfType( typeof(MissionScript) );
				foreach( MissionScript script in speed_missions )
				{
					script.BroadcastMessage( "SetSpeedFactor", m_SpeedFactor );
				}
			}
			return;
		}
		
		JumpableObjectScript
		joc = (JumpableObjectScript)( m_Controller[0] ).GetComponent( "JumpableObjectScript" );
		
		Vector3
		toFence = m_Controller[0].transform.position - inTransform.position;
		toFence.y = 0.0f;
		
		float
		fenceDist = toFence.magnitude;
		
		bool
		fencePassed = Vector3.Dot( toFence, inFrameData.m_Heading2D ) <= 0.0f;
		
		if( fenceDist > 0.01f && !fencePassed ) {
			inFrameData.m_Heading2D = toFence / fenceDist;
		}
		
		inFrameData.m_TargetSpeed = joc.m_SpeedTargetBeforeJump;
		inFrameData.m_Speed = joc.m_SpeedTargetBeforeJump;
		
		if( fenceDist <= joc.m_JumpStartDistance || fencePassed ) {
			inFrameData.m_Jumping = true;
			
			// JumpingUpdate ends an extrapolated jump when m_YSpeed reaches -8: as long as a real one
			inFrameData.m_YSpeed = 0.6f * 30.0f * 1.8f - 8.0f;
			
			if( realMove ) {
				m_JumpingAnimationTimer = m_ElapsedTime;
				m_CurrentJumpingAnimation = joc.GetJumpAnimation();
				
				Animation anim = (Animation) GetComponentInChildren(typeof(Animation));
				if( anim ) {
					anim[m_CurrentJumpingAnimation].time = 0.0f;
				}
			}
		}
		
		UpdateRotationWithoutSlope( ref inTransform, inFrameData.m_Heading2D );
		
		inTransform.Translate( inFrameData.m_Speed * inFrameData.m_Heading2D * inDeltaTime, Space.World );
		
		RaycastBelow( ref inTransform );
	}
}
