/*
 * Drives the hub's shop, locker, stable and trophy pages through the Player. Each test starts from
 * Hub, which saves "Alice" with a given chapter and money, boots the game, and opens the hub with
 * its tutorials closed. Checks read the printed screens, images drawn in the last repaint (medals
 * and "new" icons), and the profile reloaded from disk. The last two tests cover which items and
 * places are unlocked and how the "new" markers clear.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop, the rider's locker, the stable and the trophies, driven through the player from a saved profile.
[Collection("Engine")]
public class ShopTests : PlayerTest
{
	// Saves a profile "Alice" in the given chapter (the main missions before it won with bronze), with its money,
	// then changed by prepare; starts the game on it and opens the hub.
	string Hub(int chapter, int money, Action<Profile> prepare = null)
	{
		// prepare runs inside Save's tweak, after the horse name and money are set, so it can
		// override them before the profile is saved.
		Save("Alice", chapter, p =>
		{
			p.GetCurrentHorse().name = "Storm";
			p.money = money;
			if (prepare != null)
			{
				prepare(p);
			}
		});
		Boot();
		return Open("Play");
	}

	static string MedalAt(float x, float y)
	{
		// Finds the last medal image drawn whose rect holds the point, or null when there is none.
		GUIRecord r = Engine.lastRepaint.LastOrDefault(g => g.image != null && g.image.StartsWith("Medal_") && g.rect.Contains(new Vector2(x, y)));
		return r != null ? r.image : null;
	}

	// A "new" icon centred on a corner (it pulses, at times to no size at all).
	static bool NewIconAt(float x, float y)
	{
		// Compares the icon's centre within one pixel, so its pulsing size does not matter.
		return Engine.lastRepaint.Any(r => r.image == "Icon_New" && Math.Abs(r.rect.x + r.rect.width / 2 - x) < 1 && Math.Abs(r.rect.y + r.rect.height / 2 - y) < 1);
	}

	[Fact]
	public void ShopSellsAnItemOnlyWhenTheMoneyAllowsAndSavesIt()
	{
		Hub(2, 30);
		Open("shopTooltip");
		// Choosing a category replaces the top-level list, so Horses is no longer shown.
		Assert.DoesNotContain("[Horses]", Run("click Rider's clothes"));
		Assert.Contains("20\n[Buy]", Run("click Pink gloves"));
		Assert.Contains("You bought: Pink gloves", Run("click Buy"));
		Assert.Contains("Already owned", Run("click Pink gloves"));
		// Brown boots cost 25, more than the 10 left, so no Buy button is shown.
		Assert.Contains("25 / Too expensive", Run("click Boots", "click Brown boots"));
		Assert.Contains("click: no \"Buy\"", Run("click Buy"));
		Assert.Contains("[lockerTooltip]", Run("click Back"));
		Profile saved = Reloaded();
		Assert.Equal(10, saved.money);
		// 30 - 20 leaves 10. Pink gloves are item 101; the boots, item 201, were not bought.
		Assert.True(saved.OwnsItem(101) && !saved.OwnsItem(201) && saved.hasBoughtRiderItem);
	}

	[Fact]
	public void BuyingAHorseGoesThroughItsCreationAndCancellingRefundsIt()
	{
		Hub(8, 300);
		Open("shopTooltip");
		// The champion horse costs 400, more than the 300 held.
		Assert.Contains("400 / Too expensive", Run("click Horses", "click Champion horse"));
		Assert.Contains("Horse creation", Run("click Trained horse", "click Buy"));
		Assert.Contains("[Fast]", Run("click Temperament"));
		// The trained horse is paid for before creation: 300 - 200 = 100.
		Assert.Equal(100, ProfilesManager.instance.GetCurrentProfile().money);
		// Back out of creation refunds the price, bringing money back to 300.
		Assert.Contains("\n300\n", Run("click Back"));
		Run("click Horses", "click Young horse", "click Buy", "click Breed", "click Mustang", "type Comet");
		Assert.Contains("The stud farm", Run("click OK"));
		Profile saved = Reloaded();
		HorseProfile comet = saved.Horses.Last();
		// The young horse costs 80 (300 - 220). The new horse is added, but currentHorseIdx stays
		// 0.
		Assert.Equal(new object[] { 220, 2, 0 }, new object[] { saved.money, saved.Horses.Count, saved.currentHorseIdx });
		Assert.Equal(new object[] { "Comet", "Mustang", 3, 10 }, new object[] { comet.name, comet.race, comet.caracs[0], comet.caracsMax[0] });
		// A bought horse gets the five default horse items.
		Assert.Equal(new[] { 700, 750, 800, 900, 1000 }, comet.equippedItems);
	}

	[Fact]
	public void LockerEquipsOwnedRiderItemsSlotBySlotOnTheHorseAndSavesThem()
	{
		Hub(4, 0, p => p.ownedItems.AddRange(new[] { 101, 403 }));
		Open("lockerTooltip");
		// Leather gloves are not owned, so they are not listed.
		Assert.Contains("click: no \"Leather gloves\"", Run("click Gloves", "click Leather gloves"));
		Assert.Contains("Rider_Hand_L_Mesh (Gloves_Pink)", Run("click Pink gloves", "show"));
		// The cap replaces the helmet mesh.
		string capped = Run("click Hats", "click Ranch cap", "show");
		Assert.Contains("Rider_Cap_Mesh (Hat_Cap)", capped);
		Assert.DoesNotContain("Rider_Helmet_Mesh", capped);
		Assert.Contains("Rider_Hand_L_Mesh (Gloves_Pink)", Run("click Back", "show"));
		// Items 100 and 400 leave their slots, and 101 and 403 are appended after the other four
		// defaults.
		Assert.Equal(new[] { 200, 300, 500, 600, 101, 403 }, Reloaded().equippedItems);
	}

	[Fact]
	public void StableChoosesTheHorseThenEquipsIt()
	{
		Hub(3, 0, p =>
		{
			p.AddHorse(new HorseProfile { name = "Comet", race = "Mustang", robe = "Pie" });
			p.Horses[1].equippedItems.AddRange(new[] { 700, 750, 800, 900, 1000 });
			p.ownedItems.AddRange(new[] { 801, 1001 });
		});
		Assert.Contains("[Storm]\n[Comet]", Open("stableTooltip"));
		Assert.Contains("Mustang/HorseBody_Mesh (Coat_Pie_Body", Run("click Comet", "show"));
		// Choosing a horse is saved at once.
		Assert.Equal(1, Reloaded().currentHorseIdx);
		Run("click Equip", "click Saddles", "click Comfort saddle", "click Ear nets");
		string equipped = Run("click Pink ear net", "show");
		Assert.Contains("SaddleCSO_Mesh (Saddle_Comfort)", equipped);
		Assert.Contains("HorseEarNet_Mesh (EarNet_Pink)", equipped);
		Assert.DoesNotContain("HorseEarNet_Mesh", Run("click None", "show"));
		Run("click Back");
		Profile saved = Reloaded();
		// 800 leaves for 801, the pink net takes 1000's place, and None puts 1000 back at the end,
		// giving this order. The first horse keeps its defaults.
		Assert.Equal(new[] { 700, 750, 900, 801, 1000 }, saved.Horses[1].equippedItems);
		Assert.Equal(new[] { 700, 750, 800, 900, 1000 }, saved.Horses[0].equippedItems);
	}

	[Fact]
	public void TrophiesShowEachMissionsMedalWithBestTimeAndScore()
	{
		Hub(5, 0, p =>
		{
			// Removes the bronze results Save added for these missions, so the entries below
			// replace them.
			p.missionInfoContainer.RemoveAll(i => i.CONSTANT == "EUR_CSO_01" || i.CONSTANT == "EUR_CARTO_01" || i.CONSTANT == "EUR_CROSS_01");
			p.missionInfoContainer.Add(new Profile.MissionInfo { CONSTANT = "EUR_CSO_01", medal = MissionScript.Medal.Gold, m_BestTime = 75.5f, m_BestScore = 4 });
			p.missionInfoContainer.Add(new Profile.MissionInfo { CONSTANT = "EUR_CARTO_01", medal = MissionScript.Medal.Silver, m_BestScore = 5, m_ScoreMax = 8 });
			p.missionInfoContainer.Add(new Profile.MissionInfo { CONSTANT = "EUR_CROSS_01", medal = MissionScript.Medal.Bronze, m_BestTime = 130.25f });
		});
		Open("trophyTooltip");
		// Best time is shown as minutes, seconds and hundredths: 75.5 s reads 1'15''50, and 130.25
		// s reads 2'10''25.
		Assert.EndsWith("First jumping round / Best time: 1'15''50 / Penalties: 4\n\n", Run("move 225 65"));
		Assert.Equal("Medal_Gold", MedalAt(225, 65));
		Assert.EndsWith("Estate tour / Places explored: 5/8\n\n", Run("move 225 160"));
		Assert.Equal("Medal_Silver", MedalAt(225, 160));
		Assert.EndsWith("First cross-country / Best time: 2'10''25\n\n", Run("move 225 540"));
		Assert.Equal("Medal_Bronze", MedalAt(225, 540));
		// The other two missions show no medal, one as Medal_None and one as Medal_Greyed.
		Assert.EndsWith("Regional jumping show\n\n", Run("move 345 65"));
		Assert.Equal("Medal_None", MedalAt(345, 65));
		Assert.EndsWith("Cross-country\n\n", Run("move 405 65"));
		Assert.Equal("Medal_Greyed", MedalAt(405, 65));
	}

	// ---- the rules under them ----

	[Fact]
	public void ShopOffersOnlyItemsUnlockedByTheirMedalMarkedNewUntilSeen()
	{
		Hub(2, 0, p =>
		{
			p.missionInfoContainer.Add(new Profile.MissionInfo { CONSTANT = "EUR_CSO_02", medal = MissionScript.Medal.Bronze });
			// Medals won here unlock items: pink gloves and the red saddle cloth appear, while
			// leather gloves stay hidden.
			p.missionInfoContainer.Add(new Profile.MissionInfo { CONSTANT = "EUR_HIDDEN_01", medal = MissionScript.Medal.Gold });
		});
		Open("shopTooltip");
		string gloves = Run("click Rider's clothes");
		Assert.Contains("[Tops]\n[Pink gloves]\n", gloves);
		Assert.DoesNotContain("[Leather gloves]", gloves);
		// The "new" icon at (520, 300) stays after the gloves and the tops are viewed, and clears
		// once Gloves is clicked again.
		Assert.True(NewIconAt(520, 300));
		Run("click Pink gloves");
		Assert.Contains("[Striped polo shirt]\n[Lucky T-shirt]", Run("click Tops"));
		Assert.True(NewIconAt(520, 300));
		Run("click Gloves");
		Assert.False(NewIconAt(520, 300));
		Assert.Contains("[Red saddle cloth]", Run("click Horse equipment", "click Saddle cloths"));
	}

	[Fact]
	public void HubOpensEachPlaceInItsChapterMarkedNewUntilItsFirstVisit()
	{
		Assert.DoesNotContain("[trophyTooltip]", Hub(4, 0));
		// Corners of the four place buttons. At chapter 4 only the first three are shown as new,
		// and the trophy button is missing.
		float[][] corners = { new[] { 480f, 500f }, new[] { 680f, 500f }, new[] { 880f, 500f }, new[] { 880f, 290f } };
		Assert.All(corners.Take(3), c => Assert.True(NewIconAt(c[0], c[1])));
		ProfilesManager.debugBuild = true;
		// The console sets chapter 8; Back and Play then re-enter the hub with trophies unlocked.
		Run("key Escape", "type chapter 8", "key Return", "key Escape", "click Back");
		ProfilesManager.debugBuild = false;
		Assert.Contains("[trophyTooltip]", Open("Play"));
		Assert.All(corners, c => Assert.True(NewIconAt(c[0], c[1])));
		Open("shopTooltip");
		// The shop's Horses category is marked new until it is clicked.
		Assert.True(NewIconAt(440, 150));
		Run("click Horses");
		Assert.False(NewIconAt(440, 150));
		Run("click Back", "click trophyTooltip", "click Back");
		// After the shop and trophies are visited, the first and fourth markers clear; the locker
		// and stable stay new, as the saved flags below show.
		Assert.Equal(new[] { false, true, true, false }, corners.Select(c => NewIconAt(c[0], c[1])));
		Profile saved = Reloaded();
		Assert.Equal(new[] { true, true, true, false, false }, new[] { saved.hasEnteredShop, saved.hasNewHorseBuy, saved.hasEnteredTrophy, saved.hasEnteredLocker, saved.hasEnteredStable });
	}
}
