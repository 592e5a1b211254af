/*
 * Rides whole missions through the player's commands and checks the sounds, the last screen text,
 * the saved profile and the scene's objects. Races and explorations are followed place by place
 * through RideTo, and tutorials through their popups and the profile's tutoPassed list. The props
 * are checked through their transforms and renderers, and through a FogProbe added to a camera.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Endurance races, explorations, in-game tutorials and the scene's props, driven through the player as in MissionTests.
[Collection("Engine")]
public class CourseTests : PlayerTest
{
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// Keeps only Texture records with alpha above zero, so faded-out images do not count, named in
	/// drawing order.
	/// </summary>
	static string[] Images() { return Engine.lastRepaint.Where(r => r.kind == "Texture" && r.alpha > 0).Select(r => r.image).ToArray(); }

	[Fact]
	public void AnEnduranceRaceTakenInAnyOrderGivesEachMedalInTurnThenItsMoneyGainAndGearSavedThenTheMenu()
	{
		Start("EUR_COURSE_01");
		// Three places give bronze: medals1 plays right after jingles1, and medals2 has not played
		// yet. The fourth place gives silver and the fifth gold, with superWinSound.
		string bronze = RideTo(-40, -60) + RideTo(-40, 0) + RideTo(0, 40);
		Assert.Contains("sound: jingles1\nsound: medals1", bronze);
		Assert.DoesNotContain("medals2", bronze);
		Assert.Contains("sound: medals2", RideTo(40, 0));
		string end = RideTo(0, -40) + player.Run("show");
		Assert.Contains("sound: superWinSound", end);
		Assert.Contains("sound: medals3", end);
		Assert.Contains("Forest ride is over.", Last(end));
		Assert.Contains("[Continue]", Last(end));
		// Stamina was spent, ending at least 250 below its maximum, but never ran out.
		Assert.InRange(Move.GetEndurance(), 1f, Move.GetEnduranceMax() - 250f);

		Assert.Contains("You win 40 coins and new items in the shop!", Last(player.Run("click Continue")));
		Assert.Contains("Your horse's stamina improves!", Last(player.Run("click Continue") + player.Run("wait 1")));
		string back = player.Run("click Continue") + player.Run("wait 4");
		Assert.Contains("== Scene_Loading ==\n", back);
		Assert.Contains("== Scene_MainMenu ==\n", back);
		Profile saved = Reloaded();
		Assert.Equal(MissionScript.Medal.Gold, saved.GetMissionResult("EUR_COURSE_01").medal);
		Assert.Equal(70, saved.money);
		Assert.Equal(3, saved.GetCurrentHorse().caracs[(int)HorseCarac.Endurance]);
	}

	[Fact]
	public void RunningOutOfStaminaStopsTheHorseShowsItsTutorialAndEndsTheRaceWithoutMedal()
	{
		Start("EUR_COURSE_01");
		string ride = RideTo(0, -40) + RideTo(40, 0);
		// Long rides between x 85, z 60 and x 85, z -80, at most eight of them, stop as soon as
		// stamina reaches zero.
		for (int i = 0; i < 8 && Move.GetEndurance() > 0; i++) ride += RideTo(85, i % 2 == 0 ? 60 : -80);
		Assert.Contains("sound: winSound\nsound: popupSound\n", ride);
		Assert.StartsWith("Watch the stamina: it drops with every metre ridden, and the ride stops when it runs out.\n[Continue]", Last(ride));

		Assert.Contains("Forest ride is over.", Last(player.Run("click Continue") + player.Run("wait 1")));
		Assert.Contains("Your horse's stamina improves!", ContinueToTheMenu());
		// The race ends with no medal, yet the endurance carac still becomes 3, as after the won
		// race.
		Assert.Equal((MissionScript.Medal.None, 3), (Current.GetMissionResult("EUR_COURSE_01").medal, Current.GetCurrentHorse().caracs[(int)HorseCarac.Endurance]));
	}

	[Fact]
	public void AHiddenExplorationKeepsItsPlacesInTheProfileAndShowsThemOnTheNextVisit()
	{
		Start("EUR_COURSE_01");
		// A point off the race's route: it is the hidden exploration's first place, which stays
		// recorded with its medal although the race is then forfeited.
		Assert.Contains("sound: medals1", RideTo(-70, -60));
		ContinueToTheMenu(player.Run("key Escape") + player.Run("click Forfeit") + player.Run("click Yes"));

		Start("EUR_CARTO_01", false, sameProfile: true);
		Assert.Equal(new[] { "EUR_HIDDEN_01_Place1" }, Current.GetObjectivePickedupObjects("EUR_HIDDEN_01"));
		Assert.Equal(MissionScript.Medal.Bronze, Current.GetMissionResult("EUR_HIDDEN_01").medal);
		Assert.Equal(new[] { "PersistantExplorationObject_Texture1" }, Images().Where(i => i.StartsWith("PersistantExplorationObject")));
		Assert.True(Find<CheckPointScript>("EUR_HIDDEN_01_Place1").IsValidated());
		player.Run("click Start");
		// Two more places bring medals2 and no medals1, so the place found during the race still
		// counts.
		string found = RideTo(20, 0) + RideTo(-75, 70);
		Assert.Contains("sound: medals2", found);
		Assert.DoesNotContain("medals1", found);
		Assert.Contains("PersistantExplorationObject_Texture2", Images());
	}

	[Fact]
	public void AFirstRideShowsTheMovingTutorialThenTheSpeedOneAfterADistanceAndEachKindOfMissionItsOwnOnceAProfile()
	{
		Func<string, string> text = kind => LocalizationManager.instance.GetString("TUTO_MECANIQUE_" + kind) + "\n[Continue]";
		Assert.StartsWith(text("DEPLACEMENT"), Last(Start("EUR_CARTO_01", firstRide: true) + player.Run("wait 1")));
		Assert.StartsWith(text("EXPLORATION"), Last(player.Run("click Continue") + player.Run("wait 1")));
		string ride = player.Run("click Continue") + player.Run("mouse 519 300");
		// Waits up to 100 steps of 0.2 s for the speed tutorial, which must appear with the horse
		// near z -50.
		for (int i = 0; i < 100 && !ride.Contains(text("VITESSE")); i++) ride += player.Run("wait 0.2");
		Assert.StartsWith(text("VITESSE"), Last(ride));
		Assert.InRange(Horse.transform.position.z, -52f, -48f);

		// Each kind's own tutorial opens its first mission on the same profile; six more seconds
		// of riding bring no other popup.
		foreach (var (constant, kind) in new[] { ("EUR_CSO_01", "SAUT"), ("EUR_CROSS_01", "CROSS"), ("EUR_COURSE_01", "COURSE") })
		{
			Assert.StartsWith(text(kind), Last(Start(constant, sameProfile: true) + player.Run("wait 1")));
			string next = player.Run("click Continue") + player.Run("mouse 519 300") + player.Run("wait 6");
			Assert.DoesNotContain("[Continue]", next);
		}
		Assert.Equal(FirstRideTutorials.Length, Current.tutoPassed.Intersect(FirstRideTutorials).Count());
	}

	class FogProbe : MonoBehaviour { public int withoutFog; void OnPreRender() { if (!RenderSettings.fog) withoutFog++; } }

	[Fact]
	public void ThePropsAreGroundedCulledAnimatedBrokenAndHeard()
	{
		Start("EUR_COURSE_01", false);
		GameObject[] trees = UnityEngine.Object.FindObjectsOfType(typeof(CullByDistance)).Select(c => ((Component)c).gameObject).ToArray();
		Assert.All(trees, t => Assert.Equal(0f, t.transform.position.y));
		Assert.Equal(new[] { false, false, false }, trees.Select(t => t.renderer.enabled));
		Assert.Equal(1, Find<Terrain>("Terrain").heightmapMaximumLOD);
		FogProbe probe = GameObject.Find("EUR_HIDDEN_01_Place1_Camera").AddComponent<FogProbe>();
		Transform shoe = GameObject.Find("Horseshoe").transform;
		float turned = shoe.eulerAngles.y, height = shoe.position.y;
		player.Run("wait 1");
		// One second of waiting gives 30 renders of that camera with fog off, and fog is on again
		// afterwards.
		Assert.Equal(30, probe.withoutFog);
		Assert.True(RenderSettings.fog);
		// The horseshoe turns by about -100° around y in that second and moves up or down.
		Assert.InRange(Mathf.DeltaAngle(turned, shoe.eulerAngles.y), -101f, -99f);
		Assert.NotEqual(height, shoe.position.y);

		player.Run("click Start");
		string ride = RideTo(75, -70);
		// The ride hits barriers twice and breaks the pole; the first two trees are now shown
		// while the third stays hidden.
		Assert.Equal(2, ride.Split("sound: BarrierHorse1").Length - 1);
		Assert.True(Find<BreakableObjectScript>("Pole").IsBroken());
		Assert.Equal(new[] { true, true, false }, trees.Select(t => t.renderer.enabled));
	}

	[Fact]
	public void ExplorationMedalsGoByPlacesFoundAndATutorialRunsOnlyOnceActivated()
	{
		Start("EUR_CARTO_02", false);
		ExplorationScript carto = Find<ExplorationScript>("EUR_CARTO_02");
		string medals = "";
		// Places 1 to n are validated cumulatively and the medal is read again after each step: 0
		// to 2 places give None, 3 give Bronze, 4 Silver and 5 Gold.
		for (int n = 0; n <= 5; n++)
		{
			if (n > 0) Find<CheckPointScript>("EUR_CARTO_02_Place" + n).Validate();
			carto.MissionComplete();
			carto.Terminate(ObjectivesManagerScript.EndingCause.Forfeit);
			medals += carto.GetMedal() + " ";
		}
		Assert.Equal("None None None Bronze Silver Gold ", medals);

		Start("EUR_COURSE_01", sameProfile: true);
		// Made inactive so its fields are all set before it is activated.
		GameObject go = new GameObject("Tuto") { active = false };
		TutorialScript tuto = go.AddComponent<TutorialScript>();
		tuto.m_ActivatedBy = TutorialScript.TypeMessage.StartedCourse;
		tuto.m_ReactToEvent = TutorialScript.TypeMessage.MaxSpeedReached;
		tuto.m_DeactivatedBy = TutorialScript.TypeMessage.CoveredDistance;
		tuto.m_TutorialMessage = new[] { "TUTO_MECANIQUE_VITESSE" };
		tuto.m_InvalidatedByFlag = "";
		go.active = true;
		tuto.SetGUIScript(Find<InGameGUIScript>("EUR_COURSE_01"));
		TutorialScript.Broadcast(TutorialScript.TypeMessage.MaxSpeedReached);
		// MaxSpeedReached before StartedCourse shows nothing. Once StartedCourse has activated it,
		// the same event shows the speed message, and CoveredDistance then removes the object.
		Assert.DoesNotContain("Click further away", player.Run("wait 1"));
		TutorialScript.Broadcast(TutorialScript.TypeMessage.StartedCourse);
		TutorialScript.Broadcast(TutorialScript.TypeMessage.MaxSpeedReached);
		Assert.Contains("Click further away to go faster, closer to slow down.", Last(player.Run("wait 1")));
		player.Run("click Continue");
		TutorialScript.Broadcast(TutorialScript.TypeMessage.CoveredDistance);
		player.Run("wait 0.1");
		Assert.Null(GameObject.Find("Tuto"));
	}
}
