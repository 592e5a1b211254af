using System;
using UnityEngine;
using System.Collections.Generic;

public class Profile
{
	public class MissionInfo
	{
		public string CONSTANT;
		public MissionScript.Medal medal = MissionScript.Medal.None;
		public float m_BestTime = 0;
		public int m_BestScore = -1;
		public int m_ScoreMax = -1;
	}
	public class PersistantInfo
	{
		public string ObjectiveName;
		public List<string> pickedupObjects = new List<string>();
	}


	//if the profile is linked to a file on the device
	public bool exist = false;
	//Player name
	public string name = "";

	public List<HorseProfile> Horses = new List<HorseProfile>();
	//currentlyh used Horse
	public int currentHorseIdx = -1;
	//amount of money the player has
	public int money = 0;
	//the rider's current carac, only ones allowed in a mission
	public int riderCarac = 0;

	public List<int> defaultItems = new List<int>();
	public List<int> ownedItems = new List<int>();
	public List<int> equippedItems = new List<int>();
	public List<int> seenInShop = new List<int>();

	//info about medals obtained per mission
	public List<MissionInfo> missionInfoContainer = new List<MissionInfo>();

	//info about posessions 
	public List<PersistantInfo> persistantInfos = new List<PersistantInfo>();

	//chapter acquired by sucess
	private int highestChapter = 1;

	//currently played mission
	private Mission currentMission = null;

	//Missions available, since they are random
	private List<Mission> persistantMissions = null;

	//when the player has bought an item
	public bool hasBoughtRiderItem = false;
	public bool hasBoughtHorseItem = false;
	
	//first time in some places after buying
	public bool hasEnteredShop = false;
	public bool hasEnteredStable = false;
	public bool hasEnteredLocker = false;
	public bool hasEnteredTrophy = false;
	public bool hasNewHorseBuy = false;

	// Nurtering
	public List<string> tutoPassed = new List<string>();
	private const int nurteringCounterMax = 3;
	public int nurteringCounter = nurteringCounterMax;


	public Profile()
	{

	}

	public static Profile CreateDefault()
	{
		Profile retProfile = new Profile();
		retProfile.GiveDefaultAttributes();
		return retProfile;
	}

	private void GiveDefaultAttributes()
	{
		//money given to the rider
		//for default items it is IMPORTANT that their buy price is < DEFAULT_MONEY
		//	otherwise the player will have to work to buy a newly opened item
		money = 30;

		//create a horse
		AddHorse(new HorseProfile());

		currentHorseIdx = 0;

		//give the defaut items
		defaultItems.Clear();
		defaultItems.Add(100);
		defaultItems.Add(200);
		defaultItems.Add(300);
		defaultItems.Add(400);
		defaultItems.Add(500);
		defaultItems.Add(600);
		defaultItems.Add(700);
		defaultItems.Add(750);
		defaultItems.Add(800);
		defaultItems.Add(900);
		defaultItems.Add(1000);

		//instantiate items in equippedItems, since these are the basic ones
		foreach (int o in defaultItems)
		{
			ownedItems.Add(o);
			
			//set the default equipment
			EquipItem(o);
		}
	}

	public bool Exists()
	{
		return exist;
	}

	public void AddHorse(HorseProfile newHorse)
	{
		Horses.Add(newHorse);
	}

	public HorseProfile GetCurrentHorse()
	{
		if (currentHorseIdx != -1)
		{
			return Horses[currentHorseIdx];
		}
		return null;
	}

	public bool IsDefaultItem(int itemId)
	{
		//if item id is contained within defaultItems return true
		return !(-1 == defaultItems.IndexOf(itemId));
	}

	public bool OwnsItem(int itemId)
	{
		//if item id is contained inside ownedItems return true
		return !(-1 == ownedItems.IndexOf(itemId));
	}
	
	public void AddOwnedItems(int itemId)
	{
		ownedItems.Add(itemId);
	}
	

	public List<int> GetAllEquippedItems()
	{
		List<int> returnList = new List<int>(equippedItems);
		returnList.AddRange(GetCurrentHorse().equippedItems);
		return returnList;
	}

	public void EquipItem(int itemId)
	{
		int previousItemId = 0;
		EquipItem(itemId, out previousItemId);
	}
	public void EquipItem(int itemId, out int oldItemId)
	{
		// Init outValue
		oldItemId = -1;

		Gear newGear = GearManager.instance.GetItem(itemId);

		// if the item is a rider's or horse's item
		bool isRiderItem = GearManager.instance.IsRiderSlot(newGear.Type);

		// Select the right Gear List
		List<int> currentGearList = isRiderItem ? equippedItems : GetCurrentHorse().equippedItems;

		// First we remove old item of the same type from user's item list
		for (int i = 0; i < currentGearList.Count; i++)
		{
			oldItemId = currentGearList[i];
			Gear currentGear = GearManager.instance.GetItem(oldItemId);
			if (currentGear.Type == newGear.Type)
			{
				// Remove old item
				currentGearList.RemoveAt(i);
				break;
			}
		}

		// Add the new item to user's item list
		currentGearList.Add(itemId);
	}


	public int GetBareRiderCarac()
	{
		return riderCarac;
	}

	// accessor for the maximum Rider's carac
	public int GetMaxRiderCarac()
	{
		return 10;
	}

	// accessor for the complete rider stats (not depending on the current horse obviously)
	public int GetFullRiderCarac()
	{
		int retValue = riderCarac;

		// adding items bonus
		foreach (int itemId in equippedItems)
		{
			Gear item = GearManager.instance.GetItem(itemId);
			retValue += item.BonusValue;
		}

		return Mathf.Min(retValue, GetMaxRiderCarac());
	}


	// accessor for the complete horse stats (including items' bonuses)
	// It doesn't depend on the rider stats
	public int GetHorseCarac(HorseCarac caracType)
	{
		int retValue = GetCurrentHorse().caracs[(int)caracType];

		// adding items bonus
		foreach (int itemId in GetCurrentHorse().equippedItems)
		{
			Gear item = GearManager.instance.GetItem(itemId);
			if (item.BonusCarac == caracType)
			{
				retValue += item.BonusValue;
			}
		}
		
		return retValue;
	}

	// accessor for the complete stats : using both horse carac and rider carac (and items' bonuses)
	public int GetFullCarac(HorseCarac caracType)
	{
		return Mathf.Min(GetCurrentHorse().caracsMax[(int)caracType], GetFullRiderCarac() + GetHorseCarac(caracType));
	}

	// accessor for the maximum horse carac
	public int GetMaxCarac(HorseCarac caracType)
	{
		return GetCurrentHorse().caracsMax[(int)caracType];
	}

	public void SetPlaceHolderValues()
	{
		//player name
		LocalizationManager.instance.SetPlaceHolderValue("%PLAYERNAME%", name);

		//current horse name
		if (null != GetCurrentHorse())
		{
			LocalizationManager.instance.SetPlaceHolderValue("%HORSENAME%", GetCurrentHorse().name);
		}

		//number of horses in the stable
		LocalizationManager.instance.SetPlaceHolderValue("%HORSESNUMBER%", Horses.Count.ToString());

		//number of golden medals
		int numberOfMedals = 0;
		foreach(MissionInfo val in missionInfoContainer)
		{
			if (val.medal == MissionScript.Medal.Gold)
			{
				numberOfMedals ++;
			}
		}
		LocalizationManager.instance.SetPlaceHolderValue("%MEDALNUMBER%", numberOfMedals.ToString());

	}

	public Mission GetCurrentMission()
	{
		return currentMission;
	}

	public void SetCurrentMissions(Mission newMission, List<Mission> PermanentMissions)
	{
		currentMission = newMission;
		persistantMissions = PermanentMissions;
	}

	//high the highest chapter achieved
	public void SetHighestChapter(int chapterMax)
	{
		highestChapter = chapterMax;
	}

	//go through missions to detect which one is the highest endorsed mission (.chapter)
	//	= current chapter
	public int GetCurrentChapter()
	{
		int numberChapter = highestChapter;
		foreach(MissionInfo m in missionInfoContainer)
		{
			//if mission endorsed
			if ((int)m.medal >= (int)MissionScript.Medal.Bronze)
			{
				numberChapter = Mathf.Max(numberChapter, MissionsManager.instance.Missions[m.CONSTANT].Chapter);
			}
		}
		//special case: all main missions of that chapter are completed
		if (HasCompletedAllMissionsForChapter(numberChapter))
		{
			numberChapter++;
		}
		return numberChapter;
	}
	
	//check whether every main mission of the given chapter is endorsed
	public bool HasCompletedAllMissionsForChapter(int chapter)
	{
		//count completed main missions of the given chapter
		int completedMain = 0;
		foreach(MissionInfo m in missionInfoContainer)
		{
			//if mission endorsed
			if ((int)m.medal >= (int)MissionScript.Medal.Bronze)
			{
				Mission curMission = MissionsManager.instance.Missions[m.CONSTANT];
				if (curMission.Chapter == chapter && !curMission.HiddenObjective)
				{
					completedMain++;
				}
			}
		}

		//count missions main of the given chapter in the db
		int totalMain = 0;
		foreach(Mission m in MissionsManager.instance.Missions)
		{
			if (m.Chapter == chapter && !m.HiddenObjective)
			{
				totalMain++;
			}
		}

		return completedMain == totalMain;
	}
	
	public void SetMissionResult(MissionInfo newInfo)
	{
		//Increase the counter for Nurtering
		if (!MissionsManager.instance.Missions[newInfo.CONSTANT].HiddenObjective)
		{
			nurteringCounter ++;	
		}
		
		//go through the missions
		for (int i=0; i < missionInfoContainer.Count; i++)
		{
			//compare names of Missions
			if (missionInfoContainer[i].CONSTANT == newInfo.CONSTANT)
			{
				if ((int)missionInfoContainer[i].medal < (int)newInfo.medal)
				{
					missionInfoContainer[i].CONSTANT = newInfo.CONSTANT;
					missionInfoContainer[i].medal = newInfo.medal;
					missionInfoContainer[i].m_ScoreMax = newInfo.m_ScoreMax;
				}
				
				if (
					missionInfoContainer[i].m_BestScore > newInfo.m_BestScore &&
				    (newInfo.m_BestTime > 0) ||						        				// The player has finished the mission
			        (missionInfoContainer[i].m_BestScore < newInfo.m_BestScore && newInfo.m_BestTime == 0) || // The player already tried the mission, but only score is interesting here
				    (missionInfoContainer[i].m_BestScore == newInfo.m_BestScore &&
				     missionInfoContainer[i].m_BestTime < newInfo.m_BestTime))
				{
					missionInfoContainer[i].m_BestScore = newInfo.m_BestScore;
					missionInfoContainer[i].m_BestTime = newInfo.m_BestTime;
				}
				return;
			}
		}
		//if execution reaches this point the new mission's result were never in memory
		missionInfoContainer.Add(newInfo);
	}
	public MissionInfo GetMissionResult(string CONSTANT)
	{
		//go through the missions
		for (int i=0; i < missionInfoContainer.Count; i++)
		{
			//compare names of Missions
			if (missionInfoContainer[i].CONSTANT == CONSTANT)
			{
				return missionInfoContainer[i];
			}
		}
		return null;
	}

	public List<string> GetObjectivePickedupObjects(string objectivename)
	{
		foreach (PersistantInfo pi in persistantInfos)
		{
			if (pi.ObjectiveName == objectivename)
			{
				return pi.pickedupObjects;	
			}
		}
		return new List<string>();
	}
	
	public void PickupObject(string objectivename, string pickup)
	{
		for (int i = 0; i < persistantInfos.Count; i++)
		{
			if (persistantInfos[i].ObjectiveName == objectivename)
			{
				persistantInfos[i].pickedupObjects.Add(pickup);
				return;
			}
		}
		PersistantInfo newInfo = new PersistantInfo();
		newInfo.ObjectiveName = objectivename;
		newInfo.pickedupObjects.Add(pickup);
		persistantInfos.Add(newInfo);
	}

	public Mission GetPersistantMissionByObjectiveName(string objectivename)
	{
		if (null != persistantMissions)
		{
			foreach (Mission mission in persistantMissions)
			{
				if (objectivename == mission.ObjectiveName)
				{
					return mission;
				}
			}
		}
		return null;
	}

	//check at MAX value, used in the MissionGuard to limit the first five unlocks
	public bool CaracAtMax(HorseCarac carac)
	{
		return GetCurrentHorse().caracs[(int)carac] == GetCurrentHorse().caracsMax[(int)carac];
	}

	//Caracs act as an experience: Add and if possible increase the rider CaracCurrent.
	//Also returns if the Rider Carac got up.
	public bool AddCaracPoints(HorseCarac carac, int points)
	{
		int oldCarac = GetCurrentHorse().caracs[(int)carac];
		
		//Ensure no overflow
		int newCarac = Mathf.Min(GetCurrentHorse().caracs[(int)carac] + points, GetCurrentHorse().caracsMax[(int)carac]);	
		GetCurrentHorse().caracs[(int)carac] = newCarac;

		//also update the rider carac -> this is a kind of experience
		//rider carac has a quintuple bar ; one bar = 5 carac points (on horse)
		if (newCarac/5 > oldCarac/5 && riderCarac < GetMaxRiderCarac())
		{
			riderCarac ++;

			// riderCarac was increasing
			return true;
		}
		return false;
	}


	// Nurtering
	public bool HasPassedTuto(string tutoCst)
	{
		return !(-1 == tutoPassed.IndexOf(tutoCst));
	}

	public void ValidateTuto(string tutoCst)
	{
		if (!HasPassedTuto(tutoCst))
		{
			// Add the new tuto
			tutoPassed.Add(tutoCst);
			ProfilesManager.instance.Save();
		}
	}
	


	// Returns a int value depending on the level caracteristic of the rider (similarly to the horse) and the mission he is passing right now
	// Interpretation according to the numeric value of the return in english:
	// 0 - EASY
	// 1 - NORMAL
	// 2 - DIFFICULT
	public static int GetDifficulty(int caracLevel, int missionDifficulty)
	{
		int retValue = 1; // DIFFICULTY_NORMAL
		if (caracLevel + 5 <= missionDifficulty)
		{
			retValue = 2; // DIFFICULTY_STRONG
		}
		else if (caracLevel >= missionDifficulty)
		{
			retValue = 0; // DIFFICULTY_LIGHT
		}

		return retValue;
	}

	//define how much money the rider will earn depending on the relative difficulty and medal
	public int MoneyReward(int relativeDifficulty, MissionScript.Medal medal)
	{
		int returnValue = 0;

		switch (medal)
		{
			case MissionScript.Medal.Bronze:
				if (relativeDifficulty == 0)
				{
					//Easy
					returnValue = 10;
				}
				else if (relativeDifficulty == 1)
				{
					//Normal
					returnValue = 15;
				}
				else
				{
					//Difficult
					returnValue = 20;
				}
				break;
			
			case MissionScript.Medal.Silver:
				if (relativeDifficulty == 0)
				{
					//Easy
					returnValue = 15;
				}
				else if (relativeDifficulty == 1)
				{
					//Normal
					returnValue = 30;
				}
				else
				{
					//Difficult
					returnValue = 40;
				}
				break;
			
			case MissionScript.Medal.Gold:
				if (relativeDifficulty == 0)
				{
					//Easy
					returnValue = 20;
				}
				else if (relativeDifficulty == 1)
				{
					//Normal
					returnValue = 40;
				}
				else
				{
					//Difficult
					returnValue = 60;
				}
				break;
			
			default:
				break;
		}
		
		//Give the money to the rider
		money += returnValue;
		
		return returnValue;
	}

	public bool NurteringAvailable()
	{
		return (GetCurrentChapter() > 2);
	}

	public bool MustDoNurtering()
	{
		return (nurteringCounter >= nurteringCounterMax);
	}

	public void NurteringDone()
	{
		nurteringCounter = 0;
	}

	public void DebugSetRiderCarac(int newValue)
	{
		riderCarac = newValue;
	}

}
