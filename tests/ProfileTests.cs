/*
 * Tests Profile rules directly, with no Player and nothing saved: creation defaults and
 * localisation coverage, chapter progress, carac points and the rider level, money rewards,
 * equipment slots, and computed caracs. Profiles are built in memory by NewProfile, and Win
 * records a bronze medal for a mission. The tests read shared singletons such as MissionsManager,
 * GearManager and HorseDB for the game's data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ProfileTests
{
	/// <summary>
	/// Sets every carac of the current horse to start and every maximum to max.
	/// </summary>
	static Profile NewProfile(int start, int max)
	{
		Profile p = Profile.CreateDefault();
		HorseProfile h = p.GetCurrentHorse();
		for (int i = 0; i < 3; i++)
		{
			h.caracs[i] = start;
			h.caracsMax[i] = max;
		}
		return p;
	}

	static void Win(Profile p, Mission m)
	{
		p.SetMissionResult(new Profile.MissionInfo { CONSTANT = m.CONSTANT, medal = MissionScript.Medal.Bronze });
	}

	/// <summary>
	/// Gathers the localisation keys the game may ask for: key-shaped string literals in the src
	/// folder, plus keys built from mission, gear and horse data. Keys can repeat; the caller
	/// removes duplicates with Distinct.
	/// </summary>
	static IEnumerable<string> AskedKeys()
	{
		string dir = System.AppContext.BaseDirectory;
		// Walks up from the test binaries until it finds the folder holding src/Game.csproj.
		while (!File.Exists(Path.Combine(dir, "src", "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		// Matches a quoted key made of uppercase letters, an underscore, then uppercase letters,
		// digits or underscores, not ending with an underscore. "GUI_OK" matches; "Scene_MainMenu"
		// does not.
		Regex literal = new Regex("\"([A-Z]+_[A-Z0-9_]*[A-Z0-9])\"");
		foreach (string file in Directory.GetFiles(Path.Combine(dir, "src"), "*.cs"))
		{
			foreach (Match m in literal.Matches(File.ReadAllText(file)))
			{
				yield return m.Groups[1].Value;
			}
		}
		foreach (Mission m in MissionsManager.instance.Missions)
		{
			yield return m.LocalstringCst;
			if (!m.HiddenObjective)
			{
				// Main missions also need a start dialogue key and an end dialogue key, both built
				// from the objective name.
				yield return "DIAL_" + m.ObjectiveName + "_DEBUT";
				yield return "DIAL_" + m.ObjectiveName + "_FIN";
			}
		}
		foreach (Gear g in GearManager.instance.Gears)
		{
			yield return g.LocalStringConstant;
		}
		HorseDB db = HorseDB.instance;
		foreach (var x in db.races) yield return x.LocalStringContant;
		foreach (var x in db.coats) yield return x.LocalStringConstant;
		foreach (var x in db.stripes) yield return x.LocalStringConstant;
		foreach (var x in db.socks) yield return x.LocalStringConstant;
		foreach (var x in db.presets) yield return x.LocalStringCst;
		foreach (var x in db.presetsLevels) yield return x.LocalStringCst;
		// Sex names are used as keys as they are.
		foreach (var x in db.sexes) yield return x;
	}

	[Fact]
	public void NewProfileHasFirstRaceAndDefaultItemsAndEveryKeyIsTranslated()
	{
		Profile p = Profile.CreateDefault();
		Assert.Equal(HorseDB.instance.races.First().CONSTANT, p.GetCurrentHorse().race);
		// Eleven default items are equipped. Six are on the rider, so the other five must sit on
		// the horse.
		int[] defaults = { 100, 200, 300, 400, 500, 600, 700, 750, 800, 900, 1000 };
		Assert.Equal(defaults.OrderBy(i => i), p.GetAllEquippedItems().OrderBy(i => i));
		Assert.Equal(6, p.equippedItems.Count);
		Assert.All(defaults, id => Assert.True(GearManager.instance.GetItem(id).Price < p.money));

		TextAsset file = (TextAsset)Resources.Load("DB/LocalString");
		LocalStringContainer all = (LocalStringContainer)new XmlSerializer(typeof(LocalStringContainer)).Deserialize(new MemoryStream(file.bytes));
		List<string> missing = new List<string>();
		foreach (string key in AskedKeys().Distinct())
		{
			LocalString s = all.LocalStrings.Contains(key) ? all.LocalStrings[key] : null;
			// A key counts as missing when it is absent or when any of the five languages is
			// blank.
			if (s == null || new[] { s.FR, s.EN, s.ES, s.DE, s.IT }.Any(string.IsNullOrWhiteSpace))
			{
				missing.Add(key);
			}
		}
		Assert.Empty(missing);
	}

	[Fact]
	public void ChapterMovesOnWhenEveryMainMissionOfItIsWonAndHiddenOnesDoNotCount()
	{
		Profile p = NewProfile(0, 10);
		int last = MissionsManager.instance.Missions.Max(m => m.Chapter);
		for (int chapter = 1; chapter <= last; chapter++)
		{
			Assert.Equal(chapter, p.GetCurrentChapter());
			List<Mission> inChapter = MissionsManager.instance.Missions.Where(m => m.Chapter == chapter).ToList();
			// Each chapter must have a main mission, or the chapter could not move on.
			Assert.Contains(inChapter, m => !m.HiddenObjective);
			foreach (Mission hidden in inChapter.Where(m => m.HiddenObjective))
			{
				Win(p, hidden);
			}
			// Hidden missions alone leave the chapter unchanged.
			Assert.Equal(chapter, p.GetCurrentChapter());
			foreach (Mission main in inChapter.Where(m => !m.HiddenObjective))
			{
				// The chapter is incomplete before each main win, so every main mission is needed.
				Assert.False(p.HasCompletedAllMissionsForChapter(chapter));
				Win(p, main);
			}
			Assert.True(p.HasCompletedAllMissionsForChapter(chapter));
		}
		// Once every chapter is done, the current chapter is one past the last.
		Assert.Equal(last + 1, p.GetCurrentChapter());
	}

	[Fact]
	public void CaracPointsRaiseTheRiderEveryFivePointsUpToTheMaxima()
	{
		Profile p = NewProfile(3, 12);
		// The return is true when the rider level rises. The first 2 points lift it to 1 and the
		// next 2 do not. Of the next 20, jump takes only enough to reach its cap of 12, and the
		// level rises to 2.
		Assert.True(p.AddCaracPoints(HorseCarac.Saut, 2));
		Assert.Equal(1, p.GetBareRiderCarac());
		Assert.False(p.AddCaracPoints(HorseCarac.Saut, 2));
		Assert.True(p.AddCaracPoints(HorseCarac.Saut, 20));
		Assert.Equal(12, p.GetCurrentHorse().caracs[(int)HorseCarac.Saut]);
		Assert.True(p.CaracAtMax(HorseCarac.Saut));
		Assert.Equal(2, p.GetBareRiderCarac());

		p.DebugSetRiderCarac(p.GetMaxRiderCarac());
		// With the rider already at its maximum, adding points raises nothing and returns false.
		Assert.False(p.AddCaracPoints(HorseCarac.Vitesse, 5));
		Assert.Equal(p.GetMaxRiderCarac(), p.GetBareRiderCarac());
	}

	[Fact]
	public void MoneyRewardDependsOnRelativeDifficultyAndMedal()
	{
		// The result is 0 for equal values, 1 for a gap of 4, and 2 for a gap of 5.
		Assert.Equal(0, Profile.GetDifficulty(5, 5));
		Assert.Equal(1, Profile.GetDifficulty(5, 9));
		Assert.Equal(2, Profile.GetDifficulty(5, 10));

		Profile p = NewProfile(0, 10);
		int start = p.money;
		// Each reward is also added to money: 10 + 30 + 60 + 0 = 100.
		Assert.Equal(10, p.MoneyReward(0, MissionScript.Medal.Bronze));
		Assert.Equal(30, p.MoneyReward(1, MissionScript.Medal.Silver));
		Assert.Equal(60, p.MoneyReward(2, MissionScript.Medal.Gold));
		Assert.Equal(0, p.MoneyReward(2, MissionScript.Medal.Eliminated));
		Assert.Equal(start + 100, p.money);
	}

	[Fact]
	public void EquippingAnItemReplacesTheOneOfItsSlot()
	{
		Profile p = NewProfile(0, 10);
		int old;
		// Item 101 shares a slot with 100, so 100 is returned as replaced and the count stays 6.
		p.EquipItem(101, out old);
		Assert.Equal(100, old);
		Assert.Contains(101, p.equippedItems);
		Assert.DoesNotContain(100, p.equippedItems);
		Assert.Equal(6, p.equippedItems.Count);

		// 801 is horse gear, so it replaces 800 in the current horse's list rather than the
		// rider's.
		p.EquipItem(801, out old);
		Assert.Equal(800, old);
		List<int> horse = p.GetCurrentHorse().equippedItems;
		Assert.Contains(801, horse);
		Assert.DoesNotContain(800, horse);
		Assert.Equal(5, horse.Count);
		Assert.DoesNotContain(801, p.equippedItems);
	}

	[Fact]
	public void FullCaracAddsRiderAndItemBonusesCappedByTheHorseMax()
	{
		Profile p = NewProfile(3, 10);
		p.DebugSetRiderCarac(2);
		p.EquipItem(102);
		p.EquipItem(801);
		int rider = 2 + GearManager.instance.GetItem(102).BonusValue;
		int saddle = GearManager.instance.GetItem(801).BonusValue;
		Assert.Equal(HorseCarac.Endurance, GearManager.instance.GetItem(801).BonusCarac);
		Assert.Equal(rider, p.GetFullRiderCarac());
		// Endurance sums the rider (2 plus the item 102 bonus), the horse's 3, and the saddle
		// bonus; speed gets no saddle bonus.
		Assert.Equal(rider + 3 + saddle, p.GetFullCarac(HorseCarac.Endurance));
		Assert.Equal(rider + 3, p.GetFullCarac(HorseCarac.Vitesse));

		p.GetCurrentHorse().DebugSetCarac(HorseCarac.Endurance, 9);
		// With the horse's endurance at 9, the full value is capped at the horse's maximum of 10.
		Assert.Equal(10, p.GetFullCarac(HorseCarac.Endurance));
	}
}
