/*
 * Drives one mission's set of MissionScript objectives. Each frame it updates every live,
 * unterminated objective, and once no non-persistent objective is still open it terminates the
 * rest as MissionComplete and stops updating. Pause, restore, exhaustion and forfeit calls are
 * forwarded to the elements. ControlMission either tears the manager down when the mission name
 * differs or hands the GUI script to its objectives and to all tutorials.
 */
using UnityEngine;

public class ObjectivesManagerScript : MonoBehaviour 
{
	public enum EndingCause				{MissionComplete, Exhausted, Leave, Forfeit, Restart};
	
	public	MissionScript[]				m_Element;
	public  string     m_MissionName;
	private	int		   m_LeftObjectives = 1;
	private	bool	   m_Ended;
	private	bool	   m_Paused;
	
	public	string   GetMissionName()
	{
		return m_MissionName;
	}
 	
	// Use this for initialization
	void Start () 
	{ 
	}
	
	// Some objectives need to be destroyed before appearing in another one.
	void	ControlMission(string missionName)
	{
		// On a name mismatch, persistent objectives are left alive while the manager's own object
		// is destroyed.
		if(missionName != m_MissionName)
		{
			for(int i=0; i<m_Element.Length; i++)
			{
				if(m_Element[i] && !m_Element[i].Persistant())
					m_Element[i].DestroyAll();
			}
			Destroy(this.gameObject);
		}
		else
		{
			int i;
			for(i=0; i<m_Element.Length; i++)
			{
				if(m_Element[i])
				{
					m_Element[i].SetGUIScript(((InGameGUIScript)(this.GetComponent("InGameGUIScript"))));
				 }
			}
				
			Object[] tutos = FindObjectsOfType(typeof(TutorialScript));
			foreach(TutorialScript tuto in tutos)
				tuto.SetGUIScript(((InGameGUIScript)(this.GetComponent("InGameGUIScript"))));
		}
	}
	
	void Update () 
	{
		if(m_Paused || m_Ended)
			return;
		
		// The count is rebuilt from zero every frame, and persistent objectives are updated but
		// never keep the mission open.
		m_LeftObjectives = 0;
		for(int i=0; i<m_Element.Length; i++)
		{
			// If the objective hasn't been finalized
			if(m_Element[i] && !m_Element[i].ObjectiveTerminated())
			{               
				// Update the progression of the objective.
				m_Element[i].UpdateObjective();
				if(!m_Element[i].Persistant())
					m_LeftObjectives++;
			}
		}
		
		// With no elements at all the count stays 0, so the mission ends on the first unpaused
		// frame.
		if(m_LeftObjectives==0)
		{
			for(int i=0; i<m_Element.Length; i++)
			{
				if(m_Element[i]!=null && !m_Element[i].ObjectiveTerminated())
				{
					m_Element[i].Terminate(ObjectivesManagerScript.EndingCause.MissionComplete);
				}
			}
			m_Ended = true;
		}
	}
	
	public	void	EnduranceDepleted()
	{
		for(int i=0; i<m_Element.Length; i++)
		{
			// Objectives that have already terminated are skipped, so Terminate is not called on
			// them a second time with another cause.
			if(m_Element[i] && !m_Element[i].ObjectiveTerminated())
			{
				m_Element[i].Terminate(ObjectivesManagerScript.EndingCause.Exhausted);
			}
		}
	}
  	public	void	Forfeit()
	{
		for(int i=0; i<m_Element.Length; i++)
		{
			if(m_Element[i] && !m_Element[i].ObjectiveTerminated())
			{
				m_Element[i].Terminate(ObjectivesManagerScript.EndingCause.Forfeit);
			}
		}
	}
	
	// Restore the game
	public	void	RestoreGame()
	{
		m_Paused = false;
		for(int i=0; i<m_Element.Length; i++)
		{
			if(m_Element[i])
			{
				m_Element[i].RestoreGame();
			}
		}
	}
	
	// Pause the game
	public	void	PauseGame()
	{
		m_Paused = true;
		for(int i=0; i<m_Element.Length; i++)
		{
			if(m_Element[i])
			{
				m_Element[i].PauseGame();
			}
		}
	}
}
