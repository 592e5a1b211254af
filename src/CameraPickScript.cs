/*
 * Each frame, while active, not paused and not locked, casts the mouse ray into the scene and
 * moves a cursor marker to each qualifying hit (terrain, objects tagged Walkable, or objects
 * tagged Pickable). With a mouse button, it sends the hit point to MoveToPosScript as the new
 * target and places a destination marker there. Before moving, the point under the cursor marker
 * is checked against a red-channel collision texture taken from the LevelBlockingMap object; a
 * blocked point refuses the move, and HorseSoundManager plays a refusal sound on the press. The
 * destination marker fades out while the mover reports its target reached.
 */
using UnityEngine;

public class CameraPickScript : MonoBehaviour
{
	public GameObject m_TargetDestFeedback;
	public GameObject m_CursorPickingFeedback;

	public bool m_AllowMoveEvenIfObstacleInPath = false;

	private bool m_PickingLocked;
	private bool m_Paused;
	private MoveToPosScript m_MoveScript;

	private HorseSoundManager m_horseSoundManager;


	private Texture2D collTex;

	private bool m_Active = true;

	// Use this for initialization
	void Awake()
	{
		// Both markers start hidden and are only shown once a ray hit positions them.
		m_TargetDestFeedback.renderer.enabled = false;
		m_CursorPickingFeedback.renderer.enabled = false;
		m_CursorPickingFeedback.renderer.material.color = Color.red;

		m_MoveScript = (MoveToPosScript) GetComponent("MoveToPosScript");
		
		m_horseSoundManager = (HorseSoundManager) gameObject.GetComponent("HorseSoundManager");

		GameObject levelBlockingMap = GameObject.Find("LevelBlockingMap");
		// Awake needs a scene object named LevelBlockingMap that carries a LevelCollision
		// component.
		collTex = (levelBlockingMap.GetComponent(typeof(LevelCollision)) as LevelCollision).CollisionMap;

	}

	/// <summary>
	/// Sets the picking lock.
	/// 
	/// Le Picking verrouillé , 
	/// on affiche plus le vecteur de deplacement
	/// (Par exemple durant la demonstration)
	/// </summary>
	/// <param name='val'>
	/// true = verrouillé
	/// false = déverrouillé
	/// </param>
	public void LockPicking(bool val)
	{
		m_PickingLocked = val;
		m_CursorPickingFeedback.renderer.enabled = !val;
		m_TargetDestFeedback.renderer.enabled = !val;
		
	}
	
	public void RestoreGame()
	{
		m_Paused = false;
	}

	public void PauseGame() 
	{
		m_Paused = true;
	}
	
	public void Activate(bool active)
	{
		m_Active = active;
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (!m_Active)
			return;
		
		if (Camera.main == null)
			return;
			
		if (m_PickingLocked || m_Paused)
			return;

		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits;
		hits = Physics.RaycastAll(mouseRay);

		bool walkableCollided = false;
		bool pickableCollided = false;
		// A value of -1 means no Pickable hit has been kept yet; real hit distances are never
		// negative.
		float shortestPickableDistance = -1;
		
		// Modif target feedback alpha
		if (m_MoveScript != null) {
			Color nextColor = m_TargetDestFeedback.renderer.material.color;

			// Alpha changes by 0.05 per frame, so a full fade from 1 to 0 takes about 20 frames.
			if (m_MoveScript.GetTargetReached()) {
				if (nextColor.a > 0) {
					nextColor.a -= 0.05f;
				}
			} else {
				if (nextColor.a < 1) {
				nextColor.a += 0.05f;
				}
			}
			
			m_TargetDestFeedback.renderer.material.color = nextColor;
		}

		foreach (RaycastHit hit in hits)
		{
			TerrainCollider terrainCompo = hit.collider as TerrainCollider;
			
			// && binds tighter than ||: terrain counts only before any Walkable or Pickable hit
			// was seen, Walkable only before a Pickable one, and Pickable always. Hits are handled
			// in the order RaycastAll returns them.
			if (terrainCompo && !walkableCollided && !pickableCollided || // collision Terrain

				hit.collider.CompareTag("Walkable") && !pickableCollided||    // collision Walkable

				hit.collider.CompareTag("Pickable"))
			{
				// Si l'utilisateur a cliqué sur un objet picable on empêche le déplacement
				if (hit.collider.CompareTag("Pickable") &&
					(Input.GetMouseButton(0) || Input.GetMouseButton(1)))
					continue;

				Vector3 hitPoint = hit.point;
				
				if (hit.collider.CompareTag("Walkable"))
					walkableCollided = true;
				
				if (hit.collider.CompareTag("Pickable") && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1))
				{
					if (shortestPickableDistance == -1 || hit.distance < shortestPickableDistance)
					{
						shortestPickableDistance = hit.distance;
						pickableCollided = true;
						// A picked object snaps the point to its transform, and only a Pickable
						// closer than the previous one is kept.
						hitPoint = hit.collider.transform.position;
					}
					else
						continue;
				}

				m_CursorPickingFeedback.transform.position = hitPoint + new Vector3(0.0f, 0.0f, 0.0f);
				// Doubling the position and subtracting this object's position mirrors the look
				// point, so the marker faces away from this object; the fixed Rotate then turns
				// the mesh.
				m_CursorPickingFeedback.transform.LookAt(m_CursorPickingFeedback.transform.position*2.0f - transform.position);
				m_CursorPickingFeedback.transform.Rotate(270, 270, 270);

				m_CursorPickingFeedback.renderer.enabled = true;

				Transform refChosenPointTransform = m_CursorPickingFeedback.transform;
				m_MoveScript.RaycastBelow(ref refChosenPointTransform );

				bool ableToMove = true;

				// The block test uses the marker position after RaycastBelow has processed the
				// marker transform.
				if(InTextureCollision(m_CursorPickingFeedback.transform.position))
					ableToMove=false;
				
				m_TargetDestFeedback.renderer.enabled = true;
				m_CursorPickingFeedback.renderer.enabled = true;
				m_CursorPickingFeedback.renderer.material.color = new Color(109.0f/255.0f,183.0f/255.0f,21.0f/255.0f);

				// A non-Pickable point moves while a button is held, so dragging keeps updating
				// the target; a Pickable point moves only on the frame the button is released.
				if ((!hit.collider.CompareTag("Pickable") && (Input.GetMouseButton(0) || Input.GetMouseButton(1))) || 
						(hit.collider.CompareTag("Pickable") && (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))))
					
				{
					if (ableToMove)
					{
						m_MoveScript.SetNewTarget(hitPoint,false);
						m_TargetDestFeedback.transform.position = hitPoint;

						m_TargetDestFeedback.renderer.enabled = true;

						m_TargetDestFeedback.transform.LookAt(m_TargetDestFeedback.transform.position*2.0f - transform.position);
						m_TargetDestFeedback.transform.Rotate(270, 180, 0);

						// Shifts the marker 0.9 units back along its own forward axis after the
						// rotation.
						m_TargetDestFeedback.transform.Translate(Vector3.forward * -0.9f);

						refChosenPointTransform = m_TargetDestFeedback.transform; 
						m_MoveScript.RaycastBelow(ref refChosenPointTransform );

						// The click sound plays only on the press frame, not on every held frame.
						if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
							m_horseSoundManager.PlayStartMoveStepSoundOnClick();

						// Skips the refusal-sound check below for a move that was accepted.
						continue;
					}
				}

				if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
				{
					if (!ableToMove)
					{
						if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
							m_horseSoundManager.PlayWrongWaySound();
					}
				}
			}
		}
	}
	
	
	
	public bool InTextureCollision(Vector3 inPosition)
	{

		// get texel size
		int iWidth = collTex.width;
		int iHeight = collTex.height;
		// Half a texel in UV units, subtracted from the sample point below.
		float texelSizeX = 0.5f/iWidth;
		float texelSizeY = 0.5f/iHeight;



		// look for the surfaces
		
		RaycastHit[] hits;
		// Casts straight down from 10 units above the point, so a surface slightly above the point
		// is still found.
		hits = Physics.RaycastAll(inPosition + new Vector3(0,10,0), new Vector3(0,-1,0));

		
		foreach (RaycastHit hit in hits)
		{
			TerrainCollider terrainCompo = hit.collider as TerrainCollider;

			if (terrainCompo)
			{	
				// Maps terrain UV 0.25..0.75 onto texture 0..1. For example, UV 0.25 gives 0, UV
				// 0.5 gives 0.5, and UV 0.75 gives 1, so the map covers the middle half of the
				// terrain.
				Vector3 rayhit = hit.textureCoord *2.0f;
				rayhit -=0.5f*Vector3.one;
				
				Color collPixel = collTex.GetPixelBilinear(rayhit.x-texelSizeX,rayhit.y-texelSizeY);
				
				// A red channel of 0.9 or more marks the point as blocked.
				if(collPixel.r >= 0.9f)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
}
