/*
 * Plays a checkpoint's camera cinematic when the player first reaches it, and marks the checkpoint
 * validated. OnTriggerEnter records the pose of Camera.main, takes camera control away from the
 * player's MoveToPosScript and starts the clock in m_CamTimer. Update then moves Camera.main from
 * that pose to each child camera in turn, shows the location name, and after the last camera fades
 * back, gives control back and destroys the child cameras. Missions read the result through
 * IsValidated, and Validate can set it directly. SetGUIScript must be called before a cinematic
 * starts, because Update and OnTriggerEnter call the GUI script without a null test.
 */
using UnityEngine;

public class CheckPointScript : MonoBehaviour
{
    /// <summary>
    /// Validation flag that IsValidated returns. It is set when the cinematic ends, by Validate, or
    /// straight away when the checkpoint has no child camera.
    /// </summary>
    private bool m_Checked;
    /// <summary>
    /// Time.time at which the current camera step began. It stays 0 until the first trigger, which
    /// keeps Update idle, and it is reset at every step change.
    /// </summary>
    private float m_CamTimer;
    private Vector3 m_StartPoint;
    private Quaternion m_StartRotation;
    private float m_StartFOV;
    private MoveToPosScript  m_MoveScript;
    /// <summary>
    /// Index into m_Camera of the camera being moved toward. Step 0 starts from the recorded
    /// m_StartPoint pose, and later steps start from the previous child camera.
    /// </summary>
    private int m_CurrCamIndex;
    /// <summary>
    /// Child cameras are collected once in Start, in GetComponentsInChildren order, and that order
    /// sets the order of the shots.
    /// </summary>
    private Camera[]  m_Camera;
    private Camera  m_MainCamera;
    private bool m_NameShown;
    private bool m_NameHidden;
    private bool m_CinematicEnded;
    /// <summary>
    /// Together with m_Checked, this gates both the trigger and Update, so the cinematic can run
    /// while either flag is still false. A checkpoint validated only through Validate still plays
    /// it once.
    /// </summary>
    private bool m_SeenDuringThisMission;

    public string m_TextReference;
    public float m_AnimTimeStep;
    public CheckPointScript  m_DestinationCheckpoint;
    public TutorialScript  m_StartedTutorial;
    private float m_TutoTimer;
    private bool m_AwaitingTuto;

    private GameObject horseroot;
    private HorseSoundManager m_horseSoundManager;

    // cf InGameGUIScript
    protected InGameGUIScript m_GUIScript;
    
    public void SetGUIScript(InGameGUIScript GUIScript)
    {
        m_GUIScript = GUIScript;
    }

    private void Start () {
        m_MainCamera = Camera.main;
        m_Camera = (Camera[])GetComponentsInChildren(typeof(Camera));
        horseroot = GameObject.Find("HorseRoot");
        // Expects an object named HorseRoot; its sound manager is called when a cinematic starts
        // and when it ends.
        m_horseSoundManager = (HorseSoundManager)horseroot.GetComponent("HorseSoundManager");
            if (m_horseSoundManager == null)
            {
                Debug.LogError("HorseSoundManager not found");
            }
    }
    
    private void Update()
    {
        if (m_AwaitingTuto)
        {
            // The tutorial fires two seconds after the end of the cinematic that first validated
            // this checkpoint.
            if (Time.time - m_TutoTimer > 2f)
            {
                m_StartedTutorial.Trigger();
                m_AwaitingTuto = false;
            }
        }

        // on n'affiche la cinématique que si on ne l'a pas deja vue dans cette mission
        if (!m_SeenDuringThisMission || !m_Checked) 
        {
	        // A value above zero means OnTriggerEnter has started a cinematic.
	        if (m_CamTimer > 0f)
	        {
	            if (m_Camera.Length > 0)
	            {
                    // Destroyed cameras compare as false in Unity, so a step whose camera is gone
                    // skips the camera move but still runs the timing checks below.
                    if (m_Camera[m_CurrCamIndex])
                    {
                        if (m_CurrCamIndex  == 0)
                        {
	                        Vector3 PositionNorm = m_Camera[m_CurrCamIndex].transform.position - m_StartPoint;
	                        // Each step moves over m_AnimTimeStep seconds. The cosine curve maps
	                        // linear progress 0.25 to about 0.146 and 0.5 to 0.5, so the motion
	                        // starts and ends slowly. Position and field of view are blended
	                        // linearly by this value, and rotation by Quaternion.Lerp.
	                        float Advancement = Mathf.Min((Time.time - m_CamTimer) / m_AnimTimeStep, 1f);
	                        // ease in ease out
                            Advancement = (-Mathf.Cos(Advancement * Mathf.PI) + 1f) / 2f;
	                        m_MainCamera.transform.position = m_StartPoint + PositionNorm * Advancement;
	                        m_MainCamera.transform.rotation = Quaternion.Lerp(m_StartRotation, m_Camera[m_CurrCamIndex].transform.rotation, Advancement);
	                        float FOVnorm = m_Camera[m_CurrCamIndex].fov - m_StartFOV;
	                        m_MainCamera.fov = m_StartFOV + FOVnorm * Advancement;
	                    } else 
	                    {
	                        // Steps after the first blend from the previous child camera's pose
	                        // rather than the recorded start, which is why index 0 is handled
	                        // separately.
	                        Vector3 PositionNorm = m_Camera[m_CurrCamIndex].transform.position - m_Camera[m_CurrCamIndex - 1].transform.position;
	                        float Advancement = Mathf.Min((Time.time - m_CamTimer) / m_AnimTimeStep, 1f);
	                        // ease in ease out
                            Advancement = (-Mathf.Cos(Advancement * Mathf.PI) + 1f) / 2f;
	                        m_MainCamera.transform.position = m_Camera[m_CurrCamIndex - 1].transform.position + PositionNorm * Advancement;
	                        m_MainCamera.transform.rotation = Quaternion.Lerp(m_Camera[m_CurrCamIndex - 1].transform.rotation, m_Camera[m_CurrCamIndex].transform.rotation, Advancement);
	                        float FOVnorm = m_Camera[m_CurrCamIndex].fov - m_Camera[m_CurrCamIndex - 1].fov;
	                        m_MainCamera.fov = m_Camera[m_CurrCamIndex - 1].fov + FOVnorm * Advancement;
	                    }
	                }
                }
	            
	            // The location name appears one second into the first step only.
	            if (Time.time - m_CamTimer > 1f && !m_NameShown && m_CurrCamIndex == 0)
	            {
	                m_NameShown = true;
	                m_GUIScript.SetLocationName(m_TextReference);
	            }
	            
	            if (Time.time - m_CamTimer > 7f && !m_NameHidden && m_CurrCamIndex == 0)
	            {
	                m_NameHidden = true;
	            }
	            
	            // On the last camera, two seconds after its move ends, ambient sounds come back
	            // and the cinematic fade-out starts, one second before control returns.
	            if (Time.time - m_CamTimer > m_AnimTimeStep + 2f && !m_CinematicEnded && m_CurrCamIndex == m_Camera.Length - 1)
	            {
	                m_horseSoundManager.restoreAmbiantSounds();
	                m_GUIScript.FadeOutOfCinematic();
	                m_CinematicEnded = true;
	            }
	                
	            // Each step lasts m_AnimTimeStep plus three seconds. With m_AnimTimeStep 4, the
	            // camera moves for 4 s, holds, and the next step begins once more than 7 s have
	            // passed.
	            if (Time.time - m_CamTimer > m_AnimTimeStep + 3f)
	            {
	                m_CamTimer = Time.time;
	                if (m_CurrCamIndex == m_Camera.Length - 1)
	                {
	                    // This is read before m_Checked is set below, so a tutorial is scheduled
	                    // only on the first validation.
	                    if (!m_Checked && m_StartedTutorial != null) {
                            m_TutoTimer = Time.time;
                            m_AwaitingTuto = true;
                        }

	                    m_Checked = true;
	                    m_SeenDuringThisMission = true;
	                    m_GUIScript.HideLocationName();
	                    m_GUIScript.FadeInToGame();
	                    
	                    // The child cameras are destroyed once control is restored, which leaves
	                    // m_Camera entries that compare as false.
	                    if (m_MoveScript && m_MainCamera) {
	                        m_MoveScript.RestoreCamAutoControl();
	                        // on détruit les cameras enfants
				            Object[] ChildCameras = GetComponentsInChildren(typeof(Camera));
				            if (ChildCameras.Length > 0) {
					            foreach (Camera child in ChildCameras) {
					                Destroy (child.gameObject);
					            }
				            }
				        }
	                }
	                else
	                {
	                    m_CurrCamIndex++;
	                }
	            }
	        }
	    }

    }

    /// <summary>
    /// Destroys the game object of every child camera and then this checkpoint itself.
    /// CourseEnduranceScript calls it for each of its checkpoints.
    /// </summary>
    public void DestroyAll() {
        // on détruit les cameras enfants
        Object[] ChildCameras = GetComponentsInChildren(typeof(Camera));
        if (ChildCameras.Length > 0) {
	        foreach (Camera child in ChildCameras) {
	            Destroy (child.gameObject);
	        }
        }
        // on détruit le gameObject
        Destroy(gameObject);
    }
    
    public void Validate()
    {
        m_Checked = true;
    }
    
    public bool IsValidated()
    {
        return m_Checked;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (!m_Checked || !m_SeenDuringThisMission)
        {
            // Only a Player-tagged collider that carries a MoveToPosScript starts a cinematic.
            if (other.CompareTag("Player"))
            {
                m_MoveScript = (MoveToPosScript)other.GetComponent("MoveToPosScript");
                if (m_MoveScript)
                {
                    if (m_Camera != null && m_Camera.Length > 0 && m_Camera[0])
                    {
                        // When the checkpoint has its own AudioSource, it replaces the background
                        // music and lowers ambient sound until the cinematic ends.
                        if (audio)
                        {
                            m_horseSoundManager.lowAmbiantSounds();
                            m_horseSoundManager.turnOffBgMusic();
                            audio.Play();
                        }
                        
                        // The starting pose of Camera.main is saved so that step 0 can blend away
                        // from it.
                        m_StartPoint = m_MainCamera.transform.position;
                        m_StartRotation = m_MainCamera.transform.rotation;
                        m_StartFOV = m_MainCamera.fov;
                        m_CurrCamIndex = 0;
                        m_MoveScript.StopCamAutoControl();
                        m_GUIScript.FadeOutToCinematic();
                        
                        m_CamTimer = Time.time;
                        
                        if (m_DestinationCheckpoint)
                        {
                            // With a destination set, the player's movement target points at the
                            // next checkpoint while the cinematic plays.
                            m_MoveScript.SetNewTarget(m_DestinationCheckpoint.transform.position, true);
                        }
                    } else
                    {
                        // si un jour le checkpoint n'a pas de camera et c'est normal, la mission se terminera jamais
                        m_SeenDuringThisMission = true;
                        m_Checked = true;
                    }
                }
            }
        }
    }
}
