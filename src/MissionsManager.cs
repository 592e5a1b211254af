/*
 * Loads mission definitions from the DB/Missions text asset into a singleton created on first
 * access. It exposes them as a collection keyed by each mission's CONSTANT. The XML root becomes a
 * MissionsContainer, whose repeated Mission elements fill a MissionsCollection. Callers then index
 * Missions by CONSTANT.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;

public class Mission
{
	public string CONSTANT;
	public string LocalstringCst;
	public int Chapter;
	public MissionSetting Setting;
	public MissionType MissionType;
	public bool HiddenObjective;
	public string SceneName;
	public string ObjectiveName;
	public int Difficulty;
}

public class MissionsManager
{
	// The static instance of the singleton
	static private MissionsManager s_Instance;

	private MissionsContainer missions;

	public class MissionsCollection : KeyedCollection<string, Mission>
	{
		/// <summary>
		/// Adding a mission whose CONSTANT is already present throws, and indexing with an absent
		/// key throws KeyNotFoundException.
		/// </summary>
		protected override string GetKeyForItem(Mission item)
		{
			return item.CONSTANT;
		}
	}
	
	public class MissionsContainer
	{
		public MissionsCollection missions = new MissionsCollection();

		// Don't forget the XmlElement attribute
		[XmlElement(ElementName = "Mission")]
		public MissionsCollection Missions
		{
			get { return missions; }
			set { missions = value; }
		}
	}

	/// <summary>
	/// The Singleton's property
	/// </summary>
	/// <value>The instance.</value>
	static public MissionsManager instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new MissionsManager();
			}

			return s_Instance;
		}
	}

	// Constructor
	public MissionsManager()
	{
		// load the text file
		TextAsset missionsAsset = (TextAsset) UnityEngine.Resources.Load("DB/Missions");
		XmlSerializer serializer = new XmlSerializer (typeof(MissionsContainer));
		missions = (MissionsContainer) serializer.Deserialize(new MemoryStream(missionsAsset.bytes));
	}

	public MissionsCollection Missions
	{
		get
		{
			// Returns the live collection, not a copy, so any change a caller makes affects every
			// later lookup.
			return missions.Missions;
		}
	}
}
