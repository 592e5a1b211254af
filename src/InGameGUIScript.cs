/*
 * Draws the in-game heads-up display and the full-screen pages around a mission with Unity's
 * immediate-mode GUI, driven each pass through PageUpdateIdle from the PageInterface base. Other
 * game scripts push data in through the public Set*, Obtain* and Fade* methods. Each on-screen
 * element is an AnimatedGroup struct whose pop and unpop times feed the base class's DrawTexture,
 * DrawBox and DrawButton calls. HideInterface and ShowInterface switch the whole HUD at once when
 * a dialog, cinematic or menu takes over, and PauseGame and RestoreGame pair that with pausing the
 * player's MoveToPosScript and every ObjectivesManagerScript. A mission runs from the start
 * screen, through play, to the end screen's numbered steps, and then saves the profile and fades
 * to the main menu scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class InGameGUIScript : PageInterface
{
  /// <summary>
  /// Starting enlargement, in pixels, for the counter bounce. The icon rect grows by twice this
  /// value and shrinks back one pixel per pass through PageUpdateIdle. Example: 20 draws a 48x60
  /// icon at 88x100 at first, and it is back to normal after 20 passes.
  /// </summary>
  private const int booingOffset = 20;
  private const int booingDecrement = 1;

  /// <summary>
  /// Set once the start-screen jingle has been requested, so MissionStartScreen, which runs on
  /// every GUI pass, plays it only once.
  /// </summary>
  private bool jinglestart = false;
  /// <summary>
  /// Sound clips that the Obtain*Medal methods index as 0 for bronze, 1 for silver and 2 for gold,
  /// so the array needs at least three entries.
  /// </summary>
  public AudioClip[] medals;


  InGameMainScript inGameMainScript;

  GameObject bgMusic;
  BgMusicsManager BgMusicsManager;

  /// <summary>
  /// Vertical position of the top menu tab. At -62 its 61-pixel-high texture sits fully above the
  /// screen, and PageUpdateIdle slides it between -62 and 0 at 120 pixels per second.
  /// </summary>
  private float m_MenuButtonY = -62.0f;
  /// <summary>
  /// Horizontal pixel position of the small horse icon on the medal track. It starts at 36 and
  /// moves one pixel per pass toward 111, 186 or 261 as the bronze, silver and gold medal groups
  /// become active.
  /// </summary>
  private int m_SmallHorseXIndex = 36;
  
  /// <summary>
  /// Location caption state: SetLocationName sets the flag and the start time that PageUpdateIdle
  /// uses for the fade, and HideLocationName clears the flag.
  /// </summary>
  private bool m_ShowLocationName;
  private float m_LocationTimer;
  private string m_LocationName;
  
  /// <summary>
  /// Animation state for one HUD element or page. Being a struct, it lives inline in each field,
  /// and its methods change that field in place, while a copy passed by value is an independent
  /// snapshot. An element is active while shown, unpoping while it plays its exit, and hiding when
  /// HideInterface has put it away so that ShowInterface can bring it back.
  /// </summary>
  public struct AnimatedGroup
  {
    private bool m_Active;
    private bool m_Unpoping;
    /// <summary>
    /// Public because SetElapsedTime and SetPenalty read it to avoid popping a group that the HUD
    /// is currently keeping hidden.
    /// </summary>
    public bool m_Hiding;
    /// <summary>
    /// Clock value at which the current pop or unpop started; Timer() derives every draw time from
    /// it.
    /// </summary>
    private float m_AnimTimer;
  
    /// <summary>
    /// Gives the same all-false, zero state as a default value of the struct, which is the state
    /// the AnimatedGroup fields below start in.
    /// </summary>
    private AnimatedGroup(bool active)
    {
      m_Hiding = false;
      m_Active = false;
      m_Unpoping = false;
      m_AnimTimer = 0.0f;
    }
    
    /// <summary>
    /// Starts the pop animation. The start time is taken only when the group was inactive, so
    /// calling this again on every data update does not restart the animation. It also cancels a
    /// pending close but leaves m_Hiding alone.
    /// </summary>
    public void Activate(float timer)
    {
      if (!m_Active)
        m_AnimTimer = timer;
      
      m_Active = true;
      m_Unpoping = false;
    }
    
    /// <summary>
    /// Begins the exit animation and is ignored for a group that is not active. A second Close
    /// while already unpoping keeps the original start time, so the exit is not restarted. Clearing
    /// m_Hiding lets Active() retire the group 3.0 clock units after the close began.
    /// </summary>
    public void Close(float timer)
    {
      if (!Active(timer))
        return;
      
      if (!m_Unpoping)
        m_AnimTimer = timer;
      
      m_Hiding = false;
      m_Unpoping = true;
    }
    
    /// <summary>
    /// Puts the group away for HideInterface by closing it and then marking it hiding if it is
    /// active. Active() reports a hiding group as active indefinitely, which is what lets Show pop
    /// it back later. A group that was never activated stays inactive.
    /// </summary>
    public void Hide(float timer)
    {
      if (m_Hiding)
        return;
      Close(timer);
      
      if (Active(timer))
        m_Hiding = true;
    }
    
    /// <summary>
    /// Replays the pop animation from now and clears the hiding and unpoping flags. m_Active is
    /// left as it is, so only a group that is still active reappears: a hidden group, or one closed
    /// less than 3.0 units ago. A fully closed or never-activated group stays off.
    /// </summary>
    public void Show(float timer)
    {
      m_Hiding = false;
      m_Unpoping = false;
      m_AnimTimer = timer;
    }
    
    /// <summary>
    /// Reports whether the group should still be drawn, and is also where a closed group is
    /// retired: after 3.0 units of unpoping without hiding, m_Active becomes false. Example: Close
    /// at 10.0 gives Active(12.9) true and Active(13.0) false. A hiding group is always reported
    /// active.
    /// </summary>
    public bool Active(float timer)
    {
      if (m_Unpoping && !m_Hiding && timer - m_AnimTimer >= 3.0f)
        m_Active = false;
      
      return m_Active || m_Hiding;
    }
    
    public bool Unpoping()
    {
      return m_Unpoping;
    }
    
    /// <summary>
    /// Returns the reference time passed to the draw calls for one element of the group. The offset
    /// is added while popping and subtracted while unpoping. Example: with a start of 5.0,
    /// Timer(0.2f) gives 5.2 on the way in and 4.8 on the way out.
    /// </summary>
    public float Timer(float offset)
    {
      if (m_Unpoping)
        return m_AnimTimer - offset;
      else
        return m_AnimTimer + offset;
    }
    
    /// <summary>
    /// Restarts the animation clock without touching the flags; used to reset display countdowns
    /// such as the persistent picking panel's 8-unit lifetime.
    /// </summary>
    public void SetTimer(float timer)
    {
      m_AnimTimer = timer;
    }
  }
  
  
  
  /// <summary>
  /// Endurance gauge group. Start activates and immediately hides it when the player uses
  /// endurance, so the gauge first appears when ShowInterface runs after the start screen.
  /// </summary>
  private AnimatedGroup m_Endurance;

  // Endurance
  public Texture m_EnduranceChapeau_Texture;
  public Texture m_EnduranceQueue_Texture;
  public Texture m_EnduranceUp_Texture;
  public Texture m_EnduranceDown_Texture;
  public Texture m_EnduranceBackCarott_Texture;
  public Texture m_EnduranceCarott_Texture;
  public Texture m_EnduranceCarottHider_Texture;
  public Texture m_EnduranceMaskCarott_Texture;
  public Texture m_SmallHorse_Texture;

  // Fondu image
  public Texture m_Fading_Texture;
    
  // Dialog
  private Texture m_Boss_Texture;
  public Texture m_Dialog1_Texture;
  public Texture m_Dialog2_Texture;
  
  // Classement
  public Texture m_Classement_Texture;
  public Texture m_Classement_Pick_Texture;
  public Texture m_Classement_Race_Texture;
  public Texture m_Classement_PersPick_Texture;
  public Texture m_Classement_PersExplo_Texture;
  public Texture m_Classement_SmallTige_Texture;
  public Texture m_Classement_GainSaut_Cheval;
  public Texture m_Classement_GainEndurance_Cheval;
  public Texture m_Classement_GainVitesse_Cheval;
  public Texture m_Classement_Gain_Cavaliere;
  
  // Menu ingame
  public Texture m_InGameMenuTige_Texture;
  /// <summary>
  /// Clock value handed to the menu tab's draw calls; it is set 0.2 before the current time when
  /// the tab is clicked.
  /// </summary>
  private float m_MenuButton_Timer;
  public Texture m_MenuButton_Texture;
  
  /// <summary>
  /// Set by ShowSmallHorse. It enables the medal track and moving horse icon, which are drawn
  /// inside the endurance gauge section and so appear only when endurance is in use.
  /// </summary>
  private bool m_ShowSmallHorse;
  
  /// <summary>
  /// Time.time when ActivatePickingMedalBooing was called; the medal icon bounce starts 3.5 seconds
  /// later.
  /// </summary>
  private float m_PickingMedalBooingTimeout;
  /// <summary>
  /// Current bounce size of the mission medal icon, set to booingOffset and counted down by 1 per
  /// pass.
  /// </summary>
  private int m_PickingMedalBooingOffset;
  private bool m_AwaitingPickingMedalBooing;
  
  /// <summary>
  /// The same medal-bounce timing for the persistent picking panel, whose bounce starts at 40 and
  /// drops by 2 per pass.
  /// </summary>
  private float m_PersistantPickingMedalBooingTimeout;
  private int m_PersistantPickingMedalBooingOffset;
  private bool m_AwaitingPersistantPickingMedalBooing;
  
  /// <summary>
  /// Medal most recently obtained in this attempt through the Obtain*Medal calls. The end screen's
  /// competition branch overwrites it with m_CompetitionLastMedal, and ConfirmPopup reads it to
  /// choose the forfeit message.
  /// </summary>
  public MissionScript.Medal m_CurrentMissionLastMedal;
  /// <summary>
  /// Groups that show the mission's medal icons on the picking panel and on the medal track. The
  /// Obtain methods activate them, and the picking panel draws only the best active one.
  /// </summary>
  private AnimatedGroup m_BronzeMedal;
  private AnimatedGroup m_SilverMedal;
  private AnimatedGroup m_GoldMedal;
  private AnimatedGroup m_PersistantPickingBronzeMedal;
  private AnimatedGroup m_PersistantPickingSilverMedal;
  private AnimatedGroup m_PersistantPickingGoldMedal;
  

  private AnimatedGroup m_PersistantExplorationBronzeMedal;
  private AnimatedGroup m_PersistantExplorationSilverMedal;
  private AnimatedGroup m_PersistantExplorationGoldMedal;
  /// <summary>
  /// Which of the three exploration places have been discovered. PersistantExplorationDiscover
  /// indexes it 0 to 2, and each entry is drawn with Object_Texture1 to 3.
  /// </summary>
  private bool[] m_PersistantExplorationLocations = new bool[3];
  /// <summary>
  /// Chooses between two layouts of the exploration panel and its end-screen row. 0 uses the wide
  /// 441-pixel background; any other value uses the 334-pixel background with different icon
  /// positions.
  /// </summary>
  public int m_PersistantExplorationCountryIndex = 0;
  
  /* medals */
  public Texture m_Bronze_Texture;
  public Texture m_Silver_Texture;
  public Texture m_Gold_Texture;
  
  /* caracs gain */
  private AnimatedGroup m_CharacteristicsGain;
  private string m_CharacteristicsGain_Text;
  /// <summary>
  /// Characteristic whose flower is drawn on end-screen step 2. It also indexes the horse's caracs
  /// array and picks which gain texture is shown.
  /// </summary>
  private HorseCarac m_CharacteristicsGain_Carac;
  /// <summary>
  /// Number of newest petals drawn pulsing: petals whose index runs from nbPetale minus this value
  /// up to nbPetale minus one get the enlarged size.
  /// </summary>
  private int m_CharacteristicsGain_Bonus;
  public Texture[] m_WhitePetale;
  public Texture[] m_PinkPetale;
  public Texture m_FlowerBase;
  public Texture m_Pistil;
  public Texture m_PistilCavaliere;
  /// <summary>
  /// Extra size in pixels of pulsing petals. It shrinks by 8 per second from 10 and restarts at 10
  /// once it is no longer positive and more than one unit has passed since m_NewPetaleTimer.
  /// </summary>
  private float m_NewPetaleOffset = 10.0f;
  private float m_NewPetaleTimer = 0.0f;
  
  /*cavaliere gain*/
  private AnimatedGroup m_CavaliereGain;
  private string m_CavaliereGain_Text;
  
  // Tutorial
  private AnimatedGroup m_Tutorial;
  /// <summary>
  /// Holds a localization key rather than display text; PageUpdateIdle passes it through
  /// LocalizationManager when drawing.
  /// </summary>
  private string m_Tutorial_Text;
  /// <summary>
  /// Receives ClickedOnOk when the dialog's Continue button or the Escape key is used.
  /// </summary>
  private TutorialScript m_Tutorial_Script;
  
  /// <summary>
  /// Starts true with m_FadeAlphaLevel at 1, so each scene load opens fully covered by
  /// m_Fading_Texture and fades in at Time.deltaTime / 1.6 per call.
  /// </summary>
  private bool m_FadingInToGame = true;
  private bool m_FadingOutToMenu = false;
  private bool m_FadingOutToCinematic = false;
  private bool m_FadingOutOfCinematic = false;
  private bool m_FadingOutFromBlackBorders = false;
  /// <summary>
  /// Opacity of the full-screen fade overlay. Any value above 0 makes PageUpdateIdle stop before
  /// drawing the HUD and the start and end screens.
  /// </summary>
  private float m_FadeAlphaLevel = 1.0f;
  /// <summary>
  /// Time.time at which the cinematic black bands started moving in or out.
  /// </summary>
  private float m_CinematicTimer;
  
  /// <summary>
  /// Player movement script found through the "Player" tag in Awake. Pausing, restoring, endurance
  /// values and finishing the mission all go through it.
  /// </summary>
  private MoveToPosScript m_MoveScript;
  
  /// <summary>
  /// Medal stored in the profile for this mission before this attempt. End-screen medals above it
  /// count as newly earned, and gear unlocks are limited to medals between it and the current one.
  /// </summary>
  private MissionScript.Medal m_MissionPreviousMedal = MissionScript.Medal.None;
  
  private AnimatedGroup m_StartScreen;
  private AnimatedGroup m_EndScreen;
  
  // Reference Time
  private AnimatedGroup m_ReferenceTime;
  /// <summary>
  /// Reference time in seconds shown in its timer box; the elapsed timer turns red once it goes
  /// past this value.
  /// </summary>
  private float m_ReferenceTime_Value;
  
  // Elimination Time
  private AnimatedGroup m_EliminationTime;
  private float m_EliminationTime_Value;
  
  // Elapsed Time
  private AnimatedGroup m_ElapsedTime;
  public Texture m_ElapsedTime_Texture;
  private float m_ElapsedTime_Value;
  
  // Penalty Counter
  private AnimatedGroup m_PenaltyCounter;
  public Texture m_PenaltyCounter_Texture;
  public Texture m_PenaltyCounter_CrossTexture;
  /// <summary>
  /// Penalty total. A value of exactly 1000 is not drawn on the penalty counter and shows as "-" in
  /// the end-screen ranking.
  /// </summary>
  private int m_PenaltyCounter_Penalty;
  /// <summary>
  /// Refusal count. SetPenalty only ever raises it, and the cross icon with the number appears once
  /// it is above 0.
  /// </summary>
  private int m_PenaltyCounter_Refusals;
  
  // Picking Counter
  private AnimatedGroup m_Picking;
  public Texture m_Picking_Texture;
  public Texture m_PickingObject_Texture;
  public Texture m_PickingBronze_Texture;
  public Texture m_PickingSilver_Texture;
  public Texture m_PickingGold_Texture;
  /// <summary>
  /// Latest value from SetPickingResult. It is held back 1.4 seconds before being copied to
  /// m_PickingResult, so the counter changes together with the icon bounce.
  /// </summary>
  private int m_PickingNewResult;
  /// <summary>
  /// Value actually drawn on the picking counter and in the objective rows of the start and end
  /// screens.
  /// </summary>
  private int m_PickingResult;
  private int m_PickingResultMax;
  /// <summary>
  /// Time.time of the last SetPickingResult call, which starts the 1.4-second delay.
  /// </summary>
  private float m_PickingResultTimeout;
  private int m_BooingOffset = 0;
  /// <summary>
  /// True while a new picking value waits for its delayed display.
  /// </summary>
  private bool m_AwaitingPickupBooing = false;

  private string m_EndMessage;
  /// <summary>
  /// When set, the end screen's results page shows m_EndMessage instead of the localized "_FIN"
  /// dialog for the mission.
  /// </summary>
  private bool m_EndMessageSet = false;
  
  
  /// <summary>
  /// Requirements drawn as "result/requirement" beside each medal in the picking objectives row.
  /// </summary>
  private int m_PickingBronzeRequirement;
  private int m_PickingSilverRequirement;
  private int m_PickingGoldRequirement;
  /// <summary>
  /// Set by SetPickingData; the start and end screens draw the picking objectives row only when it
  /// is true.
  /// </summary>
  private bool m_ShowPickingObjectives;
  
  /// <summary>
  /// Set by SetCourseData; adds the race objectives row above any picking row.
  /// </summary>
  private bool m_ShowCourseObjectives;
  
    // Persistant Picking Counter
  private AnimatedGroup m_PersistantPicking;
  public Texture m_PersistantPicking_Texture;
  public Texture m_PersistantPickingObject_Texture;
  /// <summary>
  /// Best persistent picking medal known at the end of the mission; SetPersistantPickingData with
  /// endMission only ever raises it.
  /// </summary>
  private MissionScript.Medal m_PersistantPickingLastMedal;
  private int m_PersistantPickingNewResult;
  private int m_PersistantPickingResult;
  private int m_PersistantPickingResultMax;
  private float m_PersistantPickingResultTimeout;
  private int m_PersistantBooingOffset = 0;
  private bool m_AwaitingPersistantPickupBooing = false;
  
  
  private int m_PersistantPickingBronzeRequirement;
  private int m_PersistantPickingSilverRequirement;
  private int m_PersistantPickingGoldRequirement;
  private bool m_ShowPersistantPickingObjectives;
  /// <summary>
  /// Objective name used to look up the persistent mission in the profile for its gear unlocks.
  /// </summary>
  private string m_PersistantPickingObjectiveName;
  /// <summary>
  /// Persistent picking medal as it stood before this mission, set by the non-end call. Medals
  /// above it flash on the end screen.
  /// </summary>
  private MissionScript.Medal m_PersistantPickingPreviousMedal;
  
  
  private AnimatedGroup m_PersistantExploration;
  public Texture m_PersistantExploration_Texture;
  public Texture m_PersistantExplorationObject_Texture1;
  public Texture m_PersistantExplorationObject_Texture2;
  public Texture m_PersistantExplorationObject_Texture3;
  private MissionScript.Medal m_PersistantExplorationLastMedal;
  
  private bool m_ShowPersistantExplorationObjectives;
  private string m_PersistantExplorationObjectiveName;
  private MissionScript.Medal m_PersistantExplorationPreviousMedal;
  
  /// <summary>
  /// Set by SetCrossData or SetCSOData; switches the start and end screens to the five-competitor
  /// ranking table.
  /// </summary>
  private bool m_ShowCompetitionObjectives = false;
  private MissionScript.Medal m_CompetitionLastMedal = MissionScript.Medal.None;
  /// <summary>
  /// Competitor scores in ranking order, with first place at index 0. The end screen inserts the
  /// player before the first entry whose score is not lower than the player's penalty.
  /// </summary>
  private int[] m_CompetitionScore = new int[5];
  /// <summary>
  /// Competitor names, matching m_CompetitionScore by index.
  /// </summary>
  private string[] m_CompetitionName = new string[5];
  
  private AnimatedGroup m_Menu;
  /// <summary>
  /// True when the end screen was opened from the in-game menu's objectives button. The end screen
  /// then shows the mission's "_DEBUT" text, and its Continue button returns to play instead of
  /// advancing the steps.
  /// </summary>
  private bool m_ComingFromMenu;
  
  /// <summary>
  /// Extra pixels added to flashing medals, recomputed on each pass of end-screen steps 0 and 1. It
  /// is 20 right after m_FlashTimer resets and falls linearly to 0 half a unit later.
  /// </summary>
  private float m_FlashOffset = 0;
  /// <summary>
  /// Start of the current flash cycle. It is reset every 2 units, so the medals pulse once per
  /// cycle.
  /// </summary>
  private float m_FlashTimer = 0;

  /// <summary>
  /// Current end-screen page: 0 results, 1 results with money and gear unlocks, 2 horse
  /// characteristic gain, 3 rider gain, 4 save and leave. Only SwitchToNextEndScreen advances it.
  /// </summary>
  private int m_EndScreenStep;
  
  private int m_MoneyReward = 0;
  /// <summary>
  /// Set when there is money but no gear to show, so step 1 uses the "PIECES" reward message rather
  /// than the "ITEMS" one.
  /// </summary>
  private bool m_MoneyRewardOnly = false;
  public Texture m_MoneyGain_Texture;
  
  /// <summary>
  /// Groups that time the cycling reward icons for the main mission and the two persistent
  /// objectives; SwitchToNextEndScreen activates all three when step 1 begins.
  /// </summary>
  private AnimatedGroup m_Gear_Main;
  private AnimatedGroup m_Gear_Sub1;
  private AnimatedGroup m_Gear_Sub2;
  /// <summary>
  /// Index of the main-mission reward being shown: -1 is the money icon, and 0 and up are the
  /// unlocked gear entries in RenderUnlockedGear's order.
  /// </summary>
  private int m_GearIndex_Main = -1;
  private int m_GearIndex_Sub1 = 0;
  private int m_GearIndex_Sub2 = 0;
  /// <summary>
  /// Icon caches, one per reward list, indexed by reward index. RenderUnlockedGear fills them
  /// lazily from Resources, and Awake clears them.
  /// </summary>
  private Texture2D[] m_UnlockedItemsTexture = new Texture2D[3];
  private Texture2D[] m_UnlockedSub1Texture = new Texture2D[3];
  private Texture2D[] m_UnlockedSub2Texture = new Texture2D[3];
  public Texture m_UnlockBackground;
  
  public Texture m_Confirm_Texture;
  private AnimatedGroup m_Confirm;
  /// <summary>
  /// Pending confirmation: 0 restart, 1 forfeit, 2 exit. The in-game menu buttons set it and
  /// ConfirmPopup reads it.
  /// </summary>
  private int m_ConfirmType;
  
  /// <summary>
  /// Feedback objects activated with each medal: 0 bronze, 1 silver, 2 gold. Awake fills each slot
  /// only when the object "medal_bronze", "medal_silver" or "medal_gold" exists.
  /// </summary>
  private MedalFeedbackScript[] m_MedalObject = new MedalFeedbackScript[3];
  /// <summary>
  /// Petal offsets for one flower: entries 0 to 4 place the five petals, and entry 5 is the centre
  /// used for the flower base and pistil. Awake fills them.
  /// </summary>
  private int[] m_PetalePosX = new int[6];
  private int[] m_PetalePosY = new int[6];
  
  /// <summary>
  /// Shows a localized place caption and hides the HUD while it is up. The caption fades by the
  /// time measured from m_LocationTimer and stays drawn until HideLocationName.
  /// </summary>
  public void SetLocationName(string name)
  {
    m_ShowLocationName = true;
    m_LocationName = LocalizationManager.instance.GetString(name);
    m_LocationTimer = m_Timer;
    HideInterface();
  }

  /// <summary>
  /// Ends the caption and brings the HUD back through ShowInterface.
  /// </summary>
  public void HideLocationName()
  {
    m_ShowLocationName = false;
    ShowInterface();
  }

  public void SetBossTexture(Texture texture)
  {
    m_Boss_Texture = texture;
  }

  public void ShowSmallHorse()
  {
    m_ShowSmallHorse = true;
  }
  
  /// <summary>
  /// Arms the mission medal bounce; PageUpdateIdle starts it 3.5 seconds after this call while the
  /// picking panel is shown.
  /// </summary>
  public void ActivatePickingMedalBooing()
  {
    m_PickingMedalBooingTimeout = Time.time;
    m_AwaitingPickingMedalBooing = true;
  }
  
  /// <summary>
  /// The persistent picking panel's equivalent of the medal bounce, also delayed 3.5 seconds.
  /// </summary>
  public void ActivatePersistantPickingMedalBooing()
  {
    m_PersistantPickingMedalBooingTimeout = Time.time;
    m_AwaitingPersistantPickingMedalBooing = true;
  }

  /// <summary>
  /// Pops the medal group, plays the matching clip through this object's AudioSource, records the
  /// medal and triggers the matching feedback object where the scene has one. The sibling methods
  /// below differ only in which group and which last-medal field they touch.
  /// </summary>
  public void ObtainBronzeMedal()
  {
    m_BronzeMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[0]);
    m_CurrentMissionLastMedal = MissionScript.Medal.Bronze;
    if (m_MedalObject[0]) m_MedalObject[0].Activate();
  }

  public void ObtainSilverMedal()
  {
    m_SilverMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[1]);
    m_CurrentMissionLastMedal = MissionScript.Medal.Silver;
    if (m_MedalObject[1]) m_MedalObject[1].Activate();
  }

  public void ObtainGoldMedal()
  {
    m_GoldMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[2]);
    m_CurrentMissionLastMedal = MissionScript.Medal.Gold;
    if (m_MedalObject[2]) m_MedalObject[2].Activate();
  }

  /// <summary>
  /// Persistent picking medals share the clips and feedback objects with the mission medals but
  /// record into m_PersistantPickingLastMedal.
  /// </summary>
  public void ObtainPersistantPickingBronzeMedal()
  {
    m_PersistantPickingBronzeMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[0]);
    m_PersistantPickingLastMedal = MissionScript.Medal.Bronze;
    if (m_MedalObject[0]) m_MedalObject[0].Activate();
  }

  public void ObtainPersistantPickingSilverMedal()
  {
    m_PersistantPickingSilverMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[1]);
    m_PersistantPickingLastMedal = MissionScript.Medal.Silver;
    if (m_MedalObject[1]) m_MedalObject[1].Activate();
  }

  public void ObtainPersistantPickingGoldMedal()
  {
    m_PersistantPickingGoldMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[2]);
    m_PersistantPickingLastMedal = MissionScript.Medal.Gold;
    if (m_MedalObject[2]) m_MedalObject[2].Activate();
  }

  /// <summary>
  /// Exploration medals likewise record into m_PersistantExplorationLastMedal.
  /// </summary>
  public void ObtainPersistantExplorationBronzeMedal()
  {
    m_PersistantExplorationBronzeMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[0]);
    m_PersistantExplorationLastMedal = MissionScript.Medal.Bronze;
    if (m_MedalObject[0]) m_MedalObject[0].Activate();
  }

  public void ObtainPersistantExplorationSilverMedal()
  {
    m_PersistantExplorationSilverMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[1]);
    m_PersistantExplorationLastMedal = MissionScript.Medal.Silver;
    if (m_MedalObject[1]) m_MedalObject[1].Activate();
  }

  public void ObtainPersistantExplorationGoldMedal()
  {
    m_PersistantExplorationGoldMedal.Activate(m_Timer);
    audio.PlayOneShot(medals[2]);
    m_PersistantExplorationLastMedal = MissionScript.Medal.Gold;
    if (m_MedalObject[2]) m_MedalObject[2].Activate();
  }
  
  /// <summary>
  /// Marks an exploration place as found, where index must be 0, 1 or 2. When startGame is true the
  /// place is only recorded, so the panel and end screen show it. Otherwise the panel pops and its
  /// 13-unit display countdown restarts from now.
  /// </summary>
  public void PersistantExplorationDiscover(int index, bool startGame)
  {
    if (!startGame)
    {
      m_PersistantExploration.Activate(m_Timer);
      m_PersistantExploration.SetTimer(m_Timer);
    }
    m_PersistantExplorationLocations[index] = true;
  }
  
  /// <summary>
  /// Stores the horse gain shown on end-screen step 2. Activating the group is what makes
  /// SwitchToNextEndScreen stop on that step instead of skipping it.
  /// </summary>
  public void SetCharacGain(string text, HorseCarac carac, int bonus)
  {
    m_CharacteristicsGain_Text = text;
    m_CharacteristicsGain_Bonus = bonus;
    m_CharacteristicsGain_Carac = carac;
    m_CharacteristicsGain.Activate(m_Timer);
  }
  
  /// <summary>
  /// Stores the rider gain text; activating its group makes step 3 appear instead of being skipped.
  /// </summary>
  public void SetCavaliereGain(string text)
  {
    m_CavaliereGain_Text = text;
    m_CavaliereGain.Activate(m_Timer);
  }
  
  /// <summary>
  /// Opens a tutorial dialog from a localization key, plays the popup sound and hides the HUD. The
  /// end screen waits behind the dialog until the dialog starts closing.
  /// </summary>
  public void SetTutorialText(string text, TutorialScript reference)
  {
    m_Tutorial.Activate(m_Timer);
    m_Tutorial_Text = text;
    m_Tutorial_Script = reference;
    inGameMainScript.PlayGuiSound(inGameMainScript.popupSound, 0.5f);
    
    HideInterface();
  }
  
  /// <summary>
  /// Closes the dialog. The HUD comes back only outside the end screen, where it stays hidden.
  /// </summary>
  public void HideTutorialText()
  {
    m_Tutorial.Close(m_Timer);
    
    if (!m_EndScreen.Active(m_Timer))
      ShowInterface();
  }
  
  /// <summary>
  /// Activate does not restart the pop once the box is shown, so repeated updates only change the
  /// number.
  /// </summary>
  public void SetReferenceTime(float value)
  {
    m_ReferenceTime_Value = value;
    m_ReferenceTime.Activate(m_Timer);
  }
  
  public void SetEliminationTime(float value)
  {
    m_EliminationTime_Value = value;
    m_EliminationTime.Activate(m_Timer);
  }
  
  /// <summary>
  /// Activate would clear the unpoping flag, and a hiding group still counts as active, so
  /// activating while hidden would draw the timer popping back in. The check keeps the box hidden
  /// until ShowInterface.
  /// </summary>
  public void SetElapsedTime(float value)
  {
    m_ElapsedTime_Value = value;
    if (!m_ElapsedTime.m_Hiding)
      m_ElapsedTime.Activate(m_Timer);
  }
  
  /// <summary>
  /// Updates the penalty counter. When simpleUpdate is true the numbers change without popping the
  /// panel, and the same hiding check as in SetElapsedTime applies.
  /// </summary>
  public void SetPenalty(int value, int refusals, bool simpleUpdate)
  {
    m_PenaltyCounter_Penalty = value;
    
    if (refusals > m_PenaltyCounter_Refusals)
      m_PenaltyCounter_Refusals = refusals;
    
    if (!simpleUpdate && !m_PenaltyCounter.m_Hiding)
      m_PenaltyCounter.Activate(m_Timer);
  }
  
  /// <summary>
  /// Queues a new picking count for display after 1.4 seconds. If an earlier value is still
  /// waiting, that value is shown at once with a bounce. Example: values 3 then 4 arriving within
  /// 1.4 seconds show 3 immediately with a bounce, then 4 with another bounce after the delay.
  /// </summary>
  public void SetPickingResult(int value, int valueMax)
  {
    if (m_AwaitingPickupBooing)
    {
      m_PickingResult = m_PickingNewResult;
      m_BooingOffset = booingOffset;
    }
    
    m_Picking.Activate(m_Timer);
    m_PickingNewResult = value;
    m_PickingResultMax = valueMax;
    m_PickingResultTimeout = Time.time;
    m_AwaitingPickupBooing = true;
  }
  
  /// <summary>
  /// The persistent version of the queue. The extra SetTimer restarts the panel's 8-unit display
  /// countdown on every update, which Activate alone would not do once the panel is up.
  /// </summary>
  public void SetPersistantPickingResult(int value, int valueMax)
  {
    if (m_AwaitingPersistantPickupBooing)
    {
      m_PersistantPickingResult = m_PersistantPickingNewResult;
      m_PersistantBooingOffset = booingOffset;
    }
    
    m_PersistantPicking.Activate(m_Timer);
    m_PersistantPicking.SetTimer(m_Timer);
    m_PersistantPickingNewResult = value;
    m_PersistantPickingResultMax = valueMax;
    m_PersistantPickingResultTimeout = Time.time;
    m_AwaitingPersistantPickupBooing = true;
  }
  
  /// <summary>
  /// PageUpdateIdle reads these flags and moves m_FadeAlphaLevel toward 0 or 1. On reaching full
  /// opacity while fading out to the menu, it loads the loading scene.
  /// </summary>
  public void FadeInToGame()
  {
    m_FadingInToGame = true;
    m_FadingOutToMenu = false;
  }
  
  public void FadeOutToMenu()
  {
    m_FadingInToGame = false;
    m_FadingOutToMenu = true;
  }
  
  /// <summary>
  /// Starts sliding two 100-pixel bands in from the top and bottom and hides the HUD; the bands
  /// stay until FadeOutFromBlackBorders.
  /// </summary>
  public void FadeOutToCinematic()
  {
    m_FadingOutToCinematic = true;
    m_CinematicTimer = Time.time;
    HideInterface();
  }
  
  /// <summary>
  /// Fades the whole screen from clear to opaque. At full opacity the cinematic flags clear, but
  /// the overlay stays opaque until FadeInToGame runs.
  /// </summary>
  public void FadeOutOfCinematic()
  {
    m_FadingOutOfCinematic = true;
    m_FadeAlphaLevel = 0.0f;
  }
  
  /// <summary>
  /// Slides the bands back out. After one second PageUpdateIdle clears the flag and shows the HUD,
  /// unless the end screen is up.
  /// </summary>
  public void FadeOutFromBlackBorders()
  {
    m_FadingOutToCinematic = false;
    m_FadingOutFromBlackBorders = true;
    m_CinematicTimer = Time.time;
  }
    
  /// <summary>
  /// Gathers references and initial state before any Start runs: the player's MoveToPosScript, the
  /// petal layout, the optional medal feedback objects, and the medal already stored for the
  /// current mission in the current profile. Without a profile, a current mission or a recorded
  /// result, the previous medal stays None.
  /// </summary>
  void Awake()
  {
    m_MoveScript = (MoveToPosScript)GameObject.FindWithTag("Player").GetComponent("MoveToPosScript");
    
    m_PetalePosX[0] = 0;
    m_PetalePosY[0] = 0;
    m_PetalePosX[1] = 18;
    m_PetalePosY[1] = 10;
    m_PetalePosX[2] = 14;
    m_PetalePosY[2] = 33;
    m_PetalePosX[3] = -10;
    m_PetalePosY[3] = 33;
    m_PetalePosX[4] = -14;
    m_PetalePosY[4] = 10;
    m_PetalePosX[5] = 3;
    m_PetalePosY[5] = 18;
    
    // When a named object is missing, its slot stays null.
    if (GameObject.Find("medal_bronze")) m_MedalObject[0] = (MedalFeedbackScript)GameObject.Find("medal_bronze").GetComponentInChildren(typeof(MedalFeedbackScript));
    if (GameObject.Find("medal_silver")) m_MedalObject[1] = (MedalFeedbackScript)GameObject.Find("medal_silver").GetComponentInChildren(typeof(MedalFeedbackScript));
    if (GameObject.Find("medal_gold")) m_MedalObject[2] = (MedalFeedbackScript)GameObject.Find("medal_gold").GetComponentInChildren(typeof(MedalFeedbackScript));

    m_MissionPreviousMedal = MissionScript.Medal.None;
    if (ProfilesManager.instance != null && ProfilesManager.instance.GetCurrentProfile() != null)
    {
      Mission currentMission = ProfilesManager.instance.GetCurrentProfile().GetCurrentMission();
      
      if (currentMission != null)
      {
        Profile.MissionInfo missionInfo = ProfilesManager.instance.GetCurrentProfile().GetMissionResult(currentMission.CONSTANT);
        
        if (missionInfo != null)
          m_MissionPreviousMedal = missionInfo.medal;
      }
    }
    
    // Clears the icon caches so that RenderUnlockedGear loads each reward icon afresh in this
    // scene.
    for (int i = 0; i < m_UnlockedItemsTexture.Length; i++)
    {
      m_UnlockedItemsTexture[i] = null;
      m_UnlockedSub1Texture[i] = null;
      m_UnlockedSub2Texture[i] = null;
    }
  }

  /// <summary>
  /// Pauses play behind the start screen: PauseGame(false) hides the HUD and pauses the mover and
  /// the objectives, then the start screen pops. Pressing Start or the menu key later calls
  /// RestoreGame(true).
  /// </summary>
  void Start ()
  {
    PauseGame(false);

    inGameMainScript = (InGameMainScript)GetComponent("InGameMainScript");

    // audio
    bgMusic = GameObject.Find("BgMusic");

    // A missing music object or manager is only logged here.
    if (bgMusic == null) {
      Debug.LogError("BgMusic Not Found");
    }
    else
    {
      bgMusicsManager = (BgMusicsManager)bgMusic.GetComponent(typeof(BgMusicsManager));

      if (bgMusicsManager == null) {
        Debug.LogError("bgMusicsManager Not Found");
      }
    }

    // Activate followed by Hide leaves the gauge in the hiding state, so it stays off during the
    // start screen and pops in when ShowInterface runs.
    if (m_MoveScript.UseEndurance())
    {
      m_Endurance.Activate(m_Timer);
      m_Endurance.Hide(m_Timer);
    }

    m_StartScreen.Activate(m_Timer);
  }
  
  /// <summary>
  /// The three endings differ only in the sound played before FinishMission.
  /// </summary>
  public void WinMission ()
  {
    inGameMainScript.PlayGuiSound(inGameMainScript.superWinSound, 0.45f);
    
    FinishMission();
  }
  
  public void LoseMission ()
  {
    inGameMainScript.PlayGuiSound(inGameMainScript.loseSound, 0.45f);
    
    FinishMission();
  }
  
  public void MissionBofBof()
  {
    inGameMainScript.PlayGuiSound(inGameMainScript.winSound, 0.45f);
    
    FinishMission();
  }
  
  /// <summary>
  /// Stops the background music, ends the mission on the mover, and pops the end screen with the
  /// HUD hidden. The end screen starts at its current step, 0 unless already advanced.
  /// </summary>
  public void FinishMission()
  {
    GameObject bgMusic = GameObject.Find("BgMusic");
    if (bgMusic != null)
      bgMusic.audio.Stop();

    m_MoveScript.FinishMission();
    
    m_EndScreen.Activate(m_Timer);
    HideInterface();
  }

  public void SetEndMessage(string msg)
  {
    m_EndMessage = msg;
    m_EndMessageSet = true;
  }
  
  /// <summary>
  /// Turns on the picking objectives row with the count needed for each medal.
  /// </summary>
  public void SetPickingData(int bronze, int silver, int gold)
  {
    m_ShowPickingObjectives = true;
    
    m_PickingBronzeRequirement = bronze;
    m_PickingSilverRequirement = silver;
    m_PickingGoldRequirement = gold;
  }
  
  public void SetCourseData()
  {
    m_ShowCourseObjectives = true;
  }
  
  /// <summary>
  /// At mission end (endMission true) the medal can only raise m_PersistantPickingLastMedal;
  /// otherwise it records the medal held before this mission. nb replaces the displayed persistent
  /// count directly, without the delayed update of SetPersistantPickingResult.
  /// </summary>
  public void SetPersistantPickingData(int bronze, int silver, int gold, int nb, MissionScript.Medal medal, string objectiveName, bool endMission)
  {
    m_ShowPersistantPickingObjectives = true;

    if (endMission && m_PersistantPickingLastMedal < medal)
      m_PersistantPickingLastMedal = medal;
    else if (!endMission)
      m_PersistantPickingPreviousMedal = medal;

    m_PersistantPickingBronzeRequirement = bronze;
    m_PersistantPickingSilverRequirement = silver;
    m_PersistantPickingGoldRequirement = gold;
    m_PersistantPickingObjectiveName = objectiveName;
    m_PersistantPickingResult = nb;
  }
  
  /// <summary>
  /// Same medal rule as the persistent picking data, for the exploration objective.
  /// </summary>
  public void SetPersistantExplorationData(MissionScript.Medal medal, string objectiveName, bool endMission)
  {
    m_ShowPersistantExplorationObjectives = true;
    
    if (endMission && m_PersistantExplorationLastMedal < medal)
      m_PersistantExplorationLastMedal = medal;
    else if (!endMission)
      m_PersistantExplorationPreviousMedal = medal;
    
    m_PersistantExplorationObjectiveName = objectiveName;
 }
 
 /// <summary>
 /// Stores the five competitors' names and scores, first place first, with the medal to show on the
 /// start screen footer and the end screen.
 /// </summary>
 public void SetCrossData(
  int m1stScore, 
  int m2ndScore, 
  int m3rdScore,
  int m4thScore,
  int m5thScore,
  string m1stName, 
  string m2ndName, 
  string m3rdName,
  string m4thName,
  string m5thName,
  MissionScript.Medal medal,
  bool endMission
  )
  {
    m_ShowCompetitionObjectives = true;
    
    m_CompetitionLastMedal = medal;

    m_CompetitionScore[0] = m1stScore;
    m_CompetitionScore[1] = m2ndScore;
    m_CompetitionScore[2] = m3rdScore;
    m_CompetitionScore[3] = m4thScore;
    m_CompetitionScore[4] = m5thScore;

    m_CompetitionName[0] = m1stName;
    m_CompetitionName[1] = m2ndName;
    m_CompetitionName[2] = m3rdName;
    m_CompetitionName[3] = m4thName;
    m_CompetitionName[4] = m5thName;
  }
   
   /// <summary>
   /// Forwards everything unchanged to SetCrossData, so both competition kinds share one ranking
   /// display.
   /// </summary>
   public void SetCSOData(
    int m1stScore, 
    int m2ndScore, 
    int m3rdScore,
    int m4thScore,
    int m5thScore,
    string m1stName, 
    string m2ndName, 
    string m3rdName,
    string m4thName,
    string m5thName,
    MissionScript.Medal medal,
    bool endMission
    )
    {
      SetCrossData(
        m1stScore, 
        m2ndScore, 
        m3rdScore,
        m4thScore,
        m5thScore,
        m1stName, 
        m2ndName,
        m3rdName,
        m4thName,
        m5thName,
        medal,
        endMission
      );
    }
  
  
  /// <summary>
  /// Hides every HUD group together. Hide does not affect groups that were never activated, so only
  /// elements already on screen return with ShowInterface.
  /// </summary>
  private void HideInterface()
  {
    m_Endurance.Hide(m_Timer);
    m_Picking.Hide(m_Timer);
    m_PersistantPicking.Hide(m_Timer);
    m_PersistantExploration.Hide(m_Timer);
    m_PersistantPickingBronzeMedal.Hide(m_Timer);
    m_PersistantPickingSilverMedal.Hide(m_Timer);
    m_PersistantPickingGoldMedal.Hide(m_Timer);
    m_PersistantExplorationBronzeMedal.Hide(m_Timer);
    m_PersistantExplorationSilverMedal.Hide(m_Timer);
    m_PersistantExplorationGoldMedal.Hide(m_Timer);
    m_BronzeMedal.Hide(m_Timer);
    m_SilverMedal.Hide(m_Timer);
    m_GoldMedal.Hide(m_Timer);
    m_ReferenceTime.Hide(m_Timer);
    m_EliminationTime.Hide(m_Timer);
    m_ElapsedTime.Hide(m_Timer);
    m_PenaltyCounter.Hide(m_Timer);
  }


  /// <summary>
  /// Shows only the groups that are still active and restarts their pop animations. Because Show
  /// resets their timers, this also restarts the persistent panels' display countdowns.
  /// </summary>
  private void ShowInterface()
  {
    m_Endurance.Show(m_Timer);
    m_Picking.Show(m_Timer);
    m_PersistantPicking.Show(m_Timer);
    m_PersistantExploration.Show(m_Timer);
    m_PersistantPickingBronzeMedal.Show(m_Timer);
    m_PersistantPickingSilverMedal.Show(m_Timer);
    m_PersistantPickingGoldMedal.Show(m_Timer);
    m_PersistantExplorationBronzeMedal.Show(m_Timer);
    m_PersistantExplorationSilverMedal.Show(m_Timer);
    m_PersistantExplorationGoldMedal.Show(m_Timer);
    m_BronzeMedal.Show(m_Timer);
    m_SilverMedal.Show(m_Timer);
    m_GoldMedal.Show(m_Timer);
    m_ReferenceTime.Show(m_Timer);
    m_EliminationTime.Show(m_Timer);
    m_ElapsedTime.Show(m_Timer);
    m_PenaltyCounter.Show(m_Timer);
  }

  /// <summary>
  /// Handles the menu key and the menu tab. The click sound plays even when the call is then
  /// ignored, which happens while the end screen is up or a confirmation is open and not closing.
  /// On the start screen it acts as Start; otherwise it toggles the menu, pausing when it opens and
  /// restoring play with the HUD when it closes.
  /// </summary>
  public void ActivateInGameMenu()
  {
    inGameMainScript.PlayGuiSound(inGameMainScript.validSound);

    if (m_EndScreen.Active(m_Timer) || (m_Confirm.Active(m_Timer) && !m_Confirm.Unpoping()))
      return;

    if (m_StartScreen.Active(m_Timer) && !m_StartScreen.Unpoping())
    {
      m_StartScreen.Close(m_Timer);
      RestoreGame(true);
      return;
    }

    if (m_Menu.Active(m_Timer) && !m_Menu.Unpoping())
    {
      m_Menu.Close(m_Timer);
      RestoreGame(true);
    }
    else
    {
      m_Menu.Activate(m_Timer);
      PauseGame(true);
    }
  }

  /// <summary>
  /// Resumes play: the tutorial's animation clock is reset, the HUD is shown when asked, and the
  /// mover and every ObjectivesManagerScript in the scene are restored.
  /// </summary>
  public void RestoreGame(bool withInterface)
  {
    m_Tutorial.SetTimer(m_Timer);
    
    if (withInterface)
      ShowInterface();

    m_MoveScript.RestoreGame();

    // gears objectives
    ObjectivesManagerScript[] gos = (ObjectivesManagerScript[]) FindObjectsOfType(typeof(ObjectivesManagerScript));
    // FindObjectsOfType scans the scene on each call, so objective managers added after Start are
    // included.
    foreach (ObjectivesManagerScript go in gos)
    {
        go.RestoreGame();
    }

  }

  /// <summary>
  /// Always hides the HUD. meeToo is passed to the mover's PauseGame, which decides what it means.
  /// </summary>
  public void PauseGame(bool meeToo)
  {
    HideInterface();

    m_MoveScript.PauseGame(meeToo);

    // gears objectives
    ObjectivesManagerScript[] gos = (ObjectivesManagerScript[]) FindObjectsOfType(typeof(ObjectivesManagerScript));
    foreach (ObjectivesManagerScript go in gos)
    {
        go.PauseGame();
    }

  }
  
  /// <summary>
  /// Formats seconds as minutes'seconds''hundredths, each part two digits and truncated. Example:
  /// 75.5 gives 1 minute, then 15 seconds with 0.5 left over, so "01'15''50".
  /// </summary>
  public string GetFormattedTime(float time)
  {
    int minutes = (int)(time / 60.0f);
    time -= minutes * 60.0f;
    int seconds = (int)time;  
    time -= seconds;
    int cents = (int)(time * 100.0f);
    
    return minutes.ToString("d2") + "'" + seconds.ToString("d2") + "''" + cents.ToString("d2");
  }
  
  /// <summary>
  /// Draws everything on each pass, and the order matters. Cinematic bands and the fade overlay
  /// come first, and while a fade runs the method returns early, so nothing else is drawn or
  /// clickable. Menu, confirmation, tutorial and location caption come next and are still drawn
  /// under a finished opaque overlay or during cinematics. The start and end screens and the HUD
  /// are skipped in those states. It always returns PageResult.Idle.
  /// </summary>
  public override PageResult PageUpdateIdle()
  {    
    if (m_FadingOutToCinematic)
    {
      Color fadingColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
      GUI.color = fadingColor;
      
      // The top band starts 100 pixels above the screen and moves down 120 pixels per second,
      // fully in view after about 0.83 seconds. The bottom band mirrors it from below.
      Rect fadingRect = new Rect(0, -100.0f + Mathf.Min((Time.time - m_CinematicTimer) * 120.0f, 100.0f), m_ScreenXMax, 100);
      DrawTexture(fadingRect, m_Fading_Texture, -5, false);
      
      fadingRect = new Rect(0, m_ScreenYMax - Mathf.Min((Time.time - m_CinematicTimer) * 120.0f, 100.0f), m_ScreenXMax, 100);
      DrawTexture(fadingRect, m_Fading_Texture, -5, false);
    }
    else if (m_FadingOutFromBlackBorders)
    {
      Color fadingColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
      GUI.color = fadingColor;
      
      Rect fadingRect = new Rect(0, 0.0f - Mathf.Min((Time.time - m_CinematicTimer) * 120.0f, 100.0f), m_ScreenXMax, 100);
      DrawTexture(fadingRect, m_Fading_Texture, -5, false);
      
      fadingRect = new Rect(0, m_ScreenYMax - 100.0f + Mathf.Min((Time.time - m_CinematicTimer) * 120.0f, 100.0f), m_ScreenXMax, 100);
      DrawTexture(fadingRect, m_Fading_Texture, -5, false);
      
      // After one second both bands are gone (100 / 120 is about 0.83), so the flag clears and the
      // HUD returns unless the end screen owns the screen.
      if (Time.time - m_CinematicTimer > 1.0f)
      {
        m_FadingOutFromBlackBorders = false;
        if (!m_EndScreen.Active(m_Timer))
          ShowInterface();
      }
    }
    
    // Drawn whenever some opacity remains, even after a fade has finished; only FadeInToGame
    // brings the opacity back to 0.
    if (m_FadeAlphaLevel > 0.0f)
    {
      Color fadingColor = new Color(1.0f, 1.0f, 1.0f, m_FadeAlphaLevel);
      GUI.color = fadingColor;
      
      Rect fadingRect = new Rect(0, 0, m_ScreenXMax, m_ScreenYMax);
      DrawTexture(fadingRect, m_Fading_Texture, -5, false);
    }
    
    // When the fade-in ends, the start screen's clock is reset so that its pop plays after the
    // fade rather than hidden behind it.
    if (m_FadingInToGame)
    {
      m_FadeAlphaLevel -= Time.deltaTime / 1.6f;
      
      if (m_FadeAlphaLevel <= 0.0f)
      {
        m_FadeAlphaLevel = 0.0f;
        m_FadingInToGame = false;

        if (m_StartScreen.Active(m_Timer))
          m_StartScreen.SetTimer(m_Timer);
      }
      
      return PageResult.Idle;
    }
    else if (m_FadingOutToMenu || m_FadingOutOfCinematic)
    {
      m_FadeAlphaLevel += Time.deltaTime / 1.8f;
      
      if (m_FadeAlphaLevel > 1.0f)
      {
        m_FadeAlphaLevel = 1.0f;
        if (m_FadingOutOfCinematic)
        {
          m_FadingOutToCinematic = false;
          m_FadingOutOfCinematic = false;
        }
        else
        {
          if (ProfilesManager.instance != null && ProfilesManager.instance.GetCurrentProfile() != null)
          {
            ProfilesManager.instance.SetNextScene("Scene_MainMenu");
            Application.LoadLevel("Scene_Loading");
          }
        }
      }
      
      return PageResult.Idle;
    }
    
    if (m_Menu.Active(m_Timer))
      InGameMenuPageUpdate();
    
    if (m_Confirm.Active(m_Timer))
      ConfirmPopup();
    
    // Tutorial dialog with a Continue button. The Escape key also confirms, whether or not the
    // dialog is already closing.
    if (m_Tutorial.Active(m_Timer))
    {
      Rect textBackground = new Rect(20, 30, 374, 412);
      DrawTexture(textBackground, m_Dialog1_Texture, m_Tutorial.Timer(0.0f), m_Tutorial.Unpoping());
      
      GUIStyle dialogStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));
      
      Rect subTutorialText = new Rect(30, 210, 354, 230);
      DrawBox(subTutorialText, LocalizationManager.instance.GetString(m_Tutorial_Text), m_Tutorial.Timer(0.0f), m_Tutorial.Unpoping(), dialogStyle);

      Rect validBtn_Rect = new Rect(194, 447, 200, 50);
      if ((DrawButton(validBtn_Rect, LocalizationManager.instance.GetString("GUI_CONTINUE"), m_Tutorial.Timer(0.2f), m_Tutorial.Unpoping()) && !m_Tutorial.Unpoping()) || Input.GetKeyUp(KeyCode.Escape))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSoftSound, 0.7f);
        // Resets the end screen's clock so it pops in again now that the dialog no longer covers
        // it.
        m_EndScreen.SetTimer(m_Timer);
        m_Tutorial_Script.ClickedOnOk();
        
        // Completes end-screen step 4, where SwitchToNextEndScreen left the saving and leaving to
        // this dialog.
        if (m_EndScreen.Active(m_Timer) && m_EndScreenStep == 4)
        {
          ProfilesManager.instance.Save();
          FadeOutToMenu();
        }
      }
    }

    // Caption opacity rises by 0.6 per unit and is full after about 1.67 units. At 5 units it
    // drops to 0.6 and fades to 0 at 6 units. Example: at 5.5 units alpha is (1 - 0.5) * 0.6 =
    // 0.3.
    if (m_ShowLocationName)
    {
      GUIStyle nomLieu = new GUIStyle(GUI.skin.GetStyle("NomLieu"));
      float alpha = 0.0f;
      if (m_Timer - m_LocationTimer >= 5.0f)
        alpha = Mathf.Max((1.0f - (m_Timer - m_LocationTimer - 5.0f)) * 0.6f, 0.0f);
      else
        alpha = Mathf.Min((m_Timer - m_LocationTimer) * 0.6f, 1.0f);

      nomLieu.normal.textColor = new Color(nomLieu.normal.textColor.r, nomLieu.normal.textColor.g, nomLieu.normal.textColor.b, alpha);

      Rect nomLieuRect = new Rect(100, m_ScreenYMax / 3.0f, m_ScreenXMax - 200, 150);
      DrawBox(nomLieuRect, m_LocationName, 0.0f, false, nomLieu);
    }

    // From here on nothing is drawn while any fade opacity remains or a cinematic fade is on.
    if (m_FadeAlphaLevel > 0.0f || m_FadingOutToCinematic || m_FadingOutOfCinematic)
      return PageResult.Idle;
    
    if (m_EndScreen.Active(m_Timer))
    {
      // The end screen waits while a tutorial dialog is up and resumes as soon as that dialog
      // starts closing.
      if (!m_Tutorial.Active(m_Timer) || m_Tutorial.Unpoping())
        MissionEndScreen();
    }
    
    if (m_StartScreen.Active(m_Timer))
      MissionStartScreen();
    
    // Mission picking panel at the top right, showing the count, the pickup icon bounce and the
    // best active medal.
    if (m_Picking.Active(m_Timer))
    {
      // Publishes the queued count 1.4 seconds after the last SetPickingResult and starts the icon
      // bounce.
      if (m_AwaitingPickupBooing && Time.time >= m_PickingResultTimeout + 1.4f)
      {
        m_PickingResult = m_PickingNewResult;
        m_BooingOffset = booingOffset;
        m_AwaitingPickupBooing = false;
      }
      
      if (m_BooingOffset > 0)
        m_BooingOffset--;
            
      Rect pickingBackground = new Rect(m_ScreenXMax - 245, 20, 245, 94);
      DrawTexture(pickingBackground, m_Picking_Texture, m_Picking.Timer(0.0f), m_Picking.Unpoping());
      
      // The rect grows by m_BooingOffset on each side. At 20, the 48x60 icon is drawn at 88x100
      // and shifted 20 pixels left and up, so it stays centred.
      Rect pickingAlyce = new Rect(m_ScreenXMax - 130 - m_BooingOffset, 39 - m_BooingOffset, 48 + m_BooingOffset * 2, 60 + m_BooingOffset * 2);
      DrawTexture(pickingAlyce, m_PickingObject_Texture, m_Picking.Timer(0.2f), m_Picking.Unpoping());
      
      Rect pickingNumeric = new Rect(m_ScreenXMax - 213, 43, 80, 60);
      DrawBox(pickingNumeric, m_PickingResult + "/" + m_PickingResultMax, m_Picking.Timer(0.0f), m_Picking.Unpoping(), null);
      
      
      // The medal bounce starts 3.5 seconds after ActivatePickingMedalBooing. Medals are checked
      // gold first, so only the best active one is drawn.
      if (m_AwaitingPickingMedalBooing && Time.time >= m_PickingMedalBooingTimeout + 3.5f)
        {
          m_PickingMedalBooingOffset = booingOffset;
          m_AwaitingPickingMedalBooing = false;
        }

        if (m_PickingMedalBooingOffset > 0)
          m_PickingMedalBooingOffset--;
        
        if (m_GoldMedal.Active(m_Timer))
        {
          Rect medalGold = new Rect(m_ScreenXMax - 68 - m_PickingMedalBooingOffset, 25 - m_PickingMedalBooingOffset, 40 + m_PickingMedalBooingOffset * 2, 40 + m_PickingMedalBooingOffset * 2);
          DrawTexture(medalGold, m_PickingGold_Texture, m_GoldMedal.Timer(0.0f), m_GoldMedal.Unpoping());
        }
        else if (m_SilverMedal.Active(m_Timer))
        {
          Rect medalSilver = new Rect(m_ScreenXMax - 68 - m_PickingMedalBooingOffset, 25 - m_PickingMedalBooingOffset, 40 + m_PickingMedalBooingOffset * 2, 40 + m_PickingMedalBooingOffset * 2);
          DrawTexture(medalSilver, m_PickingSilver_Texture, m_SilverMedal.Timer(0.0f), m_SilverMedal.Unpoping());
        }
        else if (m_BronzeMedal.Active(m_Timer))
        {
          Rect medalBronze = new Rect(m_ScreenXMax - 68 - m_PickingMedalBooingOffset, 25 - m_PickingMedalBooingOffset, 40 + m_PickingMedalBooingOffset * 2, 40 + m_PickingMedalBooingOffset * 2);
          DrawTexture(medalBronze, m_PickingBronze_Texture, m_BronzeMedal.Timer(0.0f), m_BronzeMedal.Unpoping());
        }
    }
    
    // Persistent picking panel. Its icons sit 110 pixels lower when the mission picking panel is
    // also shown, and it closes itself 8 units after its timer was last set.
    if (m_PersistantPicking.Active(m_Timer))
    {
      if (m_AwaitingPersistantPickupBooing && Time.time >= m_PersistantPickingResultTimeout + 1.4f)
      {
        m_PersistantPickingResult = m_PersistantPickingNewResult;
        m_PersistantBooingOffset = booingOffset;
        m_AwaitingPersistantPickupBooing = false;
      }
      
      if (m_PersistantBooingOffset > 0)
        m_PersistantBooingOffset--;
      
      int containerOffset = m_Picking.Active(m_Timer) ? 110 : 0;
      
      Rect pickingBackground = new Rect(m_ScreenXMax - 245, 20 + containerOffset, 245, 94);
      DrawTexture(pickingBackground, m_PersistantPicking_Texture, m_PersistantPicking.Timer(0.0f), m_PersistantPicking.Unpoping());
      
      Rect pickingAlyce = new Rect(m_ScreenXMax - 130 - m_PersistantBooingOffset, 39  + containerOffset - m_PersistantBooingOffset, 48 + m_PersistantBooingOffset * 2, 60 + m_PersistantBooingOffset * 2);
      DrawTexture(pickingAlyce, m_PersistantPickingObject_Texture, m_PersistantPicking.Timer(0.2f), m_PersistantPicking.Unpoping());
      
      Rect pickingNumeric = new Rect(m_ScreenXMax - 213, 43 + containerOffset, 80, 60);
      DrawBox(pickingNumeric, m_PersistantPickingResult + "/" + m_PersistantPickingResultMax, m_PersistantPicking.Timer(0.0f), m_PersistantPicking.Unpoping(), null);
      
      if (m_AwaitingPersistantPickingMedalBooing && Time.time >= m_PersistantPickingMedalBooingTimeout + 3.5f)
      {
        // This bounce starts at 40 and drops by 2 per pass. It lasts 20 passes like the mission
        // medal's bounce but starts twice as large.
        m_PersistantPickingMedalBooingOffset = 40;
        m_AwaitingPersistantPickingMedalBooing = false;
      }
      
      if (m_PersistantPickingMedalBooingOffset > 0)
        m_PersistantPickingMedalBooingOffset-=2;
      
      if (m_PersistantPickingGoldMedal.Active(m_Timer))
      {
        Rect medalGold = new Rect(m_ScreenXMax - 68 - m_PersistantPickingMedalBooingOffset, 25  + containerOffset - m_PersistantPickingMedalBooingOffset, 40 + m_PersistantPickingMedalBooingOffset * 2, 40 + m_PersistantPickingMedalBooingOffset * 2);
        DrawTexture(medalGold, m_PickingGold_Texture, m_PersistantPickingGoldMedal.Timer(0.0f), m_PersistantPickingGoldMedal.Unpoping());
      }
      else if (m_PersistantPickingSilverMedal.Active(m_Timer))
      {
        Rect medalSilver = new Rect(m_ScreenXMax - 68 - m_PersistantPickingMedalBooingOffset, 25 + containerOffset - m_PersistantPickingMedalBooingOffset, 40 + m_PersistantPickingMedalBooingOffset * 2, 40 + m_PersistantPickingMedalBooingOffset * 2);
        DrawTexture(medalSilver, m_PickingSilver_Texture, m_PersistantPickingSilverMedal.Timer(0.0f), m_PersistantPickingSilverMedal.Unpoping());
      }
      else if (m_PersistantPickingBronzeMedal.Active(m_Timer))
      {
        Rect medalBronze = new Rect(m_ScreenXMax - 68 - m_PersistantPickingMedalBooingOffset, 25 + containerOffset - m_PersistantPickingMedalBooingOffset, 40 + m_PersistantPickingMedalBooingOffset * 2, 40 + m_PersistantPickingMedalBooingOffset * 2);
        DrawTexture(medalBronze, m_PickingBronze_Texture, m_PersistantPickingBronzeMedal.Timer(0.0f), m_PersistantPickingBronzeMedal.Unpoping());
      }
      
      // Timer(0.0f) is the last time SetPersistantPickingResult or ShowInterface restarted the
      // panel. The medal groups close together with the panel so they do not outlive it.
      if (m_Timer - m_PersistantPicking.Timer(0.0f) >= 8.0f)
      {
        m_PersistantPicking.Close(m_Timer);
        m_PersistantPickingBronzeMedal.Close(m_Timer);
        m_PersistantPickingSilverMedal.Close(m_Timer);
        m_PersistantPickingGoldMedal.Close(m_Timer);
      }
    }

    // Persistent exploration panel, with one icon per discovered place. Its layout depends on
    // m_PersistantExplorationCountryIndex, and it closes itself 13 units after its timer was last
    // set.
    if (m_PersistantExploration.Active(m_Timer))
    {
      int containerOffset = m_Picking.Active(m_Timer) ? 110 : 0;
      
      if (m_PersistantExplorationCountryIndex == 0)
      {
        Rect explorationBackground = new Rect(m_ScreenXMax - 441, 20 + containerOffset, 441, 94);
        DrawTexture(explorationBackground, m_PersistantExploration_Texture, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
      }
      else
      {
        Rect explorationBackground = new Rect(m_ScreenXMax - 334, 20 + containerOffset, 334, 95);
        DrawTexture(explorationBackground, m_PersistantExploration_Texture, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
      }
      
      // Each discovered place draws its icon at a position that depends on the layout.
      if (m_PersistantExplorationLocations[0] == true)
      {
        if (m_PersistantExplorationCountryIndex == 0)
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 419, 54 + containerOffset, 106, 49);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture1, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }
        else
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 308, 44 + containerOffset, 80, 67);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture1, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }
      }
      
      if (m_PersistantExplorationLocations[1] == true)
      {
        if (m_PersistantExplorationCountryIndex == 0)
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 198, 50 + containerOffset, 101, 59);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture2, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }
        else
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 214, 45 + containerOffset, 70, 53);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture2, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }        
      }
      
      if (m_PersistantExplorationLocations[2] == true)
      {
        if (m_PersistantExplorationCountryIndex == 0)
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 307, 32 + containerOffset, 104, 74);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture3, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }
        else
        {
          Rect explorationAlyce = new Rect(m_ScreenXMax - 130, 35 + containerOffset, 54, 77);
          DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture3, m_PersistantExploration.Timer(0.0f), m_PersistantExploration.Unpoping());
        }        
      }
      
      // Only the best active exploration medal is drawn, and it does not bounce.
      if (m_PersistantExplorationGoldMedal.Active(m_Timer))
      {
        Rect medalGold = new Rect(m_ScreenXMax - 68, 25 + containerOffset, 40, 40);
        DrawTexture(medalGold, m_PickingGold_Texture, m_PersistantExplorationGoldMedal.Timer(0.0f), m_PersistantExplorationGoldMedal.Unpoping());
      }
      else if (m_PersistantExplorationSilverMedal.Active(m_Timer))
      {
        Rect medalSilver = new Rect(m_ScreenXMax - 68, 25 + containerOffset, 40, 40);
        DrawTexture(medalSilver, m_PickingSilver_Texture, m_PersistantExplorationSilverMedal.Timer(0.0f), m_PersistantExplorationSilverMedal.Unpoping());
      }
      else if (m_PersistantExplorationBronzeMedal.Active(m_Timer))
      {
        Rect medalBronze = new Rect(m_ScreenXMax - 68, 25 + containerOffset, 40, 40);
        DrawTexture(medalBronze, m_PickingBronze_Texture, m_PersistantExplorationBronzeMedal.Timer(0.0f), m_PersistantExplorationBronzeMedal.Unpoping());
      }
      
      if (m_Timer - m_PersistantExploration.Timer(0.0f) >= 13.0f)
      {
        m_PersistantExploration.Close(m_Timer);
        m_PersistantExplorationBronzeMedal.Close(m_Timer);
        m_PersistantExplorationSilverMedal.Close(m_Timer);
        m_PersistantExplorationGoldMedal.Close(m_Timer);
      }
    }
    
    // Endurance gauge built from stacked 56-pixel segments, one per 200 units of maximum
    // endurance. It has a top cap, the segments, a hider bar covering the spent part, masks, a
    // point and a tail. Example: a maximum of 600 gives 3 segments.
    if (m_MoveScript.UseEndurance() && m_Endurance.Active(m_Timer))
    {
      int nbCarrotStick = (int) (m_MoveScript.GetEnduranceMax() / 200);
            
      // Chapeau
      Rect chapeauRect = new Rect (11, 108, 34, 12);
      DrawTexture(chapeauRect, m_EnduranceChapeau_Texture, m_Endurance.Timer(0.0f), m_Endurance.Unpoping());
      
      // Background
      for (int i = 0; i < nbCarrotStick; i++)
      {
        Rect background = new Rect (11, 120 + 56 * i, 34, 56);
        // Each segment's timer offset grows by 0.05, so the segments pop one after another down
        // the gauge.
        DrawTexture(background, m_EnduranceBackCarott_Texture, m_Endurance.Timer(0.05f * (i + 1)), m_Endurance.Unpoping());
        
        Rect carrot = new Rect (16, 121 + 56 * i, 23, 56);
        DrawTexture(carrot, m_EnduranceCarott_Texture, m_Endurance.Timer(0.05f * (i + 1)), m_Endurance.Unpoping());
      }
      
      // Hider
      Rect hider = new Rect (17, 121, 21, ((m_MoveScript.GetEnduranceMax() - m_MoveScript.GetEndurance()) / 200) * 56);
      // The hider's height is the spent endurance in 200-unit segments times 56 pixels. Example:
      // maximum 600 and current 200 give (400 / 200) * 56 = 112 pixels, covering two segments from
      // the top.
      DrawTexture(hider, m_EnduranceCarottHider_Texture, m_Endurance.Timer(1.0f), m_Endurance.Unpoping());
      
      // Masking
      for (int i = 0; i < nbCarrotStick; i++)
      {
        Rect masking = new Rect (16, 121 + 56 * i, 23, 56);
        DrawTexture(masking, m_EnduranceMaskCarott_Texture, m_Endurance.Timer(0.05f * (i + 1)), m_Endurance.Unpoping());
      }
      
      // Pointe
      Rect pointeRect = new Rect (11, 120 + 56 * nbCarrotStick, 34, 24);
      DrawTexture(pointeRect, m_EnduranceDown_Texture, m_Endurance.Timer(0.05f * (nbCarrotStick + 1)), m_Endurance.Unpoping());
      
      // Queue
      Rect queueRect = new Rect (0, 100 + 56 * nbCarrotStick, 11, 18);
      DrawTexture(queueRect, m_EnduranceQueue_Texture, m_Endurance.Timer(0.05f * (nbCarrotStick + 1)), m_Endurance.Unpoping());
      
      // Medal track drawn over the gauge. Each active medal is drawn in its slot and moves the
      // small horse one pixel per pass toward that slot's limit. Example: with bronze and silver
      // active the horse moves two pixels per pass until 111, then one per pass up to 186.
      if (m_ShowSmallHorse)
      {
        // Up
        Rect upRect = new Rect (6, 25, 321, 110);
        DrawTexture(upRect, m_EnduranceUp_Texture, m_Endurance.Timer(0.2f), m_Endurance.Unpoping());
      
        if (m_BronzeMedal.Active(m_Timer))
        {
          Rect medalBronze = new Rect (79, 48, 47, 47);
          DrawTexture(medalBronze, m_Bronze_Texture, m_BronzeMedal.Timer(0.0f), m_BronzeMedal.Unpoping());
          if (m_SmallHorseXIndex < 111)
            m_SmallHorseXIndex++;
        }
        if (m_SilverMedal.Active(m_Timer))
        {
          Rect medalSilver = new Rect (154, 48, 47, 47);
          DrawTexture(medalSilver, m_Silver_Texture, m_SilverMedal.Timer(0.0f), m_SilverMedal.Unpoping());
          if (m_SmallHorseXIndex < 186)
            m_SmallHorseXIndex++;
        }
        if (m_GoldMedal.Active(m_Timer))
        {
          Rect medalGold = new Rect (229, 48, 47, 47);
          DrawTexture(medalGold, m_Gold_Texture, m_GoldMedal.Timer(0.0f), m_GoldMedal.Unpoping());
          if (m_SmallHorseXIndex < 261)
            m_SmallHorseXIndex++;
        }

        // SmallHorse
        Rect smallHorseRect = new Rect (m_SmallHorseXIndex, 3, 60, 45);
        DrawTexture(smallHorseRect, m_SmallHorse_Texture, m_Endurance.Timer(0.2f), m_Endurance.Unpoping());
      }
    }
    
    // Top menu tab, drawn only outside the start and end screens. Input.mousePosition counts from
    // the bottom of the screen, so the test means the pointer is in the top 61 pixels; the tab
    // slides down while it is there and back up otherwise.
    if (!m_EndScreen.Active(m_Timer) && !m_StartScreen.Active(m_Timer))
    {
      if (Input.mousePosition.y > Screen.height - 61 && !m_Menu.Active(m_Timer))
      {
        if (m_MenuButtonY < 0)
          m_MenuButtonY = Mathf.Min(m_MenuButtonY + 120.0f * Time.deltaTime, 0);
        
        // A click anywhere in that band opens the menu. ResetInputAxes stops the same click from
        // also reaching game input.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
          ActivateInGameMenu();
          Input.ResetInputAxes();
          m_MenuButton_Timer = m_Timer - 0.2f;
        }
      }
      else
      {
        if (m_MenuButtonY > -62)
          m_MenuButtonY = Mathf.Max(m_MenuButtonY - 120.0f * Time.deltaTime, -62);
      }
      
      Rect menuButtonRect = new Rect (m_ScreenXMax / 2 - 93, m_MenuButtonY, 187, 61);
      DrawTexture(menuButtonRect, m_MenuButton_Texture, m_MenuButton_Timer, false);
      
      Rect menuButtonStringRect = new Rect (m_ScreenXMax / 2 - 93, m_MenuButtonY + 2, 187, 61);
      DrawBox(menuButtonStringRect, "Menu", m_MenuButton_Timer, false, null);
    }
    
    // Penalty counter: the three-digit penalty, plus a cross and the refusal count once a refusal
    // has been recorded.
    if (m_PenaltyCounter.Active(m_Timer))
    {
      Rect penaltyBackground = new Rect(m_ScreenXMax - 185, 20, 185, 101);
      DrawTexture(penaltyBackground, m_PenaltyCounter_Texture, m_PenaltyCounter.Timer(0.2f), m_PenaltyCounter.Unpoping());
      
      if (m_PenaltyCounter_Penalty != 1000)
      {
        Rect penaltyPenalties = new Rect(m_ScreenXMax - 155, 20, 160, 48);
        DrawBox(penaltyPenalties, m_PenaltyCounter_Penalty.ToString("d3"), m_PenaltyCounter.Timer(0.2f), m_PenaltyCounter.Unpoping(), null);
      }
      
      if (m_PenaltyCounter_Refusals > 0)
      {
        Rect penaltyCross = new Rect(m_ScreenXMax - 122, 68, 37, 37);
        DrawTexture(penaltyCross, m_PenaltyCounter_CrossTexture, m_PenaltyCounter.Timer(0.2f), m_PenaltyCounter.Unpoping());
        
        Rect penaltyRefusals = new Rect(m_ScreenXMax - 85, 60, 85, 48);
        DrawBox(penaltyRefusals, m_PenaltyCounter_Refusals.ToString("d1"), m_PenaltyCounter.Timer(0.2f), m_PenaltyCounter.Unpoping(), null);
      }
    }
    
    // Three timer boxes stacked 50 pixels apart on the left, each formatted with GetFormattedTime.
    if (m_ReferenceTime.Active(m_Timer))
    {
      Rect background = new Rect(0, 20, 214, 48);
      DrawTexture(background, m_ElapsedTime_Texture, m_ReferenceTime.Timer(0.4f), m_ReferenceTime.Unpoping());
      
      Rect textRect = new Rect(0, 20, 214, 48);
      DrawBox(textRect, GetFormattedTime(m_ReferenceTime_Value), m_ReferenceTime.Timer(0.4f), m_ReferenceTime.Unpoping(), null);
    }
    
    if (m_EliminationTime.Active(m_Timer))
    {
      Rect background = new Rect(0, 70, 214, 48);
      DrawTexture(background, m_ElapsedTime_Texture, m_EliminationTime.Timer(0.4f), m_EliminationTime.Unpoping());
      
      Rect textRect = new Rect(0, 70, 214, 48);
      DrawBox(textRect, GetFormattedTime(m_EliminationTime_Value), m_EliminationTime.Timer(0.4f), m_EliminationTime.Unpoping(), null);
    }
    
    if (m_ElapsedTime.Active(m_Timer))
    {
      Rect background = new Rect(0, 120, 214, 48);
      DrawTexture(background, m_ElapsedTime_Texture, m_ElapsedTime.Timer(0.6f), m_ElapsedTime.Unpoping());
      // The elapsed time turns red once it is past the reference time; equal times stay in the
      // default style.
      if (m_ElapsedTime_Value > m_ReferenceTime_Value)
      {
        GUIStyle red = new GUIStyle(GUI.skin.GetStyle("RedText"));
        Rect textRect = new Rect(0, 120, 214, 48);
        DrawBox(textRect, GetFormattedTime(m_ElapsedTime_Value), m_ElapsedTime.Timer(0.6f), m_ElapsedTime.Unpoping(), red);
      }else
      {
        Rect textRect = new Rect(0, 120, 214, 48);
        DrawBox(textRect, GetFormattedTime(m_ElapsedTime_Value), m_ElapsedTime.Timer(0.6f), m_ElapsedTime.Unpoping(), null);
      }
    }
    return PageResult.Idle;
  }
  
  /// <summary>
  /// Pause menu, drawn while m_Menu is active. Restart, forfeit and exit first call
  /// ActivateInGameMenu, which closes the menu and restores play, so PauseGame(true) must follow to
  /// pause again before the confirmation opens.
  /// </summary>
  public PageResult InGameMenuPageUpdate()
  {
    Rect topBand = new Rect(150, 0, 540, 718);
    DrawTexture(topBand, m_InGameMenuTige_Texture, m_Menu.Timer(0.0f), m_Menu.Unpoping());
    
    Rect restoreBtn_Rect = new Rect(175, 100, 250, 70);
    if (DrawButton(restoreBtn_Rect, LocalizationManager.instance.GetString("GUI_INGAMEMENU_RESTORE"), m_Menu.Timer(0.0f), m_Menu.Unpoping()))
    {
      inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
      ActivateInGameMenu();
    }
    
    Rect objectifsBtn_Rect = new Rect(175, 180, 250, 70);
    // Shows the mission objectives by reusing the end screen in its from-menu mode. The game stays
    // paused until that screen's Continue calls RestoreGame.
    if (DrawButton(objectifsBtn_Rect, LocalizationManager.instance.GetString("GUI_INGAMEMENU_OBJECTIVES"), m_Menu.Timer(0.1f), m_Menu.Unpoping()))
    {
      inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
      m_Menu.Close(m_Timer);
      m_EndScreen.Activate(m_Timer);
      m_ComingFromMenu = true;
    }
    
    Rect restartBtn_Rect = new Rect(175, 260, 250, 70);
    if (DrawButton(restartBtn_Rect, LocalizationManager.instance.GetString("GUI_INGAMEMENU_RESTART"), m_Menu.Timer(0.2f), m_Menu.Unpoping()))
    {
      m_ConfirmType = 0;
      ActivateInGameMenu();
      PauseGame(true);
      m_Confirm.Activate(m_Timer);
    }
    
    Rect forfeitBtn_Rect = new Rect(175, 340, 250, 70);
    if (DrawButton(forfeitBtn_Rect, LocalizationManager.instance.GetString("GUI_INGAMEMENU_FORFEIT"), m_Menu.Timer(0.3f), m_Menu.Unpoping()))
    {
      m_ConfirmType = 1;
      ActivateInGameMenu();
      PauseGame(true);
      m_Confirm.Activate(m_Timer);
    }
    
    Rect exitBtn_Rect = new Rect(175, 420, 250, 70);
    if (DrawButton(exitBtn_Rect, LocalizationManager.instance.GetString("GUI_INGAMEMENU_EXIT"), m_Menu.Timer(0.4f), m_Menu.Unpoping()))
    {
      m_ConfirmType = 2;
      ActivateInGameMenu();
      PauseGame(true);
      m_Confirm.Activate(m_Timer);
    }

    return PageResult.Idle;
  }
  
  /// <summary>
  /// Draws the mission picking row and the race row on the start or end screen, each 100 pixels
  /// above the previous one through the ref yOffset, and runs the earnings display beside them.
  /// animGroup is passed by ref so the calls read the page's own group rather than a copy.
  /// </summary>
  public void RenderPickingAndCourseObjectives(ref int yOffset, ref AnimatedGroup animGroup)
  {
    GUIStyle textStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));

    if (m_ShowPickingObjectives)
    {
      Rect classementSmallTige = new Rect(m_ScreenXMax - 135, m_ScreenYMax - 385, 26, 385);
      DrawTexture(classementSmallTige, m_Classement_SmallTige_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      Rect classementPick = new Rect(m_ScreenXMax - 550, m_ScreenYMax - yOffset - 13, 415, 85);
      DrawTexture(classementPick, m_Classement_Pick_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      RenderEndScreenEarnings(yOffset);
      
      Rect objectiveAlycea = new Rect(m_ScreenXMax - 409, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlycea, m_PickingResult + "/" + m_PickingBronzeRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlyceb = new Rect(m_ScreenXMax - 308, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlyceb, m_PickingResult + "/" + m_PickingSilverRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlycec = new Rect(m_ScreenXMax - 207, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlycec, m_PickingResult + "/" + m_PickingGoldRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlyceA = new Rect(m_ScreenXMax - 500 - m_PickingObject_Texture.width/2, m_ScreenYMax - yOffset - 1, m_PickingObject_Texture.width, m_PickingObject_Texture.height);
      DrawTexture(objectiveAlyceA, m_PickingObject_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      // Shows medals up to the better of this attempt and the stored result, and flashes only the
      // one equal to m_CurrentMissionLastMedal. Example: stored Silver and this attempt Bronze
      // draw bronze and silver, with bronze flashing.
      MissionScript.Medal earnedMedals = (m_CurrentMissionLastMedal < m_MissionPreviousMedal) ? m_MissionPreviousMedal : m_CurrentMissionLastMedal;
      
      if (earnedMedals >= MissionScript.Medal.Gold) 
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Gold) {
          Rect medalGold = new Rect(m_ScreenXMax - 192 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalGold = new Rect(m_ScreenXMax - 192, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Silver)
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Silver) {
          Rect medalSilver = new Rect(m_ScreenXMax - 293 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset );
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalSilver = new Rect(m_ScreenXMax - 293, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Bronze)
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Bronze) {
          Rect medalBronze = new Rect(m_ScreenXMax - 394 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalBronze = new Rect(m_ScreenXMax - 394, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      // Moves the next row up by 100 pixels.
      yOffset = yOffset - 100;
    }
    
    if (m_ShowCourseObjectives)
    {
      Rect classementSmallTige = new Rect(m_ScreenXMax - 135, m_ScreenYMax - 385, 26, 385);
      DrawTexture(classementSmallTige, m_Classement_SmallTige_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      Rect classementRace = new Rect(m_ScreenXMax - 550, m_ScreenYMax - yOffset - 13, 415, 85);
      DrawTexture(classementRace, m_Classement_Race_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      RenderEndScreenEarnings(yOffset);
      
      MissionScript.Medal earnedMedals = (m_CurrentMissionLastMedal < m_MissionPreviousMedal) ? m_MissionPreviousMedal : m_CurrentMissionLastMedal;

      if (earnedMedals >= MissionScript.Medal.Gold) 
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Gold) {
          Rect medalGold = new Rect(m_ScreenXMax - 210 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 21 - m_FlashOffset/2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalGold = new Rect(m_ScreenXMax - 210, m_ScreenYMax - yOffset + 21, 40, 40);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Silver)
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Silver) {
          Rect medalSilver = new Rect(m_ScreenXMax - 320 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 21 - m_FlashOffset/2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalSilver = new Rect(m_ScreenXMax - 320, m_ScreenYMax - yOffset + 21, 40, 40);
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Bronze)
      {
        if (m_CurrentMissionLastMedal == MissionScript.Medal.Bronze) {
          Rect medalBronze = new Rect(m_ScreenXMax - 431 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 21 - m_FlashOffset/2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalBronze = new Rect(m_ScreenXMax - 431, m_ScreenYMax - yOffset + 21, 40, 40);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      yOffset = yOffset - 100;
    }
  }
  
  /// <summary>
  /// Draws the persistent picking and exploration rows after the mission rows, continuing the
  /// shared yOffset. The picking row appears only when the persistent count is above 0, and the
  /// exploration row only when a place has been discovered.
  /// </summary>
  public void RenderPersistantObjectives(ref int yOffset, ref AnimatedGroup animGroup)
  {
    GUIStyle textStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));

    if (m_ShowPersistantPickingObjectives && m_PersistantPickingResult > 0)
    {      
      Rect classementPick = new Rect(m_ScreenXMax - 550, m_ScreenYMax - yOffset - 13, 415, 85);
      DrawTexture(classementPick, m_Classement_PersPick_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      Rect objectiveAlycea = new Rect(m_ScreenXMax - 409, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlycea, m_PersistantPickingResult + "/" + m_PersistantPickingBronzeRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlyceb = new Rect(m_ScreenXMax - 308, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlyceb, m_PersistantPickingResult + "/" + m_PersistantPickingSilverRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlycec = new Rect(m_ScreenXMax - 207, m_ScreenYMax - yOffset + 30, 70, 40);
      DrawBox(objectiveAlycec, m_PersistantPickingResult + "/" + m_PersistantPickingGoldRequirement, animGroup.Timer(0.0f), animGroup.Unpoping(), textStyle);
      
      Rect objectiveAlyceA = new Rect(m_ScreenXMax - 500 - m_PersistantPickingObject_Texture.width/2, m_ScreenYMax - yOffset - 1, m_PersistantPickingObject_Texture.width, m_PersistantPickingObject_Texture.height);
      DrawTexture(objectiveAlyceA, m_PersistantPickingObject_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
      
      // A medal flashes only when it is the new best and was not held before the mission. Example:
      // previous Bronze and last Silver give earned Silver, so silver flashes and bronze is drawn
      // still.
      MissionScript.Medal earnedMedals = (m_PersistantPickingLastMedal < m_PersistantPickingPreviousMedal) ? m_PersistantPickingPreviousMedal : m_PersistantPickingLastMedal;
      MissionScript.Medal previousMedal = m_PersistantPickingPreviousMedal;
      
      if (earnedMedals >= MissionScript.Medal.Gold) 
      {
        if (previousMedal < MissionScript.Medal.Gold && earnedMedals == MissionScript.Medal.Gold) {
          Rect medalGold = new Rect(m_ScreenXMax - 192 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalGold = new Rect(m_ScreenXMax - 192, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Silver)
      {
        if (previousMedal < MissionScript.Medal.Silver && earnedMedals == MissionScript.Medal.Silver) {
          Rect medalSilver = new Rect(m_ScreenXMax - 293 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset );
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalSilver = new Rect(m_ScreenXMax - 293, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      if (earnedMedals >= MissionScript.Medal.Bronze)
      {
        if (previousMedal < MissionScript.Medal.Bronze && earnedMedals == MissionScript.Medal.Bronze) {
          Rect medalBronze = new Rect(m_ScreenXMax - 394 - m_FlashOffset / 2, m_ScreenYMax - yOffset - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }else {
          Rect medalBronze = new Rect(m_ScreenXMax - 394, m_ScreenYMax - yOffset, 40, 40);
          DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
        }
      }
      
      RenderEndScreenPersistantPickingEarnings(yOffset);
      yOffset = yOffset - 100;
    }
    
    if (m_ShowPersistantExplorationObjectives)
    {
      // Nothing is drawn when no place has been found, not even the row background.
      if (m_PersistantExplorationLocations[0] == true || m_PersistantExplorationLocations[1] == true || m_PersistantExplorationLocations[2] == true)
      {
        Rect classementExplo = new Rect(m_ScreenXMax - 550, m_ScreenYMax - yOffset - 13, 415, 85);
        DrawTexture(classementExplo, m_Classement_PersExplo_Texture, animGroup.Timer(0.0f), animGroup.Unpoping());
        
        if (m_PersistantExplorationLocations[0])
        {
          if(m_PersistantExplorationCountryIndex == 0)
          {
            Rect explorationAlyce = new Rect(m_ScreenXMax - 460, 14 + m_ScreenYMax - yOffset, 106, 49);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture1, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
          else
          {
            Rect explorationAlyce = new Rect(m_ScreenXMax - 445, 2 + m_ScreenYMax - yOffset, 80, 67);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture1, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
        }
        
        if (m_PersistantExplorationLocations[1])
        {
          if (m_PersistantExplorationCountryIndex == 0)
          {
            Rect explorationAlyce = new Rect(m_ScreenXMax - 239, 10 + m_ScreenYMax - yOffset, 101, 59);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture2, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
          else
          {
            Rect explorationAlyce = new Rect(m_ScreenXMax - 328, 3 + m_ScreenYMax - yOffset, 70, 53);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture2, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
        }
        
        if (m_PersistantExplorationLocations[2])
        {          
          if (m_PersistantExplorationCountryIndex == 0)
          {          
            Rect explorationAlyce = new Rect(m_ScreenXMax - 347, -8 + m_ScreenYMax - yOffset, 104, 74);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture3, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
          else
          {
            Rect explorationAlyce = new Rect(m_ScreenXMax - 217, -7 + m_ScreenYMax - yOffset, 54, 77);
            DrawTexture(explorationAlyce, m_PersistantExplorationObject_Texture3, animGroup.Timer(0.0f), animGroup.Unpoping());
          }
        }
        
        // Unlike the picking rows, only the single best exploration medal is drawn, in one slot at
        // the row's left.
        MissionScript.Medal earnedMedals = (m_PersistantExplorationLastMedal < m_PersistantExplorationPreviousMedal) ? m_PersistantExplorationPreviousMedal : m_PersistantExplorationLastMedal;
        MissionScript.Medal previousMedal = m_PersistantExplorationPreviousMedal;
        
        if (earnedMedals >= MissionScript.Medal.Gold) 
        {
          if (previousMedal < MissionScript.Medal.Gold && earnedMedals == MissionScript.Medal.Gold) {
            Rect medalGold = new Rect(m_ScreenXMax - 522 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 10 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
            DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }else {
            Rect medalGold = new Rect(m_ScreenXMax - 522, m_ScreenYMax - yOffset + 10, 40, 40);
            DrawTexture( medalGold, m_PickingGold_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }
        }
        else if (earnedMedals >= MissionScript.Medal.Silver)
        {
          if (previousMedal < MissionScript.Medal.Silver && earnedMedals == MissionScript.Medal.Silver) {
            Rect medalSilver = new Rect(m_ScreenXMax - 522 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 10 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset );
            DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }else {
            Rect medalSilver = new Rect(m_ScreenXMax - 522, m_ScreenYMax - yOffset + 10, 40, 40);
            DrawTexture( medalSilver, m_PickingSilver_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }
        }
        else if (earnedMedals >= MissionScript.Medal.Bronze)
        {
          if (previousMedal < MissionScript.Medal.Bronze && earnedMedals == MissionScript.Medal.Bronze) {
            Rect medalBronze = new Rect(m_ScreenXMax - 522 - m_FlashOffset / 2, m_ScreenYMax - yOffset + 10 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
            DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }else {
            Rect medalBronze = new Rect(m_ScreenXMax - 522, m_ScreenYMax - yOffset + 10, 40, 40);
            DrawTexture( medalBronze, m_PickingBronze_Texture, animGroup.Timer(0.0f), animGroup.Unpoping()); 
          }
        }
        
        RenderEndScreenPersistantExplorationEarnings(yOffset);
      }
    }
    
  }
  
  /// <summary>
  /// Start dialog shown before play. It draws the boss portrait, the localized "_DEBUT" text for
  /// the mission name taken from ObjectivesManagerScript, the objective rows or the competition
  /// ranking, and then the persistent rows. Coming from the menu it offers only Continue; otherwise
  /// Start resumes play and Back fades to the main menu.
  /// </summary>
  public PageResult MissionStartScreen()
  {
    // Overlay dialog background
    Rect backgroundRect = new Rect(20, 30, 374, 412);
    DrawTexture(backgroundRect, m_Dialog1_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
    
    string missionName = ((ObjectivesManagerScript)GetComponent("ObjectivesManagerScript")).GetMissionName();
    
    // Overlay boss image
    if (m_Boss_Texture)
    {
      Rect bossRect = new Rect(67, 79, 95, 95);
      DrawTexture(bossRect, m_Boss_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
    }
    
    GUIStyle dialogStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));
    
    // Overlay dialog text
    Rect subGameText = new Rect(30, 210, 354, 230);
    DrawBox(subGameText, LocalizationManager.instance.GetString("DIAL_" + missionName + "_DEBUT"), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), dialogStyle);
    
    // Rows stack upward from 357 pixels above the bottom of the screen, one every 100 pixels.
    int yOffset = 357;
    RenderPickingAndCourseObjectives(ref yOffset, ref m_StartScreen);
     
    if (m_ShowCompetitionObjectives)
    {
     GUIStyle whiteStyle = new GUIStyle(GUI.skin.GetStyle("WhiteText"));
     Rect classement = new Rect(m_ScreenXMax - 500, m_ScreenYMax - 742, 441, 742);
     DrawTexture(classement, m_Classement_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
      
      // Header bar
      Rect placeHeader = new Rect(m_ScreenXMax - 490, m_ScreenYMax - 695, 100, 70);
      DrawBox(placeHeader, LocalizationManager.instance.GetString("REWARD_COMPET_PLACE"), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), whiteStyle);
      Rect concurrentName = new Rect(m_ScreenXMax - 380, m_ScreenYMax - 695, 150, 70);
      DrawBox(concurrentName, LocalizationManager.instance.GetString("REWARD_COMPET_CONCURRENT"), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), dialogStyle);
      Rect timeScore = new Rect(m_ScreenXMax - 210, m_ScreenYMax - 695, 100, 70);
      DrawBox(timeScore, LocalizationManager.instance.GetString("REWARD_COMPET_PENALITE"), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), whiteStyle);
      
      
      int height = 597; // 663 first line 65 - 22 spacing

      // Lists the five stored competitors 66 pixels apart. The player is not inserted here, only
      // on the end screen.
      for(int i=0; i<m_CompetitionScore.Length; i++)
      {
        Rect positionNumber = new Rect(m_ScreenXMax - 480, m_ScreenYMax - height, 50, 50);
        DrawBox(positionNumber, (i + 1).ToString(), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), whiteStyle);
        
        Rect concurrentName1 = new Rect(m_ScreenXMax - 370, m_ScreenYMax - height, 170, 50);
        DrawBox(concurrentName1, m_CompetitionName[i], m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), dialogStyle);
        
        Rect timeScore1 = new Rect(m_ScreenXMax - 170, m_ScreenYMax - height, 80, 50);
        DrawBox(timeScore1, m_CompetitionScore[i].ToString("d3"), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), whiteStyle);
        
        height -= 66;
      }
      
      // The footer shows the reference time and every medal up to the better of the stored result
      // and the competition medal.
      MissionScript.Medal earnedMedals = (m_CompetitionLastMedal < m_MissionPreviousMedal) ? m_MissionPreviousMedal : m_CompetitionLastMedal;

      
      // Your best time:
      Rect footer = new Rect(m_ScreenXMax - 495, m_ScreenYMax - 154, 200, 120);
      DrawBox(footer, LocalizationManager.instance.GetString("REWARD_COMPET_TEMPS_REF") + "\n" + GetFormattedTime(m_ReferenceTime_Value), m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping(), dialogStyle);
      if (earnedMedals >= MissionScript.Medal.Bronze)
      {
          Rect footerBronze = new Rect(m_ScreenXMax - 277, m_ScreenYMax - 117, 40, 40);
          DrawTexture(footerBronze, m_PickingBronze_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
      }
      if (earnedMedals >= MissionScript.Medal.Silver)
      {
        Rect footerSilver = new Rect(m_ScreenXMax - 212, m_ScreenYMax - 117, 40, 40);
        DrawTexture(footerSilver, m_PickingSilver_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
      }
      if (earnedMedals >= MissionScript.Medal.Gold)
      {
        Rect footerGold = new Rect(m_ScreenXMax - 147, m_ScreenYMax - 117, 40, 40);
        DrawTexture(footerGold, m_PickingGold_Texture, m_StartScreen.Timer(0.0f), m_StartScreen.Unpoping());
      }
    }
    
    RenderPersistantObjectives(ref yOffset, ref m_StartScreen);
    
    // Overlay confirm button
    if (!m_ComingFromMenu)
    {
      Rect validBtn_Rect = new Rect(194, 447, 200, 50);
      if (DrawButton(validBtn_Rect, LocalizationManager.instance.GetString("GUI_START"), m_StartScreen.Timer(0.4f), m_StartScreen.Unpoping()))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        m_StartScreen.Close(m_Timer);
        RestoreGame(true);
      }
      
      Rect backBtn_Rect = new Rect(10, m_ScreenYMax - 114, 150, 104);
      if (DrawButton(backBtn_Rect, LocalizationManager.instance.GetString("GUI_BACK"), m_StartScreen.Timer(0.5f), m_StartScreen.Unpoping()))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.backSound);
        FadeOutToMenu();
      }
    }else{
      Rect validBtn_Rect = new Rect(194, 447, 200, 50);
      if (DrawButton(validBtn_Rect, LocalizationManager.instance.GetString("GUI_CONTINUE"), m_StartScreen.Timer(0.4f), m_StartScreen.Unpoping()))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        m_StartScreen.Close(m_Timer);
        RestoreGame(true);
      }
    }
    
    // The jingle is requested once per scene; later passes see the flag.
    if (!jinglestart) {
      bgMusicsManager.PlayJingle(2);
      jinglestart = true;
    }

    return PageResult.Idle;
  }
  
  public void SetMoneyReward(int reward)
  {
    m_MoneyReward = reward;
  }
  
  /// <summary>
  /// Draws the end-screen page chosen by m_EndScreenStep. Steps 0 and 1 share the results layout,
  /// and step 1 adds reward icons through the Render*Earnings methods, which check the step
  /// themselves. Steps 2 and 3 draw the horse and rider flowers. The Continue button below is
  /// shared by all steps.
  /// </summary>
  public PageResult MissionEndScreen()
  {
    switch(m_EndScreenStep)
    {
    case 0:
    case 1:
    {
      // Restarts the flash cycle every 2 units. m_FlashOffset is 20 at the start of a cycle, 10 a
      // quarter unit in, since (0.5 - 0.25) * 40 = 10, and 0 from half a unit on.
      if (m_Timer - m_FlashTimer > 2.0f)
        m_FlashTimer = m_Timer;
      
      m_FlashOffset = Mathf.Max((0.5f - (m_Timer - m_FlashTimer)) * 40, 0);
      
     string missionName = ((ObjectivesManagerScript)GetComponent("ObjectivesManagerScript")).GetMissionName();
      
      // Overlay dialog background
      Rect backgroundRect = new Rect(20, 30, 374, 412);
      DrawTexture(backgroundRect, m_Dialog1_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
      // Overlay boss image
      if (m_Boss_Texture)
      {
        Rect bossRect = new Rect(67, 79, 95, 95);
        DrawTexture(bossRect, m_Boss_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
      }
      
      GUIStyle dialogStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));
      
      // Overlay dialog text
      if (m_ComingFromMenu)
      {
        Rect subGameText = new Rect(30, 210, 354, 230);
        DrawBox(subGameText, LocalizationManager.instance.GetString("DIAL_" + missionName + "_DEBUT"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
      }
      else if (m_EndScreenStep == 1)
      {
        // Step 1 text: %PIECEREWARD% in the localized string is replaced with the money amount.
        string messageReward = (!m_MoneyRewardOnly) ? LocalizationManager. instance.GetString("REWARD_DEBLOCAGE_ITEMS") : LocalizationManager. instance.GetString("REWARD_DEBLOCAGE_PIECES");
        string rewardText = messageReward.Replace("%PIECEREWARD%", m_MoneyReward.ToString());
        Rect subEndText = new Rect(30, 210, 354, 230);
        DrawBox(subEndText, rewardText, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
      }
      else if (m_EndMessageSet)
      {
        Rect subEndText = new Rect(30, 210, 354, 230);
        DrawBox(subEndText, m_EndMessage, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
      }
      else
      {
        Rect subEndText = new Rect(30, 210, 354, 230);
        DrawBox(subEndText, LocalizationManager.instance.GetString("DIAL_" + missionName + "_FIN"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
      }
      
      
      int yOffset = 357;
      RenderPickingAndCourseObjectives(ref yOffset, ref m_EndScreen);
      
      if (m_ShowCompetitionObjectives)
      {
      GUIStyle whiteStyle = new GUIStyle(GUI.skin.GetStyle("WhiteText"));
      Rect classement = new Rect(m_ScreenXMax - 530, m_ScreenYMax - 742, 441, 742);
      DrawTexture(classement, m_Classement_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        // Header bar
        Rect placeHeader = new Rect(m_ScreenXMax - 520, m_ScreenYMax - 695, 100, 70);
        DrawBox(placeHeader, LocalizationManager.instance.GetString("REWARD_COMPET_PLACE"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
        Rect concurrentName = new Rect(m_ScreenXMax - 410, m_ScreenYMax - 695, 150, 70);
        DrawBox(concurrentName, LocalizationManager.instance.GetString("REWARD_COMPET_CONCURRENT"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
        Rect timeScore = new Rect(m_ScreenXMax - 240, m_ScreenYMax - 695, 100, 70);
        DrawBox(timeScore, LocalizationManager.instance.GetString("REWARD_COMPET_PENALITE"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
        
        int height = 597; // 663 first line 65 - 22 spacing
        
        // playerY stays 0 until the player row is placed, so the player is inserted only once; it
        // then holds that row's height for the medal drawn beside it.
        int playerY = 0;
        int  playerPosition = 1;
        int playerArrayPosition = 0;
        int place = 1000;
        
        // Merges the player into the five competitors. The player row goes before the first
        // competitor whose score is not lower than the penalty, or last. Six rows are drawn, and
        // the sixth gets an extra 22-pixel gap. Example: scores 2, 5, 8, 12, 20 with penalty 6
        // give the player place 3, and the competitors take places 1, 2, 4, 5 and 6.
        for(int i = 0; i < 6; i++)
        {
          
          if (playerPosition == 6)
            height -= 22;

          
          if (playerY == 0 && (playerPosition == 6 || m_PenaltyCounter_Penalty <= m_CompetitionScore[playerArrayPosition]))
          {
            // player Time
            place = playerPosition;

            
            // On step 1 the reward icons are placed at the player's row height.
            RenderEndScreenEarnings(height);
            Rect playerPositionNumber = new Rect(m_ScreenXMax - 510, m_ScreenYMax - height, 50, 50);
            DrawBox(playerPositionNumber, playerPosition.ToString(), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
            
            Rect playerName = new Rect(m_ScreenXMax - 400, m_ScreenYMax - height, 170, 50);
            DrawBox(playerName, LocalizationManager.instance.GetString("PLAYERNAME_ONLY"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
            if (m_PenaltyCounter_Penalty == 1000)
            {
              Rect playerTimeScore = new Rect(m_ScreenXMax - 200, m_ScreenYMax - height, 80, 50);
              DrawBox(playerTimeScore, "-", m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
            }
            else
            {
              Rect playerTimeScore = new Rect(m_ScreenXMax - 200, m_ScreenYMax - height, 80, 50);
              DrawBox(playerTimeScore, m_PenaltyCounter_Penalty.ToString("d3"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
            }
            
            playerY = height;
            height -= 66;
            playerPosition++;
            if (playerPosition == 6)
              height -= 22;
          }
          
          if (playerArrayPosition < m_CompetitionScore.Length)
          {
            Rect positionNumber = new Rect(m_ScreenXMax - 510, m_ScreenYMax - height, 50, 50);
            DrawBox(positionNumber, playerPosition.ToString(), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
            
            Rect concurrentName1 = new Rect(m_ScreenXMax - 400, m_ScreenYMax - height, 170, 50);
            DrawBox(concurrentName1, m_CompetitionName[playerArrayPosition], m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);
            
            Rect timeScore1 = new Rect(m_ScreenXMax - 200, m_ScreenYMax - height, 80, 50);
            DrawBox(timeScore1, m_CompetitionScore[playerArrayPosition].ToString("d3"), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), whiteStyle);
            
            height -= 66;
            playerPosition++;
            playerArrayPosition++;
          }
        }
        
        // The competition medal replaces this attempt's medal, which ConfirmPopup and the
        // objective rows also read.
        m_CurrentMissionLastMedal = m_CompetitionLastMedal;
        
        // Place 1 gives 6, place 2 gives 5, place 3 gives 4, and any lower place gives 3. The
        // value is cast to Medal and compared with the Bronze, Silver and Gold members below.
        MissionScript.Medal earnedMedals = (MissionScript.Medal)( (place > 3) ? 3 : (6 - place) + 1);
        MissionScript.Medal previousMedal = m_MissionPreviousMedal;
        
        
        Rect footer = new Rect(m_ScreenXMax - 525, m_ScreenYMax - 154, 200, 120);
        DrawBox(footer, LocalizationManager.instance.GetString("REWARD_COMPET_TEMPS_JOUEUSE") + "\n" + GetFormattedTime(m_ElapsedTime_Value), m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping(), dialogStyle);

        // The earned medal flashes. The other medals are drawn still when they are below the
        // earned one or were already held before; gold is drawn still only when it was previously
        // held.
        if (earnedMedals == MissionScript.Medal.Bronze) 
        {
          Rect medalBronze = new Rect(m_ScreenXMax - 307 - m_FlashOffset / 2, m_ScreenYMax - 117 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture(medalBronze, m_PickingBronze_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
        else if (earnedMedals > MissionScript.Medal.Bronze || previousMedal >= MissionScript.Medal.Bronze)
        {
          Rect medalBronze = new Rect(m_ScreenXMax - 307, m_ScreenYMax - 117, 40, 40);
          DrawTexture(medalBronze, m_PickingBronze_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
          
        if (earnedMedals == MissionScript.Medal.Silver) 
        {
          Rect medalSilver = new Rect(m_ScreenXMax - 242 - m_FlashOffset / 2, m_ScreenYMax - 117 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture(medalSilver, m_PickingSilver_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
        else if (earnedMedals > MissionScript.Medal.Silver || previousMedal >= MissionScript.Medal.Silver)
        {
          Rect medalSilver = new Rect(m_ScreenXMax - 242, m_ScreenYMax - 117, 40, 40);
          DrawTexture(medalSilver, m_PickingSilver_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }       
          
        if (earnedMedals == MissionScript.Medal.Gold) 
        {
          Rect medalGold = new Rect(m_ScreenXMax - 177 - m_FlashOffset / 2, m_ScreenYMax - 117 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture(medalGold, m_PickingGold_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
        else if (previousMedal >= MissionScript.Medal.Gold)
        {
          Rect medalGold = new Rect(m_ScreenXMax - 177, m_ScreenYMax - 117, 40, 40);
          DrawTexture(medalGold, m_PickingGold_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
        
        
        // The earned medal is also drawn flashing beside the player's row, 7 pixels below its top.
        if (earnedMedals == MissionScript.Medal.Bronze) 
        {
            Rect medalBronze = new Rect(m_ScreenXMax - 463 - m_FlashOffset / 2, m_ScreenYMax - playerY + 7 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
            DrawTexture(medalBronze, m_PickingBronze_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
          }
          
        if (earnedMedals == MissionScript.Medal.Silver) 
        {
          Rect medalSilver = new Rect(m_ScreenXMax - 463 - m_FlashOffset / 2, m_ScreenYMax - playerY + 7 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture(medalSilver, m_PickingSilver_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }
          
        if (earnedMedals == MissionScript.Medal.Gold) 
        {
          Rect medalGold = new Rect(m_ScreenXMax - 463 - m_FlashOffset / 2, m_ScreenYMax - playerY + 7 - m_FlashOffset / 2, 40 + m_FlashOffset, 40 + m_FlashOffset);
          DrawTexture(medalGold, m_PickingGold_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
        }  
      }

      RenderPersistantObjectives(ref yOffset, ref m_EndScreen);
    }
      break;
      
    // Step 2 shows the horse gain text and flower. Step 3 shows the rider text and flower with the
    // horse flower still drawn above it.
    case 2:
    case 3:
    {
      // Overlay dialog background
      Rect backgroundRect = new Rect(20, 30, 374, 412);
      DrawTexture(backgroundRect, m_Dialog1_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
      
      // Overlay boss image
      if (m_Boss_Texture)
      {
        Rect bossRect = new Rect(67, 79, 95, 95);
        DrawTexture(bossRect, m_Boss_Texture, m_EndScreen.Timer(0.0f), m_EndScreen.Unpoping());
      }
      
      GUIStyle dialogStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));
      
      // Overlay dialog text
      if (m_EndScreenStep == 2)
      {
        Rect subEndText = new Rect(30, 210, 354, 230);
        DrawBox(subEndText, m_CharacteristicsGain_Text, m_CharacteristicsGain.Timer(0.0f), m_CharacteristicsGain.Unpoping(), dialogStyle);
      }else
      {
        Rect subEndText = new Rect(30, 210, 354, 230);
        DrawBox(subEndText, m_CavaliereGain_Text, m_CavaliereGain.Timer(0.0f), m_CavaliereGain.Unpoping(), dialogStyle);
        
        Rect classementCavaliere = new Rect(m_ScreenXMax - 500, m_ScreenYMax - 220, 415, 85);
        DrawTexture(classementCavaliere, m_Classement_Gain_Cavaliere, m_CavaliereGain.Timer(0.0f), m_CavaliereGain.Unpoping());
      }
      
      Rect classementSmallTige = new Rect(m_ScreenXMax - 85, m_ScreenYMax - 385, 26, 385);
      DrawTexture(classementSmallTige, m_Classement_SmallTige_Texture, m_CharacteristicsGain.Timer(0.0f), m_CharacteristicsGain.Unpoping());
      
      Rect classementTige = new Rect(m_ScreenXMax - 500, m_ScreenYMax - 320, 415, 85);
      // Saut and Vitesse each pick their own gain texture; any other characteristic uses the
      // endurance one.
      DrawTexture(classementTige, (m_CharacteristicsGain_Carac == HorseCarac.Saut ? m_Classement_GainSaut_Cheval : (m_CharacteristicsGain_Carac == HorseCarac.Vitesse ? m_Classement_GainVitesse_Cheval : m_Classement_GainEndurance_Cheval)), m_CharacteristicsGain.Timer(0.2f), m_CharacteristicsGain.Unpoping());
      
      // Current value of the gained characteristic on the current horse. That many petals are
      // drawn, and the last m_CharacteristicsGain_Bonus of them pulse.
      int nbPetale = ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().caracs[(int)m_CharacteristicsGain_Carac];
      
      if (m_NewPetaleOffset > 0.0f)
      {
        m_NewPetaleOffset -= Time.deltaTime * 8.0f;
        
        if (m_NewPetaleOffset <= 0.0f)
          m_NewPetaleTimer = m_Timer;
      }
      else if (m_Timer - m_NewPetaleTimer > 1.0f)
        m_NewPetaleOffset = 10.0f;
      
      // Petals come in flowers of five, each flower 67 pixels to the right of the last: a base at
      // every fifth petal, petals at offsets 0 to 4, and a pistil after the fifth. Example:
      // nbPetale 7 with bonus 2 draws petals 0 to 6, and petals 5 and 6 pulse on the second
      // flower.
      for (int i = 0, max = ProfilesManager.instance.GetCurrentProfile().GetMaxCarac(m_CharacteristicsGain_Carac); i < max; i++)
      {
        if (i % 5 == 0)
        {
          int posX = m_PetalePosX[5] + i / 5 * 67 - 18;
          int posY = m_PetalePosY[5] - 18;
          Rect flowerBase = new Rect(m_ScreenXMax - 398 + posX, m_ScreenYMax - 305 + posY, m_FlowerBase.width, m_FlowerBase.height);
          DrawTexture(flowerBase, m_FlowerBase, m_CharacteristicsGain.Timer(-0.1f + i * 0.1f), m_CharacteristicsGain.Unpoping());
        }
        
        int posX2 = m_PetalePosX[i % 5] + i / 5 * 67;
        int posY2 = m_PetalePosY[i % 5];
        if (i < nbPetale && i >= nbPetale - m_CharacteristicsGain_Bonus)
        {
          Rect flowerPetale = new Rect(m_ScreenXMax - 398 + posX2 - m_NewPetaleOffset / 2, m_ScreenYMax - 305 + posY2 - m_NewPetaleOffset / 2, m_WhitePetale[i % 5].width + m_NewPetaleOffset, m_WhitePetale[i % 5].height + m_NewPetaleOffset);
          DrawTexture(flowerPetale, m_WhitePetale[i % 5], m_CharacteristicsGain.Timer(0.3f + i * 0.1f), m_CharacteristicsGain.Unpoping());
        }
        else if (i < nbPetale)
        {
          Rect flowerPetale = new Rect(m_ScreenXMax - 398 + posX2, m_ScreenYMax - 305 + posY2, m_WhitePetale[i % 5].width, m_WhitePetale[i % 5].height);
          DrawTexture(flowerPetale, m_WhitePetale[i % 5], m_CharacteristicsGain.Timer(0.3f + i * 0.1f), m_CharacteristicsGain.Unpoping());
        }
        
        if ((i + 1) % 5 == 0)
        {
          int posX = m_PetalePosX[5] + i / 5 * 67;
          int posY = m_PetalePosY[5];
          Rect flowerPistil = new Rect(m_ScreenXMax - 398 + posX, m_ScreenYMax - 305 + posY, m_Pistil.width, m_Pistil.height);
          DrawTexture(flowerPistil, m_Pistil, m_CharacteristicsGain.Timer(0.4f + i * 0.1f), m_CharacteristicsGain.Unpoping());
        }
      }
      
      if (m_EndScreenStep == 3)
      {        
        // Rider value from the profile. Up to 10 petals are drawn in two flowers, and only the
        // newest one, at index value minus 1, pulses.
        int nbPetaleCavaliere = ProfilesManager.instance.GetCurrentProfile().GetBareRiderCarac();

        for (int i = 0; i < 10; i++)
        {
          if (i % 5 == 0)
          {
            int posX = m_PetalePosX[5] + i / 5 * 67 - 18;
            int posY = m_PetalePosY[5] - 18;
            Rect flowerBase = new Rect(m_ScreenXMax - 398 + posX, m_ScreenYMax - 205 + posY, m_FlowerBase.width, m_FlowerBase.height);
            DrawTexture(flowerBase, m_FlowerBase, m_CharacteristicsGain.Timer(-0.1f + i * 0.1f), m_CharacteristicsGain.Unpoping());
          }
          
          int posX2 = m_PetalePosX[i % 5] + i / 5 * 67;
          int posY2 = m_PetalePosY[i % 5];
          if (i == nbPetaleCavaliere - 1)
          {
            Rect flowerPetale = new Rect(m_ScreenXMax - 398 + posX2 - m_NewPetaleOffset / 2, m_ScreenYMax - 205 + posY2 - m_NewPetaleOffset / 2, m_PinkPetale[i % 5].width + m_NewPetaleOffset, m_PinkPetale[i % 5].height + m_NewPetaleOffset);
            DrawTexture(flowerPetale, m_PinkPetale[i % 5], m_CavaliereGain.Timer(0.3f + i * 0.1f), m_CavaliereGain.Unpoping());
          }
          else if (i < nbPetaleCavaliere)
          {
            Rect flowerPetale = new Rect(m_ScreenXMax - 398 + posX2, m_ScreenYMax - 205 + posY2, m_PinkPetale[i % 5].width, m_PinkPetale[i % 5].height);
            DrawTexture(flowerPetale, m_PinkPetale[i % 5], m_CavaliereGain.Timer(0.3f + i * 0.1f), m_CavaliereGain.Unpoping());
          }
          
          if ((i + 1) % 5 == 0)
          {
            int posX = m_PetalePosX[5] + i / 5 * 67 - 18;
            int posY = m_PetalePosY[5] - 18;
            Rect flowerPistil = new Rect(m_ScreenXMax - 398 + posX, m_ScreenYMax - 205 + posY, m_FlowerBase.width, m_FlowerBase.height);
            DrawTexture(flowerPistil, m_PistilCavaliere, m_CharacteristicsGain.Timer(0.4f + i * 0.1f), m_CharacteristicsGain.Unpoping());
          }
        }
      }
    }
    break;
    }
    
    // Overlay confirm button
    if (!m_ComingFromMenu)
    {
      // Outside the menu mode, Continue advances the steps. In menu mode it closes the screen,
      // resumes play and leaves menu mode.
      Rect validBtn_Rect = new Rect(194, 447, 200, 50);
      if (DrawButton(validBtn_Rect, LocalizationManager.instance.GetString("GUI_CONTINUE"), m_EndScreen.Timer(0.8f), m_EndScreen.Unpoping()))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        SwitchToNextEndScreen();
      }
    }
    else
    {
      Rect validBtn_Rect = new Rect(194, 447, 200, 50);
      if (DrawButton(validBtn_Rect, LocalizationManager.instance.GetString("GUI_CONTINUE"), m_EndScreen.Timer(0.8f), m_EndScreen.Unpoping()))
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        m_EndScreen.Close(m_Timer);
        RestoreGame(true);
        m_ComingFromMenu = false;
      }
    }
    
    return PageResult.Idle;
  }
  
  /// <summary>
  /// Shows the money and main-mission gear for step 1. Index -1 shows the money for 2.5 units, then
  /// the gear indices count up every 2.5 units. When no gear exists at the index, it wraps back to
  /// the money, or skips the page when there is neither money nor gear. Both the picking and race
  /// rows call it, sharing m_GearIndex_Main and m_Gear_Main.
  /// </summary>
  private void RenderEndScreenEarnings(int yOffset)
  {
    
    if (m_EndScreenStep != 1)
      return;
    
    GUIStyle textStyle = new GUIStyle(GUI.skin.GetStyle("Dialog"));
      
    // Without money, the money phase is skipped within the same pass.
    if (m_GearIndex_Main == -1 && m_EndScreenStep == 1 && m_Gear_Main.Active(m_Timer)) 
    {
      // Money
      if (m_MoneyReward > 0) {
        Rect moneyGain = new Rect(m_ScreenXMax - 133, m_ScreenYMax - yOffset - 18, m_MoneyGain_Texture.width, m_MoneyGain_Texture.height);
        DrawTexture(moneyGain, m_MoneyGain_Texture, m_Gear_Main.Timer(0.0f), m_Gear_Main.Unpoping());
      
        Rect moneyNumeric = new Rect(m_ScreenXMax - 128, m_ScreenYMax - yOffset - 13, 50, 50);
        DrawBox(moneyNumeric, m_MoneyReward.ToString(), m_Gear_Main.Timer(0.0f), m_Gear_Main.Unpoping(), textStyle);
      
        if (m_Timer - m_Gear_Main.Timer(0.0f) > 2.5f) 
        {
          m_GearIndex_Main++;
          m_Gear_Main.SetTimer(m_Timer);
        }
      } else {
          m_GearIndex_Main++;
          m_Gear_Main.SetTimer(m_Timer);
      }
    }
    else
    {
      Mission currentMission = ProfilesManager.instance.GetCurrentProfile().GetCurrentMission();
      
      if (!RenderUnlockedGear(m_GearIndex_Main, yOffset, currentMission, m_Gear_Main, m_MissionPreviousMedal, m_CurrentMissionLastMedal, m_UnlockedItemsTexture))
      {
        // Failing at index 0 means there is no gear at all, and with no money either there is
        // nothing to show.
        if (m_GearIndex_Main == 0 && m_MoneyReward==0)
          SwitchToNextEndScreen();
        else
          m_GearIndex_Main = -1;
      }
      else if (m_Timer - m_Gear_Main.Timer(0.0f) > 2.5f)
      {
        m_Gear_Main.SetTimer(m_Timer);
        m_GearIndex_Main++;
      }
    }
  }
  
  /// <summary>
  /// The same cycling for persistent picking gear. It wraps back to index 0 because it has no money
  /// phase.
  /// </summary>
  private void RenderEndScreenPersistantPickingEarnings(int yOffset)
  {
    if (m_EndScreenStep != 1)
      return;
    
    Mission persistantMission = ProfilesManager.instance.GetCurrentProfile().GetPersistantMissionByObjectiveName(m_PersistantPickingObjectiveName);
    if (!RenderUnlockedGear(m_GearIndex_Sub1, yOffset, persistantMission, m_Gear_Sub1, m_PersistantPickingPreviousMedal, m_PersistantPickingLastMedal, m_UnlockedSub1Texture))
    {
      m_GearIndex_Sub1 = 0;
    }
    else if (m_Timer - m_Gear_Sub1.Timer(0.0f) > 2.5f)
    {
      m_Gear_Sub1.SetTimer(m_Timer);
      m_GearIndex_Sub1++;
    }
  }
  
  /// <summary>
  /// The same cycling for the exploration objective's gear, with its own index, group and icon
  /// cache.
  /// </summary>
  private void RenderEndScreenPersistantExplorationEarnings(int yOffset)
  {
    if (m_EndScreenStep != 1)
      return;
    
    Mission persistantMission = ProfilesManager.instance.GetCurrentProfile().GetPersistantMissionByObjectiveName(m_PersistantExplorationObjectiveName);
    if (!RenderUnlockedGear(m_GearIndex_Sub2, yOffset, persistantMission, m_Gear_Sub2, m_PersistantExplorationPreviousMedal, m_PersistantExplorationLastMedal, m_UnlockedSub2Texture))
    {
      m_GearIndex_Sub2 = 0;
    }
    else if (m_Timer - m_Gear_Sub2.Timer(0.0f) > 2.5f)
    {
      m_Gear_Sub2.SetTimer(m_Timer);
      m_GearIndex_Sub2++;
    }
  }
  
  /// <summary>
  /// Finds the index-th gear unlocked by the new medals and draws its icon. A gear counts when it
  /// is not a default item, its Unlock_Mission equals the mission's CONSTANT,
  /// and its Unlock_Medal is above previousMedal and at most currentMedal. Example: previous Bronze
  /// and current Gold count only Silver and Gold unlocks. The first call for an index loads the
  /// icon from HorseAssets/ShopIcons and draws nothing; later calls draw it. group is a copy and is
  /// only read.
  /// </summary>
  private bool RenderUnlockedGear(int index, int yOffset, Mission mission, AnimatedGroup group, MissionScript.Medal previousMedal, MissionScript.Medal currentMedal, Texture[] unlockTex)
  {    
    if (GearManager.instance != null && ProfilesManager.instance != null && ProfilesManager.instance.GetCurrentProfile() != null)
    {
      GearManager.GearsCollection gears = GearManager.instance.Gears;
      if (mission != null)
      {
        int i = 0;
        // i counts only the matching gears, and matches stop being considered once it reaches the
        // size of the icon cache.
        foreach (Gear gear in gears)
        {
          if (i < unlockTex.Length && !ProfilesManager.instance.GetCurrentProfile().IsDefaultItem(gear.Id) && gear.Unlock_Mission == mission.CONSTANT)
          {
            if (gear.Unlock_Medal > previousMedal && gear.Unlock_Medal <= currentMedal)
            {
              if (index == i)
              {
                if (unlockTex[i] == null)
                {
                  string fileName = "HorseAssets/ShopIcons/" + gear.TextureName;
                  unlockTex[i] = (Texture2D)Resources.Load(fileName);
                }
                else
                {
                  Rect unlockBackground = new Rect(m_ScreenXMax - 133, m_ScreenYMax - yOffset - 18, m_MoneyGain_Texture.width, m_MoneyGain_Texture.height);
                  DrawTexture(unlockBackground, m_UnlockBackground, group.Timer(0.0f), group.Unpoping());
                  
                  Rect itemUnlocked = new Rect(m_ScreenXMax - 133, m_ScreenYMax - yOffset - 18, m_MoneyGain_Texture.width, m_MoneyGain_Texture.height);
                  DrawTexture(itemUnlocked, unlockTex[i], group.Timer(0.0f), group.Unpoping());
                }
                return true;
              }
              else
                i++;
            }
          }
        }
      }
    }
    
    return false;
  }

  /// <summary>
  /// Advances the end screen, skipping steps that have nothing to show until one stops the loop.
  /// Step 1 probes for gear with RenderUnlockedGear at index 0, which also preloads each list's
  /// first icon. Step 2 needs an active horse gain, step 3 an active rider gain, and step 4 saves
  /// the profile and fades to the menu.
  /// </summary>
  private void SwitchToNextEndScreen()
  {
    m_EndScreenStep++;

    bool finished = false;
    
    while (!finished)
    {
      finished = true;
      
      if (m_EndScreenStep == 1)
      {
        Mission currentMission = ProfilesManager.instance.GetCurrentProfile().GetCurrentMission();
        Mission persMission = ProfilesManager.instance.GetCurrentProfile().GetPersistantMissionByObjectiveName(m_PersistantPickingObjectiveName);
        Mission persMissionEx = ProfilesManager.instance.GetCurrentProfile().GetPersistantMissionByObjectiveName(m_PersistantExplorationObjectiveName);
        
        // Money without any gear switches step 1 to the coin-only message.
        if (m_MoneyReward > 0 && 
        !RenderUnlockedGear(0, 0, currentMission, m_Gear_Main, m_MissionPreviousMedal, m_CurrentMissionLastMedal, m_UnlockedItemsTexture) &&
        !RenderUnlockedGear(0, 0, persMission, m_Gear_Sub1, m_PersistantPickingPreviousMedal, m_PersistantPickingLastMedal, m_UnlockedSub1Texture) &&
        !RenderUnlockedGear(0, 0, persMissionEx, m_Gear_Sub2, m_PersistantExplorationPreviousMedal, m_PersistantExplorationLastMedal, m_UnlockedSub2Texture))
        m_MoneyRewardOnly = true;
        
        // Don't play reward sound if there's nothing to give...
        if (m_MoneyReward == 0 &&
        !RenderUnlockedGear(0, 0, currentMission, m_Gear_Main, m_MissionPreviousMedal, m_CurrentMissionLastMedal, m_UnlockedItemsTexture) &&
        !RenderUnlockedGear(0, 0, persMission, m_Gear_Sub1, m_PersistantPickingPreviousMedal, m_PersistantPickingLastMedal, m_UnlockedSub1Texture) &&
        !RenderUnlockedGear(0, 0, persMissionEx, m_Gear_Sub2, m_PersistantExplorationPreviousMedal, m_PersistantExplorationLastMedal, m_UnlockedSub2Texture))
        {
          // With nothing to reward, the loop moves on to step 2 without the unlock sound.
          m_EndScreenStep++;
          finished = false;
        }
        else
        {
          inGameMainScript.PlayGuiSound(inGameMainScript.unlockSound, 0.7f);
          // Activating the gear groups starts each reward list's 2.5-unit display from now.
          m_Gear_Main.Activate(m_Timer);
          m_Gear_Sub1.Activate(m_Timer);
          m_Gear_Sub2.Activate(m_Timer);
        }
      }
      else if (m_EndScreenStep == 2)
      {
        if (!m_CharacteristicsGain.Active(m_Timer))
        {
          m_EndScreenStep++;
          finished = false;
        }
        else
        {
          m_CharacteristicsGain.SetTimer(m_Timer);
          inGameMainScript.PlayGuiSound(inGameMainScript.unlockSound, 0.7f);
        }
      }
      else if (m_EndScreenStep == 3)
      {
        // Leaving step 2 with a horse gain broadcasts the HorseUpgrade tutorial message.
        if (m_CharacteristicsGain.Active(m_Timer))
        {
          TutorialScript.Broadcast(TutorialScript.TypeMessage.HorseUpgrade, null);
        }
        if (!m_CavaliereGain.Active(m_Timer))
        {
          m_EndScreenStep++;
          finished = false;
        }
        else
        {
          m_CavaliereGain.SetTimer(m_Timer);
          inGameMainScript.PlayGuiSound(inGameMainScript.unlockSound, 0.7f);
        }
      }
      else if (m_EndScreenStep == 4)
      {
        // Leaving step 3 with a rider gain broadcasts the RiderUpgrade tutorial message.
        if (m_CavaliereGain.Active(m_Timer))
        {
          TutorialScript.Broadcast(TutorialScript.TypeMessage.RiderUpgrade, null);
        }
        // When a tutorial dialog is active here, saving and the fade are left to its Continue
        // handler in PageUpdateIdle, which checks for step 4.
        if (!m_Tutorial.Active(m_Timer))
        {
          ProfilesManager.instance.Save();
          FadeOutToMenu();
        }
      }
    }
  }
  
  /// <summary>
  /// Confirmation popup for the menu's restart, forfeit and exit choices. Yes acts on
  /// m_ConfirmType, then resumes play without the HUD and closes the popup; No resumes play with
  /// the HUD.
  /// </summary>
  private PageResult ConfirmPopup()
  {
    Rect confirmRect = new Rect(m_ScreenXMax / 2 - 226, 412, 452, 226);
    DrawTexture(confirmRect, m_Confirm_Texture, m_Confirm.Timer(0.0f), m_Confirm.Unpoping());    
    
    GUIStyle whiteStyle = new GUIStyle(GUI.skin.GetStyle("WhiteText"));
    switch(m_ConfirmType)
    {
      case 0:
      
      Rect mainLabelRestart = new Rect(m_ScreenXMax / 2 - 142, 488, 285, 95);
      DrawBox(mainLabelRestart, LocalizationManager.instance.GetString("GUI_INGAMEMENU_RESTART_CONFIRM"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping(), whiteStyle);
      break;
      
      case 1:
      
      // The forfeit warning changes once this attempt has won at least a bronze medal.
      if (m_CurrentMissionLastMedal < MissionScript.Medal.Bronze)
      {
        Rect mainLabelForfeit = new Rect(m_ScreenXMax / 2 - 142, 488, 285, 95);
        DrawBox(mainLabelForfeit, LocalizationManager.instance.GetString("GUI_INGAMEMENU_FORFEIT_CONFIRM"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping(), whiteStyle);
      }
      else
      {
        Rect mainLabelForfeit = new Rect(m_ScreenXMax / 2 - 142, 488, 285, 95);
        DrawBox(mainLabelForfeit, LocalizationManager.instance.GetString("GUI_INGAMEMENU_FORFEIT_CONFIRM_MEDAL"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping(), whiteStyle);
      }
      break;

      case 2:

      Rect mainLabelQuit = new Rect(m_ScreenXMax / 2 - 142, 488, 285, 95);
      DrawBox(mainLabelQuit, LocalizationManager.instance.GetString("GUI_INGAMEMENU_EXIT_CONFIRM"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping(), whiteStyle);
      break;
    }
    
    Rect yesBtn_Rect = new Rect(m_ScreenXMax / 2 - 190, 580, 190, 104);
    if (DrawButton(yesBtn_Rect, LocalizationManager.instance.GetString("GUI_YES"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping()))
    {
      if (m_ConfirmType == 0)
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        // Restart reloads the current mission's scene through the loading scene.
        ProfilesManager.instance.SetNextScene(ProfilesManager.instance.GetCurrentProfile().GetCurrentMission().SceneName);
        Application.LoadLevel("Scene_Loading");
      }
      else if (m_ConfirmType == 1)
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        ActivateInGameMenu();
        // Forfeit resets the medal flash cycle and tells every ObjectivesManagerScript to forfeit.
        m_FlashTimer = m_Timer;
        
        UnityEngine.Object[] gos = FindObjectsOfType(typeof(ObjectivesManagerScript));
        foreach (ObjectivesManagerScript go in gos)
        {
            go.Forfeit();
        }
      }
      else if (m_ConfirmType == 2)
      {
        inGameMainScript.PlayGuiSound(inGameMainScript.validSound);
        Application.Quit();
      }
      
      // Play resumes with the HUD left hidden.
      RestoreGame(false);
      m_Confirm.Close(m_Timer);
    }
    
    Rect noBtn_Rect = new Rect(m_ScreenXMax / 2, 580, 190, 104);
    if (DrawRightButton(noBtn_Rect, LocalizationManager.instance.GetString("GUI_NO"), m_Confirm.Timer(0.0f), m_Confirm.Unpoping()))
    {
      // Declining restores play with the HUD shown.
      RestoreGame(true);
      m_Confirm.Close(m_Timer);
    }
    
    return PageResult.Idle;
  }
}
