/*
 * A lazily created singleton that deserializes the Resources text asset DB/HorseDB once. Races,
 * coats, stripes and socks are keyed by their CONSTANT. Coat-per-race pairs, sexes, presets and
 * preset levels are kept as plain lists or arrays. The read-only properties at the end hand out
 * these deserialized collections themselves.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class HorseDB
{
	static private HorseDB s_Instance;

	/// <summary>
	/// The base of every record looked up by CONSTANT through ByConstant.
	/// </summary>
	public class Record
	{
		public string CONSTANT;
	}

	/// <summary>
	/// A duplicate CONSTANT among the records of one collection makes the Add during
	/// deserialization throw ArgumentException, and indexing by an unknown CONSTANT throws
	/// KeyNotFoundException.
	/// </summary>
	public class ByConstant<T> : KeyedCollection<string, T> where T : Record
	{
		protected override string GetKeyForItem(T item)
		{
			return item.CONSTANT;
		}
	}

	public class Horse_race : Record
	{
		public string LocalStringContant;
		public string BodyMeshes;
		public string ManeMeshes;
		public string TailMeshes;
	}

	public class Horse_coat : Record
	{
		public string LocalStringConstant;
		public string Picture;
		public string DiffuseMapName;
		public string ManeMapName;
		public string TailMapName;
	}

	/// <summary>
	/// Pairs a race CONSTANT with an allowed coat CONSTANT. A race may appear in many rows, so
	/// these are kept in a List and not keyed.
	/// </summary>
	public class Horse_coat_per_race
	{
		public string HorseRaceCONSTANT;
		public string HorseCoatCONSTANT;
	}

	public class Horse_stripe : Record
	{
		public string LocalStringConstant;
		public string PictureConstant;
		public string MapName;
	}

	public class Horse_sock : Record
	{
		public string LocalStringConstant;
		public string PictureConstant;
		public string MapName;
	}

	public class Preset
	{
		public int Level;
		public string LocalStringCst;
		public int Vitesse;
		public int Endurance;
		public int Saut;
		public int VitesseMax;
		public int EnduranceMax;
		public int SautMax;

		/// <summary>
		/// Returns the starting value of the three caracs Vitesse, Endurance and Saut, and 0 for
		/// any other HorseCarac, such as Aucun.
		/// </summary>
		public int GetStart(HorseCarac c)
		{
			switch (c)
			{
				case HorseCarac.Vitesse:
					return Vitesse;
				case HorseCarac.Endurance:
					return Endurance;
				case HorseCarac.Saut:
					return Saut;
			}
			return 0;
		}

		/// <summary>
		/// Returns the maximum for Vitesse, Endurance and Saut in the same way as GetStart, and 0
		/// for any other carac.
		/// </summary>
		public int GetMax(HorseCarac c)
		{
			switch (c)
			{
				case HorseCarac.Vitesse:
					return VitesseMax;
				case HorseCarac.Endurance:
					return EnduranceMax;
				case HorseCarac.Saut:
					return SautMax;
			}
			return 0;
		}
	}

	public class PresetsLevel
	{
		public int Level;
		public int Price;
		public string LocalStringCst;
	}

	public class HorseDBContainer
	{
		/// <summary>
		/// Each collection reads the elements of its name that sit directly under the root, and
		/// appends them in document order.
		/// </summary>
		[XmlElement(ElementName = "Race")]
		public ByConstant<Horse_race> races = new ByConstant<Horse_race>();

		[XmlElement(ElementName = "Coat")]
		public ByConstant<Horse_coat> coats = new ByConstant<Horse_coat>();

		[XmlElement(ElementName = "CoatPerRace")]
		public List<Horse_coat_per_race> coatPerRace = new List<Horse_coat_per_race>();

		[XmlElement(ElementName = "Stripe")]
		public ByConstant<Horse_stripe> stripes = new ByConstant<Horse_stripe>();

		[XmlElement(ElementName = "Sock")]
		public ByConstant<Horse_sock> socks = new ByConstant<Horse_sock>();

		[XmlElement(ElementName = "Sex")]
		public string[] sexes;

		[XmlElement(ElementName = "Preset")]
		public List<Preset> presets = new List<Preset>();

		[XmlElement(ElementName = "PresetsLevel")]
		public List<PresetsLevel> presetsLevels = new List<PresetsLevel>();
	}

	private HorseDBContainer db;

	static public HorseDB instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new HorseDB();
			}

			return s_Instance;
		}
	}

	/// <summary>
	/// A missing DB/HorseDB asset casts to null, so reading bytes throws NullReferenceException.
	/// </summary>
	public HorseDB()
	{
		TextAsset horseDBAsset = (TextAsset) UnityEngine.Resources.Load("DB/HorseDB");
		XmlSerializer serializer = new XmlSerializer(typeof(HorseDBContainer));
		db = (HorseDBContainer) serializer.Deserialize(new MemoryStream(horseDBAsset.bytes));
	}

	/// <summary>
	/// These return the live deserialized collections, not copies, so a change made through them is
	/// seen by every caller.
	/// </summary>
	public ByConstant<Horse_race> races { get { return db.races; } }
	public ByConstant<Horse_coat> coats { get { return db.coats; } }
	public List<Horse_coat_per_race> coatPerRace { get { return db.coatPerRace; } }
	public ByConstant<Horse_stripe> stripes { get { return db.stripes; } }
	public ByConstant<Horse_sock> socks { get { return db.socks; } }
	public string[] sexes { get { return db.sexes; } }
	public List<Preset> presets { get { return db.presets; } }
	public List<PresetsLevel> presetsLevels { get { return db.presetsLevels; } }
}
