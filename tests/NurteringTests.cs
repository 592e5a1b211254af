using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The grooming jobs, driven through the player, each on a PlayerPrefs folder of its own.
[Collection("Engine")]
public class NurteringTests : PlayerTest
{
	// A profile that has won every mission before the chapter; its grooming counter is full, as for a new profile.
	static void Prepare(int chapter)
	{
		Save("Anna", chapter, hiddenToo: true);
	}

	// From the end of the intro, brushes the body row by row, then the head, showing the progress after each row.
	string Brush()
	{
		string printed = Run("wait 4", "down 260 540");
		int[][] rows = { new[] { 540, 260, 780 }, new[] { 490, 780, 260 }, new[] { 440, 260, 780 }, new[] { 385, 780, 260 }, new[] { 335, 260, 780 },
			new[] { 430, 810, 960 }, new[] { 380, 960, 810 }, new[] { 330, 810, 960 }, new[] { 280, 960, 810 }, new[] { 230, 810, 960 } };
		foreach (int[] row in rows)
		{
			int step = row[2] > row[1] ? 50 : -50;
			for (int x = row[1]; step > 0 ? x <= row[2] : x >= row[2]; x += step)
			{
				printed += Run("move " + x + " " + row[0]);
			}
			printed += Run("show");
		}
		return printed + Run("up");
	}

	static List<int> Progress(string printed)
	{
		return Regex.Matches(printed, @"grooming \(\w+\): (\d+)% of the dirt off").Select(m => int.Parse(m.Groups[1].Value)).ToList();
	}

	[Fact]
	public void FoamChosenOnTheGroomingPageIsRinsedOffFoamByFoam()
	{
		Prepare(6);
		player.Start("Scene_MainMenu");
		Run("click Play");
		Dismiss();
		Run("click nurturing");
		Dismiss();
		Assert.Contains("[Wash]", Run("show"));
		Assert.Contains("== Scene_Nurtering ==", Run("click Wash"));
		string printed = Brush() + Run("show");
		Assert.Contains("grooming (Foam)", printed);
		// The hose fades in, then sounds where it hits.
		Run("wait 1.5");
		Assert.Equal(1f, GameObject.Find("pipeAudio1").audio.volume + GameObject.Find("pipeAudio2").audio.volume);
		for (int i = 0; i < 5 && Run("show").Contains("foam left at"); i++)
		{
			foreach (Match m in Regex.Matches(Run("show"), @"(\d+),(\d+)"))
			{
				printed += Run("move " + m.Groups[1].Value + " " + m.Groups[2].Value);
			}
		}
		Assert.Contains("sound: JetOut1", printed);
		printed += Run("wait 8");
		Assert.Contains("sound: NurteringFinished", printed);
		Assert.Contains("== Scene_MainMenu ==", printed);
	}

	[Fact]
	public void BrushingCleansTheHorseThenTheOutroGoesBackToTheMenuAndResetsTheGroomingCounterSoTheHorseCanGoOut()
	{
		Prepare(3);
		string needsCare = LocalizationManager.instance.GetString("TUTO_BESOIN_SOINS");
		player.Start("Scene_MainMenu");
		Run("click Play");
		Dismiss();
		Assert.Contains(needsCare, Run("click stroll"));
		Dismiss();
		string printed = Run("click nurturing", "click OK", "wait 1", "show");
		Assert.Contains("== Scene_Nurtering ==", printed);
		Assert.Contains("grooming: intro", printed);
		printed = Brush() + Run("wait 8");
		List<int> progress = Progress(printed);
		Assert.True(progress.Count >= 3 && progress[0] > 0);
		Assert.Equal(progress.OrderBy(p => p), progress);
		Assert.Contains("sound: NurteringFinished", printed);
		Assert.Contains("grooming: done", printed);
		Assert.Contains("== Scene_MainMenu ==", printed);
		// The horse's last whinny is cued on its clip once, though the clip stays loaded for the next grooming.
		Assert.Single(Regex.Matches(printed, "sound: Whinny"));
		Dismiss();
		Assert.Single(Regex.Matches(Run("click nurturing", "click OK", "wait 1") + Brush() + Run("wait 8"), "sound: Whinny"));
		Reloaded();
		Assert.Equal(0, ProfilesManager.instance.GetCurrentProfile().nurteringCounter);
		Assert.False(ProfilesManager.instance.GetCurrentProfile().MustDoNurtering());
		Dismiss();
		string stroll = Run("click stroll");
		Assert.DoesNotContain(needsCare, stroll);
		Assert.Contains(LocalizationManager.instance.GetString("GUI_SCREEN_STROLL_EU"), stroll);
	}
}
