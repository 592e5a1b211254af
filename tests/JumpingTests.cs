/*
 * Steers the horse at fences in show jumping and cross-country and follows each jump through the
 * state that `show` prints after "; jump: ". Jump polls that state every 0.1 s and clicks in
 * chosen windows, and Refuse brings the horse in at an angle to provoke a refusal. Fence finds a
 * fence by its objective and number. With these, the tests check fence order, the fault figure,
 * refusals, timing and medals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jumps in show jumping and cross-country, driven through the player and followed on the "jump:" words of `show`.
[Collection("Engine")]
public class JumpingTests : PlayerTest
{
	static Profile.MissionInfo Result(string constant) { return Current.GetMissionResult(constant); }
	/// <summary>
	/// Single fails unless exactly one fence matches; the underscore after the number keeps Fence1
	/// from matching Fence10.
	/// </summary>
	static JumpableObjectScript Fence(string objective, int n) { return UnityEngine.Object.FindObjectsOfType(typeof(JumpableObjectScript)).Cast<JumpableObjectScript>().Single(f => f.name.StartsWith(objective + "_Fence" + n + "_")); }

	string Click(float x, float z) { return Click(ScreenOf(new Vector3(x, 0, z)).Value); }

	/// <summary>
	/// Returns the text after the first "; jump: " up to the line's end, or empty: "galloping;
	/// jump: approach" gives "approach".
	/// </summary>
	static string State(string show) { return show.Contains("; jump: ") ? show.Split("; jump: ")[1].Split('\n')[0] : ""; }

	// Looks at `show` every 0.1 s until a jump is over, clicking once in each window listed (1-3; 0: a stray click as it
	// first says "get ready").
	string Jump(params int[] clicks)
	{
		string printed = "", was = "";
		for (int i = 0, window = 0; i < 400; i++)
		{
			string now = State(Last(printed += player.Run("show")));
			if (was != "" && now == "") break;
			// && binds before ||, and ++window runs only when the state has just turned to "click
			// now", so windows are counted 1, 2, 3 in each jump. Jump(0, 2) clicks once at get
			// ready right after approach, skips window 1 and clicks in window 2.
			if (now == "click now" && was != now && clicks.Contains(++window) || now == "get ready" && was == "approach" && clicks.Contains(0))
				printed += player.Run("mouse 512 600");
			printed += player.Run("wait 0.1");
			was = now;
		}
		return printed + player.Run("wait 3") + player.Run("show");
	}

	// Rides at the fence at z from its left, some 50° off its axis, then waits until the horse is put past it.
	string Refuse(float z)
	{
		string printed = RideTo(-8, z - 22, pause: false) + RideTo(-8, z - 12, pause: false) + Click(0, z - 6);
		// Waits up to 5 s for the refusal and closes a popup if the mission goes on, then waits up
		// to 20 s while the refusal lasts.
		for (int i = 0; i < 50 && !Move.GetRefusal(); i++) printed += player.Run("wait 0.1");
		printed += player.Run("show") + player.Run("wait 1");
		if (!Move.MissionFinished() && Last(printed).Contains("[Continue]")) printed += player.Run("click Continue");
		for (int i = 0; i < 40 && Move.GetRefusal(); i++) printed += player.Run("wait 0.5") + player.Run("show");
		return printed + player.Run("wait 1") + player.Run("show");
	}

	[Fact]
	public void AShowJumpingRoundTakesTheFencesInOrderAndEndsWithItsTimeAndMedal()
	{
		Start("EUR_CSO_01");
		string round = "";
		for (int n = 1; n <= 4; n++)
		{
			Assert.True(Fence("EUR_CSO_01", n).GetJumpable() && (n == 4 || !Fence("EUR_CSO_01", n + 1).GetJumpable()));
			round += Click(0, -40 + 40 * n) + Jump(1, 2, 3);
			Assert.True(Fence("EUR_CSO_01", n).IsValidated());
		}
		Assert.All(new[] { "galloping; jump: approach\n", "jump: get ready\n", "jump: click now\n", "jumping; jump: in the air\n" }, state => Assert.Contains(state, round));
		Assert.Equal(4, round.Split("sound: sfxJump1").Length - 1);
		// Both lines of the ranking read 000; "00'3" fits a time of 30 to 39 s, inside the 20 to
		// 40 s range checked below.
		Assert.Contains("1\nAnna\n000\n2\nJulie\n000", Last(round));
		Assert.Contains("Your time / 00'3", Last(round));
		Assert.Equal(MissionScript.Medal.Gold, Result("EUR_CSO_01").medal);
		Assert.InRange(Result("EUR_CSO_01").m_BestTime, 20f, 40f);
	}

	[Fact]
	public void ARefusalPutsTheHorsePastTheFenceWithItsPenaltyAndTheThirdEliminates()
	{
		Start("EUR_CSO_01");
		string first = Refuse(-50);
		Assert.Contains("refusing; jump: refused\n", first);
		// After one refusal the figure under Menu reads 008, where a missed jump gives 004 in the
		// click test below.
		Assert.Contains("Menu\n008\n1\n", Last(first));
		Assert.Contains("horse: (0, -45) heading 23, standing", Last(first));
		Assert.True(Fence("EUR_CSO_01", 2).GetJumpable());
		string end = Last(Refuse(-10) + Refuse(30));
		Assert.Contains("Eliminated: too many refusals.", end);
		Assert.Contains("6\nAnna\n-\nYour time", end);
		Assert.Equal(MissionScript.Medal.TooManyRefusals, Result("EUR_CSO_01").medal);
	}

	[Fact]
	public void ACrossCountryRoundIsTimedFromTheStartCheckpointToTheEndAndCountsNoMisses()
	{
		Start("EUR_CROSS_01");
		// Just after the click, the last line, the round's time, still reads zero: timing starts
		// only at the start checkpoint.
		Assert.EndsWith("000\n01'00''00\n03'00''00\n00'00''00", Last(Click(0, -40) + player.Run("wait 0.3")));
		// Jump with no clicks: cross-country fences count no misses, so the figure stays 000.
		string round = Jump() + Click(0, 0) + Jump() + Click(0, 40) + Jump();
		Assert.True(Fence("EUR_CROSS_01", 3).IsValidated());
		Assert.Contains("Menu\n000\n", Last(round));
		string end = Last(round + Click(0, 80) + player.Run("wait 8") + player.Run("show"));
		Assert.Contains("1\nAnna\n000\n2\nJulie\n000", end);
		Assert.Equal(MissionScript.Medal.Gold, Result("EUR_CROSS_01").medal);
		Assert.InRange(Result("EUR_CROSS_01").m_BestTime, 20f, 60f);
	}

	[Fact]
	public void ACrossCountryRoundGoesOnPastTheEndWhileAFenceIsLeft()
	{
		Start("EUR_CROSS_01");
		// A route along x 12 skirts the fences and reaches the end checkpoint, which is validated
		// while the round goes on.
		string ride = RideTo(0, -76, pause: false) + RideTo(12, -70, pause: false) + RideTo(12, 60, pause: false) + RideTo(0, 76, pause: false) + player.Run("wait 8");
		Assert.True(GameObject.Find("EUR_CROSS_01_End").GetComponent<CheckPointScript>().IsValidated());
		Assert.False(Move.MissionFinished());
		Assert.Null(Result("EUR_CROSS_01"));
		Assert.DoesNotContain("[Continue]", Last(ride));
	}

	[Fact]
	public void ACrossCountryRoundWithoutMedalGoesThroughItsEndScreenToTheMenu()
	{
		Start("EUR_CROSS_01");
		// This round ends with no medal, so its end screen must offer no new items.
		string round = Click(0, -60) + player.Run("wait 75") + Click(0, -40) + Jump() + Click(0, 0) + Jump() + Click(0, 40) + Jump() + Click(0, 80) + player.Run("wait 8");
		Assert.Equal(MissionScript.Medal.None, Result("EUR_CROSS_01").medal);
		round = ContinueToTheMenu(round);
		Assert.Contains("== Scene_MainMenu ==", round);
		Assert.DoesNotContain("error:", round);
		Assert.DoesNotContain("new items", round);
	}

	[Fact]
	public void OnlyClicksInTheWindowsCountAndOneHitMissesUnlessAStrayClickCameWithIt()
	{
		// No click, or window 2 alone, both miss; a stray click with window 2, or windows 1 and 3,
		// jump clean. NbSuccess counts only clicks in windows.
		foreach (var (clicks, missed) in new[] { (new int[0], true), (new[] { 2 }, true), (new[] { 0, 2 }, false), (new[] { 1, 3 }, false) })
		{
			Start("EUR_CSO_01");
			string jump = Click(0, -30) + Jump(clicks);
			Assert.Equal(clicks.Count(c => c > 0), Fence("EUR_CSO_01", 1).NbSuccess());
			Assert.Contains(missed ? "Menu\n004\n" : "Menu\n000\n", Last(jump));
			Assert.Equal(!missed, jump.Contains("sound: sfxJump1"));
		}
	}

	[Fact]
	public void AHorseHeadingWithin40DegreesOfTheFenceJumpsUpTo90ItRefusesWithItsTutorialShownOnceBeyondItPassesBy()
	{
		const string text = "Your horse refused: take a run-up and try again. Too many refusals eliminate you.";
		// At 35° the horse jumps; at 45° it refuses, with its tutorial on a new profile and
		// without it on the same one; at 100° it passes by with no jump state.
		foreach (var (angle, state, sameProfile) in new[] { (35f, "approach", false), (45f, "refused", false), (45f, "refused", true), (100f, "", false) })
		{
			Start("EUR_CSO_01", sameProfile: sameProfile);
			Assert.Equal(sameProfile, GameObject.Find("TUTO_MECANIQUE_REFUS") == null);
			// Starts 8 m before (0, 0, -62) along the heading and aims 8 m past it.
			Vector3 dir = Quaternion.Euler(0, angle, 0) * Vector3.forward, start = new Vector3(0, 0, -62) - dir * 8;
			Horse.transform.position = start;
			Move.SetHeading2D(dir);
			Move.SetNewTarget(start + dir * 16, false);
			string show = "", printed = "";
			for (int i = 0; i < 100 && State(show) == "" && Vector3.Distance(Horse.transform.position, start) < 14; i++)
				printed += show = player.Run("wait 0.1") + player.Run("show");
			Assert.Equal(state, State(show));
			Assert.Equal(state == "refused" ? 1 : 0, Fence("EUR_CSO_01", 1).GetNbRefusals());
			if (state != "refused")
				continue;
			printed += player.Run("wait 1");
			if (sameProfile)
			{
				Assert.DoesNotContain(text, printed);
				continue;
			}
			Assert.StartsWith(text + "\n[Continue]", Last(printed));
			Assert.DoesNotContain(text, Last(player.Run("click Continue")));
			Assert.Contains("TUTO_MECANIQUE_REFUS", Current.tutoPassed);
		}
	}
}
