/*
 * Lists the existing profile slots as buttons. A click either selects that profile, saving it as
 * current and opening GUIPageHarasScreen, or, in delete mode, asks for confirmation through a
 * popup. OnProfileClicked stores the slot and returns OpenPopup. The answer comes back through
 * popupResult and is handled at the top of the next PageUpdateIdle, which deletes the slot and
 * falls back to GUIPageNewProfileScreen if no profile remains.
 */
using System.Linq;
using UnityEngine;

public class GUIPageProfileScreen : PageInterface
{
	public GameObject DisplayObject;
	
	public Rect newProfileRect;
	public float newProfileTiming = 0.0f;
	
	public Rect deleteProfileRect;
	public float deleteProfileTiming = 0.0f;
	
	public Rect backRect;
	public float backTiming = 0.0f;
	
	public Rect profileButtonsRect;
	public int  profileButtonsMargin;
	public float profileButtonsTiming = 0.0f;
	public float profileButtonsTimingOffset = 0.0f;
	
	public Rect textRect;

	public BgMusicsManager.MusicEnum musicName;

	/// <summary>
	/// deleteMode is toggled by the player and turned off after any popup answer.
	/// profileIdxToDelete holds the slot between the click and that answer.
	/// </summary>
	private bool     deleteMode;
	private int      profileIdxToDelete;
	
	public override PageResult PageUpdateIdle()
	{
		if (popupResult == popupAnswer.Yes)
		{
			// The answer is reset to Undefined before acting, so each answer is handled once.
			popupResult = popupAnswer.Undefined;
			ProfilesManager.instance.DeleteProfile(profileIdxToDelete);
			deleteMode = false;
			
			if (!ProfilesManager.instance.OneProfileExisting())
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageNewProfileScreen");
				return PageResult.OpenNew;
			}
		}
		else if (popupResult == popupAnswer.No)
		{
			popupResult = popupAnswer.Undefined;
			deleteMode = false;
		}
		
		// The create button is hidden when AvailableSlotIndex reports -1.
		if (ProfilesManager.instance.AvailableSlotIndex() != -1
		    && DrawButton(newProfileRect, LocalizationManager.instance.GetString("GUI_PROFILES_CREATENEW"), newProfileTiming))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageNewProfileScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).superValidSound;
			return PageResult.OpenNew;
		}
		
		// The delete toggle only appears while at least one profile exists.
		if (ProfilesManager.instance.OneProfileExisting())
		{
			string deleteProfileString = !deleteMode ? LocalizationManager.instance.GetString("GUI_PROFILES_DELETE") : LocalizationManager.instance.GetString("GUI_PROFILES_CANCELDELETE");
			deleteMode = DrawToggle(deleteProfileRect, deleteMode, deleteProfileString, deleteProfileTiming);
		}
		
		// Slots are laid out two per row. An empty slot leaves its place blank.
		for (int i = 0 ; i < ProfilesManager.instance.GetMaxProfiles() ; ++i)
		{
			Profile profile = ProfilesManager.instance.Get(i);
			
			if (profile.Exists())
			{
				profile.SetPlaceHolderValues();
				
				Rect buttonRect = new Rect(profileButtonsRect);
				// Even slots are shifted one width left and odd slots stay at
				// profileButtonsRect.x; the row is i / 2. Example: slot 2 sits at x - width and y
				// + height + margin, and slot 3 sits at x on that same row.
				buttonRect.x = profileButtonsRect.x - (((i + 1) % 2) * profileButtonsRect.width);
				buttonRect.y = profileButtonsRect.y + (i / 2) * (profileButtonsRect.height + profileButtonsMargin);
				string profileDescription;
				// A profile with one horse or none uses the singular description string.
				if (profile.Horses.Count <= 1)
				{
					profileDescription = LocalizationManager.instance.GetString("GUI_PROFILES_PROFILEDESC_1HORSE");
				}
				else
				{
					profileDescription = LocalizationManager.instance.GetString("GUI_PROFILES_PROFILEDESC");
				}
				// Even slots use DrawButton and odd ones DrawRightButton. Each slot's timing is
				// delayed by profileButtonsTimingOffset times its index.
				if( i % 2 == 0 )
				{
	
					if (DrawButton(buttonRect, profileDescription, profileButtonsTiming + profileButtonsTimingOffset * i))
					{
						return OnProfileClicked(i);
					}
				}else
				{
					if (DrawRightButton(buttonRect, profileDescription, profileButtonsTiming + profileButtonsTimingOffset * i))
					{
						return OnProfileClicked(i);
					}
				}
			}
		}

		string tooltipText;
		if (deleteMode)
		{
			tooltipText = LocalizationManager.instance.GetString("GUI_PROFILES_DELETETOOLTIP");
		}
		else
		{
			tooltipText = LocalizationManager.instance.GetString("GUI_PROFILES_TOOLTIP");
		}
		// The prompt waits until the DisplayObject animation has finished.
		if (!DisplayObject.animation.isPlaying)
		{
			DrawLabel(textRect, tooltipText);
		}

		DrawPagename("GUI_SCREEN_PROFILECHOICE");

		return PageResult.Idle;
	}

	/// <summary>
	/// In delete mode it only records the slot and opens the confirmation popup; deletion happens
	/// when the answer arrives. Otherwise it saves the chosen slot as current and targets
	/// GUIPageHarasScreen.
	/// </summary>
	public PageInterface.PageResult OnProfileClicked(int index)
	{
		if (deleteMode)
		{
			profileIdxToDelete = index;
			ProfilesManager.instance.Get(index).SetPlaceHolderValues();
			SendMessage("SetPopupText", LocalizationManager.instance.GetString("GUI_PROFILES_CONFIRMDELETE"));
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).deleteSound;
			return PageResult.OpenPopup;
		}
		else
		{
			ProfilesManager.instance.SetCurrentProfile(index);
			ProfilesManager.instance.Save();

			SendMessage ("ResetHorseForBG");

			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
			m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			return PageResult.OpenNew;
		}
	}
	
	public override void PageOpen()
	{
		base.PageOpen();
		
		bgMusicsManager.PlayMusic(musicName);

		DisplayObject.transform.position = new Vector3(512f, 384f, 0f);
		
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();
		
		// This page passes the clip length along with StartUVAnim.
		SendMessage("StartUVAnim", DisplayObject.animation.clip.length);
	}
	
	public override void PageClose()
	{
		base.PageClose();
		
		DisplayObject.transform.position = new Vector3(0f,2000f,0f);
		DisplayObject.animation.Stop();
	}
}
