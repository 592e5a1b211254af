/*
 * Marks an object with the ground sound it makes, which is Dirt unless set otherwise.
 */
using UnityEngine;

public class SoundEmitterScript : MonoBehaviour
{
	public enum SoundType
	{
		None,
		Dirt,
		Wood,
		Concrete
	}

	public SoundType m_SoundType = SoundType.Dirt;

	public SoundType GetSoundType()
	{
		return m_SoundType;
	}
}
