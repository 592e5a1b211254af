/*
 * Runs a course mission made of checkpoints, where the medal depends on how many checkpoints the
 * player has validated. UpdateObjective sends the start messages on its first two calls, then
 * polls MissionComplete. MissionComplete recounts validated checkpoints into m_NbValidated and
 * announces a medal when the count rises to a threshold. Terminate turns the final count into a
 * medal and reports the outcome to the GUI. For a non-persistent mission it also grants money and
 * Endurance points.
 */
using UnityEngine;

public class CourseEnduranceScript : MissionScript
{
    /// <summary>
    /// Checkpoints of the course. Null entries are skipped when counting and do not block
    /// completion.
    /// </summary>
    public CheckPointScript[] m_Element;
    /// <summary>
    /// Validated-checkpoint counts for each medal. MissionComplete announces a medal only on an
    /// exact match, while Terminate uses at-least comparisons.
    /// </summary>
    public int m_RequiredForBronze;
    public int m_RequiredForSilver;
    public int m_RequiredForGold;

    private int m_NbValidated;

    private GameObject bgMusic;
	private BgMusicsManager bgMusicsManager;

	void Start () {
		
	    
        // A mission already marked for destruction skips its setup.
        if (m_WillBeDestroyed)
        {
            return;
        }

        bgMusic = GameObject.Find("BgMusic");
        if (bgMusic == null)
        {
            Debug.LogError("BgMusic Not Found");
        }
        else
        {
	        bgMusicsManager = (BgMusicsManager)bgMusic.GetComponent(typeof(BgMusicsManager));
	        if (bgMusicsManager == null)
	        {
	            Debug.LogError("bgMusicsManager Not Found");
	        }
	    }
	    
        if (m_GUIScript)
        {
             m_GUIScript.ShowSmallHorse();
             m_GUIScript.SetCourseData();
        }
    }
    
    public override void DestroyAll()
    {
        // Marks the mission for destruction, then destroys each checkpoint together with its
        // cameras, then the static elements, then this object.
        m_WillBeDestroyed = true;
        
        for (int i = 0; i < m_Element.Length; ++i)
        {
            if (m_Element[i])
            {
                m_Element[i].DestroyAll();
            }
        }

        DestroyStaticElements();
        Destroy(gameObject);
    }
    
    public override bool MissionComplete()
    {
        // Keeping the previous count lets medal announcements fire only when the count grows, not
        // on every poll.
        int previousNbValidated = m_NbValidated;
        m_NbValidated = 0;
        bool lastValidated = true;
        
        for (int i = 0; i < m_Element.Length; ++i)
        {
            // lastValidated stays true only if every non-null checkpoint is validated, in any
            // order.
            if (m_Element[i] && !m_Element[i].IsValidated())
            {
                lastValidated = false;
            }
            else if (m_Element[i])
            {
                ++m_NbValidated;
            }
        }

        if (m_NbValidated > previousNbValidated) {
            // With thresholds 3, 5 and 8, a count going from 4 to 5 announces silver with jingle
            // 1, while a jump from 2 to 4 in one poll announces nothing.
            if (m_NbValidated == m_RequiredForBronze) {
            	bgMusicsManager.PlayJingle(0);
                m_GUIScript.ObtainBronzeMedal();
            }
            else if (m_NbValidated == m_RequiredForSilver) {
            	bgMusicsManager.PlayJingle(1);
                m_GUIScript.ObtainSilverMedal();
            }
            else if (m_NbValidated == m_RequiredForGold)
                m_GUIScript.ObtainGoldMedal();
        }

        // mission complete if reached last
        return lastValidated;
    }

    public override void UpdateObjective()
    {
        // The start messages go out on separate calls: StartedMission on the first call,
        // StartedCourse on the second.
        if (!m_SentMissionStart)
        {
            TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedMission, null);
            m_SentMissionStart = true;
        }
        else if (!m_SentMissionTypeStart)
        {
            TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedCourse, null);
            m_SentMissionTypeStart = true;
        }

        if (MissionComplete())
        {
            Terminate(ObjectivesManagerScript.EndingCause.MissionComplete);
        }
    }

    public override void Terminate(ObjectivesManagerScript.EndingCause cause)
    {
        // Gold is tested first. If no threshold is met, m_Medal keeps whatever value it already
        // had.
        if (m_NbValidated >= m_RequiredForGold)
        {
            m_Medal = Medal.Gold;
        }
        else if (m_NbValidated >= m_RequiredForSilver)
        {
            m_Medal = Medal.Silver;
        }
        else if (m_NbValidated >= m_RequiredForBronze)
        {
            m_Medal = Medal.Bronze;
        }
        
        if (!Persistant() && m_GUIScript)
        {
            // These tests rely on Medal ordering, where any value below Bronze counts as no medal.
            if (cause == ObjectivesManagerScript.EndingCause.Forfeit && m_Medal < Medal.Bronze)
            {
                m_GUIScript.LoseMission();
                m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_ForfeitCharacterFace));
            }
            else if (m_Medal < Medal.Bronze)
            {
                m_GUIScript.MissionBofBof();
                m_GUIScript.SetBossTexture(m_Face_Neutral);
            }
            else if (m_Medal >= Medal.Bronze)
            {
                m_GUIScript.WinMission();
                m_GUIScript.SetBossTexture(GetAdequateFaceTexture(m_WinCharacterFace));
            }
        }
        
        // mise a jour des récompense 
        UpdateMissionStatus (0f, m_NbValidated, m_Element.Length);
        // Rewards are given when the mission is not persistent and it either ended as Exhausted or
        // earned at least bronze.
        if (!Persistant() && (cause ==  ObjectivesManagerScript.EndingCause.Exhausted || m_Medal >= Medal.Bronze)) {
            if (ProfilesManager.instance != null) {
                if (ProfilesManager.instance.GetCurrentProfile() != null)  {
                    // The Endurance bonus is 1 point, raised to 2 when the difficulty rating from
                    // the horse's endurance and the mission is 2 or more.
                    int bonus = 1;
                    Profile prof = ProfilesManager.instance.GetCurrentProfile();
                    if (GetCurrentMission() != null) {
                        // we are doing badly on too difficult mission
                        int diff = Profile.GetDifficulty(prof.GetFullCarac(HorseCarac.Endurance),GetCurrentMission().Difficulty);
                        if (diff >= 2)
                            bonus = 2;
                        else if (diff < 1)
                            bonus = 1;
                        // The money reward uses the same difficulty rating and the final medal,
                        // and is set only when the current mission is known.
                        m_GUIScript.SetMoneyReward(prof.MoneyReward(diff, m_Medal));
                    }
                    if (bonus > 0 && prof != null && !prof.CaracAtMax(HorseCarac.Endurance)) {
                        string progressString =  LocalizationManager.instance.GetString("REWARD_PROGRESSION_ENDURANCE");
                        m_GUIScript.SetCharacGain(progressString, HorseCarac.Endurance, bonus);
                        // When AddCaracPoints returns true, a rider progression message is shown
                        // as well.
                        if (prof.AddCaracPoints(HorseCarac.Endurance, bonus)) {
                            progressString = LocalizationManager.instance.GetString("REWARD_PROGRESSION_EQUITATION");
                            m_GUIScript.SetCavaliereGain(progressString);
                        }
                    }
                }
            }
        }
        
        m_BriefingState = 2;
    }
}
