/*
 * Runs a shop page that is drawn every frame with immediate-mode GUI. Pressing one of up to three
 * category toggles opens a sub-panel. Choosing a category or slot then rebuilds the list of
 * purchasable gear for that slot, or switches to the horse preset list for the third category.
 * Items are shown six per page, and the selected item's absolute index drives both the description
 * area and the buy button in PageUpdateIdle. Buying gear deducts money, records ownership and
 * saves the profile; buying a preset hands its level to the horse creation page and opens it.
 * categoriesSelected must be set before OnSlotSelected runs, because the rebuild reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPageShop : PageInterface
{
	/// <summary>
	/// In Gear mode the list shows currentSlotGears; in Preset mode it shows presetsLevels.
	/// OnSlotSelected picks the mode from the selected category.
	/// </summary>
	private enum DisplayMode : int
	{
		Gear = 0,
		Preset = 1,
	}

	/// <summary>
	/// tooltip holds the gear's localized name, which is the same text placed in the item button's
	/// GUIContent, so DrawCustomTooltip can map a hovered tooltip back to its gear.
	/// </summary>
	private struct GearInfo
	{
		public string   tooltip;
		public Gear     gear;
	}

	private const int numCategories = 3;
	private const string iconsPathName = "HorseAssets/ShopIcons/";
	
	// OBJECT COMPONENTS
	public GameObject DisplayObject;
	public GameObject DisplaySubObject;
	
	public Rect	backRect;
	public float backTiming;
	
	public Rect	buyRect;
	public float buyTiming;
	
	public Rect moneyRect;
	public float moneyTiming;

	public Rect		categoriesRect;
	public Texture[]	categoriesImages;
	public int		categoriesOffset;
	public float	categoriesTiming;
	public float	categoriesTimingOffset;
	private int		categoriesSelected;

	// slots selectors
	public Rect		slotRect;
	public Texture[]	slotRiderImages;
	public Texture[]	slotHorseImages;
	public int		slotXOffset;
	public int		slotYOffset;
	public float	slotTiming;
	public float	slotTimingOffset;
	/// <summary>
	/// Timer value when the current category was last switched; slot and item widget timings are
	/// added to it so they animate in again on each switch.
	/// </summary>
	private float	slotTimeAtOpen;
	/// <summary>
	/// Timer value when the sub-panel first opened on this visit; the buy button and description
	/// timings are measured from it.
	/// </summary>
	private float	slotTimeAtFirstOpen;
	private int		slotSelected;

	// items selectors
	private List<GearInfo> currentSlotGears = new List<GearInfo>();
	/// <summary>
	/// Icons keyed by gear TextureName, rebuilt together with currentSlotGears in OnSlotSelected.
	/// </summary>
	private Dictionary<string, Texture2D> currentSlotIcons = new Dictionary<string, Texture2D>();
	private int itemlistOffset;
	/// <summary>
	/// Absolute index into the current list, page offset included, or -1 when nothing is selected.
	/// </summary>
	private int itemlistSelectedIdx;
	public Rect		itemDescRect;
	public float	itemDescTiming;
	public Rect[]	itemArrowsRect;
	public float[]	itemArrowTiming;
	public Rect		itemsRect;
	public int		itemsXOffset;
	public int		itemsYOffset;
	public float	itemsTiming;
	public float	itemsTimingOffset;
	private Texture itemTexture;
	public Rect itemTextureRect;
	public float itemTextureTiming;
	
	// strings component
	public Rect playerMoneyIconRect;
	public Texture playerMoneyTexture;
	public Rect itemIconRect;
	public Texture itemIconTexture;
	private bool subPanelOpened;	
	private string[] categoriesTooltips;
	
	private DisplayMode displayMode;

	private CaracsIcons caracsIcons;

	// containers
	Gear.SlotType[][] slotTypes = new Gear.SlotType[numCategories][];
	/// <summary>
	/// Indexed by category: rider slots, horse slots, and an empty array for presets, filled in
	/// Start together with slotTypes.
	/// </summary>
	Texture[][] slotImages = new Texture[numCategories][];
	/// <summary>
	/// presetsLevels and presetsIcons are filled together in PageOpen, so the same index gives a
	/// preset and its icon.
	/// </summary>
	private List<HorseDB.PresetsLevel> presetsLevels = new List<HorseDB.PresetsLevel>();
	List<Texture2D> presetsIcons = new List<Texture2D>();

	// strings storage
	string[][] slotTooltips = new string[numCategories][] {
		new string[] { "GUI_LOCKERROOM_GLOVES_TOOLTIP",	// ride
			"GUI_LOCKERROOM_BOOTS_TOOLTIP",
			"GUI_LOCKERROOM_PANTS_TOOLTIP",
			"GUI_LOCKERROOM_HAT_TOOLTIP",
			"GUI_LOCKERROOM_JACKET_TOOLTIP",
			"GUI_LOCKERROOM_TOP_TOOLTIP"
		},
		new string[] { "GUI_STABLE_SHINBOOTS_TOOLTIP",	// horse
			"GUI_STABLE_BELLS_TOOLTIP",
			"GUI_STABLE_SADDLE_TOOLTIP",
			"GUI_STABLE_SADDLECLOTH_TOOLTIP",
			"GUI_STABLE_EARNET_TOOLTIP"
		},	
		new string[] {									// presets
		}
	};
	
	/// <summary>
	/// Shown in the description area while no item is selected; it is set after a gear purchase and
	/// cleared when a new item is picked or the page opens.
	/// </summary>
	string boughtMessage;

	/// <summary>
	/// The third category gets empty slot arrays, so DrawSlotsPanel draws no slot buttons for it
	/// and OnSlotSelected skips the gear scan.
	/// </summary>
	public void Start()
	{
		slotImages[0] = slotRiderImages;
		slotImages[1] = slotHorseImages;
		slotImages[2] = new Texture[0];
		
		slotTypes[0] = GearManager.instance.riderSlots;
		slotTypes[1] = GearManager.instance.horseSlots;
		slotTypes[2] = new Gear.SlotType[0];
		
		categoriesTooltips = new string[] { LocalizationManager.instance.GetString("GUI_SHOP_RIDER_TOOLTIP"), LocalizationManager.instance.GetString("GUI_SHOP_EQUIPMENT_TOOLTIP"), LocalizationManager.instance.GetString("GUI_SHOP_HORSES_TOOLTIP") };

		caracsIcons = (CaracsIcons)GetComponent("CaracsIcons");
	}
	
	/// <summary>
	/// Draws the back button, money and categories, then the slots panel and buy button while a
	/// category is open; leaving sets m_PageTarget and returns OpenNew. The custom tooltip is drawn
	/// last, after every control this frame has had the chance to set GUI.tooltip.
	/// </summary>
	public override PageResult PageUpdateIdle()
	{
		Profile profile = ProfilesManager.instance.GetCurrentProfile();
		
		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;
			return PageResult.OpenNew;
		}
		
		DrawLabel(moneyRect, profile.money.ToString(), moneyTiming);
		DrawTexture(playerMoneyIconRect, playerMoneyTexture, moneyTiming);

		DrawCategories();
		
		// DrawSlotsPanel indexes arrays by categoriesSelected, which only holds a valid category
		// once a press has opened the panel.
		if (subPanelOpened)
		{
			DrawSlotsPanel();
			
			Profile playerProfile = ProfilesManager.instance.GetCurrentProfile();
			
			if (itemlistSelectedIdx >= 0)
			{
				if (displayMode == DisplayMode.Gear)
				{
					GearInfo gearInfo = currentSlotGears[itemlistSelectedIdx];
					// Gear is buyable only when it is affordable and not already owned; otherwise
					// no buy button is drawn.
					bool canBuyIt  = gearInfo.gear.Price <= playerProfile.money && !ProfilesManager.instance.GetCurrentProfile().OwnsItem(gearInfo.gear.Id);
	   	
					if (canBuyIt && DrawButton(buyRect, LocalizationManager.instance.GetString("GUI_SHOP_BUY"), buyTiming + slotTimeAtFirstOpen))
					{
						if (GearManager.instance.IsRiderSlot(gearInfo.gear.Type))
						{		
							playerProfile.hasBoughtRiderItem = true;
						}
						else
						{
							playerProfile.hasBoughtHorseItem = true;
						}
					
						// Clearing the selection makes DrawSlotsPanel show boughtMessage instead
						// of the item description on the following frames.
						itemlistSelectedIdx = -1;
						playerProfile.money -= gearInfo.gear.Price;
						playerProfile.AddOwnedItems(gearInfo.gear.Id);
						// The object name placeholder is set before the bought message is fetched.
						LocalizationManager.instance.SetPlaceHolderValue("%OBJECTNAME%", LocalizationManager.instance.GetString(gearInfo.gear.LocalStringConstant));
						
						boughtMessage = LocalizationManager.instance.GetString("GUI_SHOP_BOUGHT");
						
						// save the profile 
						ProfilesManager.instance.Save();
						
						((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).buySound;
						((MainScript)GetComponent("MainScript")).PlayGuiSound(((MainScript)GetComponent("MainScript")).currentClip);
					}
				}
				else
				{
					HorseDB.PresetsLevel horsePreset = presetsLevels[itemlistSelectedIdx];
					bool canBuyIt = horsePreset.Price <= playerProfile.money;
					
					if (canBuyIt && DrawButton(buyRect, LocalizationManager.instance.GetString("GUI_SHOP_BUY"), buyTiming + slotTimeAtFirstOpen))
					{
						// The preset's price is deducted here, and its level becomes the creation
						// page's preset filter before that page opens.
						playerProfile.money -= horsePreset.Price;
						GUIPageCreationCheval creationChevalScreen = (GUIPageCreationCheval)GetComponent("GUIPageCreationCheval");
						creationChevalScreen.presetLevelFilter = horsePreset.Level;
						m_PageTarget = creationChevalScreen;
						((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
						return PageResult.OpenNew;
					}
				}
			}
		}

		DrawCustomTooltip();	
	
		DrawPagename("GUI_SCREEN_SHOP");
		
		return PageResult.Idle;
	}
	
	public override void PageOpen()
	{
		base.PageOpen();
		
		// The main display is moved onscreen at (512, 384) and its animation is restarted.
		DisplayObject.transform.position = new Vector3(512.0f, 384.0f, 0.0f);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();
		SendMessage("StartUVAnim");

		// The sub-panel is parked offscreen at y 2000 with its Open animation at speed 0, so it
		// stays still until DrawCategories moves it onscreen and sets the speed to 1.
		DisplaySubObject.transform.position = new Vector3(0.0f, 2000.0f, 0.0f);
		DisplaySubObject.animation["Open"].speed = 0.0f;
		DisplaySubObject.animation.Stop();
		DisplaySubObject.animation.Play();
		
		displayMode = DisplayMode.Gear;
		
		// Presets and their icons are reloaded from HorseDB on every open, with icons taken from
		// Resources under HorseAssets/PresetLevels/ and named by each preset's LocalStringCst.
		presetsLevels.Clear();
		presetsIcons.Clear();
	
		// add the presets levels to the db
		foreach (HorseDB.PresetsLevel preset in HorseDB.instance.presetsLevels)
		{
			presetsLevels.Add(preset);
			Texture2D texture = (Texture2D)Resources.Load("HorseAssets/PresetLevels/" + preset.LocalStringCst);
			presetsIcons.Add(texture);
		}
		
		// -1 means no category, so the panel stays closed until a category is pressed.
		categoriesSelected = -1;
		subPanelOpened = false;
		
		// DrawCategories indexes categoriesImages by category, so it needs one texture per
		// category.
		if (categoriesImages.Length != numCategories)
		{
			Debug.LogError("categories Images count false");
		}
	
		SendMessage("ShowTuto"	, "TUTO_ACTIVITE_MAGASIN");

		boughtMessage = "";
	}
	
	/// <summary>
	/// Resets the selection state and parks both display objects offscreen at y 2000, so the next
	/// PageOpen starts from a closed panel.
	/// </summary>
	public override void PageClose()
	{
		base.PageClose();

		categoriesSelected = -1;
		subPanelOpened = false;
		itemTexture = null;
		
		DisplayObject.transform.position = new Vector3(0.0f, 2000.0f, 0.0f);
		DisplaySubObject.transform.position = new Vector3(0.0f, 2000.0f, 0.0f);
	}
	
	/// <summary>
	/// Only two categories are shown until the current chapter reaches 8, after which the presets
	/// category appears. Toggles are laid out in a row: with width 100 and categoriesOffset 10, the
	/// third toggle sits 220 to the right of categoriesRect.x.
	/// </summary>
	public void DrawCategories()
	{
		Profile profile			= ProfilesManager.instance.GetCurrentProfile();
		int		numDispCategs	= 2;
		
		if( profile.GetCurrentChapter() >= 8	)
		{
			numDispCategs=numCategories;
		}
		
		for (int i = 0; i < numDispCategs; ++i)
		{
			Rect tempCategoriesRect = new Rect(categoriesRect);
			tempCategoriesRect.x += i * (tempCategoriesRect.width + categoriesOffset);
			
			float timing = categoriesTiming + i * categoriesTimingOffset;

			bool pressed = DrawRightToggle(tempCategoriesRect, (categoriesSelected == i), new GUIContent(categoriesImages[i], categoriesTooltips[i]), timing);

			// The presets category shows a new badge until the player first switches to it;
			// hasNewHorseBuy is then set and saved.
			if ((i == 2) && !profile.hasNewHorseBuy)
			{
				DrawNewIconBR(tempCategoriesRect, timing);
			}
			
			if (pressed)
			{
				// Pressing the already selected category keeps the current slot and item list;
				// only a switch resets slotSelected to 0 and rebuilds the list through
				// OnSlotSelected.
				bool categorySwitching = categoriesSelected != i;
				categoriesSelected = i;

				if (categorySwitching)
				{
					if ((i == 2) && !profile.hasNewHorseBuy)
					{
						profile.hasNewHorseBuy = true;
						ProfilesManager.instance.Save();
					}

					slotTimeAtOpen = m_Timer;
					
					slotSelected = 0;
					OnSlotSelected();
				}

				// The sub-panel is opened and its animation started only on the first press after
				// PageOpen.
				if (subPanelOpened == false)
				{
					subPanelOpened = true;
					slotTimeAtFirstOpen = m_Timer;
					DisplaySubObject.transform.position = new Vector3(512.0f, 384.0f, 0.0f);
					DisplaySubObject.animation.Stop();
					DisplaySubObject.animation.Play();
					DisplaySubObject.animation["Open"].speed = 1.0f;
					SendMessage("StartUVAnimOffset", 1.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Slot buttons fill columns of two, with index i in column i / 2 and row i % 2, so slot 3 sits
	/// in column 1, row 1. slotTooltips for the category needs at least as many entries as
	/// slotImages, because both are read at index i.
	/// </summary>
	void DrawSlotsPanel()
	{
		for (int i = 0; i < slotImages[categoriesSelected].Length; ++i)
		{
			Rect slotRectTemp = new Rect(slotRect);
			slotRectTemp.x += (i / 2) * (slotRectTemp.width + slotXOffset);
			slotRectTemp.y += (i % 2) * (slotRectTemp.height + slotYOffset);
			
			float timing = slotTimeAtOpen + slotTiming + i * slotTimingOffset;
			
			string localizedTip = LocalizationManager.instance.GetString(slotTooltips[categoriesSelected][i]);
			
			bool pressed;
			
				// Even slots, which form the top row, use the right-aligned toggle style; odd
				// slots use the plain toggle.
				if (0 == (i % 2))
				{
					pressed = DrawRightToggle(slotRectTemp, (slotSelected == i), new GUIContent(slotImages[categoriesSelected][i], localizedTip), timing);
				}
				else
				{
					pressed = DrawToggle(slotRectTemp, (slotSelected == i), new GUIContent(slotImages[categoriesSelected][i], localizedTip), timing);
				}
			
			// Reselecting the current slot does nothing, so the list and its page are kept.
			if (pressed && slotSelected != i)
			{
				slotSelected = i;
				OnSlotSelected();
			}
		}

		int maxCount;

		if (displayMode == DisplayMode.Gear)
		{
			maxCount = currentSlotGears.Count;
		}
		else
		{
			maxCount = presetsLevels.Count;
		}

		// Items page in steps of six: with 14 items the offset goes 0, 6, 12, and the last page
		// shows items 12 and 13. The left arrow appears only off the first page, and the right
		// arrow only when items lie past the current page.
		if (itemlistOffset != 0 && DrawLeftArrow(itemArrowsRect[0], slotTimeAtOpen + itemArrowTiming[0]))
		{
			itemlistOffset -= 6;
		}

		if (itemlistOffset + 6 < maxCount && DrawRightArrow(itemArrowsRect[1], slotTimeAtOpen + itemArrowTiming[1]))
		{
			itemlistOffset += 6;
		}

		Profile profile = ProfilesManager.instance.GetCurrentProfile();

		// Each page is a 3 by 2 grid, with item i in column i % 3 and row i / 3.
		for (int i = 0; (i < 6) && (i + itemlistOffset < maxCount); ++i)
		{
			Rect itemRect = new Rect(itemsRect);
			itemRect.x += (itemRect.width + itemsXOffset) * (i % 3);
			itemRect.y += (itemRect.height + itemsYOffset) * (i / 3);

			float timing = slotTimeAtOpen + itemsTiming + i * itemsTimingOffset;
			bool toggled = (itemlistSelectedIdx == i + itemlistOffset);
			GUIContent contents = null;
			bool alreadySeen = true;

			if (displayMode == DisplayMode.Gear)
			{
				GearInfo gearInfo = currentSlotGears[i + itemlistOffset];
				Gear gear = gearInfo.gear;
				string tooltip = LocalizationManager.instance.GetString(gear.LocalStringConstant);
				
				contents = new GUIContent("", currentSlotIcons[gear.TextureName], tooltip);

				// The seen state is read before this frame's click is handled, so a newly seen
				// item still draws its new badge this frame. Preset items keep alreadySeen true
				// and never get a badge.
				alreadySeen = (-1 != profile.seenInShop.IndexOf(gear.Id));
			}
			else
			{
				string tooltip = LocalizationManager.instance.GetString(presetsLevels[i + itemlistOffset].LocalStringCst);
				contents = new GUIContent("", presetsIcons[i + itemlistOffset], tooltip);
			}

			if (DrawRoundToggle(itemRect, toggled, contents, timing))
			{
				itemlistSelectedIdx = i + itemlistOffset;
				// Clicking the already selected item keeps the selection; only a new pick clears
				// boughtMessage, swaps the preview texture and records the gear as seen.
				if (!toggled)
				{
					if (displayMode == DisplayMode.Gear)
					{
						boughtMessage = "";
						itemTexture = currentSlotIcons[currentSlotGears[itemlistSelectedIdx].gear.TextureName];
						
						if(!alreadySeen)
						{
							profile.seenInShop.Add(currentSlotGears[i + itemlistOffset].gear.Id);
						}
					}
					else
					{
						itemTexture = presetsIcons[itemlistSelectedIdx];
					}
				}
			}
			
			if (displayMode == DisplayMode.Gear)
			{
				if (!alreadySeen)
				{
					DrawNewIconBR(itemRect, timing);
				}
			}
		}

		if (itemlistSelectedIdx >= 0)
		{
			string itemDesc ;
			if (displayMode == DisplayMode.Gear)
			{
				Gear itemGear = currentSlotGears[itemlistSelectedIdx].gear;
				
				itemDesc = itemGear.Price.ToString();
				
				// The owned note takes precedence over the too-expensive note.
				if (profile.OwnsItem(itemGear.Id))
				{
					itemDesc += "\n" + LocalizationManager.instance.GetString("GUI_SHOP_OWNED");
				}
				else if (itemGear.Price > profile.money)
				{
					itemDesc += "\n" + LocalizationManager.instance.GetString("GUI_SHOP_TOOEXPENSIVE");
				}
			}
			else
			{			
				itemDesc = presetsLevels[itemlistSelectedIdx].Price.ToString();
			
				if (presetsLevels[itemlistSelectedIdx].Price > profile.money)
				{
					itemDesc += "\n" + LocalizationManager.instance.GetString("GUI_SHOP_TOOEXPENSIVE");
				}
			}
			
			DrawLabel(itemDescRect, itemDesc, slotTimeAtFirstOpen + itemDescTiming);
				
			if (null != itemTexture)
			{
				DrawTexture(itemTextureRect, itemTexture, itemTextureTiming + slotTimeAtOpen);
			}
			
			DrawTexture(itemIconRect, itemIconTexture, slotTimeAtFirstOpen + itemDescTiming);
		}
		// msg
		else if( boughtMessage != "" )
		{
			// With no selection, the message from the last purchase takes the description's place.
			DrawLabel(itemDescRect, boughtMessage, slotTimeAtFirstOpen + itemDescTiming);
		}
	}
	
	/// <summary>
	/// Resets paging, selection and preview, then rebuilds currentSlotGears and currentSlotIcons
	/// for slotTypes[categoriesSelected][slotSelected]. A gear is listed when it matches the slot
	/// type, is not one of the profile's default items, and its unlock mission is "Initial" or has
	/// a result whose medal reaches Unlock_Medal.
	/// </summary>
	void OnSlotSelected()
	{
		itemlistOffset = 0;
		itemlistSelectedIdx = -1;
		itemTexture = null;
		displayMode = (categoriesSelected != 2) ? DisplayMode.Gear : DisplayMode.Preset;
		
		currentSlotGears.Clear();
		currentSlotIcons.Clear();
		
		if (slotTypes[categoriesSelected].Length > 0)
		{
			GearManager.GearsCollection gears = GearManager.instance.Gears;
			Gear.SlotType type = slotTypes[categoriesSelected][slotSelected];
			
			Profile profile = ProfilesManager.instance.GetCurrentProfile();
			
			foreach (Gear gear in gears)
			{
				// Check if the item is already in the default items list
				if (gear.Type == type && !ProfilesManager.instance.GetCurrentProfile().IsDefaultItem(gear.Id))
				{
					Profile.MissionInfo mi = profile.GetMissionResult(gear.Unlock_Mission);
					if (gear.Unlock_Mission == "Initial" || (null != mi && mi.medal >= gear.Unlock_Medal))
					{
						// visible gear
						GearInfo gearInfo;
						
						gearInfo.gear = gear;
						gearInfo.tooltip = LocalizationManager.instance.GetString(gear.LocalStringConstant);
						currentSlotGears.Add(gearInfo);
					
						string iconName = iconsPathName + gear.TextureName;
						// Keys are texture names, so each listed gear in a slot needs a distinct
						// TextureName, since Dictionary.Add throws on a repeated key.
						currentSlotIcons.Add(gear.TextureName, (Texture2D)Resources.Load(iconName));
					}
				}
			}
		}
	}
	
	// we can't used the default tooltip system, because of the custom gear title
	void DrawCustomTooltip()
	{
		// TooltipHelper.extract is given the tooltip string and a rect by ref, and the text it
		// leaves is compared with the cached gear names. The first matching gear ends the search,
		// and it gets the icon tooltip only if its bonus is not HorseCarac.Aucun.
		if (GUI.tooltip != "")
		{
			// let's check if it's a gear there
			Gear tooltipGear = null;
			Rect tooltipPosition = new Rect();
			string tooltipText = GUI.tooltip;
			
			TooltipHelper.extract(ref tooltipText, ref tooltipPosition);
			
			if (displayMode == DisplayMode.Gear)
			{
				foreach (GearInfo gearInfo in currentSlotGears)
				{
					if (gearInfo.tooltip == tooltipText)
					{
						if (gearInfo.gear.BonusCarac != HorseCarac.Aucun)
						{
							tooltipGear = gearInfo.gear;
						}
						break;
					}
				}
			}
			
			if (null != tooltipGear)
			{
				Rect tooltipPositionEx = DrawTooltip(GUI.tooltip, TextAnchor.UpperCenter);
				// The 60 by 60 icon is centred horizontally and aligned to the bottom of the
				// tooltip box: a box 200 wide at x 100 puts the icon at x 170.
				tooltipPositionEx.x += (tooltipPositionEx.width - 60.0f) / 2.0f;
				tooltipPositionEx.y = tooltipPositionEx.y + tooltipPositionEx.height - 60.0f;
				tooltipPositionEx.width = 60.0f;
				tooltipPositionEx.height = 60.0f;
				caracsIcons.DrawFull2(tooltipGear.BonusCarac, tooltipPositionEx, 0, 5, 0, 0, tooltipGear.BonusValue, -m_Timer, 0.0f);
			}
			else
			{
				DrawTooltip(GUI.tooltip);
			}
		}
	}
}
