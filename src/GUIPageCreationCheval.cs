/*
 * Runs the horse-creation screen, which has two modes: building the first horse of a profile being
 * created, or buying an extra horse for the current profile. Awake sizes the per-slot arrays and
 * loads the icons, and PageOpen picks the mode and resets every selection to zero. SelectSlot with
 * firstTime rebuilds the choice lists from HorseDB, and each change calls OnSelection to restyle
 * the displayed horse. PageUpdateIdle draws the slots, choices and name field each frame, and
 * validating writes the choices through SetHorseData, saves and opens the stud-farm page.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Page to create a new horse.
/// Take the data of the currently selected player profile. So need to be called after.
/// 
/// @NOTE : came from C++ code, there will certainly be a more "Unity like" way to do stuff here.
/// ex : this slotXOffset shit could be done inside unity with differente styles
/// </summary>
public class GUIPageCreationCheval : PageInterface
{
	// Those are self exaplanatory.
	public GameObject DisplayObject;
	public GameObject DisplayObject2;
	public GearAssetsLoader displayHorse;
	public GameObject horsePivot;
	public Camera Camera3D;
	
	/// <summary>
	/// Layout rectangles and start times for the animated GUI controls; each timing is handed to
	/// the PageInterface draw helpers with its control.
	/// </summary>
	public Rect validateRect;
	public float validateTiming;

	public Rect backRect;
	public float backTiming;

	public Rect textfieldRect;
	public float textfieldTiming;

	private string horseName;
	private string defaultHorseName;

	/// <summary>
	/// Chosen in PageOpen from presetLevelFilter; it decides where Back leads and where the
	/// finished horse is stored.
	/// </summary>
	private enum Mode
	{
		Profile,	// From profile creation
		BuyHorse	// From shop
	};

	/// <summary>
	/// Order of the slots: it indexes selections, selectionsOffset, selectionsCount, itemInfos and
	/// slotTooltips. SlotMax is the count (six), not a slot.
	/// </summary>
	private enum Slot
	{
		Race,
		Robe,
		Entete,
		Sexe,
		Balzane,
		Caracs,
		SlotMax
	};

	public Texture[] slotImages;
	public Rect slotRect;
	public int slotXOffset;
	public int slotYOffset;
	public float slotTiming;
	public float slotTimingOffset;
	/// <summary>
	/// m_Timer at the last SelectSlot call; DrawPresets starts its bar animation from it.
	/// </summary>
	private float slotOnOpenTiming;

	public Rect choicesRect;
	public int choicesXOffset;
	public float choicesTiming;
	public float choicesTimingOffset;
	/// <summary>
	/// Built in Start in Slot order. DrawSlots reads it for each slotImages entry while the
	/// per-slot arrays are indexed up to Slot.Caracs, so slotImages needs exactly six entries.
	/// </summary>
	private string[] slotTooltips;
	private Slot selectedSlot;

	Mode currentMode;
	
	// datas
	private int[] selections;
	/// <summary>
	/// First index of the visible page of four choices for each slot; it moves in steps of 4.
	/// </summary>
	private int[] selectionsOffset;
	/// <summary>
	/// Number of choices for each slot, filled by UpdateSlotsChoices; the Robe count changes with
	/// the selected race.
	/// </summary>
	private int[] selectionsCount;

	public Rect selectionsRect;
	public int selectionXOffset;
	public Rect[] selectionArrowsRect;

	private CaracsIcons caracsIcons;
	
	
	private GUIPageNewProfileScreen pageNewProfile;
	
	/// <summary>
	/// Set by the caller before opening: 0 means profile creation and is turned into 1 on open. Any
	/// other value is a preset level for buying, and its price is refunded on Back.
	/// </summary>
	public int presetLevelFilter = 1;
	public Rect presetsIconsRect;
	public Rect presetsBarsRect;
	public int presetsYOffset;
	public int presetsBarsXOffset;
	public float presetsTiming;
	public float presetsTimingOffset;

	/// <summary>
	/// Filtered copies of the HorseDB data, in the same order as the matching itemInfos lists, so a
	/// selection index addresses both.
	/// </summary>
	private List<HorseDB.Preset> presets = new List<HorseDB.Preset>();
	private List<HorseDB.Horse_race> races = new List<HorseDB.Horse_race>();
	private List<HorseDB.Horse_coat> coats = new List<HorseDB.Horse_coat>();
	private List<HorseDB.Horse_stripe> stripes = new List<HorseDB.Horse_stripe>();
	private List<HorseDB.Horse_sock> socks = new List<HorseDB.Horse_sock>();

	public struct itemInfo {
		public itemInfo(string tooltip_, string iconName_)
		{
			tooltip = tooltip_;
			iconName = iconName_;
		}

		public string tooltip;
		public string iconName;
	}
	
	/// <summary>
	/// One list of choice entries per Slot, created in Awake; the tooltip is a localization key and
	/// the icon name is a key into icons.
	/// </summary>
	private List<List<itemInfo> > itemInfos = new List<List<itemInfo> >();

	/// <summary>
	/// Icons keyed by texture name, loaded once in LoadIcons.
	/// </summary>
	private Dictionary<string,Texture2D> icons = new Dictionary<string,Texture2D>();

	/// <summary>
	/// Top-to-bottom row order of the stat rows in DrawPresets.
	/// </summary>
	private HorseCarac[] orderedDraw = new HorseCarac[]{HorseCarac.Endurance, HorseCarac.Saut, HorseCarac.Vitesse};


	public void Start()
	{
		slotTooltips = new string[]{
			LocalizationManager.instance.GetString("GUI_HORSECREATION_RACE"),
			LocalizationManager.instance.GetString("GUI_HORSECREATION_COAT"),
			LocalizationManager.instance.GetString("GUI_HORSECREATION_HEADER"),
			LocalizationManager.instance.GetString("GUI_HORSECREATION_GENDER"),
			LocalizationManager.instance.GetString("GUI_HORSECREATION_SOCK"),
			LocalizationManager.instance.GetString("GUI_HORSECREATION_TEMPERAMENT")
		};

	}
	
	/// <summary>
	/// Mode must be settled before the profile is picked, because profile creation reads the
	/// profile under construction.
	/// </summary>
	public override void PageOpen()
	{
		base.PageOpen();
		DisplayObject.transform.position=new Vector3(512,384,0);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();	
		SendMessage("StartUVAnim");

		// Presets levels WTF
		if(presetLevelFilter==0)
		{
			// Resetting the filter to 1 makes the next open default to buy mode unless the caller
			// sets 0 again, and level-1 presets are used for the new profile.
			presetLevelFilter = 1;
			currentMode = Mode.Profile;
		}
		else
		{
			currentMode = Mode.BuyHorse;
		}

		//Horse display
		displayHorse.transform.parent=horsePivot.transform;
		displayHorse.transform.localPosition=Vector3.zero;
		displayHorse.transform.localRotation=Quaternion.identity;
		displayHorse.transform.localScale=new Vector3(250,250,250);
		
		displayHorse.transform.Find("HorseStd").animation.Stop();
		displayHorse.transform.Find("HorseStd").animation.Play("C_Trot");
		
		Profile pr = currentMode == Mode.Profile ? pageNewProfile.GetCreationProfile() : ProfilesManager.instance.GetCurrentProfile();
		
		displayHorse.LoadGears(pr, GearAssetsLoader.LoadMode.BareHorse);
		
		
		Camera3D.active=true;
		//
		horseName = string.Copy(defaultHorseName);

		//datas
		selections = new int[slotImages.Length];
		// Selections restart at zero on every open; selectionsCount is kept from Awake and
		// refilled by SelectSlot below.
		selectionsOffset = new int[slotImages.Length];
		
		// firstTime builds every choice list, which OnSelection needs before it can index coats,
		// stripes or socks.
		SelectSlot(Slot.Race, true);
		
		// Applies the default race, blaze and sock to the displayed horse; sex and stats change
		// nothing on the model.
		OnSelection(Slot.Race, selections[(int)Slot.Race]);
		OnSelection(Slot.Entete, selections[(int)Slot.Entete]);
		OnSelection(Slot.Balzane, selections[(int)Slot.Balzane]);

		if(currentMode==Mode.Profile)
		{
			SendMessage("ShowTutoNoCheck", "TUTO_GAMEFLOW_CREATION_CHEVAL");
		}
		
	}

	/// <summary>
	/// Moves both display objects off-screen to y = 2000 instead of disabling them.
	/// </summary>
	public override void  PageClose()
	{
		base.PageClose();
		DisplayObject.transform.position=new Vector3(0,2000,0);
		DisplayObject.animation.Stop();
		DisplayObject2.transform.position=new Vector3(0,2000,0);
		DisplayObject2.animation.Stop();
		SendMessage("ResetHorseForBG");

	}
	
	
	
	
	
	void Awake()
	{
		caracsIcons = ((CaracsIcons)GetComponent("CaracsIcons"));
		pageNewProfile=((GUIPageNewProfileScreen)GetComponent("GUIPageNewProfileScreen"));
		
		defaultHorseName = LocalizationManager.instance.GetString("GUI_HORSECREATION_DEFAULTNAME");
		
		// Sized by slotImages.Length, yet indexed by Slot values up to Caracs (5), so six images
		// are needed.
		selections = new int[slotImages.Length];
		selectionsOffset = new int[slotImages.Length];
		selectionsCount = new int[slotImages.Length];

		//same order than the slot enum
		for(int i = 0; i<(int)Slot.SlotMax; ++i)
		{
			// One empty list per slot, cleared and refilled in UpdateSlotsChoices.
			itemInfos.Add(new List<itemInfo>());
		}
		
		// Run once, as Dictionary.Add throws when a key is added twice.
		LoadIcons();
	
	}

	public override PageInterface.PageResult PageUpdateIdle()
	{
		// name
		GUI.SetNextControlName("HorseNameEntry");
		// The control name set just above lets the focus check near the end of this method keep
		// keyboard focus on this field.
		horseName = DrawTextField(textfieldRect, horseName, 8, textfieldTiming);
		
		// Back button -1 => previous, 1 => shop
		if(DrawRightButton(backRect, 
			new GUIContent(LocalizationManager.instance.GetString("GUI_BACK"), LocalizationManager.instance.GetString("GUI_HORSECREATION_BACK_TOOLTIP")), 
			backTiming, false))
		{
			if(currentMode==Mode.Profile)
			{
				m_PageTarget = (PageInterface)GetComponent("GUIPageNewProfileScreen");
				((MainScript)GetComponent("MainScript")).currentClip=((MainScript)GetComponent("MainScript")).backSound;
				return PageResult.OpenNew;
			}
			else if(currentMode==Mode.BuyHorse)
			{
				// Back in buy mode gives the price of the current preset level back to the current
				// profile's money.
				ProfilesManager.instance.GetCurrentProfile().money+=HorseDB.instance.presetsLevels[presetLevelFilter].Price;
				m_PageTarget = (PageInterface)GetComponent("GUIPageShop");
				((MainScript)GetComponent("MainScript")).currentClip=((MainScript)GetComponent("MainScript")).backSound;
				return PageResult.OpenNew;
			}
		}
		
		DrawSlots();
		
		if(selectedSlot == Slot.Caracs)
			DrawPresets();
		
		DrawSelection();
		
		// horsename ok
		string trimmedHorseName=horseName.Replace(" ", "");



		
		// A name made only of spaces hides the validate button; the name itself is stored
		// untrimmed.
		if(trimmedHorseName.Length>=1 && DrawRightButton(validateRect, LocalizationManager.instance.GetString("GUI_VALIDATE"), validateTiming, false))
		{
			if(currentMode==Mode.Profile)
			{
				Profile currentProfile = pageNewProfile.GetCreationProfile();
				
				HorseProfile newHorse = currentProfile.GetCurrentHorse();

				SetHorseData(newHorse);
				
				ProfilesManager.instance.AddNewProfile(currentProfile);
				((MainScript)GetComponent("MainScript")).currentClip=((MainScript)GetComponent("MainScript")).validMoreSound;
			}
			else if(currentMode==Mode.BuyHorse)
			{
				HorseProfile newHorse = new HorseProfile();
				
				SetHorseData(newHorse);

				// attach predefined items
				foreach(int itemCST in ProfilesManager.instance.GetCurrentProfile().defaultItems)
				{
					// Only non-rider default items go to the bought horse.
					Gear g = GearManager.instance.GetItem(itemCST);
					if(!GearManager.instance.IsRiderSlot(g.Type))
						newHorse.equippedItems.Add(itemCST);
				}
					
				
				ProfilesManager.instance.GetCurrentProfile().AddHorse(newHorse);
				((MainScript)GetComponent("MainScript")).currentClip=((MainScript)GetComponent("MainScript")).buySound;
			}
			// In both modes this runs on ProfilesManager's current profile, after the horse has
			// been added.
			ProfilesManager.instance.GetCurrentProfile().SetPlaceHolderValues();


			ProfilesManager.instance.Save();
			
			// Called in both modes, after the save.
			pageNewProfile.DestroyCreationProfile();
			
			m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			return PageResult.OpenNew;
		}


		DrawTooltip(GUI.tooltip);
		DrawPagename("GUI_SCREEN_HORSECREATION");

		//force focus on horse name text control
		if(GUI.GetNameOfFocusedControl() != "HorseNameEntry")
		{
			// Takes back the focus on every pass, so typing always goes to the name.
			GUI.FocusControl("HorseNameEntry");
		}



		
		return PageInterface.PageResult.Idle;
	}
	



	/// <summary>
	/// Slots fill two rows column by column. Index i goes to column i/2 and row i%2: slot 0 sits at
	/// slotRect, slot 1 one row below it, and slot 2 one column to the right.
	/// </summary>
	void DrawSlots()
	{
		for(int i = 0; i<slotImages.Length; ++i)
		{
			Rect buttonRect = new Rect(slotRect);
			buttonRect.x += (i/2)*(buttonRect.width + slotXOffset);
			buttonRect.y += (i%2)*(buttonRect.height + slotYOffset);
			float buttonTiming = slotTiming+i*slotTimingOffset;

			bool changed;
			// Odd indices use the right-hand toggle style, even ones the left.
			if(i%2==1) // right col
			{
				changed=DrawRightToggle(
					buttonRect, (int)selectedSlot==i, 
					new GUIContent(slotImages[i], slotTooltips[i]),
					buttonTiming);
			}
			else // left col
			{
				changed=DrawToggle(
					buttonRect, (int)selectedSlot==i, 
					new GUIContent(slotImages[i], slotTooltips[i]),
					buttonTiming);
			}

			
			// Clicking the slot already selected does nothing, so its timers and animation do not
			// restart.
			if(changed && selectedSlot!=(Slot)i)
			{
				SelectSlot((Slot)i, false);
			}
		}
	}

	// select the value slot to change
	void SelectSlot(Slot newSlot, bool firstTime)
	{
		// Stored before UpdateSlotsChoices and OnSelection so the preset bars animate from this
		// moment.
		slotOnOpenTiming=m_Timer;
		if(!firstTime)
			SendMessage("StartUVAnimOffset",2.0f);
		selectedSlot=newSlot;
		UpdateSlotsChoices(firstTime);
		// The stats slot shows the second display object and moves the horse model down to y =
		// -2000, out of view.
		if(newSlot == Slot.Caracs)
		{
			DisplayObject2.transform.position=new Vector3(512,384,0);
			DisplayObject2.animation.Stop();
			DisplayObject2.animation.Play();
			displayHorse.transform.localPosition= new Vector3(0,-2000,0);
		}
		else
		{
			DisplayObject2.transform.position=new Vector3(0,2000,0);
			DisplayObject2.animation.Stop();
			displayHorse.transform.localPosition=Vector3.zero;
		}

		OnSelection(newSlot, selections[(int)newSlot]);

	}
	
	void DrawSelection()
	{
		// Paging by four. With 10 choices at offset 0, items 0 to 3 show and only the right arrow
		// appears. At offset 8 only items 8 and 9 show, since 8 + 4 is not below 10.
		if(selectionsOffset[(int)selectedSlot]!=0)
		{
			if(DrawLeftArrow(selectionArrowsRect[0], 0.0f))
				selectionsOffset[(int)selectedSlot]-=4;
		}
		
		if(selectionsOffset[(int)selectedSlot]+4<selectionsCount[(int)selectedSlot])
		{
			if(DrawRightArrow(selectionArrowsRect[1], 0.0f))
				selectionsOffset[(int)selectedSlot]+=4;
		}	
		
		float tim =choicesTiming;
		// Draws at most four entries, fewer on the last page; tim staggers their appearance by
		// choicesTimingOffset.
		for(int i = 0; i<4 && i < selectionsCount[(int)selectedSlot]-selectionsOffset[(int)selectedSlot]; ++i)
		{	
			Rect buttonRect= new Rect(choicesRect);
			buttonRect.x+=choicesXOffset*i;
			bool toggle = i+selectionsOffset[(int)selectedSlot]==selections[(int)selectedSlot];
			itemInfo item = itemInfos[(int)selectedSlot][i+selectionsOffset[(int)selectedSlot]];
			Texture2D icon=null;
			icons.TryGetValue(item.iconName, out icon);
			string tooltiptxt = LocalizationManager.instance.GetString(item.tooltip);
			
			// The !toggle test ignores clicks on the entry already selected.
			if(DrawRoundToggle(buttonRect, toggle, 
				icon!=null ? new GUIContent(icon, tooltiptxt) : new GUIContent("", tooltiptxt),
				tim) && !toggle)
			{
				selections[(int)selectedSlot]=i+selectionsOffset[(int)selectedSlot];

				// Must run before OnSelection: after a race change it rebuilds coats for the new
				// race and clamps the coat index, which OnSelection then reads.
				UpdateSlotsChoices(false);
				OnSelection(selectedSlot, selections[(int)selectedSlot]);
			}
			tim+=choicesTimingOffset;
		}
	}



	void OnSelection(Slot currentSlot, int selectionIdx)
	{
		// Race and coat reload together from the current selections; selectionIdx is not read.
		if(currentSlot == Slot.Robe || currentSlot == Slot.Race)
		{
			string robe = coats[selections[(int)Slot.Robe]].CONSTANT;
			string race = races[selections[(int)Slot.Race]].CONSTANT;

			displayHorse.ReloadRaceAndCoat(race, robe, false);
		}
		else if(currentSlot == Slot.Entete)
		{
			HorseDB.Horse_stripe hs = stripes[selections[(int)Slot.Entete]];
			
			displayHorse.LoadStripe(hs);
		}
		else if(currentSlot == Slot.Balzane)
		{
			HorseDB.Horse_sock hs = socks[selections[(int)Slot.Balzane]];
			
			displayHorse.LoadSock(hs);
		}

	}

	void LoadIcons()
	{
		// Every Texture2D under this Resources folder is keyed by its asset name.
		Object[] tex = Resources.LoadAll("HorseAssets/CreationChevalIcons", typeof(Texture2D));
		foreach(Object o in tex)
		{
			icons.Add(o.name, (Texture2D)o);
		}
	}

	/// <summary>
	/// Copies the name and the chosen preset stats and looks into the horse; the Slot.Caracs
	/// selection indexes the filtered presets list.
	/// </summary>
	void SetHorseData(HorseProfile newHorse)
	{
		newHorse.name=horseName;

		// preset stats
		newHorse.caracs[(int)HorseCarac.Vitesse] = presets[selections[(int)Slot.Caracs]].Vitesse;
		newHorse.caracs[(int)HorseCarac.Saut] = presets[selections[(int)Slot.Caracs]].Saut;
		newHorse.caracs[(int)HorseCarac.Endurance] = presets[selections[(int)Slot.Caracs]].Endurance;
		
		newHorse.caracsMax[(int)HorseCarac.Vitesse] = presets[selections[(int)Slot.Caracs]].VitesseMax;
		newHorse.caracsMax[(int)HorseCarac.Saut] = presets[selections[(int)Slot.Caracs]].SautMax;
		newHorse.caracsMax[(int)HorseCarac.Endurance] = presets[selections[(int)Slot.Caracs]].EnduranceMax;

		// horse look
		newHorse.robe=coats[selections[(int)Slot.Robe]].CONSTANT;
		newHorse.race=races[selections[(int)Slot.Race]].CONSTANT;
		newHorse.stripe=stripes[selections[(int)Slot.Entete]].CONSTANT;
		newHorse.sock=socks[selections[(int)Slot.Balzane]].CONSTANT;
		// Sex is stored as an index into HorseDB.sexes, not as a constant.
		newHorse.sexe=selections[(int)Slot.Sexe];
	}
	
	/// <summary>
	/// firstTime rebuilds every fixed list from HorseDB. Coats are rebuilt on the first pass and
	/// again while the race or coat slot is selected, since the coats offered depend on the race.
	/// </summary>
	void UpdateSlotsChoices(bool firstTime)
	{
		// Generates fixed datas only in first time
		if(firstTime)
		{
			for(int s = 0; s<(int)Slot.SlotMax; ++s)
				itemInfos[s].Clear();

			presets.Clear();
			int locIdx = 0;
			foreach(HorseDB.Preset p in HorseDB.instance.presets)
			{
				if(p.Level == presetLevelFilter)
				{
					// Preset icons are named by position among the filtered presets, Preset0,
					// Preset1 and so on, not by their index in HorseDB.
					itemInfos[(int)Slot.Caracs].Add(new itemInfo( p.LocalStringCst, "Preset"+locIdx.ToString()));
					presets.Add(p);
					++locIdx;
				}
			}
			selectionsCount[(int)Slot.Caracs] = presets.Count;

			races.Clear();
			foreach(HorseDB.Horse_race ht in HorseDB.instance.races)
			{
				races.Add(ht);
				itemInfos[(int)Slot.Race].Add(new itemInfo(ht.LocalStringContant, ht.CONSTANT));
			}
			selectionsCount[(int)Slot.Race] = races.Count;

			stripes.Clear();
			selectionsCount[(int)Slot.Entete] = HorseDB.instance.stripes.Count;
			foreach(HorseDB.Horse_stripe hs in HorseDB.instance.stripes)
			{
				itemInfos[(int)Slot.Entete].Add(new itemInfo(hs.LocalStringConstant, hs.PictureConstant));
				stripes.Add(hs);
			}

			// Sex entries use the same string as tooltip key and icon name.
			selectionsCount[(int)Slot.Sexe] = HorseDB.instance.sexes.Length;
			foreach(string s in HorseDB.instance.sexes) // meh
			{
				itemInfos[(int)Slot.Sexe].Add(new itemInfo(s,s));
			}

			socks.Clear();
			selectionsCount[(int)Slot.Balzane] = HorseDB.instance.socks.Count;
			foreach(HorseDB.Horse_sock hs in HorseDB.instance.socks)
			{
				itemInfos[(int)Slot.Balzane].Add(new itemInfo(hs.LocalStringConstant, hs.PictureConstant));
				socks.Add(hs);
			}
		}

		// Reads races, so on the first pass the race list must be filled before this block.
		if(firstTime || selectedSlot==Slot.Robe || selectedSlot == Slot.Race)
		{
			HorseDB.Horse_race currentRace = races[selections[(int)Slot.Race]];
			coats.Clear();
			itemInfos[(int)Slot.Robe].Clear();
			
			// Robes: need to select races for each
			foreach(HorseDB.Horse_coat_per_race hcpr in HorseDB.instance.coatPerRace)
			{
				if(hcpr.HorseRaceCONSTANT==currentRace.CONSTANT)
				{	
					HorseDB.Horse_coat hc = HorseDB.instance.coats[hcpr.HorseCoatCONSTANT];
					coats.Add(hc);
					itemInfos[(int)Slot.Robe].Add(new itemInfo(hc.LocalStringConstant, hc.Picture));
				}
			}
			selectionsCount[(int)Slot.Robe] = coats.Count;
			// Falls back to the first coat when the new race offers fewer coats than the old
			// index. For example, index 4 with three coats becomes 0.
			if(selections[(int)Slot.Robe] >= coats.Count)
				selections[(int)Slot.Robe] = 0;
		}
	}
	

	void DrawPresets()
	{
		int i = 0;
		foreach(HorseCarac s in orderedDraw)
		{
			// Every row starts at the same time after slot selection; bars within a row then
			// stagger by presetsTimingOffset.
			float locTiming = slotOnOpenTiming+presetsTiming;

			Rect r =new Rect(presetsIconsRect);
			r.y+=presetsYOffset*i;
			DrawTexture(r, caracsIcons.GetIcon(s), caracsIcons.GetTooltip(s), locTiming,false);
				
			Rect br = new Rect(presetsBarsRect);
			br.y+=presetsYOffset*i;

			// Both values come from the preset chosen in the stats slot.
			int currentMax = presets[selections[(int)Slot.Caracs]].GetMax(s);
			int currentValue = presets[selections[(int)Slot.Caracs]].GetStart(s);
			// Each bar covers caracsIcons.values.Length points. With a length of 5, a max of 12
			// and a start of 7, three bars are drawn with values 7, 2 and -3, stopping when the
			// max falls from 2 to -3.
			while(currentMax > 0)
			{
				locTiming+=presetsTimingOffset;
				caracsIcons.DrawSimple(s, br, currentValue, locTiming-m_Timer);

				currentMax -= caracsIcons.values.Length;
				currentValue-= caracsIcons.values.Length;
				br.x+=presetsBarsXOffset;
			}
			++i;
		}
	}
}
