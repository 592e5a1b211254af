using UnityEngine;
using System;

public class InGameMainScript : MonoBehaviour
{
	
	//**********************************************************************
	// Variables
	//**********************************************************************
	private	String 			m_ScriptComponentName = "InGameGUIScript";
	private PageInterface	m_CurrentPage = null;	
	private PageInterface	m_FormerPage = null;
	
	// Handling 4/3, 16/9 and 16/10 resolution
	private	float			m_ScreenXMax;
    private	float			m_ScreenYMax;
	private	bool			m_StretchWindow;
	
	public AudioClip		validSound;
	public AudioClip		validSoftSound;
	public AudioClip		backSound;
    public AudioClip		popupSound;
    public AudioClip		superWinSound;
    public AudioClip		winSound;
    public AudioClip		loseSound;
    public AudioClip		caracUpSound;
    public AudioClip		unlockSound;
	public AudioClip		currentClip;

	public GUISkin			skin;
	
	//**********************************************************************
	// Startup
	//**********************************************************************
	void Start()
	{
		m_ScreenXMax = (Screen.width<1024.0f ? 1024.0f : Screen.width);
        m_ScreenYMax = (Screen.height<600.0f ? 768.0f : Screen.height);
		
		m_StretchWindow	= !(m_ScreenXMax>1024.0f && m_ScreenYMax>768.0f);
   		if(m_StretchWindow)
		{
			m_ScreenXMax = 1024.0f;
        	m_ScreenYMax = 768.0f;
		}
		
		m_CurrentPage = (PageInterface)GetComponent(m_ScriptComponentName);
        m_CurrentPage.SetMaxScreen(m_ScreenXMax, m_ScreenYMax);
    	m_CurrentPage.PageOpen();
	}

	// **********************************************************
	// Check if the user is in an "In game" page and then call
	// the adequate "in game" page routine.
	// **********************************************************
    private void MainWindow(int windowID)
  	{   
		// **********************************************************
		// First handle the former page (if it exists) to know
		// if it needs to be closed.
		// **********************************************************
   		// Update the currently opened page 
		if(m_FormerPage)
		{
			// Handle the page behaviour and inputs
      		PageInterface.PageResult result = m_FormerPage.PageUpdate();
        	switch (result)
        	{
				// A page has been asked as closed
				case PageInterface.PageResult.Close:
            		m_FormerPage = null;
            		break;
        	}
		}
   		
		// **********************************************************
		// Handle the new page if it exists, if the previous page was 
		// closed, it will be populated with the new one.
		// **********************************************************
		// Update the currently opened page 
	    if(m_CurrentPage)
	    {
			// Handle the page behaviour and inputs
	        PageInterface.PageResult result = m_CurrentPage.PageUpdate();
	        switch (result)
        	{
				// A new page has been asked
				case PageInterface.PageResult.OpenNew:
            		m_CurrentPage.PageClose();
            		m_FormerPage = m_CurrentPage;
					m_CurrentPage = m_FormerPage.GetPageReference();
            		if (m_CurrentPage)
					{
            			m_CurrentPage.SetMaxScreen(m_ScreenXMax, m_ScreenYMax);
            			m_CurrentPage.PageOpen(); 
					}
					break;
				
				// A page has been asked as closed
				case PageInterface.PageResult.Close:
            		m_CurrentPage.PageClose();
            		m_FormerPage = m_CurrentPage;
            		m_CurrentPage = null;
            		break;
        	}	
	    }
	}

	private	void	Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) && m_CurrentPage is InGameGUIScript)
			((InGameGUIScript)m_CurrentPage).ActivateInGameMenu();
	}
	
    void OnGUI()
    {	

		GUI.skin = this.skin;
		
		// do not display gui if it we don't want to
		if ( !MouseOrbit.showGui ) {		
			return;
		}
		
		// Handle resolution
		if(m_StretchWindow)
		{
			GUIUtility.ScaleAroundPivot( new Vector2(Screen.width/1024.0f,Screen.height/768.0f), Vector2.zero);
      		GUI.Window(0, new Rect(0.0f, 0.0f, 1024.0f, 768.0f), MainWindow, "");
		}
		else
		{
			GUIUtility.ScaleAroundPivot( new Vector2(1.0f,1.0f), Vector2.zero);
      		GUI.Window(0, new Rect(0.0f, 0.0f, Screen.width, Screen.height), MainWindow, "");	
		}
	}
	
	public void PlayGuiSound( AudioClip theAudioClip)
	{
		if(theAudioClip)
			{
				audio.PlayOneShot(theAudioClip, 1.0f);
				currentClip=null;
			}
	}
	public void PlayGuiSound( AudioClip theAudioClip, float vol)
	{
		if(theAudioClip)
		{
				audio.PlayOneShot(theAudioClip, vol);
				currentClip=null;
		}
	}
}
