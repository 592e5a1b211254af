/*
 * Lets the player name a new profile and shows a 3D preview before moving on to
 * GUIPageCreationCheval. The profile being built is created lazily by GetCreationProfile with the
 * localized default name read in Awake. It is kept across frames while the name is edited and is
 * dropped only by DestroyCreationProfile.
 */
using UnityEngine;

public class GUIPageNewProfileScreen : PageInterface
{
	public GameObject DisplayObject;

	public GearAssetsLoader displayHorse;
	public GameObject horsePivot;
	public Camera Camera3D;
	
	public Rect validateRect;
	public float validateTiming = 0.0f;

	public Rect backRect;
	public float backTiming = 0.0f;

	public Rect textfieldRect;
	public float textfieldTiming = 0.0f;

	public Rect tooltipRect;
	public float tooltipTiming = 0.0f;

	public BgMusicsManager.MusicEnum musicName;

	private Profile      creationProfile;
	private string       defaultProfileName;

	/// <summary>
	/// Creates the profile on the first call only. Later calls return the same object, including
	/// any name already typed.
	/// </summary>
	public Profile GetCreationProfile()
	{
		if (null == creationProfile)
		{
			creationProfile = Profile.CreateDefault();

			creationProfile.name = string.Copy(defaultProfileName);
		}

		return creationProfile;
	}

	/// <summary>
	/// The next GetCreationProfile call then starts again from a default profile.
	/// </summary>
	public void DestroyCreationProfile()
	{
		creationProfile = null;
	}
	
	void Awake ()
	{
		defaultProfileName = LocalizationManager.instance.GetString ("GUI_NEWPROFILE_DEFAULTNAME");
	}

	/// <summary>
	/// Relies on PageOpen having called GetCreationProfile, since creationProfile is read directly
	/// here.
	/// </summary>
	public override PageResult PageUpdateIdle()
	{
		GUI.SetNextControlName("NameEntry");
		// The field's result is written back each pass; 8 is passed to DrawTextField along with
		// the name.
		creationProfile.name = DrawTextField(textfieldRect, creationProfile.name, 8, textfieldTiming);
		
		DrawLabel(tooltipRect, LocalizationManager.instance.GetString("GUI_NEWPROFILE_DEFAULTTOOLTIP"), tooltipTiming);
		
		
		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageProfileScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;

			return PageResult.OpenNew;
		}
		
		// Spaces are removed only for this check. A name made only of spaces, such as "   ",
		// becomes "" and hides the validate button, while the stored name keeps its spaces.
		string trimmedProfileName = creationProfile.name.Replace(" ", "");
		if( trimmedProfileName.Length >= 1 && DrawButton(validateRect, LocalizationManager.instance.GetString("GUI_VALIDATE"), validateTiming))
		{
			GUIPageCreationCheval nextPage = (GUIPageCreationCheval)GetComponent("GUIPageCreationCheval");
			nextPage.presetLevelFilter = 0;
			m_PageTarget = nextPage;
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validMoreSound;
			return PageResult.OpenNew;
		}


		
		DrawPagename("GUI_SCREEN_PROFILECREATION");
		
		// Focus is forced back to the name field on each pass.
		if (GUI.GetNameOfFocusedControl() != "NameEntry")
		{
			GUI.FocusControl("NameEntry");
		}
		
		return PageResult.Idle;
	}

	public override void PageOpen()
	{
		base.PageOpen();

		bgMusicsManager.PlayMusic(musicName);

		DisplayObject.transform.position = new Vector3(512f, 384f, 0f);

		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();

		SendMessage("StartUVAnim");

		GetCreationProfile();

		
		// The preview is parented to horsePivot at local zero position with identity rotation, and
		// scaled by 250.
		displayHorse.transform.parent = horsePivot.transform;
		displayHorse.transform.localPosition = Vector3.zero;
		displayHorse.transform.localScale = new Vector3(250, 250, 250);
		displayHorse.transform.localRotation = Quaternion.identity;
		
		displayHorse.LoadGears(creationProfile, GearAssetsLoader.LoadMode.Rider);
		
		displayHorse.transform.Find("HorseStd").animation.Stop();
		displayHorse.transform.Find("HorseStd").animation.Play("K_RiderIdle");
		
		Camera3D.active = true;

		SendMessage("ShowTutoNoCheck", "TUTO_GAMEFLOW_CREATION_PROFIL");
	}

	public override void PageClose()
	{
		base.PageClose();
		
		DisplayObject.transform.position = new Vector3(0f,2000f,0f);
		DisplayObject.animation.Stop();

		SendMessage("ResetHorseForBG");
	}
}
