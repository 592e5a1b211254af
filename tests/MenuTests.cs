/*
 * Checks the main-menu flow end to end by driving the Player with text commands (click, type, key,
 * wait) and asserting on the text it prints. Each test seeds profiles with Save or Saved, then
 * calls Boot to start from the splash screen. It then checks either the in-memory Current or,
 * after Reloaded, what was actually written to the test's PlayerPrefs folder. Last narrows a run's
 * output to its final screen, so buttons shown earlier in the same run do not count.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu jobs, driven through the player from the splash screen, each on a PlayerPrefs folder of its own.
[Collection("Engine")]
public class MenuTests : PlayerTest
{
	// Saved profiles, each with its default horse, the last one current; a profile named "*2" has won chapter 1.
	static void Saved(params string[] names)
	{
		foreach (string name in names)
		{
			// Names ending in 2 are saved at chapter 2, so their chapter-1 main missions are
			// marked won with bronze; any other name starts at chapter 1. Each Save makes its
			// profile current, so with several names the last one is current.
			Save(name, name.EndsWith("2") ? 2 : 1, p => p.GetCurrentHorse().name = name + "Horse");
		}
	}

	[Fact]
	public void FirstStartAsksForANameAndValidatesOnlyAName()
	{
		// With no saved profile, the splash screen and five seconds of waiting lead to name entry.
		string shown = Boot();
		Assert.Contains("== Scene_MainMenu ==", shown);
		Assert.Contains("Type your name, then press OK", shown);
		// OK on the prefilled field does not move on; the field still shows Rider.
		Assert.Contains("{Rider}", Run("click OK"));
		// An empty name, and then three spaces sent through Engine.Type, both hide the OK button.
		Assert.DoesNotContain("[OK]", Last(Run("type ")));
		Engine.Type("   ");
		Assert.DoesNotContain("[OK]", Last(Run("wait 0.5")));
		Assert.Contains("{Alice}", Run("type Alice"));
		Assert.Contains("Horse creation", Run("click OK"));
		// Nothing is saved yet: name entry and horse creation create no current profile.
		Assert.Null(Current);
	}

	[Fact]
	public void HorseCreationSavesTheProfileAndOpensTheHub()
	{
		Boot();
		Run("click OK", "type Alice", "click OK", "click OK");
		// Breeds not on offer cannot be picked; click reports the missing button.
		Assert.Contains("click: no \"Unicorn\"", Run("click Unicorn"));
		Run("click Mustang", "click Coat", "click Bay", "click Face marking", "click Star", "click Gender", "click Stallion");
		Run("click Socks", "click Four socks", "click Temperament", "click Hardy", "type Storm");
		Assert.Contains("The stud farm", Run("click OK"));
		// Each choice maps to an internal name: Bay to Coat_Bai, Star to Stripe_Etoile, Four socks
		// to Sock_Balzanes4.
		Assert.Contains("Mustang/HorseBody_Mesh (Coat_Bai_Body + Sock_Balzanes4), Mustang/HorseHead_Mesh (Coat_Bai_Body + Stripe_Etoile)", Run("show"));
		// Drops the loaded profiles so the checks below read what was written to disk.
		Reloaded();
		HorseProfile horse = Current.GetCurrentHorse();
		Assert.Equal("Alice", Current.name);
		// Stallion is stored as sexe 1.
		Assert.Equal(new object[] { "Storm", "Mustang", "Bai", "Etoile", "Balzanes4", 1 }, new object[] { horse.name, horse.race, horse.robe, horse.stripe, horse.sock, horse.sexe });
		// The console test shows caracs in the order speed, stamina, jump, so Hardy gives speed 1,
		// stamina 3, jump 2.
		Assert.Equal(new[] { 1, 3, 2 }, horse.caracs);
	}

	[Fact]
	public void TitlePageOpensEachPageAndQuitsOnlyWhenConfirmed()
	{
		Saved("Alice");
		// With a saved profile, the splash screen leads to the title page, and its four buttons
		// end the output.
		Assert.EndsWith("\n[Profiles]\n[Play]\n[Credits]\n[Quit]\n\n", Boot());
		Assert.Contains("The stud farm", Run("click Play"));
		// The four OKs close the hub's four tutorials, so that Back is reachable.
		Run("click OK", "click OK", "click OK", "click OK", "click Back");
		Assert.Contains("[Alice / Horse: AliceHorse", Run("click Profiles"));
		Run("click Alice", "click Back");
		Assert.Contains("Do you really want to quit the game?", Run("click Quit"));
		Assert.DoesNotContain("quit the game", Run("click No"));
		// No leaves the game running; only Yes sets player.quit.
		Assert.False(player.quit);
		Run("click Quit", "click Yes");
		Assert.True(player.quit);
	}

	[Fact]
	public void ProfilesPageSwitchesDeletesAfterConfirmationAndCreates()
	{
		// Bob is saved last, so Bob is current when the game boots.
		Saved("Alice", "Bob");
		Boot();
		Run("click Profiles", "click Alice");
		Assert.Equal("Alice", Current.name);
		// Delete arms the page, so the next profile clicked asks for confirmation instead of being
		// chosen.
		Run("click OK", "click OK", "click OK", "click OK", "click Back", "click Profiles", "click Delete");
		Assert.Contains("Delete this profile?", Run("click Bob"));
		Assert.Contains("[Bob", Run("click No"));
		Run("click Delete", "click Bob");
		Assert.DoesNotContain("[Bob", Run("click Yes"));
		Run("click New profile", "click OK", "type Carol", "click OK", "click OK", "type Comet");
		Assert.Contains("Welcome to the stud farm, Carol! You and Comet", Run("click OK"));
		Reloaded();
		// Only profiles whose Exists() is true are compared, so Bob's deleted entry is not
		// counted.
		Assert.Equal(new[] { "Alice", "Carol" }, ProfilesManager.instance.profiles.Where(p => p.Exists()).Select(p => p.name));
	}

	[Fact]
	public void HubShowsEachTutorialOnceInTurn()
	{
		Saved("Alice");
		Boot();
		Assert.Contains("Welcome to the stud farm, Alice!", Last(Run("click Play")));
		Assert.Contains("explore the estate", Last(Run("click OK")));
		Assert.Contains("Win medals", Last(Run("click OK")));
		Assert.Contains("pick up hidden items", Last(Run("click OK")));
		Assert.DoesNotContain("[OK]", Last(Run("click OK")));
		// Each tutorial seen is recorded in tutoPassed, so none of the four shows again on the
		// next visit.
		Assert.Equal(4, Current.tutoPassed.Count);
		Assert.DoesNotContain("[OK]", Last(Run("click Back", "click Play")));
	}

	[Fact]
	public void CreditsShowTheTextAndGoBack()
	{
		Saved("Alice");
		Boot();
		Assert.Contains("Thank you for playing!", Run("click Credits"));
		// Reads the rect of the one drawn text containing "Thank you" from the latest repaint.
		Func<Rect> text = () => Engine.lastRepaint.Single(r => r.text.Contains("Thank you")).rect;
		Rect opened = text();
		Assert.Equal((262f, 500f, 32f), (opened.x, opened.width, opened.height));
		Run("wait 1");
		// One second later the text has moved up by 24 to 26 pixels, about 25 per second.
		Assert.InRange(opened.y - text().y, 24f, 26f);
		Assert.Contains("[Play]", Run("click Back"));
	}

	[Fact]
	public void DebugConsoleRunsEachCommand()
	{
		Saved("Alice");
		Boot();
		// The console only opens while ProfilesManager.debugBuild is set.
		Assert.DoesNotContain("{type help or your cmd}", Run("key Escape"));
		ProfilesManager.debugBuild = true;
		Assert.Contains("{type help or your cmd}", Run("key Escape"));
		// Types the command, submits it with Return, and keeps only the console's reply.
		Func<string, string> command = c => Last(Run("type " + c, "key Return"));
		Assert.Contains("caracspeed x / caracjump x", command("help"));
		Assert.Contains("Chapter set to 3", command("chapter 3"));
		command("caracspeed 5");
		command("caracstamina 6");
		command("caracjump 4");
		command("caracrider 2");
		command("nurter 1");
		// Adding 100 gives 130, so the saved profile holds 30 before the command.
		Assert.Contains("You have now 130", command("addmoney 100"));
		command("giveitems");
		Assert.Contains("Command fly is not correct", command("fly"));
		Assert.Contains("Command chapter x is not correct", command("chapter x"));
		Assert.Equal(new[] { 5, 6, 4 }, Current.GetCurrentHorse().caracs);
		// nurter 1 sets nurteringCounter, and caracrider sets riderCarac.
		Assert.Equal(new[] { 3, 2, 1 }, new[] { Current.GetCurrentChapter(), Current.riderCarac, Current.nurteringCounter });
		// giveitems leaves the profile owning as many items as there are gears.
		Assert.Equal(GearManager.instance.Gears.Count, Current.ownedItems.Count);
		Assert.DoesNotContain("{type help", Run("key Escape"));
		// debugBuild is static, so it is cleared here to keep the console closed in later tests.
		ProfilesManager.debugBuild = false;
	}

	[Fact]
	public void RestartBringsBackProfileHorseAndChapter()
	{
		Saved("Alice2");
		Boot();
		// quit ends the session, and the next Boot reloads everything from the folder.
		Run("click Play", "click OK", "click OK", "quit");
		Boot();
		Assert.Equal(2, Current.GetCurrentChapter());
		Assert.Contains("[Alice2 / Horse: Alice2Horse", Run("click Profiles"));
		string hub = Run("click Alice2", "show");
		Assert.Contains("[shopTooltip]", hub);
		// The hub opens without a tutorial, since those seen before the restart were saved.
		Assert.DoesNotContain("[OK]", hub);
		Assert.Contains("HorseBody_Mesh (Coat_", hub);
	}
}
