// Scene_MainMenu: the object holding MainScript, every menu page, CaracsIcons and the confirmation popup, with their
// inspector values (rects on the 1024x768 screen, timings, placeholder textures and sounds); the background music;
// the animated backdrops (DisplayObject, DisplayObject2, DisplaySubObject, InfoBubble); the display horse
// (GearAssetsLoader, its "HorseStd" model and a placeholder for each mesh that the horse and gear data name), the
// race templates it takes meshes from, Camera3D and the UV material.
// `show` also prints the display horse's visible meshes with their textures: "horse: MESH (TEXTURE + ...), ...".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the main-menu scene from code: every menu page is a component on one "MainMenu" object,
/// and all pages share one set of backdrops, one display horse, one pivot and one 3D camera.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Mesh names the display horse always gets, whatever the race and gear data hold; DisplayHorse
    /// adds these to the race and gear names and then drops duplicates, so a name listed here and
    /// in the data still yields one child object.
    /// </summary>
    static readonly string[] FixedMeshes =
    {
        "Rider_Cils-Tail", "Rider_Head_Mesh", "Rider_Eye_Mesh", "HorseMane_Mesh", "HorseMane2_Mesh", "HorseFur_Mesh", "HorseHorn_Mesh",
        "Bridle_R_Mesh", "Bridle_L_Mesh", "Bridle_Mesh", "Bridle_Hands_R_Mesh", "Bridle_Hands_L_Mesh", "Stirrup_R_Foot_Mesh",
        "Stirrup_L_Foot_Mesh", "SaddleCSO_Mesh", "SaddleDressage_Mesh", "Rider_BootsCB_02_Mesh", "Rider_Boots_01_Mesh",
    };

    /// <summary>
    /// Order matters here: the backdrops, pivot, camera and horse are made first because the page
    /// fields point at them. The shop and mission-choice pages are filled before the locker, stable
    /// and trophy pages, which reuse their image arrays. DisplayHorse reads GearManager.instance
    /// and HorseDB.instance, so both must be loaded before this runs.
    /// </summary>
    public static void Build()
    {
        GameObject menu = new GameObject("MainMenu");
        menu.AddComponent<AudioSource>();
        Camera camera3D = new GameObject("Camera3D").AddComponent<Camera>();
        // Each backdrop is parked at y = 2000 with a one-shot clip that does not play by itself;
        // the first argument names the object and the second names the clip.
        GameObject display = Backdrop("DisplayObject", "DisplayOpen");
        GameObject display2 = Backdrop("DisplayObject2", "DisplayPresetsOpen");
        GameObject subDisplay = Backdrop("DisplaySubObject", "Open");
        GameObject bubble = Backdrop("InfoBubble", "InfoBubbleOpen");
        // The info bubble carries a second one-shot clip, "tooltip" (2 s), next to its
        // "InfoBubbleOpen" clip.
        bubble.animation.AddClip(new AnimationClip { name = "tooltip", length = 2f, wrapMode = WrapMode.Once }, "tooltip");
        GameObject horseRoot = new GameObject("DisplayHorseRoot");
        GameObject pivot = new GameObject("HorsePivot");
        GearAssetsLoader horse = DisplayHorse(horseRoot);

        GameObject bgMusic = new GameObject("BgMusic");
        bgMusic.AddComponent<AudioSource>();
        BgMusicsManager music = bgMusic.AddComponent<BgMusicsManager>();
        // One clip per MusicEnum name, in the order Enum.GetNames returns them, which is the order
        // of the underlying values. For a member named TitleScreen, the clip is
        // "Music_TitleScreen", lasting 120 s.
        music.musics = System.Enum.GetNames(typeof(BgMusicsManager.MusicEnum)).Select(n => Clip("Music_" + n, 120f)).ToArray();
        // Jingle order is bronze, silver, mission start.
        music.jingles = new[] { Clip("Jingle_Bronze", 3f), Clip("Jingle_Silver", 3f), Clip("Jingle_MissionStart", 3f) };

        // Rect is a struct, so each page gets its own copy of this back-button position: 30,630
        // with size 180x70 in the 1024x768 layout.
        Rect back = new Rect(30, 630, 180, 70);

        // The four title buttons get timings that rise by 0.1 per button, from 0.1 for the
        // profiles button to 0.4 for quit.
        GUIPageTitleScreen title = menu.AddComponent<GUIPageTitleScreen>();
        title.DisplayObject = display;
        title.musicName = BgMusicsManager.MusicEnum.TitleScreen;
        title.toProfilesRect = new Rect(712, 170, 260, 70);
        title.toProfilesTiming = 0.1f;
        title.playRect = new Rect(387, 320, 250, 90);
        title.playTiming = 0.2f;
        title.optionsRect = new Rect(52, 600, 220, 70);
        title.optionsTiming = 0.3f;
        title.quitRect = new Rect(752, 600, 220, 70);
        title.quitTiming = 0.4f;

        GUIPageProfileScreen profiles = menu.AddComponent<GUIPageProfileScreen>();
        profiles.DisplayObject = display;
        profiles.musicName = BgMusicsManager.MusicEnum.ProfileScreen;
        profiles.profileButtonsRect = new Rect(512, 90, 300, 100);
        profiles.profileButtonsMargin = 20;
        profiles.profileButtonsTiming = 0.1f;
        profiles.profileButtonsTimingOffset = 0.05f;
        profiles.textRect = new Rect(212, 450, 600, 50);
        profiles.newProfileRect = new Rect(212, 520, 280, 70);
        profiles.newProfileTiming = 0.3f;
        profiles.deleteProfileRect = new Rect(532, 520, 280, 70);
        profiles.deleteProfileTiming = 0.35f;
        profiles.backRect = back;
        profiles.backTiming = 0.4f;

        // The new-profile, creation, locker and stable pages all receive the same horse, pivot and
        // Camera3D instances.
        GUIPageNewProfileScreen newProfile = menu.AddComponent<GUIPageNewProfileScreen>();
        newProfile.DisplayObject = display;
        newProfile.displayHorse = horse;
        newProfile.horsePivot = pivot;
        newProfile.Camera3D = camera3D;
        newProfile.musicName = BgMusicsManager.MusicEnum.NewProfileScreen;
        newProfile.textfieldRect = new Rect(362, 250, 300, 50);
        newProfile.textfieldTiming = 0.1f;
        newProfile.tooltipRect = new Rect(262, 320, 500, 80);
        newProfile.tooltipTiming = 0.2f;
        newProfile.validateRect = new Rect(412, 430, 200, 70);
        newProfile.validateTiming = 0.3f;
        newProfile.backRect = back;
        newProfile.backTiming = 0.4f;

        GUIPageCreationCheval creation = menu.AddComponent<GUIPageCreationCheval>();
        creation.DisplayObject = display;
        creation.DisplayObject2 = display2;
        creation.displayHorse = horse;
        creation.horsePivot = pivot;
        creation.Camera3D = camera3D;
        creation.textfieldRect = new Rect(362, 60, 300, 50);
        creation.textfieldTiming = 0.1f;
        // Six slot images, in the order race, coat, stripe, sex, sock, preset.
        creation.slotImages = Textures("Slot_Race", "Slot_Coat", "Slot_Stripe", "Slot_Sex", "Slot_Sock", "Slot_Preset");
        creation.slotRect = new Rect(40, 150, 100, 100);
        creation.slotXOffset = 10;
        creation.slotYOffset = 10;
        creation.slotTiming = 0.1f;
        creation.slotTimingOffset = 0.05f;
        creation.choicesRect = new Rect(560, 500, 90, 90);
        creation.choicesXOffset = 100;
        creation.choicesTiming = 0.2f;
        creation.choicesTimingOffset = 0.05f;
        // Two arrow rects, 50x50 each: the first at x 495 and the second at x 960, both at y 520.
        creation.selectionArrowsRect = new[] { new Rect(495, 520, 50, 50), new Rect(960, 520, 50, 50) };
        creation.presetsIconsRect = new Rect(560, 150, 60, 60);
        creation.presetsBarsRect = new Rect(640, 150, 60, 60);
        creation.presetsYOffset = 80;
        creation.presetsBarsXOffset = 70;
        creation.presetsTiming = 0.1f;
        creation.presetsTimingOffset = 0.05f;
        creation.validateRect = new Rect(794, 630, 200, 70);
        creation.validateTiming = 0.4f;
        creation.backRect = back;
        creation.backTiming = 0.4f;

        // The hub is two rows of four 140 px tiles, with x stepping by 200 (140, 340, 540, 740)
        // and the rows at y 150 and 360. Tiles in the same column share a timing (0.1, 0.15, 0.2,
        // 0.25 from left to right), set through chained assignments.
        GUIPageHarasScreen hub = menu.AddComponent<GUIPageHarasScreen>();
        hub.DisplayObject = display;
        hub.InfoBubble = bubble;
        hub.musicName = BgMusicsManager.MusicEnum.HarasScreen;
        hub.strollRect = new Rect(140, 150, 140, 140);
        hub.strollImage = Texture("Haras_Stroll");
        hub.csoRect = new Rect(340, 150, 140, 140);
        hub.csoImage = Texture("Haras_Jumping");
        hub.crossRect = new Rect(540, 150, 140, 140);
        hub.crossImage = Texture("Haras_Cross");
        hub.trophyRect = new Rect(740, 150, 140, 140);
        hub.trophyImage = Texture("Haras_Trophies");
        hub.nurturingRect = new Rect(140, 360, 140, 140);
        hub.nurturingImage = Texture("Haras_Nurturing");
        hub.shopRect = new Rect(340, 360, 140, 140);
        hub.shopImage = Texture("Haras_Shop");
        hub.lockerRect = new Rect(540, 360, 140, 140);
        hub.lockerImage = Texture("Haras_LockerRoom");
        hub.stableRect = new Rect(740, 360, 140, 140);
        hub.stableImage = Texture("Haras_Stable");
        hub.strollTiming = hub.nurturingTiming = 0.1f;
        hub.csoTiming = hub.shopTiming = 0.15f;
        hub.crossTiming = hub.lockerTiming = 0.2f;
        hub.trophyTiming = hub.stableTiming = 0.25f;
        hub.textLabel = new Rect(212, 540, 600, 60);
        hub.textLabelTiming = 0.3f;
        hub.backRect = back;
        hub.backTiming = 0.4f;

        GUIPageChoixSetting setting = menu.AddComponent<GUIPageChoixSetting>();
        setting.DisplayObject = display;
        setting.eurRect = new Rect(150, 300, 300, 100);
        setting.eurTiming = 0.1f;
        setting.usaRect = new Rect(574, 300, 300, 100);
        setting.usaTiming = 0.2f;
        setting.backRect = back;
        setting.backTiming = 0.4f;

        GUIPageChoixEpreuve epreuve = menu.AddComponent<GUIPageChoixEpreuve>();
        epreuve.DisplayObject = display;
        epreuve.missionRect = new Rect(240, 90, 460, 60);
        epreuve.medalRect = new Rect(720, 90, 60, 60);
        epreuve.difficultyRect = new Rect(800, 90, 60, 60);
        epreuve.missionYOffset = 75;
        epreuve.missionTiming = 0.1f;
        epreuve.missionTimingOffset = 0.05f;
        // Medal images are indexed none, bronze, silver, gold, four in all; the trophy page reuses
        // this same array.
        epreuve.medalImages = Textures("Medal_None", "Medal_Bronze", "Medal_Silver", "Medal_Gold");
        epreuve.difficultyImages = Textures("Difficulty_Light", "Difficulty_Normal", "Difficulty_Strong");
        epreuve.backRect = back;
        epreuve.backTiming = 0.4f;

        GUIPageChoixNurter nurter = menu.AddComponent<GUIPageChoixNurter>();
        nurter.DisplayObject = display;
        nurter.cleanRect = new Rect(150, 300, 300, 100);
        nurter.cleanTiming = 0.1f;
        nurter.foamRect = new Rect(574, 300, 300, 100);
        nurter.foamTiming = 0.2f;
        nurter.backRect = back;
        nurter.backTiming = 0.4f;

        GUIPageCredits credits = menu.AddComponent<GUIPageCredits>();
        credits.DisplayObject = display;
        credits.backRect = back;
        credits.backTiming = 0.4f;

        GUIPageShop shop = menu.AddComponent<GUIPageShop>();
        shop.DisplayObject = display;
        shop.DisplaySubObject = subDisplay;
        shop.categoriesRect = new Rect(40, 30, 120, 120);
        shop.categoriesImages = Textures("Shop_Rider", "Shop_Equipment", "Shop_Horses");
        shop.categoriesOffset = 20;
        shop.categoriesTiming = 0.1f;
        shop.categoriesTimingOffset = 0.05f;
        shop.slotRect = new Rect(40, 200, 100, 100);
        shop.slotRiderImages = Textures("Slot_Gloves", "Slot_Boots", "Slot_Pants", "Slot_Hat", "Slot_Jacket", "Slot_Top");
        shop.slotHorseImages = Textures("Slot_ShinBoots", "Slot_Bells", "Slot_Saddle", "Slot_SaddleCloth", "Slot_EarNet");
        shop.slotXOffset = 10;
        shop.slotYOffset = 10;
        shop.slotTiming = 0.1f;
        shop.slotTimingOffset = 0.05f;
        shop.itemsRect = new Rect(420, 200, 100, 100);
        shop.itemsXOffset = 20;
        shop.itemsYOffset = 20;
        shop.itemsTiming = 0.1f;
        shop.itemsTimingOffset = 0.05f;
        // The two item arrows and their two timings are parallel arrays, left then right.
        shop.itemArrowsRect = new[] { new Rect(360, 285, 50, 50), new Rect(790, 285, 50, 50) };
        shop.itemArrowTiming = new[] { 0.3f, 0.3f };
        shop.itemDescRect = new Rect(420, 460, 300, 60);
        shop.itemDescTiming = 0.2f;
        shop.itemIconRect = new Rect(360, 465, 50, 50);
        shop.itemIconTexture = Texture("Shop_Price");
        shop.itemTextureRect = new Rect(860, 200, 140, 140);
        shop.itemTextureTiming = 0.2f;
        shop.moneyRect = new Rect(840, 40, 150, 50);
        shop.moneyTiming = 0.1f;
        shop.playerMoneyIconRect = new Rect(780, 40, 50, 50);
        shop.playerMoneyTexture = Texture("Shop_Money");
        shop.buyRect = new Rect(794, 540, 200, 70);
        shop.buyTiming = 0.2f;
        shop.backRect = back;
        shop.backTiming = 0.4f;

        GUIPageVestiaireCavaliere locker = menu.AddComponent<GUIPageVestiaireCavaliere>();
        locker.DisplayObject = display;
        locker.displayHorse = horse;
        locker.horsePivot = pivot;
        locker.Camera3D = camera3D;
        // This assigns the shop's array reference, not a copy, so locker and shop hold the same
        // Texture[] and a change to one element shows on both pages.
        locker.slotImages = shop.slotRiderImages;
        locker.slotRect = new Rect(880, 100, 100, 100);
        locker.slotXOffset = 10;
        locker.slotYOffset = 10;
        locker.slotTiming = 0.1f;
        locker.slotTimingOffset = 0.05f;
        locker.choicesRect = new Rect(40, 80, 90, 90);
        locker.choicesXOffset = 100;
        locker.choicesYOffset = 100;
        locker.choicesTiming = 0.1f;
        locker.choicesTimingOffset = 0.05f;
        locker.choicesArrowsRect = new[] { new Rect(40, 490, 50, 50), new Rect(180, 490, 50, 50) };
        locker.textDescRect = new Rect(660, 340, 330, 50);
        locker.textDescTiming = 0.2f;
        locker.bonusIconRect = new Rect(660, 410, 60, 60);
        locker.bonusCaracRect = new Rect(730, 410, 60, 60);
        locker.bonusCaracXOffset = 70;
        locker.bonusTiming = 0.2f;
        locker.bonusTimingOffset = 0.05f;
        locker.backRect = back;
        locker.backTiming = 0.4f;

        GUIPageVestiaireHorse stable = menu.AddComponent<GUIPageVestiaireHorse>();
        stable.DisplayObject = display;
        stable.displayHorse = horse;
        stable.horsePivot = pivot;
        stable.Camera3D = camera3D;
        // As with the locker, the stable shares the shop's horse-slot array instance (five
        // entries).
        stable.slotImages = shop.slotHorseImages;
        stable.slotRect = new Rect(880, 100, 100, 100);
        stable.slotXOffset = 10;
        stable.slotYOffset = 10;
        stable.slotTiming = 0.1f;
        stable.slotTimingOffset = 0.05f;
        stable.choicesRect = new Rect(100, 460, 90, 90);
        stable.choicesXOffset = 100;
        stable.choicesTiming = 0.1f;
        stable.choicesTimingOffset = 0.05f;
        stable.choicesArrowsRect = new[] { new Rect(40, 480, 50, 50), new Rect(500, 480, 50, 50) };
        stable.textDescRect = new Rect(660, 330, 330, 40);
        stable.textDescTiming = 0.2f;
        stable.toLockerButtonRect = new Rect(774, 610, 220, 70);
        stable.toLockerIcon = Texture("Stable_ToLocker");
        stable.bonusIconRect = new Rect(600, 380, 50, 50);
        stable.bonusCaracRect = new Rect(660, 380, 50, 50);
        stable.bonusCaracXOffset = 55;
        stable.bonusCaracYOffset = 70;
        stable.bonusTiming = 0.2f;
        stable.bonusTimingOffset = 0.05f;
        stable.backRect = back;
        stable.backTiming = 0.4f;

        GUIPageTrophees trophies = menu.AddComponent<GUIPageTrophees>();
        trophies.DisplayObject = display;
        trophies.medalImages = epreuve.medalImages;
        trophies.medalGreyed = Texture("Medal_Greyed");
        // Six medal rows, 95 px apart at x 200: i = 0..5 gives y 40, 135, 230, 325, 420, 515.
        trophies.medalRect = Enumerable.Range(0, 6).Select(i => new Rect(200, 40 + i * 95, 50, 50)).ToArray();
        // The chained assignment makes XOffsetOdd and XOffsetEven one and the same array of six
        // 60s.
        trophies.XOffsetOdd = trophies.XOffsetEven = new[] { 60, 60, 60, 60, 60, 60 };
        // Likewise, the Odd and Even Y offsets are one shared array, six zeros by default.
        trophies.YOffsetOdd = trophies.YOffsetEven = new int[6];
        trophies.medalTiming = 0.1f;
        trophies.medalTimingOffset = 0.02f;
        trophies.CSOLabel = new Rect(20, 40, 170, 50);
        trophies.EuropeLabel = new Rect(20, 135, 170, 50);
        trophies.StrollLabel = new Rect(20, 230, 170, 50);
        trophies.USLabel = new Rect(20, 325, 170, 50);
        trophies.CrossLabel = new Rect(20, 515, 170, 50);
        trophies.backRect = back;
        trophies.backTiming = 0.4f;

        CaracsIcons caracs = menu.AddComponent<CaracsIcons>();
        caracs.vitesseIcon = Texture("Carac_Speed");
        caracs.enduranceIcon = Texture("Carac_Stamina");
        caracs.sautIcon = Texture("Carac_Jump");
        caracs.vitesseNoyau = Texture("Carac_SpeedCore");
        caracs.enduranceNoyau = Texture("Carac_StaminaCore");
        caracs.sautNoyau = Texture("Carac_JumpCore");
        caracs.riderNoyau = Texture("Carac_RiderCore");
        caracs.empty = Texture("Carac_Empty");
        caracs.masque = Texture("Carac_Mask");
        // Five value textures, Carac_Value1 through Carac_Value5.
        caracs.values = Textures("Carac_Value1", "Carac_Value2", "Carac_Value3", "Carac_Value4", "Carac_Value5");

        GUIPopupConfirmation popup = menu.AddComponent<GUIPopupConfirmation>();
        // The popup box is 500x300 at 262,220, which centres it horizontally on 1024 (262 + 250 =
        // 512); the yes and no buttons sit inside it, side by side.
        popup.boxRect = new Rect(262, 220, 500, 300);
        popup.boxImage = Texture("Popup_Box");
        popup.boxTextRect = new Rect(292, 250, 440, 150);
        popup.yesrect = new Rect(292, 420, 200, 70);
        popup.noRect = new Rect(532, 420, 200, 70);

        MainScript main = menu.AddComponent<MainScript>();
        main.skin = new GUISkin { name = "MenuSkin" };
        main.iconNew = Texture("Icon_New");
        main.tutoTexture = Texture("Tuto_Box");
        main.tutoBackground = Texture("Tuto_Background");
        // The material is built from the shader named "UVScroll", looked up by name at run time.
        main.UVMaterial = new Material(Shader.Find("UVScroll")) { name = "UVMaterial" };
        // MainScript receives the horse's GameObject, while the pages receive its GearAssetsLoader
        // component.
        main.displayHorse = horse.gameObject;
        main.displayHorseRoot = horseRoot;
        main.Camera3D = camera3D;
        main.validSound = Clip("GUIValid", 0.5f);
        main.validMoreSound = Clip("GUIValidMore", 0.5f);
        main.backSound = Clip("GUIBack", 0.5f);
        main.popupSound = Clip("GUIPopup", 0.5f);
        main.buySound = Clip("SFXglingB3", 1f);
        main.superValidSound = Clip("GUISuperValid", 1f);
        main.validSoftSound = Clip("GUIButtonSoft", 0.5f);
        main.deleteSound = Clip("GUIDelete", 0.5f);

        // Unity's bool conversion on the loader makes the callback return null once the horse is
        // gone. Otherwise it joins the Visible entries, e.g. "horse: Rider_Head_Mesh (Skin),
        // Bridle_Mesh".
        Player.onShow = () => horse ? "horse: " + string.Join(", ", Visible(horse.transform)) : null;
    }

    // The horse with its model "HorseStd" (the clips the menu plays), one placeholder per mesh, and the race templates.
    static GearAssetsLoader DisplayHorse(GameObject root)
    {
        // The horse sits under the root passed in, so moving or hiding the root carries it along.
        GameObject go = new GameObject("DisplayHorse");
        go.transform.parent = root.transform;
        GearAssetsLoader loader = go.AddComponent<GearAssetsLoader>();
        GameObject model = new GameObject("HorseStd");
        model.transform.parent = go.transform;
        Animation anim = model.AddComponent<Animation>();
        foreach (string clip in new[] { "C_Trot", "K_RiderIdle" })
            anim.AddClip(new AnimationClip { name = clip, length = 1f, wrapMode = WrapMode.Loop }, clip);
        // C_Trot is the default clip; both clips loop and last 1 s.
        anim.clip = anim["C_Trot"].clip;

        // Every mesh gets as many materials as the highest gear MaterialIndex plus one, so any
        // gear's index names an existing slot; with a highest index of 2, each renderer has 3
        // materials. Max throws on an empty Gears list, so at least one gear is needed.
        int materials = 1 + GearManager.instance.Gears.Max(g => g.MaterialIndex);
        List<string> meshes = new List<string>(FixedMeshes);
        foreach (HorseDB.Horse_race race in HorseDB.instance.races) meshes.AddRange(RaceMeshes(race));
        // A gear's MeshName may list several meshes separated by ';', and each one becomes its own
        // entry.
        foreach (Gear gear in GearManager.instance.Gears) meshes.AddRange(gear.MeshName.Split(';'));
        // On the display model, both the child object and its mesh carry the plain mesh name.
        foreach (string mesh in meshes.Distinct()) Mesh(model, mesh, mesh, materials);

        List<GameObject> templates = new List<GameObject>();
        foreach (HorseDB.Horse_race race in HorseDB.instance.races)
        {
            // Each race gets an unparented template named after its CONSTANT, holding its body,
            // mane and tail meshes. Objects keep the plain name, but each mesh is named CONSTANT +
            // "/" + name; for a race R, "Body" becomes mesh "R/Body".
            GameObject template = new GameObject(race.CONSTANT);
            foreach (string mesh in RaceMeshes(race).Distinct()) Mesh(template, mesh, race.CONSTANT + "/" + mesh, materials);
            // Templates are switched off and kept outside the horse's hierarchy, so Visible never
            // lists them.
            template.SetActiveRecursively(false);
            templates.Add(template);
        }
        // racesMeshes[i] matches HorseDB.instance.races[i], since both loops walk the same list in
        // order.
        loader.racesMeshes = templates.ToArray();
        return loader;
    }

    static IEnumerable<string> RaceMeshes(HorseDB.Horse_race race)
    {
        // The three ';'-separated lists are joined with ';' so that a single Split yields all of
        // the race's mesh names.
        return (race.BodyMeshes + ";" + race.ManeMeshes + ";" + race.TailMeshes).Split(';');
    }

    static void Mesh(GameObject parent, string name, string meshName, int materials)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        SkinnedMeshRenderer renderer = go.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh { name = meshName };
        // Each slot gets its own new Diffuse material, so setting a texture on one renderer's
        // material leaves the others untouched.
        renderer.materials = Enumerable.Range(0, materials).Select(i => new Material(Shader.Find("Diffuse"))).ToArray();
    }

    // Each active mesh under t: its mesh name and the textures of its materials (main, then second layer).
    static IEnumerable<string> Visible(Transform t)
    {
        // Walks the tree depth-first, listing a parent's mesh before its children's.
        foreach (Transform child in t)
        {
            SkinnedMeshRenderer r = child.GetComponent<SkinnedMeshRenderer>();
            // A mesh is listed only when its own object is active and its renderer is enabled.
            if (r != null && child.gameObject.active && r.enabled)
            {
                // Each material contributes its main texture and then its "_MainTex2" texture,
                // skipping nulls. Only the part after the last '/' is kept, so "Horses/Bay" gives
                // "Bay"; with no '/', LastIndexOf gives -1 and the whole name stays.
                string[] textures = r.materials.SelectMany(m => new[] { m.mainTexture, m.GetTexture("_MainTex2") })
                    .Where(x => x != null).Select(x => x.name.Substring(x.name.LastIndexOf('/') + 1)).ToArray();
                // With no textures the entry is just the mesh name; otherwise the texture names
                // are joined with " + " inside parentheses.
                yield return r.sharedMesh.name + (textures.Length > 0 ? " (" + string.Join(" + ", textures) + ")" : "");
            }
            // The recursion runs whatever this child's state, so descendants are checked on their
            // own flags.
            foreach (string s in Visible(child)) yield return s;
        }
    }

    static GameObject Backdrop(string name, string clipName)
    {
        GameObject go = new GameObject(name);
        // The backdrop is parked 2000 units up, away from the rest of the scene.
        go.transform.position = new Vector3(0, 2000, 0);
        Animation anim = go.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = clipName, length = 1f, wrapMode = WrapMode.Once };
        // The same clip is both the default and registered under its name, so it can be started
        // either way; playAutomatically is off, so it waits for a call.
        anim.AddClip(anim.clip, clipName);
        anim.playAutomatically = false;
        return go;
    }

    /// <summary>
    /// Blank 64x64 textures; only the name tells them apart, and that name is what `show` prints.
    /// </summary>
    static Texture2D Texture(string name) { return new Texture2D(64, 64) { name = name }; }
    static Texture[] Textures(params string[] names) { return names.Select(Texture).ToArray(); }
    /// <summary>
    /// A named clip with the given length in seconds and no sound data.
    /// </summary>
    static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
}
