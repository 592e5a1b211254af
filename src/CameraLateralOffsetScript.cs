using UnityEngine;

public class CameraLateralOffsetScript : MonoBehaviour
{
	public float m_InterpolationTimer;
	public float m_ChangeofCameraSideAngle;
	public Camera m_TargetCamera;

	private float m_Timer;
	private float m_InitialLateralOffset;
	private float m_CurrentSign;
	private float m_CameraRotationSpeed;
	private Vector3 m_CurrentCameraHeading;

	public Transform m_LookingAtTarget;

	public float m_RetardSurRotationEnS = 0.4f;
	public float m_CameraDistanceEnM = 5.5f;
	bool m_Active =true;

	private float yAngle;
	private float yVelocity;
	
	void Start()
	{	
		m_InitialLateralOffset = -Mathf.Abs(m_LookingAtTarget.transform.localPosition.x);
		if (m_LookingAtTarget.transform.localPosition.x > 0)
			m_CurrentSign = 1.0f;
		else
			m_CurrentSign = -1.0f;
		m_Timer = m_CurrentSign * m_InterpolationTimer;

		yAngle =  m_TargetCamera.transform.eulerAngles.y;
		
	}

	void CameraFollow()
	{

		yAngle = Mathf.SmoothDampAngle (yAngle, m_LookingAtTarget.eulerAngles.y, ref yVelocity, m_RetardSurRotationEnS);
		Vector3 position = m_LookingAtTarget.transform.position;
		Quaternion rotation = Quaternion.Euler (0, yAngle, 0);
		
		position = position+ rotation * new Vector3(0,0,-m_CameraDistanceEnM);
		m_TargetCamera.transform.position = position+new Vector3(0,2.0f,0.0f);
		
		m_TargetCamera.transform.LookAt(m_LookingAtTarget.position + new Vector3(0.0f,1.0f,0.0f));
	}

	void UpdateCamera()
	{
		// Orientation progressive de la caméra

		Vector3 cameraHeading = transform.forward;
		float cameraDeltaTheta = m_CameraRotationSpeed * Time.deltaTime;

		m_CurrentCameraHeading = Vector3.RotateTowards(m_CurrentCameraHeading, cameraHeading,cameraDeltaTheta,1.0f);

		m_TargetCamera.transform.forward = m_CurrentCameraHeading;

		m_TargetCamera.transform.right = Vector3.Cross(transform.up,transform.forward);
	}

	public void OnNewTarget(Vector3 newTarget)
	{
		// vérifie si besoin changement de côté

		Vector3 newDir = newTarget - transform.position;
		newDir.Normalize();

		Vector3 crossProduct = Vector3.Cross(transform.forward,newDir);

		// on récupère le  vecteur forward du cheval avec le quel on fait un produit vectoriel avec le vecteur précédent

		// le résultat est un vecteur orthogonal au forward du cheval
		// on ce sert de la composante en Y de ce vecteur orthogonal pour savoir si on effectue une rotation à doite ou a gauche
		
		if (Mathf.Abs(crossProduct.y)>m_ChangeofCameraSideAngle)
		{

			if (crossProduct.y>0)
				m_CurrentSign = 1.0f;
			else
				m_CurrentSign = -1.0f;
		}

	}
	public void Activate(bool active)
	{
		m_Active = active;
	}
	
	public void GeneralUpdate()
	{
		if (!m_Active)
			return;
		// move camera?
		CameraFollow();
		
		if (m_Timer != (m_CurrentSign * m_InterpolationTimer))
		{
			m_Timer += (m_CurrentSign * Time.deltaTime);
			
			m_Timer = Mathf.Clamp(m_Timer, -m_InterpolationTimer, m_InterpolationTimer);
		}
		
		m_LookingAtTarget.transform.localPosition = new Vector3(Mathf.SmoothStep(m_InitialLateralOffset, -m_InitialLateralOffset, (m_Timer / m_InterpolationTimer) / 2 + 0.5f), m_LookingAtTarget.transform.localPosition.y, m_LookingAtTarget.transform.localPosition.z);
	}
}
