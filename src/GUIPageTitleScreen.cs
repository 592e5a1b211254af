/*
 * Runs the title page, whose buttons lead to the profiles, main and credits pages. The quit button
 * opens a confirmation popup, and its Yes answer is acted on in a later update. In demo builds, a
 * profile that has reached chapter 5 marks the demo as finished, and the page then offers a
 * restart-or-quit popup instead.
 */
using UnityEngine;




public class GUIPageTitleScreen : PageInterface
{
	public Rect		toProfilesRect;
	public float	toProfilesTiming;
	public Rect		playRect;
	public float	playTiming;
	public Rect		optionsRect;
	public float	optionsTiming;
	public Rect		quitRect;
	public float	quitTiming;
	public BgMusicsManager.MusicEnum musicName;
	
	public GameObject DisplayObject;
	
	bool DemoEnd =false;
	bool DemoEndPopup =false;
	
	public override PageResult PageUpdateIdle()
	{
		
		// Outside the demo-end flow, a Yes answer confirms the quit popup: demo builds load the
		// Demo_Out scene through the loading scene, and other builds quit the application.
		if(!DemoEnd && popupResult == popupAnswer.Yes)
		{
			if(ProfilesManager.isDemo)
			{
				ProfilesManager.instance.SetNextScene("Demo_Out");
				Application.LoadLevel("Scene_Loading");
			}
			else
			{			
				Application.Quit();
			}
		}
		
		if(DemoEnd)
		{
			// The demo-end popup is requested once, after the open animation ends and while no
			// answer is pending.
			if(!m_Opening && !DemoEndPopup && popupResult == popupAnswer.Undefined)
			{
				DemoEndPopup = true ;
				SendMessage("SetPopupText", LocalizationManager.instance.GetString("DEMO_END"));
				SendMessage("SetPopupYesText", LocalizationManager.instance.GetString("DEMO_RESTART"));
				SendMessage("SetPopupNoText", LocalizationManager.instance.GetString("DEMO_QUIT"));
				return PageResult.OpenPopup;
			}
			
			if(popupResult == popupAnswer.Yes)
			{			
				// Restarting deletes the profile passed as -1 and sends the player to new-profile
				// creation.
				ProfilesManager.instance.DeleteProfile( -1 );
				m_PageTarget = (PageInterface)GetComponent( "GUIPageNewProfileScreen" );
				return PageResult.OpenNew;
			}
			
			if(popupResult == popupAnswer.No)
			{
				ProfilesManager.instance.SetNextScene("Demo_Out");
				Application.LoadLevel("Scene_Loading");
				return PageResult.Idle;
			}
		}
		
		
		
		if( DrawRightButton( toProfilesRect, LocalizationManager.instance.GetString("GUI_TITLESCREEN_TOPROFILES"), toProfilesTiming ) )
		{
			m_PageTarget = (PageInterface)GetComponent( "GUIPageProfileScreen" );
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
			return PageResult.OpenNew;
		}
		
		if( DrawButton( playRect, LocalizationManager.instance.GetString("GUI_TITLESCREEN_PLAY") , playTiming ) )
		{
			m_PageTarget = (PageInterface)GetComponent( "GUIPageHarasScreen" );
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).superValidSound;
			return PageResult.OpenNew;
		}
		
		// optionsRect and optionsTiming place the button that opens the credits page.
		if( DrawButton( optionsRect, LocalizationManager.instance.GetString("GUI_CREDITS") , optionsTiming ) )
		{
			m_PageTarget = (PageInterface)GetComponent( "GUIPageCredits" );
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
			return PageResult.OpenNew;
		}
		
		if( DrawRightButton( quitRect, LocalizationManager.instance.GetString("GUI_TITLESCREEN_QUIT") , quitTiming ) )
		{
			SendMessage("SetPopupText", LocalizationManager.instance.GetString("GUI_TITLESCREEN_CONFIRMQUIT"));
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
			return PageResult.OpenPopup;
		}

		return PageResult.Idle;
	}
	
	public override void PageOpen()
	{
		base.PageOpen();
		

		DisplayObject.transform.position = new Vector3(512.0f, 384.0f, 0.0f);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();
		SendMessage("StartUVAnim");
		
		bgMusicsManager.PlayMusic(musicName);
		
		
		// DemoEndPopup is cleared on each open, so the demo-end popup can be shown again on this
		// visit.
		DemoEndPopup = false;
		if(ProfilesManager.isDemo)
		{
			Profile profile = ProfilesManager.instance.GetCurrentProfile();
			if(profile!=null && profile.GetCurrentChapter() >= 5)
				DemoEnd= true ;
			
		}
	}
	
	
	
	public override void PageClose()
	{
		base.PageClose();
		
		// Parking the display at y 2000 moves it offscreen until PageOpen brings it back.
		DisplayObject.transform.position = new Vector3(0.0f, 2000.0f, 0.0f);
		DisplayObject.animation.Stop();
	}
}
