/*
 * Checks mission scenes through the Player. PlayerTest.Start saves a profile named Anna, makes a
 * mission current, loads its scene, and by default clicks Start. The horse is steered by clicking
 * ground points, which ScreenOf turns into screen positions. Assertions read the printed screens,
 * sound cues and "show" state lines, the scene's objects, and the mission result stored on the
 * current profile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The mission jobs, driven through the player from a mission scene, each with a saved profile in a PlayerPrefs folder of its own.
[Collection("Engine")]
public class MissionTests : PlayerTest
{
	// A ground point ahead of the horse (and to its right), where the screen shows it.
	static Vector2 Ahead(float forward, float right = 0)
	{
		Transform t = Horse.transform;
		// Takes the point along the horse's forward and right vectors; .Value throws when ScreenOf
		// finds the point out of view.
		return ScreenOf(t.position + t.forward * forward + t.right * right).Value;
	}

	[Fact]
	public void TheStartScreenBriefsThenStartLetsThePlayerRide()
	{
		// play false stops on the briefing screen, before Start is clicked.
		string start = Last(Start("EUR_CSO_01", false));
		Assert.Contains("First jumping round: jump every fence in order", start);
		Assert.Contains("[Start]", start);
		// Ranking rows list position, name and score: Julie 000, Sophie 004.
		Assert.Contains("1\nJulie\n000\n2\nSophie\n004", start);
		Assert.Contains("Reference time / 00'40''00", start);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(CSOScript)));
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(JumpableObjectScript)).Length);

		string play = Last(player.Run("click Start") + player.Run("wait 1"));
		Assert.DoesNotContain("[Start]", play);
		Assert.Contains("00'40''00", play);
		// The horse waits at its start point (0, -80) with heading 0 until it is clicked on.
		Assert.Contains("horse: (0, -80) heading 0, standing", player.Run("show"));
	}

	[Fact]
	public void TheHorseGoesWhereTheGroundIsClickedWalkingTrottingOrGalloping()
	{
		Start("EUR_CARTO_01");
		// Clicking this point plays wrongWay, and the horse stays at its start.
		Assert.Contains("sound: wrongWay", Click(ScreenOf(new Vector3(-20, 0, -47)).Value));
		Assert.Equal(new Vector3(0, 0, -80), Horse.transform.position);
		// The gait follows the distance clicked: 8 ahead walks, 15 trots, 35 gallops.
		string walk = Click(Ahead(8)) + player.Run("wait 1") + player.Run("show");
		Assert.Contains("walking", walk);
		Assert.Contains("sound: stepDirt", walk);
		// Each six-second wait lets the horse finish its ride before the next click.
		player.Run("wait 6");
		Assert.Contains("trotting", Click(Ahead(15)) + player.Run("wait 1.5") + player.Run("show"));
		player.Run("wait 6");
		// The target is kept in world space, because the horse moves and Ahead would shift with
		// it.
		Vector3 target = Horse.transform.position + Horse.transform.forward * 35;
		string gallop = Click(ScreenOf(target).Value) + player.Run("wait 3") + player.Run("show");
		Assert.Contains("galloping", gallop);
		Assert.Contains("sound: trotDirt", gallop);
		player.Run("wait 6");
		Assert.InRange(Vector3.Distance(Horse.transform.position, target), 0, 6);
	}

	[Fact]
	public void PassingACheckpointFliesTheCameraToItAndNamesThePlaceAndTheLastPlaceEndsTheExplorationWithGold()
	{
		Start("EUR_CARTO_01");
		CheckPointScript place = GameObject.Find("EUR_CARTO_01_Place1").GetComponent<CheckPointScript>();
		string printed = Click(Ahead(40));
		// Waits in half-second steps, at most 40 of them (20 seconds), until the place's name
		// prints.
		for (int i = 0; i < 40 && !printed.Contains("The fountain"); i++) printed += player.Run("wait 0.5");
		Assert.False(place.IsValidated());
		// When the name appears, the place is not yet validated and the camera has left its riding
		// spot at (0, 2, -85.5).
		Assert.NotEqual(new Vector3(0, 2, -85.5f), Camera.main.transform.position);
		printed += player.Run("wait 5");
		Assert.True(place.IsValidated());
		// The camera used to fly to the place is no longer under the place's object.
		Assert.Empty(GameObject.Find("EUR_CARTO_01_Place1").GetComponentsInChildren(typeof(Camera)));

		// Reaching (40, 0) does not end the tour; reaching (0, 40) does.
		Assert.DoesNotContain("Estate tour is over.", printed + RideTo(40, 0));
		string end = RideTo(0, 40) + player.Run("show");
		Assert.Contains("Estate tour is over.", Last(end));
		Assert.Contains("victory", Last(end));
		Profile.MissionInfo result = Current.GetMissionResult("EUR_CARTO_01");
		// All three places found gives gold with a score of 3 out of 3.
		Assert.Equal((MissionScript.Medal.Gold, 3, 3), (result.medal, result.m_BestScore, result.m_ScoreMax));
	}

	[Fact]
	public void EscapeOpensTheMenuToResumeRestartOrForfeit()
	{
		Start("EUR_CROSS_01");
		string menu = Last(player.Run("key Escape"));
		Assert.Equal(new[] { "[Resume]", "[Objectives]", "[Restart]", "[Forfeit]", "[Quit the game]" }, menu.Split('\n').Where(l => l.StartsWith("[")).ToArray());
		Assert.DoesNotContain("[Resume]", Last(player.Run("click Resume")));
		// After Resume, a click mid-screen reaches the game and sets the horse moving.
		player.Run("mouse 512 300");
		Assert.True(Move.GetSpeed() > 0);

		player.Run("key Escape");
		Assert.Contains("Restart the event?", player.Run("click Restart"));
		Assert.Contains("== Scene_EUR_Cross ==", player.Run("click Yes") + player.Run("wait 1"));
		Assert.Contains("[Start]", player.Run("wait 3"));
		// The restart reloads the cross scene, with the horse back at its start (0, 0, -90).
		Assert.Equal(new Vector3(0, 0, -90), Horse.transform.position);

		player.Run("click Start");
		player.Run("key Escape");
		string end = player.Run("click Forfeit") + player.Run("click Yes") + player.Run("wait 2");
		Assert.Contains("You forfeited the event.", end);
		// The final ranking shows the player's profile, Anna, with a dash instead of a result.
		Assert.Contains("Anna\n-", Last(end));
	}
}
