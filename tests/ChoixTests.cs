/*
 * Drives the hub's mission choice through typed commands and checks the text screen and the images
 * of the last repaint. Hub saves a profile at a given chapter and lets a tweak change it after the
 * grooming counter is set, then boots and clicks Play. Page runs one command and returns the
 * screen, while Images reduces the last repaint to words. Each test reads pages and icons, then
 * the game's current mission or the profile.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Choosing a mission from the hub: the setting page, the list of missions, and the start of the chosen one.
[Collection("Engine")]
public class ChoixTests : PlayerTest
{
	// A saved profile that has won every main mission before the chapter, then changed by tweak, booted to the hub.
	void Hub(int chapter, int nurteringCounter = 0, Action<Profile> tweak = null)
	{
		Save("Anna", chapter, p =>
		{
			p.nurteringCounter = nurteringCounter;
			if (tweak != null) tweak(p);
		});
		Boot();
		Run("click Play");
		Dismiss();
	}

	string Page(string command)
	{
		player.Run(command);
		return Player.Screen().TrimEnd('\n');
	}

	// What each image of the screen tells (null: nothing), in drawing order.
	static string Images(Func<GUIRecord, string> told)
	{
		// Records without an image are dropped before told runs, so told can read r.image without
		// a null check; null answers are dropped too, and no image at all gives an empty string,
		// as the show jumping row of the first test expects.
		return string.Join(" ", Engine.lastRepaint.Where(r => r.image != null).Select(told).Where(t => t != null));
	}

	[Fact]
	public void EachButtonListsTheMissionsOfTheChapterForEachSetting()
	{
		Hub(9);
		string[][] pages =
		{
			new[] { "csoTooltip", "", "[First jumping round]\n[Club jumping show]\n[Regional jumping show]\nShow jumping", "[Ranch jumping]\nShow jumping" },
			new[] { "crossTooltip", "USA", "[First cross-country]\n[Hill cross-country]\n[Castle cross-country]\nCross-country in Europe",
				"[Prairie cross-country]\nCross-country in the USA" },
			new[] { "strollTooltip", "USA", "[Estate tour]\n[Forest ride]\n[Lakeside trail]\n[Endurance ride]\nStrolls in Europe",
				"[Ranch discovery]\n[Canyon ride]\nStrolls in the USA" },
		};
		foreach (string[] page in pages)
		{
			Assert.Equal("[Back]\n[Europe]\n[USA]\nChoose a country", Page("click " + page[0]));
			// An Icon_New left of x 512 reads EUR and any other reads USA; at chapter 9 only the
			// cross-country and stroll pages carry one, on the USA side.
			Assert.Equal(page[1], Images(r => r.image != "Icon_New" ? null : r.rect.x < 512 ? "EUR" : "USA"));
			Assert.Equal("[Back]\n" + page[2], Page("click Europe"));
			Assert.Equal("[Back]\n[Europe]\n[USA]\nChoose a country", Page("click Back"));
			Assert.Equal("[Back]\n" + page[3], Page("click USA"));
			Assert.Contains("The stud farm", Run("click Back", "click Back"));
		}
	}

	// At chapter 7 no cross-country is open in the USA: the hub opens the list of any setting straight away.
	[Fact]
	public void ChoosingAMissionMakesItCurrentWithItsScenesHiddenMissionsAndLoadsItsScene()
	{
		Hub(7);
		Assert.Equal("[Back]\n[First cross-country]\n[Hill cross-country]\nCross-country in Europe", Page("click crossTooltip"));
		Assert.Contains("The stud farm", Run("click Back"));
		// Castle cross-country is not open at chapter 7, so there is no such button to click.
		Assert.Contains("click: no \"Castle\"", Run("click crossTooltip", "click Castle"));
		Assert.Contains("== Scene_Loading ==", Run("click Hill cross-country"));
		Assert.Equal("EUR_CROSS_02", Current.GetCurrentMission().CONSTANT);
		// Choosing the second Europe cross-country registers the second hidden mission as
		// persistent, but not the first.
		Assert.NotNull(Current.GetPersistantMissionByObjectiveName("EUR_HIDDEN_02"));
		Assert.Null(Current.GetPersistantMissionByObjectiveName("EUR_HIDDEN_01"));
		Assert.Equal("Scene_EUR_Cross", ProfilesManager.instance.GetNextScene());
	}

	[Fact]
	public void WhileGroomingIsDueEachButtonShowsTheCareWindowInstead()
	{
		Hub(3, 3);
		foreach (string button in new[] { "csoTooltip", "crossTooltip", "strollTooltip" })
		{
			string shown = Page("click " + button);
			Assert.EndsWith("The stud farm\nYour horse needs care before riding again. Go to grooming.\n[OK]", shown);
			Assert.DoesNotContain("[OK]", Page("click OK"));
		}
	}

	[Fact]
	public void EachMissionShowsItsMedalAndItsDifficultyForTheButtonsCarac()
	{
		Hub(5, 0, p =>
		{
			p.SetMissionResult(new Profile.MissionInfo { CONSTANT = "EUR_CSO_01", medal = MissionScript.Medal.Gold });
			p.SetMissionResult(new Profile.MissionInfo { CONSTANT = "EUR_CSO_03", medal = MissionScript.Medal.Eliminated });
			p.GetCurrentHorse().caracsMax = new[] { 20, 20, 20 };
			p.GetCurrentHorse().caracs = new[] { 10, 10, 1 };
			p.riderCarac = 1;
		});
		Run("click csoTooltip");
		// Three missions in drawing order, each a medal then a difficulty: the gold result stays,
		// and the eliminated one shows no medal.
		Assert.Equal("Medal_Gold Difficulty_Light Medal_Bronze Difficulty_Normal Medal_None Difficulty_Strong", Images(r => r.image.StartsWith("Medal_") || r.image.StartsWith("Difficulty_") ? r.image : null));
		Assert.Contains("Hard", Run("move 830 270"));
	}
}
