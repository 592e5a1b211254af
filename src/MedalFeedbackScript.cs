/*
 * Shows a medal pop-up on a child renderer. Activate makes it visible and starts a timed sequence
 * that Update runs as a small state machine: it shrinks into place, holds, then flies toward a
 * point near the screen's top-right corner while shrinking away, after which it hides and parks
 * below.
 */
using UnityEngine;

public class MedalFeedbackScript : MonoBehaviour {

	private float m_MoveTimer;
	private Vector3 m_InitialPosition;
	/// <summary>
	/// -1 means idle, and Update does nothing until Activate sets the state to 0.
	/// </summary>
	private int m_State = -1;
	private float sizeFactor = 0.7f;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		((Renderer) gameObject.GetComponentInChildren(typeof(Renderer))).enabled = false;
		transform.localPosition = new Vector3(0.0f, -50.0f, 1.0f);
		m_MoveTimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_State == -1)
			return;
		
		if(m_State == 0)
		{
			// The scale factor falls linearly from 3 at elapsed 0 to 1 at elapsed 0.3s (0.15s
			// gives 2), before sizeFactor 0.7 is applied.
			float change = ((0.30f-(Time.time-m_MoveTimer))*(1.0f/0.30f))*2.0f + 1.0f;
			transform.localScale = new Vector3(change*sizeFactor, change*sizeFactor, change*sizeFactor);
			if(m_MoveTimer < (Time.time - 0.3f))
			{
				m_State++;
				m_MoveTimer = Time.time;
			}
		}
		else if(m_State == 1)
		{
			transform.localScale = new Vector3(1.0f*sizeFactor, 1.0f*sizeFactor, 1.0f*sizeFactor);
			if(m_MoveTimer < (Time.time - 2.7f))
			{
				m_State++;
				m_MoveTimer = Time.time;
				// The offset is stored relative to the parent, so the flight follows a moving
				// parent.
				m_InitialPosition = this.transform.position - this.transform.parent.position;
			}
		}
		else
		{
			Ray r1 = Camera.main.ScreenPointToRay(new Vector3(Screen.width-100, Screen.height-100, 0.0f));
			// advance goes from 0 to 1 over 0.5s, so the medal reaches the ray origin just as its
			// scale reaches 0.
			float advance = (Time.time-m_MoveTimer)*2.0f;
			this.transform.position = this.transform.parent.position + m_InitialPosition + (r1.origin - (this.transform.parent.position + m_InitialPosition))*advance; 
			
			float change = ((0.50f-(Time.time-m_MoveTimer))*2.0f);
			transform.localScale = new Vector3(change*sizeFactor, change*sizeFactor, change*sizeFactor);
			if(m_MoveTimer < (Time.time - 0.5f))
			{
				m_State = -1;
				((Renderer) gameObject.GetComponentInChildren(typeof(Renderer))).enabled = false;
				transform.localPosition = new Vector3(0.0f, -50.0f, 1.0f);
			}
		}
	}
	
	public	void	Activate()
	{
		gameObject.transform.localPosition = new Vector3(0.0f, 3.8f, 2.5f);
		m_MoveTimer = Time.time;
		m_State = 0;
		transform.localScale = new Vector3(1.0f*sizeFactor, 1.0f*sizeFactor, 1.0f*sizeFactor);
		((Renderer) gameObject.GetComponentInChildren(typeof(Renderer))).enabled = true;
	}
}
