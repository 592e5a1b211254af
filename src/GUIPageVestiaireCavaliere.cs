/*
 * Runs the locker-room page where the player picks rider gear for each slot and sees it on a 3D
 * horse preview. PageOpen sorts owned items into parallel per-slot lists of gear, tooltip text and
 * icon, and records the equipped item and its page for each slot. Each frame, PageUpdateIdle draws
 * the slot toggles, then the paged item grid for selectedSlotIdx, then a tooltip. Clicking an
 * unselected item calls OnSelection, which equips it in the profile and swaps it on the preview
 * model. Pressing back saves the profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIPageVestiaireCavaliere : PageInterface
{
	/// <summary>
	/// Resources path prefix for the gear icons.
	/// </summary>
	private const string iconsPathName = "HorseAssets/ShopIcons/";
	/// <summary>
	/// Items shown per page of the grid; selectionsOffset always moves in steps of this.
	/// </summary>
	private const int numButtons = 8;
	public GameObject DisplayObject;
	public GearAssetsLoader displayHorse;
	public GameObject horsePivot;
	public Camera Camera3D;
	
	public Rect textDescRect;
	public float textDescTiming;

	public Texture[] slotImages;
	public Rect slotRect;
	public int slotXOffset;
	public int slotYOffset;
	public float slotTiming;
	public float slotTimingOffset;
	
	public Rect backRect;
	public float backTiming;
	
	public Rect choicesRect;
	public int choicesXOffset;
	public int choicesYOffset;
	public float choicesTiming;
	public float choicesTimingOffset;
	
	public Rect[] choicesArrowsRect;
	
	/// <summary>
	/// These three lists share one slot index. Items in a slot follow ownedItems order, and
	/// pictures are keyed by TextureName.
	/// </summary>
	private List<List<Gear>> GearsPerSlot = new List<List<Gear>>();
	private List<List<string>> GearsPerSlotTooltips = new List<List<string>>();

	private List<Dictionary<string, Texture2D>> GearsPictures = new List<Dictionary<string, Texture2D>>();
	
	private CaracsIcons caracsIcons;
	
	private string [] slotTooltips;
	
	private int selectedSlotIdx;
	
	/// <summary>
	/// selections holds, per slot, the GearsPerSlot index of the chosen item. selectionsOffset
	/// holds the index of the first item on the page shown.
	/// </summary>
	private int[] selections;
	private int[] selectionsOffset;
	
	public Rect bonusIconRect;
	public Rect bonusCaracRect;
	public int bonusCaracXOffset;
	public float bonusTiming;
	public float bonusTimingOffset;

	public void Awake( )
	{
		selections = new int[slotImages.Length];
		selectionsOffset = new int[slotImages.Length];
		
		caracsIcons = (CaracsIcons)GetComponent( "CaracsIcons" );
		
		// DrawSlots reads slotTooltips[slotIdx] for every slot image, so slotImages may have at
		// most these six entries.
		slotTooltips = new string[] { LocalizationManager.instance.GetString("GUI_LOCKERROOM_GLOVES_TOOLTIP"),
									  LocalizationManager.instance.GetString("GUI_LOCKERROOM_BOOTS_TOOLTIP"),
									  LocalizationManager.instance.GetString("GUI_LOCKERROOM_PANTS_TOOLTIP"),
									  LocalizationManager.instance.GetString("GUI_LOCKERROOM_HAT_TOOLTIP"),
									  LocalizationManager.instance.GetString("GUI_LOCKERROOM_JACKET_TOOLTIP"),
									  LocalizationManager.instance.GetString("GUI_LOCKERROOM_TOP_TOOLTIP")
									 };
	}
	
	override public void PageOpen()
	{
		base.PageOpen();
		
		DisplayObject.transform.position = new Vector3(512,384,0);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();
		
		SendMessage( "StartUVAnim" );
		
		// A mismatch is only logged; the page keeps going.
		if (slotImages.Length !=  GearManager.instance.riderSlots.Length)
		{
			Debug.LogError( "nb d'images de slots differents du nb de slots" );
		}
		
		// Re-parents the preview model under the pivot, resets its local transform and scales it
		// to 250.
		displayHorse.transform.parent = horsePivot.transform;
		displayHorse.transform.localPosition = Vector3.zero;
		displayHorse.transform.localRotation = Quaternion.identity;
		displayHorse.transform.localScale = new Vector3(250,250,250);
		displayHorse.transform.Find("HorseStd").animation.Stop();
		displayHorse.transform.Find("HorseStd").animation.Play("K_RiderIdle");
		displayHorse.LoadGears( ProfilesManager.instance.GetCurrentProfile(), GearAssetsLoader.LoadMode.Rider );

		
		Camera3D.active = true;

		// Rebuilt on each open, with one empty entry per slot, so indexing by slot below is valid.
		GearsPerSlot.Clear();
		GearsPerSlotTooltips.Clear();
		GearsPictures.Clear();
		for (int j = 0; j < slotImages.Length; j++)
		{
			GearsPerSlot.Add(new List<Gear>());
			GearsPerSlotTooltips.Add(new List<string>());
			GearsPictures.Add(new Dictionary<string, Texture2D>());
		}
		
		foreach (int itemID in ProfilesManager.instance.GetCurrentProfile().ownedItems)
		{
			Gear gear = GearManager.instance.Gears[itemID];
			// The slot is the gear type's position in riderSlots; -1 means the item is not rider
			// gear and it is skipped.
			int pageNumber = Array.IndexOf(GearManager.instance.riderSlots, gear.Type);
			if (pageNumber != -1)
			{
				if (ProfilesManager.instance.GetCurrentProfile().equippedItems.Contains(gear.Id))
				{
					// This runs before the Add, so Count is the index the gear is about to get.
					// For example, Count 10 gives selection 10 and offset 10 - 10%8 = 8, the
					// second page.
					selections[pageNumber] = GearsPerSlot[pageNumber].Count;
					selectionsOffset[pageNumber] = selections[pageNumber] - selections[pageNumber] % numButtons;
				}
				GearsPerSlot[pageNumber].Add(gear);
				GearsPerSlotTooltips[pageNumber].Add(LocalizationManager.instance.GetString(gear.LocalStringConstant));
				// EQUIP_NONE items show the "Hide" icon but are still keyed by TextureName.
				string texturePath = iconsPathName + (gear.LocalStringConstant=="EQUIP_NONE" ? "Hide" : gear.TextureName);
				// Dictionary.Add throws on a repeated key, so TextureName must be unique within a
				// slot.
				GearsPictures[pageNumber].Add(gear.TextureName, (Texture2D)Resources.Load(texturePath));
			}			
		}
		
		
		
		SendMessage( "ShowTuto", "TUTO_ACTIVITE_VESTIAIRE" );
	}
	
	override public void PageClose()
	{
		base.PageClose();
		DisplayObject.transform.position = new Vector3(0,2000,0);
		DisplayObject.animation.Stop();
		
		SendMessage("ResetHorseForBG");
	}
	
	override public PageResult PageUpdateIdle( )
	{
		if (DrawRightButton( backRect, new GUIContent(LocalizationManager.instance.GetString("GUI_BACK"), LocalizationManager.instance.GetString("GUI_LOCKERROOM_BACK_TOOLTIP")), backTiming ))
		{
			// Saves the equips that OnSelection made to the profile.
			ProfilesManager.instance.Save();
			m_PageTarget = GetComponent<GUIPageHarasScreen>( );
			GetComponent<MainScript>( ).currentClip = GetComponent<MainScript>( ).backSound;
			return PageResult.OpenNew;
		}
		
		DrawSlots( );
		DrawSelection( );
		DrawPagename("GUI_SCREEN_LOCKERROOM");
		
		DrawCustomTooltip( );
					
		return PageResult.Idle;
	}
	
	private void	DrawSlots( )
	{
		float timing = 0;
		for (int slotIdx = 0; slotIdx < slotImages.Length; slotIdx++)
		{
			Rect rect = new Rect( slotRect );
			// Slots fill two rows, and each pair moves one column left. Slot 3 is in column 1 and
			// row 1, shifted left by width+slotXOffset and down by height+slotYOffset.
			rect.x -= (slotIdx/2)*(rect.width + slotXOffset);
			rect.y += (slotIdx%2)*(rect.height + slotYOffset);
			
			timing = slotTiming + slotIdx*slotTimingOffset;
			bool isSelected = DrawToggle( rect, selectedSlotIdx == slotIdx, new GUIContent(slotImages[slotIdx], slotTooltips[slotIdx]), timing );
			if (isSelected && selectedSlotIdx != slotIdx)
			{
				selectedSlotIdx = slotIdx;
			}
		}
	}
	
	private void	DrawSelection( )
	{
		// The left arrow is shown only past the first page, the right one only while items remain
		// beyond this page.
		if (selectionsOffset[selectedSlotIdx] != 0)
			if (DrawLeftArrow( choicesArrowsRect[0] ))
			{
				selectionsOffset[selectedSlotIdx] -= numButtons;
			}
		
		if (selectionsOffset[selectedSlotIdx] + numButtons < GearsPerSlot[selectedSlotIdx].Count)
			if (DrawRightArrow( choicesArrowsRect[1] ))
			{
				selectionsOffset[selectedSlotIdx] += numButtons;
			}
				
		float timing = choicesTiming;
		// Draws at most numButtons items of the current page; Count 11 with offset 8 draws 3.
		for (int i = 0; i < numButtons && i < GearsPerSlot[selectedSlotIdx].Count - selectionsOffset[selectedSlotIdx]; i++)
		{
			Rect rect = new Rect(choicesRect);
			
			// Two columns; i/2 gives the row.
			rect.x += choicesXOffset*(i%2);
			rect.y += choicesYOffset*(i/2);
			
			bool isSelected = (i + selectionsOffset[selectedSlotIdx]) == selections[selectedSlotIdx];
			
			Gear gear = GearsPerSlot[selectedSlotIdx][i + selectionsOffset[selectedSlotIdx]];
			String tooltip = GearsPerSlotTooltips[selectedSlotIdx][i + selectionsOffset[selectedSlotIdx]];
			Texture2D texture = GearsPictures[selectedSlotIdx][gear.TextureName];
			
			if (DrawRoundToggle( rect, isSelected, new GUIContent("", texture, tooltip), timing))
			{
				// Clicking the item that is already selected does nothing.
				if (!isSelected)
				{
					selections[selectedSlotIdx] = (i + selectionsOffset[selectedSlotIdx]);
					OnSelection( );
				}
			}

			timing += choicesTimingOffset;
		}
		
		// Needs a non-empty slot list with selections in range, which PageOpen sets from the
		// equipped item.
		Gear selectedGear = GearsPerSlot[selectedSlotIdx][selections[selectedSlotIdx]];
		DrawLabel(textDescRect, LocalizationManager.instance.GetString( selectedGear.LocalStringConstant), textDescTiming);
		
		Profile profile = ProfilesManager.instance.GetCurrentProfile( );
		
		// The bonus shown is the full rider value minus the bare value.
		int currentCarac = profile.GetBareRiderCarac( );
		int totalCarac = profile.GetFullRiderCarac( );
		
		caracsIcons.DrawFull2( HorseCarac.HorseCaracMax,
								bonusCaracRect,
								bonusCaracXOffset,
								profile.GetMaxRiderCarac( ),
								0,
								currentCarac,
								totalCarac - currentCarac,
								bonusTiming - m_Timer,
								bonusTimingOffset );
	}
	
	private void	OnSelection( )
	{
		// EquipItem reports the item it replaced, so the preview can swap that model for the new
		// one.
		Gear gear = GearsPerSlot[selectedSlotIdx][selections[selectedSlotIdx]];
		int oldItemId;
		ProfilesManager.instance.GetCurrentProfile().EquipItem(gear.Id, out oldItemId);
		displayHorse.ReplaceItem(oldItemId, gear.Id );
	}
	
	private void			DrawCustomTooltip( )
	{
		// GUI.tooltip is the tooltip of the control under the mouse in Unity's immediate-mode GUI.
		if (GUI.tooltip != "")
		{		
			Gear gear = null;
			
			Rect tipRect = new Rect( );
			
			string desc = GUI.tooltip;
			// Updates desc and tipRect through ref, so desc can be compared with the stored item
			// tooltips.
			TooltipHelper.extract( ref desc, ref tipRect );
			
			// Only items on the current page are checked; the first matching tooltip decides, and
			// a match with no bonus stops the search.
			for (int i = selectionsOffset[selectedSlotIdx]; i < GearsPerSlot[selectedSlotIdx].Count && i < selectionsOffset[selectedSlotIdx] + numButtons; i++)
			{
				if (GearsPerSlotTooltips[selectedSlotIdx][i] == desc)
				{
					Gear g = GearsPerSlot[selectedSlotIdx][i];
					if (g.BonusCarac != HorseCarac.Aucun)
					{
						gear = g;
					}
					break;
				}
			}
			if (gear != null)
			{
				Rect actualSize = DrawTooltip( GUI.tooltip, TextAnchor.UpperCenter );
				
				// Fits a 60x60 box, centred horizontally at the bottom of the drawn tooltip. A
				// 200-wide tooltip moves x by 70.
				actualSize.x += (actualSize.width - 60f)/2f;
				actualSize.y = actualSize.y + actualSize.height - 60f;
				actualSize.width = 60f;
				actualSize.height = 60f;

				caracsIcons.DrawFull2( gear.BonusCarac,
										actualSize,
										0,
										5,
										0,
										0,
										gear.BonusValue,
										-m_Timer,
										0 );
			}
			else
			{
				DrawTooltip( GUI.tooltip );
			}
		}
	}
}	
