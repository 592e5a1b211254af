/*
 * Runs an in-game tutorial step that shows a sequence of messages while the player and every
 * objective manager are paused. Tutorials talk to each other through Broadcast, which calls
 * ListenToMessage on every TutorialScript in the scene; a message can arm a tutorial, deactivate
 * and destroy it, or trigger it. A running tutorial that is not showing messages can also trigger
 * itself in Update once elapsed time or covered distance reaches m_ReactToValue. Trigger shows the
 * first message, ClickedOnOk steps through the rest, and the last click restores play and
 * broadcasts FinishedTutorial with this object as reference.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
	public enum TypeMessage{None, 
							FinishedTutorial, ElapsedTime, CoveredDistance,
							StartedWalk, StartedCSO, StartedCross, StartedPicking, StartedExploration,
							PickedCarrot, PickedObject,
							CSOJumpGreat, CSOJumpOkay, CSOJumpMissed, 
							CSOInputOkay, CSOInputMissed, CSOInputOutOfWindow,
							CSOIndicatorFarState, CSOIndicatorNearState, CSOIndicatorGoState,	
							EnduranceDepleted, JumpingRefusal,
							JumpingAutopilotStart, JumpingAutopilotStartCamChanged, MaxSpeedReached,
							StartedCourse, StartedMission,
							HorseUpgrade, RiderUpgrade
						}
	
	public	TypeMessage	m_ActivatedBy	= TypeMessage.None;
    public	GameObject	m_ActivatedByReference;
    public	TypeMessage	m_ReactToEvent	= TypeMessage.None;
	public	GameObject	m_ReactToReference;
	public	float		m_ReactToValue	= 0.0f;
	
	public	string[]	m_TutorialMessage;
	public	bool		m_OccurOnlyOnce = false;
	
	public	TypeMessage		m_DeactivatedBy	= TypeMessage.None;
    public	GameObject	m_DeactivationReference;
	
	/// <summary>
	/// Running means the tutorial is armed to react, while Active means its messages are on screen.
	/// Awake clears Running when an activator is set.
	/// </summary>
	private bool		m_Running = true;
	private	bool		m_Active;
	private	int			m_SubMessageIndex;
 	private	bool	m_WillBeDestroyed;
   	protected	MoveToPosScript m_MoveScript;
    protected	InGameGUIScript m_GUIScript;

    public	bool	m_FlagguedTutorial;
	public	string	m_InvalidatedByFlag;
	
	void	Awake()
	{
		m_MoveScript = (MoveToPosScript)GameObject.FindWithTag("Player").GetComponentInChildren( typeof(MoveToPosScript) );
	
		// If the tutorial has no activator, then it must be activated by default
		if(m_ActivatedBy != TypeMessage.None)
			m_Running = false;
		
		// Check whether the tutorial is not flagged as invalidated by another one.
		if(m_InvalidatedByFlag.Length>1 && ProfilesManager.instance!=null && ProfilesManager.instance.GetCurrentProfile()!=null && ProfilesManager.instance.GetCurrentProfile().HasPassedTuto(m_InvalidatedByFlag))
		{
			// The flag is set before Destroy because the object lingers until the end of the
			// frame, and Update and ListenToMessage check it so they stay silent meanwhile.
			m_WillBeDestroyed = true;
			Destroy(this.gameObject);
		}
	}
	
	// Use this for initialization
	void	Start()
	{
		
	}
    
	
	public	void	SetGUIScript(InGameGUIScript GUIScript)
	{
		m_GUIScript = GUIScript;		
	}
	
	// Called by gui to indicate that the ok button has been clicked.
	public	void	ClickedOnOk()
	{
		m_SubMessageIndex++;
		// With 3 messages, the first two clicks show messages 1 and 2, and the third click makes
		// the index 3 and ends the tutorial.
		if(m_SubMessageIndex == m_TutorialMessage.Length)
		{
			m_Active = false;
			m_MoveScript.RestoreGame();
			Object[] objectives = FindObjectsOfType(typeof(ObjectivesManagerScript));
			foreach(ObjectivesManagerScript obj in objectives)
				obj.RestoreGame();
			m_GUIScript.HideTutorialText();
			// The broadcast comes after play is restored, so a tutorial chained on this one can
			// trigger and pause the game again without being undone.
			Broadcast(TypeMessage.FinishedTutorial, this.gameObject);
			
			if(m_OccurOnlyOnce)
			{
				m_Running = false;
				Destroy(this.gameObject);
			}
		}
		else if (this.m_TutorialMessage.Length > m_SubMessageIndex)
		{
			m_GUIScript.SetTutorialText(this.m_TutorialMessage[m_SubMessageIndex], this);
		}
	}
	
	// Update is called once per frame
	void	Update()
	{
		if(!m_Running || m_Active || m_WillBeDestroyed)
			return;
		
		if((m_ReactToEvent == TypeMessage.ElapsedTime	&& m_ReactToValue<=m_MoveScript.GetElapsedTime()) 
			|| (m_ReactToEvent == TypeMessage.CoveredDistance && m_ReactToValue<=m_MoveScript.GetCoveredDistance()))
		{
			Trigger();
		}
	}
	
	// Called when the tutorial has to be triggered
	public	void	Trigger()
	{
		m_Active = true;
		m_SubMessageIndex = 0;
		// Resetting the counter keeps Update from retriggering right away once Active is cleared.
		if(m_ReactToEvent == TypeMessage.ElapsedTime)
			m_MoveScript.ResetElapsedTime();
		if(m_ReactToEvent == TypeMessage.CoveredDistance)
			m_MoveScript.ResetCoveredDistance();

        m_MoveScript.PauseGame(true);
        Object[] objectives = FindObjectsOfType(typeof(ObjectivesManagerScript));
		foreach(ObjectivesManagerScript obj in objectives)
			obj.PauseGame();
		// m_GUIScript comes from SetGUIScript, which ObjectivesManagerScript.ControlMission calls
		// on every tutorial in the scene.
		m_GUIScript.SetTutorialText(m_TutorialMessage[m_SubMessageIndex], this);
		
		
		// If the tutorial is flagged as unique and a profile is loaded
		if(m_FlagguedTutorial && ProfilesManager.instance!=null && ProfilesManager.instance.GetCurrentProfile()!=null)
			ProfilesManager.instance.GetCurrentProfile().ValidateTuto(this.name);
	}
	
	// Called when a message is broadcasted
	public	void	ListenToMessage(TypeMessage type, GameObject reference)
	{        
		if(m_WillBeDestroyed)
			return;
		
		// StartedMission also stands in for a FinishedTutorial with no reference: a tutorial that
		// is activated, deactivated or triggered by FinishedTutorial with an empty reference
		// responds to the mission start.
		if(type == TypeMessage.StartedMission)
		{
			if(!m_Running && m_ActivatedBy==TypeMessage.FinishedTutorial && m_ActivatedByReference == null)
			{
				m_Running = true;
				// Returning here means a tutorial that was just armed is not also triggered by the
				// same message.
				return;
			}
            if(m_DeactivatedBy==TypeMessage.FinishedTutorial && m_DeactivationReference==null)
            {
                m_Running = false;
                Destroy(this.gameObject);
            }
            if(!m_Running)
                return;
            
            if(m_ReactToEvent==TypeMessage.FinishedTutorial && m_ReactToReference==null)
			{
				Trigger();
				return;
			}
		}        

        // The reference only matters for FinishedTutorial; any other message type matches on its
        // type alone.
        if (!m_Running && type == m_ActivatedBy && (m_ActivatedByReference == reference || type != TypeMessage.FinishedTutorial))
        {
            m_Running = true;
            if (m_ReactToEvent == TypeMessage.ElapsedTime)
                m_MoveScript.ResetElapsedTime();
            if (m_ReactToEvent == TypeMessage.CoveredDistance)
                m_MoveScript.ResetCoveredDistance();
            return;
        }
        if (type == m_DeactivatedBy && (m_DeactivationReference == reference || type != TypeMessage.FinishedTutorial))
        {
            m_Running = false;
            Destroy(this.gameObject);
        }
        if (!m_Running)
            return;

        if (type == m_ReactToEvent && ((type == TypeMessage.FinishedTutorial && m_ReactToReference == reference) || type != TypeMessage.FinishedTutorial))
            Trigger();
	}
	
	// Called to broadcast the message to all tutorials
	static	public	void	Broadcast(TypeMessage type, GameObject reference=null)
	{
		Object[] tutorials = FindObjectsOfType(typeof(TutorialScript));
		foreach(TutorialScript tutorial in tutorials)
			tutorial.ListenToMessage(type, reference);	
	}
}
