/*
 * A menu page that lists the missions the current profile may play, one row per mission, each with
 * its medal and difficulty icons. PageOpen rebuilds three parallel lists from the chapter reached,
 * the type range and the setting filter. PageUpdateIdle draws a row from each list index. When a
 * row is clicked, that mission and the hidden missions of its scene become the profile's current
 * missions, and the game goes to Scene_Loading with the mission's scene as the next scene.
 * filterSetting is set from outside, by GUIPageChoixSetting, before the page opens.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIPageChoixEpreuve : PageInterface
{
	public GameObject DisplayObject;

	public Rect backRect;
	public float backTiming = 0.0f;

	public Rect missionRect;
	public Rect medalRect;
	public Rect difficultyRect;
	public int missionYOffset;
	public float missionTiming = 0.0f;
	public float missionTimingOffset = 0.0f;

	public Texture[] medalImages;
	public Texture[] difficultyImages;

	public MissionType filterMin;
	public MissionType filterMax;
	/// <summary>
	/// SETTINGMAX means no setting filter. It also sends Back to the Haras page, and the page shows
	/// pageNameEUR for every value except USA.
	/// </summary>
	public MissionSetting filterSetting = MissionSetting.SETTINGMAX;
	public HorseCarac difficultyCarac;
	public string pageNameEUR;
	public string pageNameUSA;

	private string[] difficultyTooltips = { "DIFFICULTY_LIGHT", "DIFFICULTY_NORMAL", "DIFFICULTY_STRONG" };

	/// <summary>
	/// These three lists are parallel, so index i is the same row in each. They are filled only by
	/// PageOpen, so PageUpdateIdle depends on PageOpen having run.
	/// </summary>
	private List<Mission> missions = new List<Mission>();
	private List<int> medals = new List<int>();
	private List<int> difficulties = new List<int>();

	public override PageResult PageUpdateIdle()
	{
		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming, false))
		{
			if (filterSetting == MissionSetting.SETTINGMAX)
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			}
			else
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageChoixSetting");
			}
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;
			return PageResult.OpenNew;
		}

		float timing = missionTiming;
		for (int i = 0; i < missions.Count; i++)
		{
			Mission mission = missions[i];

			Rect buttonPos = new Rect(missionRect);
			// Each row is shifted down by i times missionYOffset. With an offset of 40, row 2 sits
			// 80 pixels below row 0, and its medal and difficulty icons move by the same amount.
			buttonPos.y += i * missionYOffset;
			Rect medalPos = new Rect(medalRect);
			medalPos.y += i * missionYOffset;
			Rect difficultyPos = new Rect(difficultyRect);
			difficultyPos.y += i * missionYOffset;

			if (DrawButton(buttonPos, LocalizationManager.instance.GetString(mission.LocalstringCst), timing, false))
			{
				StartMission(mission);
				// Returning here stops the loop, so the rows below the clicked one are not drawn
				// in this frame.
				return PageResult.Idle;
			}

			DrawTexture(medalPos, medalImages[medals[i]], timing, false);
			DrawTexture(difficultyPos, difficultyImages[difficulties[i]], LocalizationManager.instance.GetString(difficultyTooltips[difficulties[i]]), timing, false);

			// Row timings are staggered. With missionTiming 0.2 and an offset of 0.1, the rows get
			// 0.2, 0.3, 0.4 and so on.
			timing += missionTimingOffset;
		}

		DrawTooltip(GUI.tooltip);

		if (filterSetting == MissionSetting.USA)
		{
			DrawPagename(pageNameUSA);
		}
		else
		{
			DrawPagename(pageNameEUR);
		}

		return PageResult.Idle;
	}

	void StartMission(Mission mission)
	{
		// A click that arrives while a level is loading is ignored, so a second mission cannot
		// start a second load.
		if (Application.isLoadingLevel)
			return;

		// The hidden missions of the same scene go along with the chosen mission, which is the
		// same selection the console player makes for a mission given as an argument.
		List<Mission> persistantMissions = new List<Mission>();
		foreach (Mission other in MissionsManager.instance.Missions)
		{
			if (other.HiddenObjective && other.SceneName == mission.SceneName)
			{
				persistantMissions.Add(other);
			}
		}

		ProfilesManager.instance.GetCurrentProfile().SetCurrentMissions(mission, persistantMissions);

		((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).superValidSound;
		((MainScript)GetComponent("MainScript")).PlayGuiSound(((MainScript)GetComponent("MainScript")).currentClip);

		ProfilesManager.instance.SetNextScene(mission.SceneName);
		Application.LoadLevel("Scene_Loading");
	}

	public override void PageOpen()
	{
		base.PageOpen();

		DisplayObject.transform.position = new Vector3(512f, 384f, 0f);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();

		SendMessage("StartUVAnim");

		Profile profile = ProfilesManager.instance.GetCurrentProfile();
		int currentChapter = profile.GetCurrentChapter();
		int carac = profile.GetFullCarac(difficultyCarac);

		missions.Clear();
		medals.Clear();
		difficulties.Clear();

		foreach (Mission mission in MissionsManager.instance.Missions)
		{
			// A mission is kept only if its chapter is at most the current chapter, it is not
			// hidden, its type lies within filterMin..filterMax inclusive, and, when filtering,
			// its setting matches.
			if (mission.Chapter <= currentChapter
			    && !mission.HiddenObjective
			    && mission.MissionType >= filterMin && mission.MissionType <= filterMax
			    && (filterSetting == MissionSetting.SETTINGMAX || mission.Setting == filterSetting))
			{
				missions.Add(mission);

				Profile.MissionInfo info = profile.GetMissionResult(mission.CONSTANT);
				// A mission with no result gives 0. Otherwise the index is the medal's distance
				// from Medal.None, and Mathf.Max below floors a negative value at 0 before it is
				// used to index medalImages.
				int medal = (info == null) ? 0 : (int)info.medal - (int)MissionScript.Medal.None;
				medals.Add(Mathf.Max(0, medal));

				// The difficulty index, computed from the profile's full value of difficultyCarac,
				// indexes both difficultyImages and the three-entry difficultyTooltips array.
				difficulties.Add(Profile.GetDifficulty(carac, mission.Difficulty));
			}
		}
	}

	public override void PageClose()
	{
		base.PageClose();

		// A closed page's display is parked off screen at y 2000 instead of being disabled.
		// PageOpen brings it back to 512,384.
		DisplayObject.transform.position = new Vector3(0f, 2000f, 0f);
		DisplayObject.animation.Stop();
	}
}
