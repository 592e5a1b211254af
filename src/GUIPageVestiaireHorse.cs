/*
 * Runs the stable screen in two modes: choosing the current horse from the profile, or equipping
 * owned gear on it slot by slot. PageOpen picks the mode, places the 3D horse model and loads its
 * gear. Each idle frame draws the back button, either the locker switch or the slot toggles, a
 * paged row of choice toggles and the characteristic gauges, then the tooltip. Clicks go to
 * OnSelection, which updates the profile and the model. Per-slot state lives in selections, the
 * chosen index in a list, and selectionsOffset, the first index of the visible page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIPageVestiaireHorse : PageInterface
{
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
    public float choicesTiming;
    public float choicesTimingOffset;

    public Rect[] choicesArrowsRect;

    public Rect toLockerButtonRect;
    public Texture toLockerIcon;
    CaracsIcons caracsIcons;

    private enum Mode { SelectHorse, Locker };
    Mode mode = Mode.SelectHorse;
    int riderCarac = 0;

    const string iconsPathName = "HorseAssets/ShopIcons/";
    string[] slotTooltips;

    List<List<Gear>> GearsPerSlot = new List<List<Gear>>();
    List<List<string>> GearsPerSlotTooltips = new List<List<string>>();

    List<Dictionary<string, Texture2D>> GearsPictures = new List<Dictionary<string, Texture2D>>();

    /// <summary>
    /// Snapshot of every full characteristic, refreshed when the gear lists are built and just
    /// before each equip.
    /// </summary>
    int[] oldCaracs = new int[(int)HorseCarac.HorseCaracMax];

    int selectedSlotIdx;
    int[] selections;
    int[] selectionsOffset;
    /// <summary>
    /// Choice toggles per page; a page offset is a multiple of this, e.g. selection 6 gives offset
    /// 6 - 6 % 4 = 4, showing items 4 to 7.
    /// </summary>
    const int numButtons = 4;

    public Rect bonusIconRect;
    public Rect bonusCaracRect;
    public int bonusCaracXOffset;
    public int bonusCaracYOffset;
    public float bonusTiming;
    public float bonusTimingOffset;

    /// <summary>
    /// Order of the three gauge rows, top to bottom.
    /// </summary>
    HorseCarac[] orderedDraw = new HorseCarac[3] { HorseCarac.Endurance, HorseCarac.Saut, HorseCarac.Vitesse };

    /// <summary>
    /// selections and selectionsOffset are sized here, so Awake must run before PageOpen;
    /// slotTooltips needs one entry per slot image, in the same order.
    /// </summary>
    public void Awake()
    {
        selections = new int[slotImages.Length];
        selectionsOffset = new int[slotImages.Length];

        caracsIcons = (CaracsIcons)GetComponent("CaracsIcons");
        slotTooltips = new string[]
		    {
			    LocalizationManager.instance.GetString("GUI_STABLE_SHINBOOTS_TOOLTIP"),
				LocalizationManager.instance.GetString("GUI_STABLE_BELLS_TOOLTIP"),
			    LocalizationManager.instance.GetString("GUI_STABLE_SADDLE_TOOLTIP"),
			    LocalizationManager.instance.GetString("GUI_STABLE_SADDLECLOTH_TOOLTIP"),			    
			    LocalizationManager.instance.GetString("GUI_STABLE_EARNET_TOOLTIP")
		    };
    }

    /// <summary>
    /// Rebuilds the per-slot gear lists from the profile's owned items; owned gear whose type is
    /// not in horseSlots is left out.
    /// </summary>
    public void InitHorseSelections()
    {
        for (int i = 0; i < (int)HorseCarac.HorseCaracMax; i++)
        {
            oldCaracs[i] = ProfilesManager.instance.GetCurrentProfile().GetFullCarac((HorseCarac)i);
        }

        GearsPerSlot.Clear();
        GearsPerSlotTooltips.Clear();
        GearsPictures.Clear();



        for (int i = 0; i < slotImages.Length; i++)
        {
            GearsPerSlot.Add(new List<Gear>());
            GearsPerSlotTooltips.Add(new List<string>());
            GearsPictures.Add(new Dictionary<string, Texture2D>());
        }


        foreach (int currentGearIdx in ProfilesManager.instance.GetCurrentProfile().ownedItems)
        {
            Gear g = GearManager.instance.Gears[currentGearIdx];
            // The slot index is the position of the gear type in horseSlots, which PageOpen
            // expects to match slotImages one for one.
            int slotIdx = Array.IndexOf(GearManager.instance.horseSlots, g.Type);

            if (slotIdx != -1)
            {
                // Count before the Add is the index this gear is about to get, so the equipped
                // item becomes the slot's selection and its page is shown.
                if (ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().equippedItems.Contains(g.Id))
                {
                    selections[slotIdx] = GearsPerSlot[slotIdx].Count;
                    selectionsOffset[slotIdx] = selections[slotIdx] - selections[slotIdx] % numButtons;
                }
                GearsPerSlot[slotIdx].Add(g);
                GearsPerSlotTooltips[slotIdx].Add(LocalizationManager.instance.GetString(g.LocalStringConstant));

                // The empty choice loads the Hide icon instead of its own texture name.
                string textureName = iconsPathName + ((g.LocalStringConstant == "EQUIP_NONE") ? "Hide" : g.TextureName);

                // Pictures are keyed by texture name, and Dictionary.Add throws on a duplicate
                // key, so two owned gears in one slot cannot share a texture name.
                GearsPictures[slotIdx].Add(g.TextureName, (Texture2D)Resources.Load(textureName));


            }

        }

    }

    public override void PageOpen()
    {
        base.PageOpen();
        // Moves the display object into view and restarts its animation; PageClose moves it away
        // to y 2000.
        DisplayObject.transform.position = new Vector3(512f, 384f, 0);
        DisplayObject.animation.Stop();
        DisplayObject.animation.Play();

        SendMessage("StartUVAnim");

        if (slotImages.Length != GearManager.instance.horseSlots.Length)
        {
            Debug.LogError("nb d'images de slots differents du nb de slots");
        }
        mode = Mode.SelectHorse;
        // With one horse or none there is nothing to choose, so the page goes straight to the
        // locker.
        if (ProfilesManager.instance.GetCurrentProfile().Horses.Count <= 1)
        {
            mode = Mode.Locker;
            InitHorseSelections();
        }

        // Horse choice reuses slot 0's selection state, with the current horse index as its
        // selection.
        if (mode == Mode.SelectHorse)
        {
            selectedSlotIdx = 0;
            selections[0] = ProfilesManager.instance.GetCurrentProfile().currentHorseIdx;
            selectionsOffset[0] = selections[0] - selections[0] % numButtons;
        }

        // Reparents the model under the pivot and resets its transform at scale 250 so it appears
        // the same way each time the page opens.
        displayHorse.transform.parent = horsePivot.transform;
        displayHorse.transform.localPosition = Vector3.zero;
        displayHorse.transform.localRotation = Quaternion.identity;
        displayHorse.transform.localScale = new Vector3(250f,250f,250f);
        displayHorse.transform.Find("HorseStd").animation.Stop();
        displayHorse.transform.Find("HorseStd").animation.Play("C_Trot");
        displayHorse.LoadGears(ProfilesManager.instance.GetCurrentProfile(), GearAssetsLoader.LoadMode.EquippedHorse);

        Camera3D.active = true;

        // Read once per open and used as the rider share in every gauge row.
        riderCarac = ProfilesManager.instance.GetCurrentProfile().GetBareRiderCarac();
        SendMessage("ShowTuto", "TUTO_ACTIVITE_ECURIE");
        
    }

    public override void PageClose()
    {

        base.PageClose();

        DisplayObject.transform.position = new Vector3(0f, 2000f, 0f);
        DisplayObject.animation.Stop();
        SendMessage("ResetHorseForBG");
    }

    public override PageResult PageUpdateIdle()
    {

        if (DrawRightButton(backRect, new GUIContent(LocalizationManager.instance.GetString("GUI_BACK"), mode != Mode.Locker ? LocalizationManager.instance.GetString("GUI_STABLE_HORSECHOICE_BACK_TOOLTIP") : LocalizationManager.instance.GetString("GUI_STABLE_BACK_TOOLTIP")), backTiming))
        {
            // Locker changes are saved only on leaving; horse choices are already saved in
            // OnSelection.
            if (mode == Mode.Locker)
            {
                ProfilesManager.instance.Save();
            }
            m_PageTarget = GetComponent("GUIPageHarasScreen") as PageInterface;
            ((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;
            return PageResult.OpenNew;
        }

        if (mode == Mode.SelectHorse)
        {
            if (DrawRightButton(toLockerButtonRect, new GUIContent(LocalizationManager.instance.GetString("GUI_STABLE_HORSEEQUIPMENT"), LocalizationManager.instance.GetString("GUI_STABLE_HORSEEQUIPMENT_TOOLTIP")), 0f))
            {

                // Saves, then builds the gear lists for the chosen horse; only PageOpen sets horse
                // mode again, so this visit stays in the locker.
                ProfilesManager.instance.Save();
                mode = Mode.Locker;
                InitHorseSelections();
            }
        }
        else
        {
            // Slots are drawn before the choices so a slot clicked this frame already drives the
            // list below.
            DrawSlots();
        }
        DrawSelection();

        // Drawn last so GUI.tooltip reflects the controls drawn this frame.
        DrawCustomTooltip();

        if (mode == Mode.SelectHorse)
        {
            DrawPagename("GUI_SCREEN_HORSECHOICE");
        }
        else
        {
            DrawPagename("GUI_SCREEN_STABLE");
        }
        return PageResult.Idle;
    }

    void DrawSlots()
    {


        for (int i = 0; i < slotImages.Length; i++)
        {
            Rect posToDisplay = new Rect(slotRect);
            // Slots form two rows, even indexes on top and odd below, and each pair steps left:
            // slot 3 moves left by width plus slotXOffset and down by height plus slotYOffset.
            posToDisplay.x -= (i / 2) * (posToDisplay.width + slotXOffset);
            posToDisplay.y += (i % 2) * (posToDisplay.height + slotYOffset);

            float slotTime = slotTiming + i * slotTimingOffset;

            // Even slots use DrawToggle and odd slots DrawRightToggle; clicking the slot already
            // selected changes nothing.
            bool clic = (i % 2 == 0) ? DrawToggle(posToDisplay, (selectedSlotIdx == i), new GUIContent(slotImages[i], slotTooltips[i]), slotTime) :
            DrawRightToggle(posToDisplay, (selectedSlotIdx == i), new GUIContent(slotImages[i], slotTooltips[i]), slotTime);

            if (clic && selectedSlotIdx != i)
            {
                selectedSlotIdx = i;
            }
        }

    }

    void DrawSelection()
    {
        Profile pf = ProfilesManager.instance.GetCurrentProfile();
        // In horse mode the list is the profile's horses and selectedSlotIdx stays 0, since only
        // DrawSlots changes it.
        int numTotalInventory = pf.Horses.Count;

        if (mode == Mode.Locker)
        {
            numTotalInventory = GearsPerSlot[selectedSlotIdx].Count;
        }

        // The left arrow shows only when a page exists before this one, the right arrow only when
        // items remain past it. With 6 items, offset 0 shows the right arrow, and after a click
        // offset 4 shows two toggles, items 4 and 5.
        if (selectionsOffset[selectedSlotIdx] != 0 && DrawLeftArrow(choicesArrowsRect[0], 0f))
        {
            selectionsOffset[selectedSlotIdx] -= numButtons;
        }

        if (selectionsOffset[selectedSlotIdx] + numButtons < numTotalInventory && DrawRightArrow(choicesArrowsRect[1], 0f))
        {
            selectionsOffset[selectedSlotIdx] += numButtons;
        }


        float toggleTiming = choicesTiming;
        // The second bound stops at the end of the list on a last, partly filled page.
        for (int i = 0; i < numButtons && i < numTotalInventory - selectionsOffset[selectedSlotIdx]; i++)
        {

            Rect posToDisplay = new Rect(choicesRect);
            posToDisplay.x += choicesXOffset * i;
            bool toggleVal = (i + selectionsOffset[selectedSlotIdx] == selections[selectedSlotIdx]);

            GUIContent content = null;
            if (mode == Mode.Locker)
            {
                string txt = GearsPerSlotTooltips[selectedSlotIdx][i + selectionsOffset[selectedSlotIdx]];
                Texture2D pict = GearsPictures[selectedSlotIdx][GearsPerSlot[selectedSlotIdx][i + selectionsOffset[selectedSlotIdx]].TextureName];

                content = new GUIContent("" , pict, txt);
            }
            else
            {
                // Horse toggles carry no text; the name shows only as the tooltip.
                string txt = pf.Horses[i + selectionsOffset[selectedSlotIdx]].name;
                content = new GUIContent("", txt);
            }
            bool clic = DrawRoundToggle(posToDisplay, toggleVal, content, toggleTiming);
            // Clicking the toggle already selected does nothing, so OnSelection runs only on a
            // real change.
            if (clic && !toggleVal)
            {
                selections[selectedSlotIdx] = i + selectionsOffset[selectedSlotIdx];
                OnSelection();
                
            }
            toggleTiming += choicesTimingOffset;
        }

        int cpt = 0;

        // Each row restarts from bonusTiming, so all rows share one timing; the icon uses it
        // before the offset is added and the gauge after.
        foreach (HorseCarac carac in orderedDraw)
        {
            float timing = bonusTiming;
            Rect iconPos = new Rect(bonusIconRect);
            iconPos.y += cpt * bonusCaracYOffset;
            DrawTexture(iconPos, caracsIcons.GetIcon(carac), caracsIcons.GetTooltip(carac), timing);
            Rect caracPos = new Rect(bonusCaracRect);
            caracPos.y += cpt * bonusCaracYOffset;
            timing += bonusTimingOffset;
            int caracMax = pf.GetCurrentHorse().caracsMax[(int)carac];
            int caracBase = pf.GetCurrentHorse().caracs[(int)carac];
            int valueToDisplay = pf.GetFullCarac(carac);
            // Bonus is what remains of the full value after rider and base points, never below 0.
            // Example: full 7, rider 2, base 3 gives 2 green points.
            int bonusOfCarac = Math.Max(0, valueToDisplay - riderCarac - caracBase);
            caracsIcons.DrawFull2(carac, caracPos, bonusCaracXOffset, caracMax, caracBase, riderCarac, bonusOfCarac, timing - m_Timer, bonusTimingOffset);

            cpt++;
        }


    }

    void OnSelection()
    {
        if (mode == Mode.Locker)
        {
            // Refreshed before EquipItem, so it holds the values from before this change.
            for (int i = 0; i < (int)HorseCarac.HorseCaracMax; i++)
            {
                oldCaracs[i] = ProfilesManager.instance.GetCurrentProfile().GetFullCarac((HorseCarac)i);
            }

            Gear selectedGear = GearsPerSlot[selectedSlotIdx][selections[selectedSlotIdx]];
            int oldItemId;
            // EquipItem reports the id it replaced, so only that piece is swapped on the model
            // instead of reloading all gear.
            ProfilesManager.instance.GetCurrentProfile().EquipItem(selectedGear.Id, out oldItemId);
            displayHorse.ReplaceItem(oldItemId, selectedGear.Id);

        }
        else
        {
            ProfilesManager.instance.GetCurrentProfile().currentHorseIdx = selections[selectedSlotIdx];
            // A new horse needs its whole gear set reloaded on the model, and the choice is saved
            // at once.
            ProfilesManager.instance.GetCurrentProfile().SetPlaceHolderValues();

            displayHorse.LoadGears(ProfilesManager.instance.GetCurrentProfile(), GearAssetsLoader.LoadMode.EquippedHorse);
            ProfilesManager.instance.Save();
        }
    }

    void DrawCustomTooltip()
    {
        if (GUI.tooltip != "")
        {
            Gear tooltipedGear = null;
            if (mode == Mode.Locker)
            {
                Rect tooltipPos = new Rect();
                string s = GUI.tooltip;
                // The tooltip string goes through TooltipHelper.extract before matching, so the
                // comparison uses its result, not the raw GUI.tooltip.
                TooltipHelper.extract(ref s, ref tooltipPos);
                // Only the visible page is searched; the first matching name ends the search even
                // when that gear has no bonus.
                for (int i = selectionsOffset[selectedSlotIdx]; i < GearsPerSlot[selectedSlotIdx].Count && i < selectionsOffset[selectedSlotIdx] + numButtons; ++i)
                {
                    if (GearsPerSlotTooltips[selectedSlotIdx][i] == s)
                    {
                        Gear g = GearsPerSlot[selectedSlotIdx][i];
                        if (g.BonusCarac != HorseCarac.Aucun)
                        {
                            tooltipedGear = g;
                        }
                        break;
                    }
                }
            }
            if (tooltipedGear != null)
            {
                // A bonus gear gets a 60 by 60 gauge centred at the bottom of the tooltip text
                // rect: with a width of 200, x moves by 70. The gauge has 5 points and no base or
                // rider share, so only its bonus shows, in green.
                Rect Textpos = DrawTooltip(GUI.tooltip, TextAnchor.UpperCenter);
                Textpos.x += (Textpos.width - 60f) / 2f;
                Textpos.y = (Textpos.y + Textpos.height - 60f);
                Textpos.width = 60f;
                Textpos.height = 60f;
                caracsIcons.DrawFull2(tooltipedGear.BonusCarac, Textpos, 0, 5, 0, 0, tooltipedGear.BonusValue, -m_Timer, 0f);
            }
            else
            {
                DrawTooltip(GUI.tooltip);
            }
        }

    }

}
