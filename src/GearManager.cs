/*
 * A lazily created singleton. On first use it deserializes the Resources text asset DB/Gears into
 * a collection keyed by gear Id, and after that serves lookups by id. Two slot arrays split gear
 * slots between the rider and the horse.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Collections.ObjectModel;

public class GearManager
{
	static private GearManager s_Instance;

	private GearsContainer gears;

	public Gear.SlotType[] riderSlots = new Gear.SlotType[]
	{
		Gear.SlotType.GearGloves,
		Gear.SlotType.GearBoots,
		Gear.SlotType.GearPants,
		Gear.SlotType.GearHat,
		Gear.SlotType.GearJacket,
		Gear.SlotType.GearTop
	};

	public Gear.SlotType[] horseSlots = new Gear.SlotType[]
	{
		Gear.SlotType.GearShinBoots,
		Gear.SlotType.GearBells,
		Gear.SlotType.GearSaddle,
		Gear.SlotType.GearSaddleCloth,
		Gear.SlotType.GearEarNet
	};

	/// <summary>
	/// Keyed by Id, so a duplicate Id in the XML makes deserialization throw ArgumentException, and
	/// GetItem with an unknown id throws KeyNotFoundException.
	/// </summary>
	public class GearsCollection : KeyedCollection<int, Gear>
	{
		protected override int GetKeyForItem(Gear item)
		{
			return item.Id;
		}
	}

	public class GearsContainer
	{
		private GearsCollection gears = new GearsCollection();

		/// <summary>
		/// Gear elements sit directly under the root element with no wrapping list element, and
		/// each one is added in document order.
		/// </summary>
		[XmlElement(ElementName = "Gear")]
		public GearsCollection Gears
		{
			get { return gears; }
			set { gears = value; }
		}
	}

	static public GearManager instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new GearManager();
			}

			return s_Instance;
		}
	}

	public GearManager()
	{
		// If the asset is missing, the cast yields null and reading bytes on the next line throws
		// NullReferenceException.
		TextAsset gearsAsset = (TextAsset) UnityEngine.Resources.Load("DB/Gears");
		XmlSerializer serializer = new XmlSerializer(typeof(GearsContainer));
		gears = (GearsContainer) serializer.Deserialize(new MemoryStream(gearsAsset.bytes));
	}

	public GearsCollection Gears
	{
		get
		{
			return gears.Gears;
		}
	}

	public Gear GetItem(int id)
	{
		return gears.Gears[id];
	}

	/// <summary>
	/// Only riderSlots is searched, so every horse slot gives false.
	/// </summary>
	public bool IsRiderSlot(Gear.SlotType type)
	{
		return Array.IndexOf(riderSlots, type) != -1;
	}
}
