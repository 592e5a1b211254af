/*
 * Draws the hub menu and sends the player from it to the other pages. PageOpen reads the current
 * profile's chapter and the missions list to fill the has*, new* and mustNurtering flags, queues
 * chapter tutorials and resets launchNurter. Each GUI pass, PageUpdateIdle draws only the buttons
 * those flags and chapter thresholds allow; the first clicked button sets m_PageTarget and returns
 * OpenNew. EndTutorial leads to GUIPageChoixNurter: it either sets launchNurter, which the next
 * PageUpdateIdle returns, or loads a scene directly. The id of the hovered button picks the label
 * text and a frame of the InfoBubble animation.
 */
using UnityEngine;

public class GUIPageHarasScreen : PageInterface
{
	public GameObject DisplayObject;
	public GameObject InfoBubble;
	/// <summary>
	/// Time.time of the last InfoBubble sample. SetToolTipAnimFrame compares against it to hold
	/// back frame 53 for 0.2 s.
	/// </summary>
	public float infoBubbleTiming = 0.0f;

	public Rect textLabel;
	public float textLabelTiming = 0.0f;
	/// <summary>
	/// Shown in the label when no button is hovered. Every *Tooltip string is loaded in PageOpen.
	/// </summary>
	private string textLabelTooltip;

	public Rect backRect;
	public float backTiming = 0.0f;

	public Rect nurturingRect;
	public float nurturingTiming = 0.0f;
	public Texture nurturingImage = null;
	private string nurturingTooltip;
	
	public Rect shopRect;
	public float shopTiming = 0.0f;
	public Texture shopImage = null;
	private string shopTooltip;

	public Rect lockerRect;
	public float lockerTiming = 0.0f;
	public Texture lockerImage = null;
	private string lockerTooltip;

	public Rect stableRect;
	public float stableTiming = 0.0f;
	public Texture stableImage = null;
	private string stableTooltip;

	public Rect strollRect;
	public float strollTiming = 0.0f;
	public Texture strollImage = null;
	private string strollTooltip;

	public Rect csoRect;
	public float csoTiming = 0.0f;
	public Texture csoImage = null;
	private string csoTooltip;

	public Rect crossRect;
	public float crossTiming = 0.0f;
	public Texture crossImage = null;
	private string crossTooltip;

	public Rect trophyRect;
	public float trophyTiming = 0.0f;
	public Texture trophyImage = null;
	private string trophyTooltip;

	public BgMusicsManager.MusicEnum musicName;

	/// <summary>
	/// Set to OpenNew by EndTutorial so that the next PageUpdateIdle returns it with m_PageTarget
	/// already set. PageOpen puts it back to Idle, so it fires once per opening.
	/// </summary>
	PageResult launchNurter = PageResult.Idle;

	/// <summary>
	/// True when an unlocked, visible mission of that type and setting has no result or a medal
	/// below Bronze. These flags drive the new icons and are copied into GUIPageChoixSetting; the
	/// USA flags also take any setting that is not EUR.
	/// </summary>
	bool newCSOEUR;
	bool newCrossEUR;
	bool newStrollEUR;

	bool newCSOUSA;
	bool newCrossUSA;
	bool newStrollUSA;

	/// <summary>
	/// True when at least one visible mission with Chapter &lt;= currentChapter has that type.
	/// Stroll covers every type other than CSO and Cross.
	/// </summary>
	bool hasCSO;
	bool hasCross;
	bool hasStroll;

	/// <summary>
	/// Decide whether a click goes through GUIPageChoixSetting (a USA mission of that type exists)
	/// or straight to GUIPageChoixEpreuve.
	/// </summary>
	bool hasCSOUSA;
	bool hasCrossUSA;
	bool hasStrollUSA;

	/// <summary>
	/// mustNurtering is only true when hasNurtering is. While it is set, the stroll, CSO and cross
	/// buttons show TUTO_BESOIN_SOINS instead of opening, and their new icons are hidden.
	/// </summary>
	bool hasNurtering;
	bool mustNurtering;

	bool hasLocker;
	bool hasStable;

	/// <summary>
	/// Read in PageOpen. It gates the shop (&gt;= 2), stable (&gt;= 3), locker (&gt;= 4), trophies
	/// (&gt;= 5) and the page-based branch of EndTutorial (&gt;= 6).
	/// </summary>
	int currentChapter = 0;

	/// <summary>
	/// Indexed by currentChapter - 1 in PageOpen: chapter 1 shows the first entry and chapter 8 the
	/// last. Chapters above 8 get nothing from this table.
	/// </summary>
	string[] chapterTutorials = {
		"TUTO_GAMEFLOW_DEBLOCAGE_LINEAIRE",
		"TUTO_GAMEFLOW_MAGASIN",
		"TUTO_GAMEFLOW_ECURIE",
		"TUTO_GAMEFLOW_VESTIAIRE",
		"TUTO_GAMEFLOW_TROPHEES",
		"TUTO_GAMEFLOW_CHOIX_SOINS",
		"TUTO_GAMEFLOW_CHOIX_SETTING",
		"TUTO_GAMEFLOW_MAGASIN_CHEVAUX"
	};

	/// <summary>
	/// Only TUTO_MECANIQUE_PANSER_INTRUCTIONS, the tutorial the nurturing button shows, has an
	/// effect. It selects Nurtering.Mode.Clean, plays the valid sound and clears the newClean and
	/// newFoam flags on GUIPageChoixNurter before leaving this page.
	/// </summary>
	public void EndTutorial(string tutoName)
	{
		if (tutoName == "TUTO_MECANIQUE_PANSER_INTRUCTIONS")
		{
			GUIPageChoixNurter nurtering = (GUIPageChoixNurter)GetComponent("GUIPageChoixNurter");
			
			GUIPageChoixNurter.mode = Nurtering.Mode.Clean;
			
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
			nurtering.newClean = false;
			nurtering.newFoam = false;

			// From chapter 6 the nurturing page opens here as a page through launchNurter. Below
			// that, Scene_Nurtering is set as the next scene and reached through Scene_Loading.
			if( currentChapter >= 6 )
			{
				m_PageTarget = nurtering;
				launchNurter = PageResult.OpenNew;
			}else
			{
				// Skipping while a level is loading keeps a repeated call from starting a second
				// load.
				if( !Application.isLoadingLevel )
				{
					ProfilesManager.instance.SetNextScene("Scene_Nurtering"); // here we know next scene
					Application.LoadLevel("Scene_Loading");
				}
			}
		}
	}

	/// <summary>
	/// Buttons are tested in a fixed order: back, nurturing, shop, locker, stable, stroll, CSO,
	/// cross, trophies. The first click returns at once, so the controls after it, the label and
	/// the page name are not drawn on that pass.
	/// </summary>
	public override PageResult PageUpdateIdle()
	{
		// A launch left pending by EndTutorial takes priority over all drawing.
		if (launchNurter == PageResult.OpenNew) 
		{
			return launchNurter;
		}

		Profile playerProfile = ProfilesManager.instance.GetCurrentProfile();

		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageTitleScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;

			return PageResult.OpenNew;
		}

		if( hasNurtering )
		{
			if( mustNurtering )
			{
				DrawNewIconBR(nurturingRect, nurturingTiming );
			}

			// The string argument is an id matched in the tooltip switch below, not display text.
			if (DrawRoundButton(nurturingRect, nurturingImage, "nurturingTooltip", nurturingTiming))
			{
				// The button does not navigate itself. It shows the tutorial whose name
				// EndTutorial reacts to.
				SendMessage("ShowTuto", "TUTO_MECANIQUE_PANSER_INTRUCTIONS");
			}
		}

		if (currentChapter >= 2 )
		{
			if (DrawRoundButton(shopRect, shopImage, "shopTooltip", shopTiming))
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageShop");
				((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;

				// The first visit is recorded and saved once. This also turns off the new icon
				// drawn below.
				if( !playerProfile.hasEnteredShop )
				{
					playerProfile.hasEnteredShop = true;
					ProfilesManager.instance.Save();
				}
				
				return PageResult.OpenNew;
			}
			
			if( !playerProfile.hasEnteredShop )
			{
				DrawNewIconBR(shopRect, shopTiming );
			}
		}

		if( hasLocker )
		{
			if (DrawRoundButton(lockerRect, lockerImage, "lockerTooltip", lockerTiming))
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageVestiaireCavaliere");
				((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
				
				if( !playerProfile.hasEnteredLocker )
				{
					playerProfile.hasEnteredLocker = true;
					ProfilesManager.instance.Save();
				}
				
				return PageResult.OpenNew;
			}
			
			if( !playerProfile.hasEnteredLocker )
			{
				DrawNewIconBR(lockerRect, lockerTiming );
			}
		}

		if( hasStable )
		{
			if (DrawRoundButton(stableRect, stableImage, "stableTooltip", stableTiming))
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageVestiaireHorse");
				((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
				
				if( !playerProfile.hasEnteredStable )
				{
					playerProfile.hasEnteredStable = true;
					ProfilesManager.instance.Save();
				}
				
				return PageResult.OpenNew;
			}
			
			if( !playerProfile.hasEnteredStable )
			{
				DrawNewIconBR(stableRect, stableTiming );
			}
		}

		if( hasStroll)
		{
			if (DrawRoundButton(strollRect, strollImage, "strollTooltip", strollTiming))
			{
				// GUIPageChoixEpreuve and GUIPageChoixSetting are shared components. Each of the
				// three mission buttons therefore rewrites every filter and flag before
				// navigating.
				if( !mustNurtering )
				{
					
					GUIPageChoixEpreuve pageEpreuve = (GUIPageChoixEpreuve)GetComponent("GUIPageChoixEpreuve");
					// Stroll uses the MissionType range Collect to PromenadeMax, while CSO and
					// Cross below use a range of a single value.
					pageEpreuve.filterMin = MissionType.Collect;
					pageEpreuve.filterMax = MissionType.PromenadeMax;
					pageEpreuve.filterSetting = MissionSetting.SETTINGMAX;
					pageEpreuve.difficultyCarac = HorseCarac.Endurance;
					pageEpreuve.pageNameEUR = "GUI_SCREEN_STROLL_EU";
					pageEpreuve.pageNameUSA = "GUI_SCREEN_STROLL_US";

					GUIPageChoixSetting pageSetting = (GUIPageChoixSetting)GetComponent("GUIPageChoixSetting");
					
					pageSetting.newEUR = newStrollEUR;
					pageSetting.newUSA = newStrollUSA;
					
					// pageSetting keeps a reference to the pageEpreuve configured above.
					pageSetting.pageEpreuve = pageEpreuve;
					
					// If a USA stroll mission is unlocked, the setting chooser opens first.
					// Otherwise the mission choice page opens directly.
					if( hasStrollUSA )
					{
						m_PageTarget = pageSetting;
					}
					else
					{
						m_PageTarget = pageEpreuve;
					}
					
					((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;

					return PageResult.OpenNew;
				}
				else
				{
					// Blocked while nurturing is required; the player gets the TUTO_BESOIN_SOINS
					// tutorial instead.
					SendMessage("ShowTutoNoCheck", "TUTO_BESOIN_SOINS");
				}
			}
		}

		if( hasCSO )
		{
			if (DrawRoundButton(csoRect, csoImage, "csoTooltip", csoTiming))
			{
				if( !mustNurtering )
				{
					GUIPageChoixEpreuve pageEpreuve = (GUIPageChoixEpreuve)GetComponent("GUIPageChoixEpreuve");
					pageEpreuve.filterMin = MissionType.CSO;
					pageEpreuve.filterMax = MissionType.CSO;
					pageEpreuve.filterSetting = MissionSetting.SETTINGMAX;
					pageEpreuve.difficultyCarac = HorseCarac.Saut;
					pageEpreuve.pageNameEUR = "GUI_SCREEN_JUMPING";
					pageEpreuve.pageNameUSA = "GUI_SCREEN_JUMPING";
					GUIPageChoixSetting pageSetting = (GUIPageChoixSetting)GetComponent("GUIPageChoixSetting");
					
					pageSetting.newEUR = newCSOEUR;
					pageSetting.newUSA = newCSOUSA;
					
					pageSetting.pageEpreuve = pageEpreuve;
					
					if( hasCSOUSA )
					{
						m_PageTarget = pageSetting;
					}
					else
					{
						m_PageTarget = pageEpreuve;
					}
					
					((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
					return PageResult.OpenNew;
				}
				else
				{
					SendMessage("ShowTutoNoCheck", "TUTO_BESOIN_SOINS");
				}
			}
		}

		if( hasCross )
		{
			if (DrawRoundButton(crossRect, crossImage, "crossTooltip", crossTiming))
			{
				if( !mustNurtering )
				{
					GUIPageChoixEpreuve pageEpreuve = (GUIPageChoixEpreuve)GetComponent("GUIPageChoixEpreuve");
					pageEpreuve.filterMin = MissionType.Cross;
					pageEpreuve.filterMax = MissionType.Cross;
					pageEpreuve.filterSetting = MissionSetting.SETTINGMAX;
					pageEpreuve.difficultyCarac = HorseCarac.Vitesse;
					pageEpreuve.pageNameEUR = "GUI_SCREEN_CROSS_EU";
					pageEpreuve.pageNameUSA = "GUI_SCREEN_CROSS_US";
					GUIPageChoixSetting pageSetting = (GUIPageChoixSetting)GetComponent("GUIPageChoixSetting");
					
					pageSetting.newEUR = newCrossEUR;
					pageSetting.newUSA = newCrossUSA;
					
					pageSetting.pageEpreuve = pageEpreuve;
					
					if( hasCrossUSA )
					{
						m_PageTarget = pageSetting;
					}
					else
					{
						m_PageTarget = pageEpreuve;
					}
					
					((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
					return PageResult.OpenNew;
				}
				else
				{
					SendMessage("ShowTutoNoCheck", "TUTO_BESOIN_SOINS");
				}
			}
		}
		
		// Trophies become available from chapter 5.
		if( currentChapter >= 5 )
		{
			if (DrawRoundButton(trophyRect, trophyImage, "trophyTooltip", trophyTiming))
			{
				GUIPageTrophees pageTrophies = (GUIPageTrophees)GetComponent("GUIPageTrophees");
				m_PageTarget = pageTrophies;
				((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
				
				if( !playerProfile.hasEnteredTrophy )
				{
					playerProfile.hasEnteredTrophy = true;
					ProfilesManager.instance.Save();
				}
				
				return PageResult.OpenNew;
			}
			
			if( !playerProfile.hasEnteredTrophy )
			{
				DrawNewIconBR(trophyRect, trophyTiming );
			}
		}

		// GUI.tooltip holds the id of the hovered control. TooltipHelper.extract rewrites that
		// string and fills tooltipRect by reference before the id is matched.
		Rect tooltipRect = new Rect();
		string tooltipString = GUI.tooltip;
		TooltipHelper.extract(ref tooltipString, ref tooltipRect);

		// A known id swaps in its localized text and samples a fixed InfoBubble frame. An
		// unmatched string is displayed as it stands.
		switch (tooltipString)
		{
			case "nurturingTooltip":
				tooltipString = nurturingTooltip;
				SetToolTipAnimFrame(7);
				break;

			case "shopTooltip":
				tooltipString = shopTooltip;
				SetToolTipAnimFrame(13);
				break;

			case "lockerTooltip":
				tooltipString = lockerTooltip;
				SetToolTipAnimFrame(11);
				break;

			case "stableTooltip":
				tooltipString = stableTooltip;
				SetToolTipAnimFrame(9);
				break;

			case "strollTooltip":
				tooltipString = strollTooltip;
				SetToolTipAnimFrame(1);
				break;

			case "csoTooltip":
				tooltipString = csoTooltip;
				SetToolTipAnimFrame(5);
				break;

			case "crossTooltip":
				tooltipString = crossTooltip;
				SetToolTipAnimFrame(3);
				break;

			case "trophyTooltip":
				tooltipString = trophyTooltip;
				SetToolTipAnimFrame(15);
				break;

			// When nothing is hovered the default prompt is shown. Frame 53 is sampled only once
			// DisplayObject's animation has stopped playing.
			case "":
				tooltipString = textLabelTooltip;
				if (!DisplayObject.animation.isPlaying)
				{
					SetToolTipAnimFrame(53);
				}
				break;
		}

		DrawColoredLabel(textLabel, tooltipString, textLabelTiming);


		// New icons for the three mission buttons are drawn after the label, and only when
		// nurturing is not required.
		if( !mustNurtering)
		{
			if (newCSOEUR || newCSOUSA)
			{
				DrawNewIconBR(csoRect, csoTiming );
			}
		}

		if( !mustNurtering)
		{
			if (newCrossEUR || newCrossUSA)
			{
				DrawNewIconBR(crossRect, crossTiming );
			}
		}

		if( !mustNurtering)
		{
			if (newStrollEUR || newStrollUSA)
			{
				DrawNewIconBR(strollRect, strollTiming );
			}
		}



		DrawPagename("GUI_SCREEN_HARAS");

		return PageResult.Idle;
	}

	/// <summary>
	/// Poses InfoBubble at one frame of its "tooltip" clip without playing it. It stops the
	/// animation, sets the time, enables the clip at full weight, samples once, then disables the
	/// clip so the pose stays but does not advance. Frames convert at 30 per second: frame 15 gives
	/// 0.5 s, frame 53 about 1.77 s.
	/// </summary>
	public void SetToolTipAnimFrame(float frame)
	{
		// Frame 53 cannot replace a pose sampled less than 0.2 s ago. Other frames always apply.
		if (frame == 53 && (Time.time - infoBubbleTiming) < 0.2f)
				return;

		InfoBubble.animation.Stop();
		InfoBubble.animation["tooltip"].time = (frame / 30f);
		InfoBubble.animation["tooltip"].enabled = true;
		InfoBubble.animation["tooltip"].weight = 1.0f;
		InfoBubble.animation.Sample();
		infoBubbleTiming = Time.time;
		InfoBubble.animation["tooltip"].enabled = false;
	}

	/// <summary>
	/// Must run before PageUpdateIdle. It places and starts the animated objects, loads all tooltip
	/// strings, queues the chapter dialogs and tutorials, and rebuilds every flag from the current
	/// profile.
	/// </summary>
	public override void PageOpen()
	{
		base.PageOpen();

		// Objects are placed at (512, 384) here; PageClose moves them to (0, 2000, 0).
		DisplayObject.transform.position = new Vector3(512f, 384f, 0f);

		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();

		SendMessage("StartUVAnim");
		
		InfoBubble.transform.position = new Vector3(512f, 384f, 0f);

		InfoBubble.animation.Stop();
		InfoBubble.animation.Play();

		launchNurter = PageResult.Idle;

		nurturingTooltip = LocalizationManager.instance.GetString("GUI_HARAS_NURTURING_DESC");
		shopTooltip = LocalizationManager.instance.GetString("GUI_HARAS_SHOP_DESC");
		lockerTooltip = LocalizationManager.instance.GetString("GUI_HARAS_LOCKERROOM_DESC");
		stableTooltip = LocalizationManager.instance.GetString("GUI_HARAS_STABLE_DESC");
		strollTooltip = LocalizationManager.instance.GetString("GUI_HARAS_STROLL_DESC");
		csoTooltip = LocalizationManager.instance.GetString("GUI_HARAS_JUMPING_DESC");
		crossTooltip = LocalizationManager.instance.GetString("GUI_HARAS_CROSS_DESC");
		trophyTooltip = LocalizationManager.instance.GetString("GUI_HARAS_TROPHIES_DESC");
		textLabelTooltip = LocalizationManager.instance.GetString("GUI_HARAS_CHOICE");

		Profile currentProfile = ProfilesManager.instance.GetCurrentProfile();

		currentChapter = currentProfile.GetCurrentChapter();

		// At most one chapter dialog is queued. Chapters 2 and 4 have none, and chapter 5's dialog
		// is skipped in demo mode.
		if (currentChapter == 1)
		{
			SendMessage("ShowTuto", "DIAL_DEBUT_BIENVENUE");
			SendMessage("ShowTuto", "DIAL_CH_01_OBJECTIFS");
		}
		else if (currentChapter == 3 )
		{
			SendMessage("ShowTuto", "TUTO_GAMEFLOW_SOINS");
		}
		else if (currentChapter == 5 && !ProfilesManager.isDemo)
		{
			SendMessage("ShowTuto", "DIAL_CH_05_PERSO_EUROPE");
		}
		else if (currentChapter == 6)
		{
			SendMessage("ShowTuto", "DIAL_CH_06_ANNONCE_US");
		}
		else if (currentChapter == 7 )
		{
			SendMessage("ShowTuto", "DIAL_CH_07_VISITE_US");
		}
		else if (currentChapter == 8 )
		{
			SendMessage("ShowTuto", "DIAL_CH_08_RETOUR_EUROPE");
		}
		else if (currentChapter == 9)
		{
			SendMessage("ShowTuto", "DIAL_CH_09_SEJOUR_US");
		}
		else if ( currentChapter == 10 )
		{
			SendMessage("ShowTuto", "DIAL_CH_10_AMITIE_US");
		}
		else if ( currentChapter == 11 )
		{
			SendMessage("ShowTuto", "DIAL_CH_11_AIDE_EUROPE");
		}
		else if (currentChapter == 12)
		{
			SendMessage("ShowTuto", "DIAL_CH_12_CHAMPIONNAT_MONDE" );
		}
		else if( currentChapter == 13 )
		{
			SendMessage("ShowTuto", "DIAL_FIN_CHAMPIONNE" );
		}

		int tutorialIndex = currentChapter - 1;

		if (tutorialIndex < chapterTutorials.Length)
		{
			SendMessage("ShowTuto", chapterTutorials[tutorialIndex]);
		}

		// Requested on every opening, after the chapter entries.
		SendMessage("ShowTuto", "TUTO_GAMEFLOW_COLLECTE");

		// Locker and stable can appear before their chapter if the profile has already bought a
		// matching item.
		hasLocker = currentChapter >= 4 || currentProfile.hasBoughtRiderItem;

		hasStable = currentChapter >= 3 || currentProfile.hasBoughtHorseItem;

		// All mission flags are cleared first, because the loop below only ever sets them to true.
		newCSOEUR = false;
		newCrossEUR = false;
		newStrollEUR = false;
		
		newCSOUSA = false;
		newCrossUSA = false;
		newStrollUSA = false;

		
		hasCSO = false;
		hasCross = false;
		hasStroll = false;
		
		hasCSOUSA = false;
		hasCrossUSA = false;
		hasStrollUSA = false;
		
		// Only missions at or below the current chapter that are not hidden count. Example: a
		// chapter-3 Cross mission with USA setting and a Bronze medal sets hasCross and
		// hasCrossUSA but no new flag. With no result, it also sets newCrossUSA.
		foreach(Mission myMission in MissionsManager.instance.Missions )
		{
			if( myMission.Chapter <= currentChapter )
			{
				if( !myMission.HiddenObjective )
				{
					if( myMission.MissionType == MissionType.CSO )
					{
						hasCSO = true;
						
						if( myMission.Setting == MissionSetting.USA )
						{
							hasCSOUSA = true;
						}
					}
					else if( myMission.MissionType == MissionType.Cross )
					{
						hasCross = true;
						
						if( myMission.Setting == MissionSetting.USA )
						{
							hasCrossUSA = true;
						}
					}
					else
					{
						hasStroll = true;
						
						if( myMission.Setting == MissionSetting.USA )
						{
							hasStrollUSA = true;
						}
					}
					
					Profile.MissionInfo mi = ProfilesManager.instance.GetCurrentProfile().GetMissionResult(myMission.CONSTANT );
					
					// A mission with no recorded result, or with a medal whose enum value is below
					// Bronze, counts as new.
					if( mi == null || (int)(mi.medal) < (int)MissionScript.Medal.Bronze )
					{
						if( myMission.MissionType == MissionType.CSO )
						{
							if( myMission.Setting == MissionSetting.EUR )
							{
								newCSOEUR = true;
							}else
							{
								newCSOUSA = true;
							}
						}
						else if( myMission.MissionType == MissionType.Cross )
						{
							if( myMission.Setting == MissionSetting.EUR )
							{
								newCrossEUR = true;
							}else
							{
								newCrossUSA = true;
							}
						}
						else
						{
							// Any setting other than EUR lands in the USA flag.
							if( myMission.Setting == MissionSetting.EUR )
							{
								newStrollEUR = true;
							}else
							{
								newStrollUSA = true;
							}
						}
					}
				}
			}
		}


		hasNurtering = ProfilesManager.instance.GetCurrentProfile().NurteringAvailable();
		mustNurtering = hasNurtering && ProfilesManager.instance.GetCurrentProfile().MustDoNurtering();

		bgMusicsManager.PlayMusic(musicName);
	}

	/// <summary>
	/// Moves both objects to (0, 2000, 0) and stops their animations, undoing PageOpen's placement.
	/// </summary>
	public override void PageClose()
	{
		base.PageClose();

		DisplayObject.transform.position = new Vector3(0f,2000f,0f);
		DisplayObject.animation.Stop();

		InfoBubble.transform.position = new Vector3(0f, 2000f, 0f);
		InfoBubble.animation.Stop();
	}
}
