using UnityEngine;

public class MissionScript : MonoBehaviour 
{
	public enum Medal					{Initial, TooManyRefusals, Eliminated, None, Bronze, Silver, Gold};
	public enum FaceType				{Neutral, Smiling, Sad, Happy, Disappointed, Angry, Frightened};
	public FaceType m_StartCharacterFace;
	public FaceType m_WinCharacterFace;
	public FaceType m_LoseCharacterFace;
	public FaceType m_EliminatedCharacterFace;
	public FaceType m_ForfeitCharacterFace;
	public Texture m_Face_Neutral;
    public Texture m_Face_Smiling;
    public Texture m_Face_Sad;
    public Texture m_Face_Happy;
    public Texture m_Face_Disappointed;
    public Texture m_Face_Angry;
    public Texture m_Face_Frightened;
	
	protected	float			m_BriefingTimer;
	protected	int				m_BriefingState;
	protected	float			m_SpeedFactor = 1.0f;
	protected	bool			m_Paused;
	
	protected	bool			m_WillBeDestroyed;
	protected	Medal			m_Medal = Medal.None;
  	
	protected	bool			m_SentMissionStart;
	protected	bool			m_SentMissionTypeStart;
	
	//an object that needs to survive mission swap, such as the endless BIB, must flag Persistant=true
	public	bool			m_Persistant;
	//references are made to clean up in editor and to deactivate (place so that not found by raycasts)
	public	GameObject[]	m_StaticElement;
		
	protected	MoveToPosScript	m_MoveScript;
    protected   InGameGUIScript m_GUIScript;



	
    public Texture GetAdequateFaceTexture(FaceType type)
    {
        switch(type)
        {
            case FaceType.Neutral :
                return m_Face_Neutral;
            case FaceType.Smiling :
                return m_Face_Smiling;
           	case FaceType.Sad :
                return m_Face_Sad;
           	case FaceType.Happy :
                return m_Face_Happy;
          	case FaceType.Disappointed :
                return m_Face_Disappointed;
          	case FaceType.Angry :
                return m_Face_Angry;
          	case FaceType.Frightened :
            	return m_Face_Frightened;
        }
        return m_Face_Neutral;
    }
	
	//Called by the mission controller to know whether the object persists between missions
	public	bool	Persistant()
	{
		return m_Persistant;
	}
	
	//Allows to compute specific things before global Start() method on descendant classes is called
	void	Awake()
	{
		m_MoveScript = (MoveToPosScript)GameObject.FindWithTag("Player").GetComponentInChildren( typeof(MoveToPosScript) );
	}
	
	// Called by the mission controller to initialize a few informations
	public	virtual void	SetGUIScript(InGameGUIScript GUIScript)
	{
		m_GUIScript = GUIScript;
		Initialize();
	}
	// Called by the mission controller when the objective index needs to be setted
	public	virtual void	OnGUIObjective(int index)
	{
	}
	// Generic initialization
	public	virtual void	Initialize()
	{
		if(m_GUIScript && !Persistant())
        {
            m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_StartCharacterFace));
        }
	}
  	public	virtual void	SetSpeedFactor(float factor)
	{
		m_SpeedFactor = factor;
	}
	
	// Called by the mission controller to pause the mission
	public	virtual void	PauseGame()
	{
		m_Paused = true;
	}
	// Called by the mission controller to restore the mission
	public	virtual void	RestoreGame()
	{
		m_Paused = false;
	}
	// Called by the mission controller to destroy the mission
	public	virtual void	DestroyAll()
	{
		m_WillBeDestroyed = true;
	}
	// Called by the mission controller to destroy the static elements of mission
	public	virtual void	DestroyStaticElements()
	{
		for(int i=0; i<m_StaticElement.Length; i++)
		{
			if(m_StaticElement[i])
				Destroy(m_StaticElement[i]);
		}
	}
		
	// Called by the scene manager after all objectives are validated
	public	Medal	GetMedal()
	{
		return m_Medal;
	}
	
	// Called by the objective manager to know whether the mission is complete
	public	virtual bool		MissionComplete()
	{
		return false;
	}
	
	// Called by Objective manager someone when we want to update the missions progressions
	public	virtual void		UpdateObjective()
	{       
	}
	
	// Called by Objective manager to know whether the mission has reached its end or not.
	public	bool		ObjectiveTerminated()
	{
		return m_BriefingState == 2;
	}
	
	// Called by Objective manager to terminate the mission in order to free ressources
	public	virtual void		Terminate(ObjectivesManagerScript.EndingCause cause)
	{
		// Set the state to terminated.
		m_BriefingState = 2;
	}
		
	public	Mission			GetCurrentMission()
	{
		if(ProfilesManager.instance!=null && ProfilesManager.instance.GetCurrentProfile()!=null)
		{
			if(!Persistant())
				return ProfilesManager.instance.GetCurrentProfile().GetCurrentMission();
			else
				return ProfilesManager.instance.GetCurrentProfile().GetPersistantMissionByObjectiveName(this.name);
		}
		return null;
	}
	
	public	Profile.MissionInfo	GetCurrentMissionResult()
	{
		if(GetCurrentMission()!=null)
			return ProfilesManager.instance.GetCurrentProfile().GetMissionResult( GetCurrentMission().CONSTANT );
		return null;
	}
	
	public	void	UpdateMissionStatus(float missionTime, int missionScore, int missionScoreMax=-1)
	{
		if(GetCurrentMission() != null)
		{
			Profile.MissionInfo	mInfo = new Profile.MissionInfo();
			mInfo.CONSTANT = GetCurrentMission().CONSTANT;
			mInfo.medal = GetMedal();
			mInfo.m_BestTime = missionTime;
			mInfo.m_BestScore = missionScore;
			mInfo.m_ScoreMax = missionScoreMax;
			ProfilesManager.instance.GetCurrentProfile().SetMissionResult( mInfo );
		}
		
		// On update the character on the MoveToPosScript (statistics, name and face)
		if(!Persistant() && GetMedal() < Medal.None)
		{
			m_MoveScript.LoseMission();
		}
		else if(!Persistant() && GetMedal() == Medal.None)
		{
			m_MoveScript.MissionNeutral();
		}
		else if(!Persistant() && GetMedal() > Medal.None)
		{
			m_MoveScript.WinMission();
		}
	}
}
