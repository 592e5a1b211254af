/*
 * Runs a timed jumping-course mission. At start it paints the terrain from a splat texture, places
 * the mover at the start checkpoint and sends the reference times, scores and names to the GUI.
 * Each UpdateObjective call advances the clock once the mover has started and recomputes penalty
 * points from every element's JumpableObjectScript. It then asks MissionComplete whether the run
 * ended by time elimination, refusals or validation of all elements. On completion the penalty
 * total picks a medal against m_RefScore, and Terminate fills the end screen and grants profile
 * rewards, while pause, restore, GUI binding and teardown are forwarded to each element's script.
 */
using UnityEngine;

//-----------------------------------------------------------------
public class CSOScript : MissionScript
{
	/// <summary>
	/// Each element is searched, itself and its children, for a JumpableObjectScript, and elements
	/// without one are skipped by the loops below.
	/// </summary>
	public GameObject[]			m_Element;
	public CheckPointScript		m_CSOStart;
	public int					m_PenaltyPointPerMiss;
	public int					m_PenaltyPointPerRefusal;
	/// <summary>
	/// Applied per second over the reference duration and floored, so with a reference of 60, an
	/// elapsed time of 63.7 and 1 point per second the penalty is 3.
	/// </summary>
	public float				m_PenaltyPointPerSecond;
	public float				m_CSODurationReference;
	/// <summary>
	/// Once the elapsed time goes strictly beyond this, MissionComplete ends the run with
	/// Medal.Eliminated.
	/// </summary>
	public float				m_CSOEliminationDuration;
	private float				m_ElapsedTime;
	private int					m_TotalPenaltyPoints;
	private int					m_NbMissed;
	private int					m_NbRefusals;
	private float				m_TimePenalty;
	/// <summary>
	/// Indices 0 to 4 are read, so at least five entries are needed, and entries 0, 1 and 2 are the
	/// inclusive penalty thresholds for gold, silver and bronze.
	/// </summary>
	public int[]				m_RefScore;
	/// <summary>
	/// Filled in Start, one name per m_RefScore entry, and sent to the GUI alongside those scores.
	/// </summary>
	private string[]			m_RefName = new string[5];
	private int					m_NbValidated;
	public Texture2D			m_Splat;
	
	//-----------------------------------------------------------------
	private void Start()
	{
		// DestroyAll sets this flag, so an object already being torn down skips all setup.
		if (m_WillBeDestroyed)
			return;

		m_ElapsedTime =				0.0f;
		// Needs m_Splat assigned and a scene object named "Terrain".
		ApplySplatmap();

		if (m_GUIScript)
		{
			m_GUIScript.SetReferenceTime(m_CSODurationReference);
			m_GUIScript.SetEliminationTime(m_CSOEliminationDuration);
			m_GUIScript.SetPenalty(0,0, false);
		}

		if (m_MoveScript)
		{
			// The mover is placed at the checkpoint and faces its forward direction, and its
			// target is set to the position just assigned so the target matches the start point.
			m_MoveScript.transform.position = m_CSOStart.transform.position;
			m_MoveScript.SetHeading2D(m_CSOStart.transform.forward);
			m_MoveScript.SetNewTarget(m_MoveScript.transform.position, true);
			m_MoveScript.DeactivateEndurance();
		}

		m_RefName[0] = LocalizationManager.instance.GetString("PERSO_RIDER_1");
		m_RefName[1] = LocalizationManager.instance.GetString("PERSO_RIDER_2");
		m_RefName[2] = LocalizationManager.instance.GetString("PERSO_RIDER_3");
		m_RefName[3] = LocalizationManager.instance.GetString("PERSO_RIDER_4");
		m_RefName[4] = LocalizationManager.instance.GetString("PERSO_RIDER_5");

		// Before the run, the medal shown is the one from the current mission result, or
		// Medal.None when there is no result yet.
		if (m_GUIScript)
			m_GUIScript.SetCSOData(m_RefScore[0], m_RefScore[1], m_RefScore[2], m_RefScore[3], m_RefScore[4], m_RefName[0], m_RefName[1], m_RefName[2], m_RefName[3], m_RefName[4], GetCurrentMissionResult() == null ? Medal.None : GetCurrentMissionResult().medal, false);
	}

	//-----------------------------------------------------------------
	public override void SetGUIScript(InGameGUIScript GUIScript)
	{
		m_GUIScript = GUIScript;
		Initialize();

		// Each jumpable element gets the same GUI, so its own messages go to the screen this
		// mission uses.
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).SetGUIScript(GUIScript);
		}
	}	

	//-----------------------------------------------------------------
	public override void DestroyAll()
	{
		// Raised first so that a Start that has not yet run returns early instead of setting up a
		// dying mission.
		m_WillBeDestroyed = true;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).DestroyAll();
		}

		DestroyStaticElements();

		Destroy(gameObject);
	}

	//-----------------------------------------------------------------
	public override bool MissionComplete()
	{
		// Time elimination is checked before refusals and completion, so it wins when several
		// apply in the same call.
		if (m_ElapsedTime > m_CSOEliminationDuration)
		{
			m_Medal = Medal.Eliminated;
			return true;
		}
			
		// Refusals are summed over all elements, so two on one element and one on another already
		// reach the limit of three.
		int nbRefusals = 0;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				nbRefusals += ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).GetNbRefusals();
		}
		if (nbRefusals >= 3)
		{
			m_Medal = Medal.TooManyRefusals;
			return true;
		}
			
		m_NbValidated = 0;
		// The first unvalidated element in array order is made jumpable, and later ones are left
		// as they are because finished is false by then, so m_Element must list the course in
		// jumping order. With no element scripts at all, the method returns true.
		bool finished = true;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i])
			{
				if (m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ) != null)
				{
					JumpableObjectScript JOScript = (JumpableObjectScript) m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) );
					
					if (JOScript != null && JOScript.IsValidated() == false)
					{
						if (finished && !JOScript.GetJumpable())
							JOScript.SetJumpable(true);
							
						finished = false;
					}
					else if (JOScript != null)
						++m_NbValidated;
				}
			}
		}
		
		return finished;
	}

	//-----------------------------------------------------------------
	public override void SetSpeedFactor(float factor)
	{
		m_SpeedFactor = factor;
	}

	//-----------------------------------------------------------------
	public override void PauseGame()
	{
		m_Paused = true;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).PauseGame();
		}
	}

	//-----------------------------------------------------------------
	public override void RestoreGame()
	{
		m_Paused = false;

		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).RestoreGame();	
		}
	}

	//-----------------------------------------------------------------
	private void UpdatePenalty()
	{
		// Totals are rebuilt from scratch on each call, so repeated calls never add up penalties
		// twice.
		m_TotalPenaltyPoints = 0;
		m_NbMissed = 0;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ) && ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).IsValidated())
			{
				// A validated element counts as a miss with zero successes, or with exactly one
				// success when ClickedOutsideWindow is false.
				if (((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).NbSuccess() == 0 || 
					(((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).NbSuccess() == 1 && !((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).ClickedOutsideWindow()))
				{
					m_NbMissed++;
					m_TotalPenaltyPoints += m_PenaltyPointPerMiss;
				}
			}
		}

		m_NbRefusals = 0;
		for (int i = 0; i < m_Element.Length; i++)
		{
			if (m_Element[i] && m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) ))
				m_NbRefusals += ((JumpableObjectScript)m_Element[i].transform.GetComponentInChildren( typeof(JumpableObjectScript) )).GetNbRefusals();
		}

		// For example, two refusals at 4 points each add 8.
		m_TotalPenaltyPoints += m_NbRefusals * m_PenaltyPointPerRefusal;

		if (m_ElapsedTime > m_CSODurationReference)
		{
			m_TimePenalty = Mathf.Floor((m_ElapsedTime - m_CSODurationReference) * m_PenaltyPointPerSecond);
			m_TotalPenaltyPoints += (int)m_TimePenalty;
		}
		
		// UpdateObjective calls this only when a GUI is present.
		m_GUIScript.SetPenalty(m_TotalPenaltyPoints, m_NbRefusals, false);
	}

	//-----------------------------------------------------------------
	public override void UpdateObjective()
	{
		// send Tutorial messages
		if ( !m_SentMissionStart ) 
		{
			// The general start message goes out on the first call and the CSO message on the next
			// call, never both in one call.
			TutorialScript.Broadcast( TutorialScript.TypeMessage.StartedMission );
			m_SentMissionStart = true;
		}
		else if (!m_SentMissionTypeStart)
		{
			TutorialScript.Broadcast( TutorialScript.TypeMessage.StartedCSO );
			m_SentMissionTypeStart = true;
		}


		if (m_MoveScript)
		{
			// The clock runs only after the mover starts moving, and m_SpeedFactor from
			// SetSpeedFactor scales it.
			if (m_MoveScript.StartedMoving())
				m_ElapsedTime += Time.deltaTime * m_SpeedFactor;
		}
		
		if (m_GUIScript)
		{
			m_GUIScript.SetElapsedTime(m_ElapsedTime);
			UpdatePenalty();
		}


		if (MissionComplete())
		{
			// A medal is chosen only when MissionComplete has not already set an elimination. With
			// thresholds 0, 4 and 8, a total of 6 gives silver and a total of exactly 4 also gives
			// silver.
			if (m_Medal == Medal.None)
			{
				// on prend en compte les points de pénalité du joueur puisque
				// le seuil d'obtention des médailles est fixe
				if (m_TotalPenaltyPoints <= m_RefScore[0])
					m_Medal = Medal.Gold;
				else if (m_TotalPenaltyPoints <= m_RefScore[1])
					m_Medal = Medal.Silver;
				else if (m_TotalPenaltyPoints <= m_RefScore[2])
					m_Medal = Medal.Bronze;
				else
					m_Medal = Medal.None;
			}

			Terminate(ObjectivesManagerScript.EndingCause.MissionComplete);
		}
	}

	//-----------------------------------------------------------------
	public override void Terminate(ObjectivesManagerScript.EndingCause cause)
	{
		if (m_GUIScript)
		{
			// A forfeit always ends as a loss, whatever medal is stored.
			if (cause == ObjectivesManagerScript.EndingCause.Forfeit)
			{
				m_GUIScript.SetPenalty(1000,-1, true);
				m_GUIScript.LoseMission();
			}
			else if (m_Medal == Medal.TooManyRefusals)
			{		
				m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ELIMINATION_REFUS"));
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_EliminatedCharacterFace) );
				m_GUIScript.SetPenalty(1000,-1, true);

				m_GUIScript.LoseMission();
			}
			else if (m_Medal == Medal.Eliminated)
			{		
				m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ELIMINATION_TEMPS"));
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_EliminatedCharacterFace) );
				m_GUIScript.SetPenalty(1000,-1, true);

				m_GUIScript.LoseMission();
			}
			else if (m_Medal == Medal.None)
			{
				m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_LOSE"));
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_LoseCharacterFace) );
				m_GUIScript.MissionBofBof();
			}
			else if (m_Medal == Medal.Bronze)
			{	
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_WinCharacterFace) );
				m_GUIScript.WinMission();
				m_GUIScript.ObtainBronzeMedal();
			}

			else if (m_Medal == Medal.Silver)
			{
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_WinCharacterFace) );
				m_GUIScript.WinMission();
				m_GUIScript.ObtainSilverMedal();
			}
			else if (m_Medal == Medal.Gold)
			{
				m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_WinCharacterFace) );
				m_GUIScript.WinMission();
				m_GUIScript.ObtainGoldMedal();
			}
		}

		// update mission status (difficulty)
		UpdateMissionStatus(m_ElapsedTime, m_TotalPenaltyPoints);
		
		// These checks come after the medal branches, so for a forfeit they replace the texture
		// and message chosen above.
		if (cause == ObjectivesManagerScript.EndingCause.Forfeit)
		{		
			m_GUIScript.SetBossTexture( GetAdequateFaceTexture(m_ForfeitCharacterFace) );
			m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_COMPET_ABANDON"));
		}
		else if (cause == ObjectivesManagerScript.EndingCause.Exhausted && (int)m_Medal <= (int)Medal.None)
			m_GUIScript.SetEndMessage(LocalizationManager.instance.GetString("REWARD_PROM_LOSE"));
		
		// Rewards are given only for a non-persistent mission that was not forfeited and whose
		// medal has an enum value of at least Medal.None.
		if (Persistant() == false && cause != ObjectivesManagerScript.EndingCause.Forfeit && (int)m_Medal >= (int)Medal.None)
		{
			// si elle existe, progression de cavaliere
			if (ProfilesManager.instance != null && ProfilesManager.instance.GetCurrentProfile() != null)
			{
				// The base gain is 2 points, raised to 3 when the computed difficulty is 2 or more
				// and lowered to 1 below 1. The money reward is set only when a current mission
				// exists.
				int pointsToGive = 2;

				// gain de cavaliere
				Profile p = ProfilesManager.instance.GetCurrentProfile();
				
				if (GetCurrentMission() != null)
				{
					int difficulty = Profile.GetDifficulty(p.GetFullCarac(HorseCarac.Saut), GetCurrentMission().Difficulty);
					if (difficulty >= 2)
						pointsToGive = 3;
					else if (difficulty < 1)
						pointsToGive = 1;

					m_GUIScript.SetMoneyReward(p.MoneyReward(difficulty, m_Medal));
				}
				
				if (pointsToGive > 0 && p != null && !p.CaracAtMax(HorseCarac.Saut))
				{					
					string sautCaracText = LocalizationManager.instance.GetString("REWARD_PROGRESSION_SAUT");
					m_GUIScript.SetCharacGain(sautCaracText, HorseCarac.Saut, pointsToGive);
					
					// When adding the points returns true, the GUI also shows the second
					// progression message.
					if (p.AddCaracPoints(HorseCarac.Saut, pointsToGive))
					{
						sautCaracText = LocalizationManager.instance.GetString("REWARD_PROGRESSION_EQUITATION");
						m_GUIScript.SetCavaliereGain(sautCaracText);
					}
				}
			}
		}
		
		// affichage des différents temps
		if (m_GUIScript)
			m_GUIScript.SetCSOData(m_RefScore[0], m_RefScore[1], m_RefScore[2], m_RefScore[3], m_RefScore[4], m_RefName[0], m_RefName[1], m_RefName[2], m_RefName[3], m_RefName[4], m_Medal, true);
			
		m_BriefingState = 2;
	}

	//-----------------------------------------------------------------
	private void ApplySplatmap()
	{
		// The splat is read as a square of width by width pixels, and the terrain's alphamap
		// resolution is set to match.
		int	alphaMapResolution =		m_Splat.width;
		Terrain	terrain =				(Terrain)GameObject.Find("Terrain").GetComponent("Terrain");
		TerrainData terrainData =		terrain.terrainData;

		// alpha map
		terrainData.alphamapResolution =		alphaMapResolution;

		float[,,]	map =						terrainData.GetAlphamaps(0, 0, alphaMapResolution, alphaMapResolution);
		Color[]  pixels =					m_Splat.GetPixels();
		
		for (int i = 0; i < alphaMapResolution; i++)
		{
			for (int j = 0; j < alphaMapResolution; j++)
			{
				// The pixel at row j and column i is written to map[j, i], keeping the texture's
				// rows on the alphamap's first index.
				Color c =					pixels[j * alphaMapResolution + i];

				// Channels are scaled to sum to 1, so (0.5, 0.5, 0.5, 0.5) becomes 0.25 each,
				// while an all-zero pixel is left at zero.
				if (c.r + c.g + c.b + c.a > 0)
					c /=					c.r + c.g + c.b + c.a;
				
				// Writes four layers per texel, so the terrain must have at least four splat
				// layers.
				for (int k = 0; k < 4; ++k)
					map[j, i, k] = c[k];
			}
		}
		terrainData.SetAlphamaps(0, 0, map);
	}
}
