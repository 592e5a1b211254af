using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What the player-driven tests share: each test starts on an empty PlayerPrefs folder of its own, no profile loaded.
public abstract class PlayerTest : IDisposable
{
	protected readonly Player player = new Player();
	readonly string folder;

	protected PlayerTest()
	{
		folder = Directory.CreateTempSubdirectory(GetType().Name).FullName;
		Reloaded();
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	// Profiles are loaded once per process: this forgets the loaded ones, then gives the current one of the test's folder.
	protected Profile Reloaded()
	{
		PlayerPrefs.folder = folder;
		typeof(ProfilesManager).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return Current;
	}

	// Saves a new profile, made current, that has won with bronze the main missions before the chapter (with hiddenToo,
	// the hidden ones too), then changed by tweak.
	protected static void Save(string name, int chapter, Action<Profile> tweak = null, bool hiddenToo = false)
	{
		Profile p = Profile.CreateDefault();
		p.name = name;
		foreach (Mission m in MissionsManager.instance.Missions.Where(m => m.Chapter < chapter && (hiddenToo || !m.HiddenObjective)))
		{
			p.SetMissionResult(new Profile.MissionInfo { CONSTANT = m.CONSTANT, medal = MissionScript.Medal.Bronze });
		}
		if (tweak != null)
		{
			tweak(p);
		}
		ProfilesManager.instance.AddNewProfile(p);
		ProfilesManager.instance.Save();
	}

	// Starts the game from the splash screen, on the profiles saved in the test's folder.
	protected string Boot()
	{
		Reloaded();
		return player.Start("Scene_SplashScreen") + player.Run("wait 5");
	}

	// Closes the tutorials on the screen.
	protected void Dismiss()
	{
		for (int i = 0; i < 10 && Engine.lastRepaint.Any(r => r.window == 3 && r.text == "OK"); i++)
		{
			player.Run("click OK");
		}
	}

	// Clicks a button, then reads the tutorials it brings.
	protected string Open(string button)
	{
		player.Run("click " + button);
		Dismiss();
		return player.Run("show");
	}

	protected string Run(params string[] commands)
	{
		return string.Concat(commands.Select(player.Run));
	}

	protected static string Last(string printed)
	{
		return printed.TrimEnd('\n').Split("\n\n").Last();
	}

	protected static Profile Current { get { return ProfilesManager.instance.GetCurrentProfile(); } }

	// ---- in a mission scene ----

	// The tutorials of a first ride: the mission's start, the speed, each kind of mission.
	protected static readonly string[] FirstRideTutorials = { "TUTO_MECANIQUE_DEPLACEMENT", "TUTO_MECANIQUE_VITESSE", "TUTO_MECANIQUE_EXPLORATION",
		"TUTO_MECANIQUE_COURSE", "TUTO_MECANIQUE_CROSS", "TUTO_MECANIQUE_SAUT" };

	// A saved profile whose horse has the first speed preset and that has seen the first ride's tutorials unless
	// firstRide (with sameProfile, the one saved before in the test), the mission made current as the hub does, with its
	// scene's hidden missions, its scene started; with play, Start clicked.
	protected string Start(string constant, bool play = true, bool sameProfile = false, bool firstRide = false)
	{
		Reloaded();
		if (!sameProfile)
		{
			Save("Anna", 1, p =>
			{
				p.GetCurrentHorse().caracs = new[] { 3, 2, 1 };
				p.GetCurrentHorse().caracsMax = new[] { 10, 8, 8 };
				if (!firstRide)
				{
					p.tutoPassed.AddRange(FirstRideTutorials);
				}
			});
		}
		Mission mission = MissionsManager.instance.Missions[constant];
		Current.SetCurrentMissions(mission, MissionsManager.instance.Missions.Where(m => m.HiddenObjective && m.SceneName == mission.SceneName).ToList());
		return player.Start(mission.SceneName) + player.Run("wait 3") + (play ? player.Run("click Start") : "");
	}

	// Clicks Continue through the end screen until the main menu is back.
	protected string ContinueToTheMenu(string printed = "")
	{
		for (int i = 0; i < 6 && !printed.Contains("== Scene_MainMenu =="); i++) printed += player.Run("click Continue") + player.Run("wait 2");
		return printed;
	}

	protected static GameObject Horse { get { return GameObject.FindWithTag("Player"); } }
	protected static MoveToPosScript Move { get { return Horse.GetComponent<MoveToPosScript>(); } }

	// Where a ground point is on the screen (GUI coordinates), through the main camera; null when out of view.
	protected static Vector2? ScreenOf(Vector3 world)
	{
		Camera c = Camera.main;
		Vector3 d = c.transform.InverseTransformDirection(world - c.transform.position);
		float h = Mathf.Tan(c.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Vector2 s = new Vector2((d.x / d.z / (h * c.aspect) + 1) * 512, 768 - (d.y / d.z / h + 1) * 384);
		return d.z > 1 && s.x > 20 && s.x < 1004 && s.y > 80 && s.y < 740 ? s : (Vector2?)null;
	}

	protected string Click(Vector2 s)
	{
		return player.Run(string.Format("mouse {0:F0} {1:F0}", s.x, s.y));
	}

	// Rides to a ground point by clicking it, turning first (a click to the side, ahead) while it is out of view; each
	// wait bounded (a tutorial stops the horse where it is); with pause, a pause at each stop.
	protected string RideTo(float x, float z, bool pause = true)
	{
		string printed = "";
		Vector3 target = new Vector3(x, 0, z);
		for (int i = 0; i < 30 && Vector3.Distance(Horse.transform.position, target) > 4 && !Move.MissionFinished(); i++)
		{
			Transform t = Horse.transform;
			printed += Click(ScreenOf(target) ?? ScreenOf(t.position + t.forward * 4 + t.right * (Vector3.Dot(target - t.position, t.right) > 0 ? 3 : -3)).Value);
			for (int w = 0; w < 60 && (Move.GetSpeed() > 0 || Move.GetFacingTarget() || !Horse.GetComponent<CameraPickScript>().enabled); w++)
			{
				printed += player.Run("wait 0.5");
			}
			if (pause)
			{
				printed += player.Run("wait 7");
			}
		}
		return printed;
	}
}
