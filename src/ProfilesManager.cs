using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class ProfilesManager {
	
	public static bool debugBuild = MouseOrbit.debugBuild;
	
	public static bool isDemo = false;


	//Static private attributes
	// the static instance of the singleton
	private static ProfilesManager s_Instance = null;

	
	private string nextScene = "Scene_SplashScreen";

	private const int nbProfiles = 6;
	public int usedProfileIdx = -1;
	public Profile[] profiles = new Profile[nbProfiles];


	public string GetNextScene()
	{
		return nextScene;
	}
	
	public void SetNextScene(string name_)
	{
		nextScene = name_;
	}

	/// <summary>
	/// The Singleton's method
	/// </summary>
	/// <value>The instance.</value>
	public static ProfilesManager instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = Load();
			}
			return s_Instance;
		}
	}

	public ProfilesManager()
	{
		//frame rate cap
		Application.targetFrameRate = 100;
		// Profile manager initialization is done inside the Profile.cs file
		for (int i = 0; i < nbProfiles; i++)
		{
			profiles[i] = new Profile();
		}
	}

	//Load the profiles from the player preferences
	//return a new manager if nothing was saved
	private static ProfilesManager Load ()
	{
		string fileContents = "";

		int saveBlocks = PlayerPrefs.GetInt("SaveBlocks", -1);
		if (saveBlocks != -1) {
			for (int i = 0; i < saveBlocks; i++) {
				fileContents += PlayerPrefs.GetString ("Save" + i.ToString ());
			}
		} else {
			//For backwards-compatibility.
			fileContents = PlayerPrefs.GetString("Save");
		}

		if (fileContents != "") {
			StringReader strReader = new StringReader(fileContents);
			XmlSerializer serializer = new XmlSerializer (typeof(ProfilesManager));
			ProfilesManager retProfilesManager = (ProfilesManager)serializer.Deserialize (strReader);
			
			if (null != retProfilesManager.GetCurrentProfile())
				retProfilesManager.GetCurrentProfile().SetPlaceHolderValues();
			
			return retProfilesManager;
		}

		
		return new ProfilesManager();
	}
	
	//Save the local profile in the player preferences
	public void Save()
	{
		XmlSerializer serializer = new XmlSerializer (typeof(ProfilesManager));
		StringWriter strWriter = new StringWriter ();
		serializer.Serialize (strWriter, this);
		string serialization = strWriter.ToString ();

		// Split the output into chunks due to 32kb limit
		int nbBlocks = 0;
		while (serialization.Length > nbBlocks * 32768) {
			int start = nbBlocks * 32768;
			int length = Math.Min(serialization.Length - start, 32768);
			PlayerPrefs.SetString ("Save" + nbBlocks.ToString (), serialization.Substring (start, length));
			nbBlocks ++;
		}
		PlayerPrefs.SetInt ("SaveBlocks", nbBlocks);
	}

	// for screens that need to know how many profiles there are
	public int GetMaxProfiles()
	{
		return nbProfiles;
	}

	//return the first profile without data associated
	//it's only a proposition that the user can change freely
	public int AvailableSlotIndex()
	{
		for (int i=0; i < nbProfiles; i++)
		{
			if (!profiles[i].Exists())
			{
				return i;
			}
		}
		//no profile available -> return error code -1
		return -1;
	}

	public bool OneProfileExisting()
	{
		return !(-1 == usedProfileIdx);
	}

	//put profile in first slot available
	//Then set it as the current slot
	public void AddNewProfile(Profile newProfile)
	{
		int slot = AvailableSlotIndex();
		//change the profile
		profiles[slot] = newProfile;
		newProfile.exist = true;
		//new current profile
		SetCurrentProfile(slot);
	}

	//delete data in slot -> now available
	//if -1, delete current profile
	//this is to be called from editor
	public void DeleteProfile(int idx)
	{
		if (idx == -1)
		{
			idx = usedProfileIdx;
		}
		profiles[idx] = new Profile();

		//if the profile in the used one
		if (usedProfileIdx == idx)
		{
			usedProfileIdx = -1; //no valid profile used
			//go find another one
			for (int i = 0; i < nbProfiles; i++)
			{
				if (profiles[i].Exists())
				{
					SetCurrentProfile(i);
					break;
				}
			}
		}
		Save();
	}
	
	public Profile Get(int idx)
	{
		return profiles[idx];
	}

	public Profile GetCurrentProfile()
	{
		if (usedProfileIdx != -1)
		{
			return profiles[usedProfileIdx];
		}
		return null;
	}

	public void SetCurrentProfile(int idx)
	{
		usedProfileIdx = idx;
		GetCurrentProfile().SetPlaceHolderValues();
	}
}
