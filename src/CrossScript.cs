/*
 * Runs a timed cross-country mission over a sequence of jump obstacles. Start places the horse at
 * m_CrossSpawn, removes persistent missions and pickable objects, and sends the reference scores
 * and rider names to the GUI. Each UpdateObjective call advances the clock, recomputes penalty
 * points from refusals and time, and polls MissionComplete. MissionComplete eliminates the run on
 * time or on three refusals, and otherwise opens the obstacles one by one in array order. When the
 * run ends, the penalty total is turned into a medal against m_RefScore, and Terminate reports the
 * result, grants HorseCarac.Vitesse points and shows the final standings.
 */
using UnityEngine;

public class CrossScript : MissionScript
{
    /// <summary>
    /// Obstacle objects, each expected to hold a JumpableObjectScript on itself or a child. Every
    /// method looks that script up again each time it uses it, and counting ignores entries without
    /// one.
    /// </summary>
    public GameObject[] m_Element;
    public CheckPointScript m_CrossSpawn;
    public CheckPointScript m_CrossStart;
    public CheckPointScript m_CrossEnd;
    /// <summary>
    /// Penalty rates: points per refusal, and points per second over m_CrossDurationReference.
    /// Going past m_CrossEliminationDuration ends the run as Eliminated.
    /// </summary>
    public int m_PenaltyPointPerRefusal;
    public float m_PenaltyPointPerSecond;
    public float m_CrossDurationReference;
    public float m_CrossEliminationDuration;

            
    /// <summary>
    /// Run time in seconds, scaled by m_SpeedFactor. It counts only once the horse has started
    /// moving and m_CrossStart is validated.
    /// </summary>
    private float m_ElapsedTime;
    private int m_TotalPenaltyPoints;
    private int m_NbRefusals;
    private int m_TimePenalty;

    /// <summary>
    /// Penalty points of five reference riders, so at least five entries are read. The first three
    /// entries are the gold, silver and bronze limits.
    /// </summary>
    public int[] m_RefScore;
    private int m_NbValidated;
    // cf MissionScript
    private string[] m_RefName = new string[5];

	private void Start () {

	    
        // Setup is skipped for a mission already marked for destruction.
        if (m_WillBeDestroyed)
        {
            return;
        }

	    m_ElapsedTime = 0f;
	    
        if (m_GUIScript)
        {
            m_GUIScript.SetReferenceTime(m_CrossDurationReference);
            m_GUIScript.SetEliminationTime(m_CrossEliminationDuration);
            m_GUIScript.SetPenalty(0, 0, false);
        }
        
        if (m_MoveScript)
        {
            // The horse is moved onto the spawn and faced along its forward axis. Its target is
            // set to its own position, so it stands still until steered, and endurance is turned
            // off for the run.
            m_MoveScript.transform.position = m_CrossSpawn.transform.position;
            m_MoveScript.SetHeading2D(m_CrossSpawn.transform.forward);
            m_MoveScript.SetNewTarget(m_MoveScript.transform.position, true);
            m_MoveScript.DeactivateEndurance();
        }
        
        // Every persistent mission and every pickable object in the scene is destroyed, so nothing
        // else runs alongside the cross.
        Object[] objects = FindObjectsOfType(typeof(MissionScript));
        foreach (MissionScript obj in objects)
        {
            if (obj.Persistant())
            {
                obj.DestroyAll();
            }
        }

        objects = FindObjectsOfType(typeof(PickableObjectScript));
        foreach (PickableObjectScript obj in objects)
        {
            obj.DestroyAll();
        }
        
        m_RefName[0] = LocalizationManager.instance.GetString ("PERSO_RIDER_1");
        m_RefName[1] = LocalizationManager.instance.GetString ("PERSO_RIDER_2");
        m_RefName[2] = LocalizationManager.instance.GetString ("PERSO_RIDER_3");
        m_RefName[3] = LocalizationManager.instance.GetString ("PERSO_RIDER_4");
        m_RefName[4] = LocalizationManager.instance.GetString ("PERSO_RIDER_5");
        
        if (m_GUIScript)
        {
            // Before the run, the medal argument is the one from this mission's earlier result, or
            // None if there is no earlier result. Terminate later sends the new medal and true
            // instead of false.
            m_GUIScript.SetCrossData(m_RefScore[0],
                                     m_RefScore[1],
                                     m_RefScore[2],
                                     m_RefScore[3],
                                     m_RefScore[4],
                                     m_RefName[0],
                                     m_RefName[1],
                                     m_RefName[2],
                                     m_RefName[3],
                                     m_RefName[4],
                                     (
                                      GetCurrentMissionResult() == null?Medal.None:GetCurrentMissionResult().medal
                                     ), 
                                     false);
        }
    }
    
    public override void SetGUIScript(InGameGUIScript GUIScript)
    {
        // Besides storing the GUI, this calls Initialize and hands the GUI to each obstacle's
        // JumpableObjectScript.
        m_GUIScript = GUIScript;
        Initialize();
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).SetGUIScript(GUIScript);
            }
        }
    }
    
    public override void DestroyAll()
    {
        // Marks the mission for destruction and calls DestroyAll on each obstacle's
        // JumpableObjectScript, then destroys the static elements and this object.
        m_WillBeDestroyed = true;
        
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i] && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).DestroyAll();
            }
        }
        
        DestroyStaticElements();
        Destroy(gameObject);
    }
    
    public override void PauseGame()
    {
        // Pausing and restoring set m_Paused and forward the same call to every obstacle.
        m_Paused = true;
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i] && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).PauseGame();
            }
        }
    }
    
    public override void RestoreGame()
    {
        m_Paused = false;
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i] && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).RestoreGame();
            }
        }
    }    
    
    public override bool MissionComplete()
    {
        // The elimination checks come first and set m_Medal themselves, so UpdateObjective keeps
        // that result instead of scoring penalties.
        if (m_ElapsedTime > m_CrossEliminationDuration)
        {
            m_Medal = Medal.Eliminated;
            return true;
        }
        
        int NbRefusals = 0;
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i] && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                NbRefusals += ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).GetNbRefusals();
            }
        }
        
        // Refusals are summed across all obstacles, and three in total eliminate the run.
        if (NbRefusals >= 3)
        {
            m_Medal = Medal.TooManyRefusals;
            return true;
        }
        
        m_NbValidated = 0;
        bool lastValidated = true;
        
        for (int i = 0; i < m_Element.Length; ++i)
        {
            // Obstacles are walked in array order. The first unvalidated one is made jumpable and
            // every later one is left as it is, so with obstacles A, B and C and only A validated,
            // B is opened and C waits.
            if (m_Element[i]
                && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))
                && !((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).IsValidated())
            {
                // le premier non validé rend possible le saut
                if (lastValidated && !((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).GetJumpable())
                {
                    ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).SetJumpable(true);
                }
                lastValidated = false;
            }
            else if (m_Element[i]
                     && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                ++m_NbValidated;
            }
        }
        
        
        // mission complete if reached last
        return lastValidated && m_CrossEnd.IsValidated();
    }
    
    /// <summary>
    /// Recomputes the penalties from scratch on each call: refusals times m_PenaltyPointPerRefusal,
    /// plus whole points for time over the reference. With a 120 s reference, 130.5 s elapsed and
    /// 0.4 points per second, (int)(10.5 × 0.4) gives 4; adding 2 refusals at 20 points each makes
    /// 44.
    /// </summary>
    private void UpdatePenalty()
    {
        m_TotalPenaltyPoints = 0;
        m_NbRefusals = 0;
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i] && (JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript)))
            {
                m_NbRefusals += ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren(typeof(JumpableObjectScript))).GetNbRefusals();
            }
        }
        m_TotalPenaltyPoints += m_NbRefusals * m_PenaltyPointPerRefusal;
        if (m_ElapsedTime > m_CrossDurationReference)
        {
            m_TimePenalty = (int) ((m_ElapsedTime - m_CrossDurationReference) * m_PenaltyPointPerSecond);
            m_TotalPenaltyPoints += m_TimePenalty;
        }
        m_GUIScript.SetPenalty (m_TotalPenaltyPoints, m_NbRefusals, false);
    }
    
    public override void UpdateObjective()
    {
        // StartedMission goes out on the first call and StartedCross on the second.
        if (!m_SentMissionStart)
        {
            TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedMission, null);
            m_SentMissionStart = true;
        }
        else if (!m_SentMissionTypeStart)
        {
            TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedCross, null);
            m_SentMissionTypeStart = true;
        }
        
        // The clock runs only after the horse starts moving and the start checkpoint is validated,
        // and frame time is scaled by m_SpeedFactor.
        if (m_MoveScript && m_MoveScript.StartedMoving() && m_CrossStart.IsValidated())
        {
	        m_ElapsedTime += Time.deltaTime * m_SpeedFactor;
	    }

        // Penalties are updated only when a GUI is set, and the medal below reads the total they
        // produce.
        if (m_GUIScript)
        {
            m_GUIScript.SetElapsedTime(m_ElapsedTime);
            UpdatePenalty();
        }
        if (MissionComplete())
        {
            // None here means no elimination was recorded. The medal then comes from comparing the
            // penalty total with the first three reference scores, and a total equal to a limit
            // still earns that medal. With limits 10, 25 and 40, 30 points gives bronze and 41
            // gives None.
            if (m_Medal == Medal.None)
             {
                 m_Medal = (m_TotalPenaltyPoints > m_RefScore[0]?
                              (m_TotalPenaltyPoints > m_RefScore[1]?
                                 (m_TotalPenaltyPoints > m_RefScore[2]?Medal.None: Medal.Bronze)
                                 : Medal.Silver)
                                : Medal.Gold
                       );
			}
            Terminate(ObjectivesManagerScript.EndingCause.MissionComplete);
        }
    }

    public override void Terminate(ObjectivesManagerScript.EndingCause cause)
    {
        if (m_GUIScript)
        {
            // A forfeit shows the lose screen with a penalty of 1000 and a refusal count of -1,
            // the same values the two elimination cases send.
            if (cause == ObjectivesManagerScript.EndingCause.Forfeit)
            {
                m_GUIScript.SetPenalty (1000, -1, true);
                m_GUIScript.LoseMission();
            }
            else
            {
                // Both elimination outcomes lose, None shows the middling result, and bronze to
                // gold win with their medal.
                switch (m_Medal)
                {
                    case Medal.TooManyRefusals:
                        m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ELIMINATION_REFUS"));
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_EliminatedCharacterFace));
	                    m_GUIScript.SetPenalty (1000, -1, true);
	                    m_GUIScript.LoseMission();
	                break;
                        
                    case Medal.Eliminated:
                        m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ELIMINATION_TEMPS"));
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_EliminatedCharacterFace));
                        m_GUIScript.SetPenalty (1000, -1, true);
	                    m_GUIScript.LoseMission();
                    break;
                        
                    case Medal.None:
                        m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_LOSE"));
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_LoseCharacterFace));
	                    m_GUIScript.MissionBofBof();
                    break;
                        
                    case Medal.Bronze:
                        m_GUIScript.WinMission();
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_WinCharacterFace));
                        m_GUIScript.ObtainBronzeMedal();
                    break;
                        
                    case Medal.Silver:
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_WinCharacterFace));
                        m_GUIScript.WinMission();
                        m_GUIScript.ObtainSilverMedal();
                    break;
                        
                    case Medal.Gold:
                        m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_WinCharacterFace));
                        m_GUIScript.WinMission();
                        m_GUIScript.ObtainGoldMedal();
                    break;
                }
            }
        }
        // mise a jour des récompense 
        UpdateMissionStatus (m_ElapsedTime, m_TotalPenaltyPoints, -1);
        // After the status update, a forfeit replaces the boss face and end message chosen above.
        if (cause == ObjectivesManagerScript.EndingCause.Forfeit) {
            m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_ForfeitCharacterFace));
            m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ABANDON"));
        }
        
        // Rewards need a non-persistent mission, an ending other than forfeit and a validated end
        // checkpoint, so a run eliminated before the finish earns nothing.
        if (!Persistant() && (cause !=  ObjectivesManagerScript.EndingCause.Forfeit)
           && m_CrossEnd.IsValidated()) {
            if (ProfilesManager.instance != null) {
                if (ProfilesManager.instance.GetCurrentProfile() != null)  {
                    int bonus = 2; // il va largement de soi qu'on fait à peu près toujours -10 de gain
                    	// donc arrondir à 1 pt par minute aurait donné zero tout le temps, mais il faut donner qqch
                    Profile prof = ProfilesManager.instance.GetCurrentProfile();
                    if (GetCurrentMission() != null) {
                        // we are doing badly on too difficult mission
                        int diff = Profile.GetDifficulty(prof.GetFullCarac(HorseCarac.Vitesse),GetCurrentMission().Difficulty);
                        // The Vitesse bonus starts at 2. It becomes 3 when the difficulty rating
                        // from the horse's Vitesse and the mission is 2 or more, and 1 when the
                        // rating is below 1.
                        if (diff >= 2)
                            bonus = 3;
                        else if (diff < 1)
                            bonus = 1;
                        // The money reward depends on that difficulty rating and the final medal,
                        // and is set only when the current mission is known.
                        m_GUIScript.SetMoneyReward(prof.MoneyReward(diff, m_Medal));
                    }
                    if (bonus > 0 && prof != null && !prof.CaracAtMax(HorseCarac.Vitesse)) {
                        string progressString =  LocalizationManager.instance.GetString("REWARD_PROGRESSION_VITESSE");
                        m_GUIScript.SetCharacGain(progressString, HorseCarac.Vitesse, bonus);
                        // When AddCaracPoints returns true, a rider progression message is shown
                        // as well.
                        if (prof.AddCaracPoints(HorseCarac.Vitesse, bonus)) {
                            progressString = LocalizationManager.instance.GetString("REWARD_PROGRESSION_EQUITATION");
                            m_GUIScript.SetCavaliereGain(progressString);
                        }
                    }
                }
            }
        }
        
        if (m_GUIScript)
        {
            // The standings are sent again with the final medal and true as the last argument.
            m_GUIScript.SetCrossData(m_RefScore[0],
                                     m_RefScore[1],
                                     m_RefScore[2],
                                     m_RefScore[3],
                                     m_RefScore[4],
                                     m_RefName[0],
                                     m_RefName[1],
                                     m_RefName[2],
                                     m_RefName[3],
                                     m_RefName[4],
                                     m_Medal, 
                                     true);
        }
        m_BriefingState = 2;
    }
}
