/*
 * Plays impact sounds when the object hits a horse, the terrain or a barrier, each recognized by
 * the other collider's name. m_collisionsCounters is sized in Start to the number of collision
 * kinds and caps the sounds at one horse hit, two terrain hits and one barrier hit from then on.
 */
using UnityEngine;

public class SoundCollisionScript : MonoBehaviour {
	
	public enum m_collisionWith			{horse, terrain, barrier};
	
	public AudioClip[] m_BarrierHorseAudioClips;
	public AudioClip[] m_BarrierTerrainAudioClips;
	public AudioClip[] m_BarrierBarrierAudioClips;
	
	public int[] m_Renee;
	public int[] m_collisionsCounters;
	
	public float m_fallOnTerrain_velocityMin = 0.8f;
	public float m_fallOnTerrain_velocityMax = 1.8f;
	
	public float m_barrierRollVol = 0.4f;
	
	void Start () {
		
		m_collisionsCounters = new int [System.Enum.GetValues(typeof(m_collisionWith)).Length ];
	}
	
	void  Update (){
		
	}
	
	void  OnCollisionEnter ( Collision collisionInfo   ){
				
		switch (collisionInfo.collider.name) {
		
		case "HorseRoot":
			if(m_collisionsCounters[(int)m_collisionWith.horse]<1){
				// The pitch is randomized only around this one-shot and is set back to 1
				// afterward.
				gameObject.audio.pitch =  Random.Range(0.98f, 1.02f);
				gameObject.audio.PlayOneShot(m_BarrierHorseAudioClips[0], Random.Range(0.8f, 1.1f));
				m_collisionsCounters[(int)m_collisionWith.horse]++;
				gameObject.audio.pitch = 1;
			}
			break;
			
		case "Terrain":
			if(m_collisionsCounters[(int)m_collisionWith.terrain]<2){
				// Vertical relative speed is mapped linearly to volume: 0.8 gives 0, 1.3 gives 0.5
				// and 1.8 gives 1, and values outside that range are not clamped.
				float fallNoiseVolume = normalize(collisionInfo.relativeVelocity.y, m_fallOnTerrain_velocityMin, m_fallOnTerrain_velocityMax);
				
				float horizontalSpeed =(float)System.Math.Sqrt(collisionInfo.relativeVelocity.x*collisionInfo.relativeVelocity.x + collisionInfo.relativeVelocity.z*collisionInfo.relativeVelocity.z) ;
				
				gameObject.audio.PlayOneShot(m_BarrierTerrainAudioClips[0], fallNoiseVolume);
				
				// The rolling clip plays alongside the fall clip only when horizontal speed
				// exceeds 0.3.
				if(horizontalSpeed>0.3){
					gameObject.audio.PlayOneShot(m_BarrierTerrainAudioClips[1], m_barrierRollVol);
				}
				
				m_collisionsCounters[(int)m_collisionWith.terrain]++;
			}
			break;
			
		case "Barre0":
		case "Barre1":
		case "Barre2":
		case "Barre3":
		case "Barre4":{
			if(m_collisionsCounters[(int)m_collisionWith.barrier]<1){
				// The barrier sound plays on the first AudioSource found under the parent rather
				// than on this object, and it is not restarted if it is already playing.
				AudioSource barrierSounds = ((AudioSource)gameObject.transform.parent.gameObject.GetComponentInChildren(typeof(AudioSource)));
				
				if(!barrierSounds){
					Debug.Log(gameObject.transform.parent.gameObject);
					Debug.LogError("no audio source for this barrier");
				}else{
				barrierSounds.audio.clip = m_BarrierBarrierAudioClips[0];
				barrierSounds.audio.volume = 1.0f;
				if(barrierSounds.audio.clip && !barrierSounds.audio.isPlaying)
				{
				    barrierSounds.audio.Play();
				}
				m_collisionsCounters[(int)m_collisionWith.barrier]++;
				}
			}
		 	break;
		}
		default: break;
				
		}
	}
	
	private float normalize (float x, float min, float max) { 
		    return (x - min) * 1.0f / (max - min);
	}
	
}
