/*
 * Runs an exploration mission made of checkpoints. It counts validated checkpoints, reports
 * discoveries and medal thresholds to the in-game GUI, and finishes the mission once every element
 * is validated. For a persistant mission, Start restores checkpoints already recorded in the
 * current profile, and Terminate writes the validated ones back. GUI updates happen only after
 * SetGUIScript has supplied m_GUIScript and passed it on to each checkpoint. UpdateObjective
 * drives the loop by calling MissionComplete and then Terminate.
 */
using UnityEngine;

public class ExplorationScript : MissionScript {

    public CheckPointScript[] m_Element;
    int m_NbValidated;

    public int m_RequiredForBronze;
    public int m_RequiredForSilver;
    public int m_RequiredForGold;

    void Start() {
        if (m_WillBeDestroyed) {
            return;
        }

        if (Persistant()) {
            foreach (string gameObjName in ProfilesManager.instance.GetCurrentProfile().GetObjectivePickedupObjects(name)) {
				for(int i = 0; i < m_Element.Length; i++) {
                    // Every element whose name matches a saved entry is validated and counted.
                    if (m_Element[i] && m_Element[i].name == gameObjName) {
                        m_Element[i].Validate();
                        m_NbValidated++;
                        if (m_GUIScript) {
                            m_GUIScript.PersistantExplorationDiscover(i, true);
                        }
                    }
                }
            }
        }

		if(m_GUIScript) {
			m_GUIScript.SetPersistantExplorationData(GetCurrentMissionResult() == null ? Medal.None : GetCurrentMissionResult().medal, name, false);
		}
    }

    public override void SetGUIScript(InGameGUIScript GUIScript) {
        m_GUIScript = GUIScript;

        Initialize();
        for (int i = 0; i < m_Element.Length; i++) {
            if (m_Element[i]) {
                m_Element[i].SetGUIScript(GUIScript);
            }
        }
    }

    public override void DestroyAll() {
        // This is set before anything is destroyed so that Start, if it has not run yet, returns
        // without restoring state.
        m_WillBeDestroyed = true;

        for (int i = 0; i < m_Element.Length; i++) {
            if (m_Element[i]) {
                m_Element[i].DestroyAll();
            }
        }

        DestroyStaticElements();

        Destroy(gameObject);
    }

    public override bool MissionComplete() {
        int previousNbValidated = m_NbValidated;

        m_NbValidated = 0;
        for (int i = 0; i < m_Element.Length; i++) {
            if (m_Element[i] && m_Element[i].IsValidated()) {
                m_NbValidated++;
            }
        }

        // Notifications fire only when the count has grown since the last call, and each validated
        // element is reported again, not only the new ones.
        if (m_NbValidated > previousNbValidated && m_GUIScript && Persistant()) {
            for (int i = 0; i < m_Element.Length; i++) {
                if (m_Element[i] && m_Element[i].IsValidated()) {
                    m_GUIScript.PersistantExplorationDiscover(i, false);
                }
            }

            // Exact equality awards a medal only when the count lands on a threshold; with bronze
            // at 3, a jump from 2 to 4 sends no bronze message.
            if (m_NbValidated == m_RequiredForBronze) {
                m_GUIScript.ObtainPersistantExplorationBronzeMedal();
            }
            else if (m_NbValidated == m_RequiredForSilver) {
                m_GUIScript.ObtainPersistantExplorationSilverMedal();
            }
            else if (m_NbValidated == m_RequiredForGold) {
                m_GUIScript.ObtainPersistantExplorationGoldMedal();
            }
        }

        return (m_NbValidated == m_Element.Length);
    }

    public override void UpdateObjective() {
        if (!Persistant()) {
			// The first call announces the mission start and the second announces the exploration
			// start; later calls send nothing.
			if(!m_SentMissionStart) {
				TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedMission);
				m_SentMissionStart = true;
			}
			else if(!m_SentMissionTypeStart) {
				TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedExploration);
				m_SentMissionTypeStart = true;
			}
        }

        if (MissionComplete()) {
            Terminate(ObjectivesManagerScript.EndingCause.MissionComplete);
        }
    }

    public override void Terminate(ObjectivesManagerScript.EndingCause cause) {
        m_Medal = Medal.None;
        // Picks the highest threshold reached: with gold 10, silver 6, bronze 3 and 7 validated,
        // the medal is Silver.
        if (m_NbValidated >= m_RequiredForGold) {
            m_Medal = Medal.Gold;
        }
        else if (m_NbValidated >= m_RequiredForSilver) {
            m_Medal = Medal.Silver;
        }
        else if (m_NbValidated >= m_RequiredForBronze) {
            m_Medal = Medal.Bronze;
        }

        if (Persistant()) {
            for (int i = 0; i < m_Element.Length; i++) {
                if (m_Element[i] && m_Element[i].IsValidated()) {
                    ProfilesManager.instance.GetCurrentProfile().PickupObject(name, m_Element[i].name);
                }
            }
        }
        else if (m_GUIScript) {
            m_GUIScript.FinishMission();
        }

		UpdateMissionStatus(0, m_NbValidated, m_Element.Length);

		if (m_GUIScript) {
			m_GUIScript.SetPersistantExplorationData(m_Medal, name, true);
		}
		m_BriefingState = 2;
    }
}
