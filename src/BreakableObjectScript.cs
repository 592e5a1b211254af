/*
 * Flags the object broken the first time a collider tagged Player or AutomatedIA enters its
 * trigger, and IsBroken reports that flag.
 */
using UnityEngine;

public class BreakableObjectScript : MonoBehaviour 
{
	private bool m_Broken=false;

	// Update is called once per frame
	private void Update () {}
	private void OnTriggerEnter(Collider other) 
	{
		if(other.CompareTag("Player")||other.CompareTag("AutomatedIA"))
			m_Broken=true;
	}
	
	public bool IsBroken()
	{
		return m_Broken;
	}

}
