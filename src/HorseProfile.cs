/*
 * Holds one horse's looks, sex, current and maximum characteristic arrays and equipped item ids.
 * The constructor sets the race, stripe and sock strings from the first entries of HorseDB's
 * tables, and the coat from that race's first coat.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseProfile
{
	public string name;
	public string robe;
	public string race;
	public string stripe;
	public string sock;
	public int sexe;
	public int[] caracsMax = new int[(int)HorseCarac.HorseCaracMax];
	public int[] caracs = new int[(int)HorseCarac.HorseCaracMax];
	public List<int> equippedItems = new List<int>();

	public HorseProfile ()
	{
		// Default attributes :
		foreach(var s in HorseDB.instance.races)
		{
			race = s.CONSTANT;
			break;
		}

		foreach(var s in HorseDB.instance.coatPerRace)
		{
			// The coat is the first one listed for the chosen race; if no pairing matches, robe
			// stays null.
			if (s.HorseRaceCONSTANT == race)
			{
				robe = HorseDB.instance.coats[s.HorseCoatCONSTANT].CONSTANT;
				break;
			}
		}
		
		foreach(var s in HorseDB.instance.stripes)
		{
			stripe = s.CONSTANT;
			break;
		}
		
		foreach(var s in HorseDB.instance.socks)
		{
			sock = s.CONSTANT;
			break;
		}
	}

	public void DebugSetCarac(HorseCarac carac, int newValue)
	{
		caracs[(int)carac] = newValue;
	}

}
