using UnityEngine;

public class TerrainSoundEmitterScript : MonoBehaviour
{
	// the sound of each of the terrain's first four splat maps
	public SoundEmitterScript.SoundType[] m_SplatSoundTypes = new SoundEmitterScript.SoundType[4];

	public SoundEmitterScript.SoundType GetSoundType(int splatIndex)
	{
		return m_SplatSoundTypes[splatIndex];
	}
}
