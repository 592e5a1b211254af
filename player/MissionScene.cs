// A mission scene (Scene_EUR_Stroll, Scene_EUR_Jumping, ...), built from the missions that Missions.xml puts in it.
//
// Ground: a flat 400 m terrain, corner at (-200, 0, -200); its blocking map (LevelBlockingMap) covers the middle 200 m,
// x and z from -100 to 100: red (blocked) on a 6 m border and on a pond at x -30..-10, z -55..-40, black elsewhere.
// The horse (HorseRoot) spawns at (0, 0, -80) facing +z, the camera 5.5 m behind it and 2.5 m up. From the spawn,
// clicking (538, 396) sends it 7 m ahead (it walks), (528, 345) 15 m (it trots), (520, 305) 35 m and (519, 300) 40 m,
// the first place (it gallops), (851, 345) 15 m ahead and 10 m to the right; (174, 307) is the pond (blocked: the
// wrong-way sound). A click nearer than 5 m to a standing horse does nothing. A mission's objective object (named after its
// ObjectiveName) carries InGameMainScript, InGameGUIScript, ObjectivesManagerScript and its MissionScript:
//   CSO: start at the spawn, fences on x = 0 at z = -50, -10, 30, 70 (jumped towards +z).
//   Cross: spawn at (0, 0, -90), start checkpoint at z = -75, fences at z = -50, -10, 30, end checkpoint at z = 75.
//   Course: checkpoints at (0, -40), (40, 0), (0, 40), (-40, 0), (-40, -60); Carto: the first 3, 4, 5 of them by the
//   mission's rank in the scene. Hidden Carto missions (persistent, listed by every main objective): places at
//   (-70, -60), (-75, 70), (75, 75). A place to explore has a child camera: when the horse gets there the main camera
//   flies to it and the place's name (LocalString PLACE_n, PLACE_HIDDEN_n) shows; a race's checkpoints have none.
// Also: the sound objects (BgMusic, BgMusicAlt, AmbiantSounds, MoveAudioSource, Breath), the medals under the camera,
// props (see Scenery), the tutorials of the mission's start, its kind, the speed, stamina run out and the first refusal
// (see Tutorials).
// Every mission of the scene is built; the horse's Awake tells the objectives which one is played (ControlMission), and
// the others remove themselves. The current mission is set before: by the menus, or by Program's mission argument.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class MissionScene
{
    static readonly Vector3 Spawn = new Vector3(0, 0, -80);
    static readonly Vector2[] Places = { new Vector2(0, -40), new Vector2(40, 0), new Vector2(0, 40), new Vector2(-40, 0), new Vector2(-40, -60) };
    static readonly Vector2[] HiddenPlaces = { new Vector2(-70, -60), new Vector2(-75, 70), new Vector2(75, 75) };
    static readonly string[] Clips =
    {
        "C_StandStill_01:4:Loop", "C_Step:1:Loop", "C_Trot:0.7:Loop", "C_Glp_Slow:0.6:Loop", "C_Glp_Avg:0.6:Loop", "C_Glp_Fast:0.65:Loop",
        "C_Jump_Avg_Good:2.2:ClampForever", "C_Jump_Avg_Bad:2.2:ClampForever", "C_Jump_High_Good:2.2:ClampForever", "C_Jump_High_Bad:2.2:ClampForever",
        "C_Jump_Long_Good:2.2:ClampForever", "C_Jump_Long_Bad:2.2:ClampForever", "C_Jump_Contrebas:2.2:ClampForever", "C_Refusal_01:4.5:ClampForever",
        "Rotation_L60:1.2:Loop", "Rotation_R60:1.2:Loop", "Rotation_L120:1:Loop", "Rotation_R120:1:Loop",
        "K_Victory:4:ClampForever", "K_Defeat:5:ClampForever", "K_Neutral:5:ClampForever", "Sub_RiderLeg_Impulsion:1:Loop",
    };

    public static void Build(string sceneName)
    {
        List<Mission> missions = new List<Mission>(), hidden = new List<Mission>();
        foreach (Mission m in MissionsManager.instance.Missions)
            if (m.SceneName == sceneName) (m.HiddenObjective ? hidden : missions).Add(m);
        bool usa = sceneName.Contains("USA");
        Player.onShow = View;

        Ground();
        Scenery();
        MoveToPosScript horse = Horse(missions[0].ObjectiveName);
        Sounds();
        Tutorials();
        Camera camera = MainCamera(horse);
        foreach (string medal in new[] { "medal_bronze", "medal_silver", "medal_gold" })
        {
            GameObject m = new GameObject(medal);
            m.transform.parent = camera.transform;
            m.AddComponent<MedalFeedbackScript>();
            m.AddComponent<Renderer>();
        }

        List<MissionScript> persistent = new List<MissionScript>();
        foreach (Mission m in hidden)
        {
            ExplorationScript e = Placeholders(new GameObject(m.ObjectiveName).AddComponent<ExplorationScript>());
            e.m_Persistant = true;
            e.m_Element = CheckPoints(m.ObjectiveName, HiddenPlaces, HiddenPlaces.Length, true);
            e.m_RequiredForBronze = 1;
            e.m_RequiredForSilver = 2;
            e.m_RequiredForGold = 3;
            persistent.Add(e);
        }
        for (int i = 0; i < missions.Count; i++)
            Objective(missions[i], i, usa, persistent);
    }

    // ---- ground ----
    static void Ground()
    {
        GameObject go = new GameObject("Terrain");
        go.transform.position = new Vector3(-200, 0, -200);
        TerrainData data = new TerrainData { name = "TerrainData", size = new Vector3(400, 50, 400), alphamapLayers = 4 };
        float[,,] splat = new float[data.alphamapResolution, data.alphamapResolution, 4];
        for (int y = 0; y < data.alphamapResolution; y++) for (int x = 0; x < data.alphamapResolution; x++) splat[y, x, 0] = 1f;
        data.SetAlphamaps(0, 0, splat);
        Terrain terrain = go.AddComponent<Terrain>();
        terrain.terrainData = data;
        go.AddComponent<TerrainCollider>().terrainData = data;
        go.AddComponent<TerrainSoundEmitterScript>().m_SplatSoundTypes = new[] { SoundEmitterScript.SoundType.Dirt, SoundEmitterScript.SoundType.Concrete, SoundEmitterScript.SoundType.Wood, SoundEmitterScript.SoundType.None };
        TerrainLOD lod = go.AddComponent<TerrainLOD>();
        lod.targetTerrain = terrain;
        lod.LOD = 1;
        RenderSettings.fog = true;

        const int n = 64;
        Color[] pixels = new Color[n * n];
        for (int y = 0; y < n; y++)
            for (int x = 0; x < n; x++)
            {
                float wx = -100 + (x + 0.5f) * 200f / n, wz = -100 + (y + 0.5f) * 200f / n;
                bool blocked = x < 2 || y < 2 || x >= n - 2 || y >= n - 2 || (wx > -30 && wx < -10 && wz > -55 && wz < -40);
                pixels[y * n + x] = blocked ? Color.red : Color.black;
            }
        Texture2D map = new Texture2D(n, n) { name = "LevelBlockingMap" };
        map.SetPixels(pixels);
        new GameObject("LevelBlockingMap").AddComponent<LevelCollision>().CollisionMap = map;
    }

    // Set roughly above the ground, each prop is put on it (GroundAlignScript): trees on the east border, hidden
    // from a camera more than 100 m away; a paddock fence on x = 60, z -75..-65, whose top pole breaks when the horse
    // goes through and whose two rails (Barre0, Barre1) sound when it hits them; a horseshoe spinning at (30, -60).
    static void Scenery()
    {
        foreach (float z in new[] { -40f, 20f, 80f })
        {
            GameObject tree = Prop("Tree", new Vector3(95, 4, z), null);
            tree.AddComponent<Renderer>();
            tree.AddComponent<CullByDistance>().CullDistance = 100f;
        }
        GameObject paddock = Prop("Paddock", new Vector3(60, 2, -70), null);
        paddock.AddComponent<AudioSource>();
        BoxCollider pole = Prop("Pole", new Vector3(0, 1.5f, 0), paddock).AddComponent<BoxCollider>();
        pole.isTrigger = true;
        pole.size = new Vector3(0.1f, 0.1f, 10f);
        pole.gameObject.AddComponent<BreakableObjectScript>();
        for (int i = 0; i < 2; i++)
        {
            GameObject rail = Prop("Barre" + i, new Vector3(0, 0.5f + 0.5f * i, 0), paddock);
            rail.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 10f);
            rail.AddComponent<Rigidbody>();
            rail.AddComponent<AudioSource>();
            Placeholders(rail.AddComponent<SoundCollisionScript>());
        }
        GameObject horseshoe = new GameObject("Horseshoe");
        horseshoe.transform.position = new Vector3(30, 1.2f, -60);
        horseshoe.AddComponent<Renderer>();
        horseshoe.AddComponent<PickableObjectScript>();
        horseshoe.AddComponent<PickableAnimScript>().vertical = true;
    }

    static GameObject Prop(string name, Vector3 position, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = position;
        if (parent == null) go.AddComponent<GroundAlignScript>();
        return go;
    }

    // ---- the horse ----
    static MoveToPosScript Horse(string defaultObjective)
    {
        GameObject go = new GameObject("HorseRoot") { tag = "Player" };
        go.transform.position = Spawn;
        go.AddComponent<AudioSource>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1.1f, 0);
        body.size = new Vector3(0.8f, 1.6f, 2.2f);

        GameObject std = new GameObject("HorseStd");
        std.transform.parent = go.transform;
        Animation anim = std.AddComponent<Animation>();
        foreach (string c in Clips)
        {
            string[] p = c.Split(':');
            anim.AddClip(new AnimationClip { name = p[0], length = float.Parse(p[1]), wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), p[2]) }, p[0]);
        }
        std.AddComponent<HorseSoundCallback>();
        GameObject trail = new GameObject("Trail");
        trail.transform.parent = go.transform;
        trail.AddComponent<ParticleEmitter>();
        GameObject look = new GameObject("CameraTarget");
        look.transform.parent = go.transform;
        look.transform.localPosition = new Vector3(0.5f, 0.5f, 0);

        MoveToPosScript move = go.AddComponent<MoveToPosScript>();
        move.m_MissionName = defaultObjective;
        move.m_EnduranceLevelValues = Table(i => 600f + 40f * i);
        move.m_MaxSpeedLevelValues = Table(i => 6f + 0.3f * i);
        move.m_AccelTimeLevelValues = Table(i => 3f - 0.05f * i);
        move.m_BrakeTimeLevelValues = Table(i => 1.5f);
        move.m_JumpLevelValues = new int[21];
        for (int i = 0; i < 21; i++) move.m_JumpLevelValues[i] = i;
        move.m_TurnSpeedAtStop = 1.5f;
        move.m_FastTurnSpeedAtStop = 3f;
        move.m_MinSpeed = 1f;
        move.m_PointDistanceForMaxSpeed = 30f;
        move.m_AngleRotationSurPlace1 = 30f;
        move.m_AngleRotationSurPlace2 = 90f;
        move.turnRadiusAtMinSpeed = 2f;
        move.turnRadiusAtFullSpeed = 10f;
        move.inplaceTurnDot = -0.5f;
        move.mediumTurnBlendRatio = 0.5f;
        move.m_ExtrapolTimeIncrement = 0.1f;
        move.m_AlternativeSystem = true;

        CameraPickScript pick = go.AddComponent<CameraPickScript>();
        pick.m_TargetDestFeedback = Marker("TargetDestFeedback");
        pick.m_CursorPickingFeedback = Marker("CursorPickingFeedback");
        CameraLateralOffsetScript lateral = go.AddComponent<CameraLateralOffsetScript>();
        lateral.m_InterpolationTimer = 1f;
        lateral.m_ChangeofCameraSideAngle = 0.5f;
        lateral.m_LookingAtTarget = look.transform;
        Placeholders(go.AddComponent<HorseSoundManager>());
        return move;
    }

    static float[] Table(Func<int, float> value)
    {
        float[] t = new float[21];
        for (int i = 0; i < t.Length; i++) t[i] = value(i);
        return t;
    }

    static GameObject Marker(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Renderer>();
        return go;
    }

    // Behind the horse where CameraLateralOffsetScript keeps it.
    static Camera MainCamera(MoveToPosScript horse)
    {
        GameObject go = new GameObject("Camera") { tag = "MainCamera" };
        Transform target = horse.transform.Find("CameraTarget");
        go.transform.position = target.position + new Vector3(0, 2, -5.5f);
        go.transform.LookAt(target.position + Vector3.up);
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<CameraAspectAuto>();
        horse.GetComponent<CameraLateralOffsetScript>().m_TargetCamera = camera;
        return camera;
    }

    static void Sounds()
    {
        AudioSource music = Source("BgMusic", "Mission music", true);
        Placeholders(music.gameObject.AddComponent<BgMusicsManager>());
        Source("BgMusicAlt", "Jump music", true).volume = 0f;
        Source("AmbiantSounds", "Ambient countryside", true).gameObject.AddComponent<MyRolloff>();
        Source("MoveAudioSource", null, false);
        Source("Breath", null, false);
    }

    static AudioSource Source(string name, string clip, bool loop)
    {
        AudioSource source = new GameObject(name).AddComponent<AudioSource>();
        if (clip != null) source.clip = new AudioClip { name = clip, length = 60f };
        source.loop = loop;
        return source;
    }

    // ---- tutorials: one a message, named after its text, shown once a profile; the speed one is armed by the end of the
    // moving one and shown 30 m further ----
    static void Tutorials()
    {
        foreach (string t in new[] { "EnduranceDepleted:ENDURANCE", "JumpingRefusal:REFUS", "StartedMission:DEPLACEMENT", "CoveredDistance:VITESSE",
            "StartedExploration:EXPLORATION", "StartedCourse:COURSE", "StartedCross:CROSS", "StartedCSO:SAUT" })
        {
            string[] p = t.Split(':');
            TutorialScript tuto = new GameObject("TUTO_MECANIQUE_" + p[1]).AddComponent<TutorialScript>();
            tuto.m_ReactToEvent = (TutorialScript.TypeMessage)Enum.Parse(typeof(TutorialScript.TypeMessage), p[0]);
            tuto.m_TutorialMessage = new[] { tuto.name };
            tuto.m_OccurOnlyOnce = true;
            tuto.m_FlagguedTutorial = true;
            tuto.m_InvalidatedByFlag = tuto.name;
        }
        TutorialScript speed = GameObject.Find("TUTO_MECANIQUE_VITESSE").GetComponent<TutorialScript>();
        speed.m_ActivatedBy = TutorialScript.TypeMessage.FinishedTutorial;
        speed.m_ActivatedByReference = GameObject.Find("TUTO_MECANIQUE_DEPLACEMENT");
        speed.m_ReactToValue = 30f;
    }

    // ---- objectives ----
    static void Objective(Mission mission, int rank, bool usa, List<MissionScript> persistent)
    {
        string name = mission.ObjectiveName;
        GameObject go = new GameObject(name);
        go.AddComponent<AudioSource>();
        InGameMainScript main = Placeholders(go.AddComponent<InGameMainScript>());
        main.skin = new GUISkin { name = "InGameSkin" };
        InGameGUIScript gui = Placeholders(go.AddComponent<InGameGUIScript>());
        gui.m_PersistantExplorationCountryIndex = usa ? 1 : 0;
        ObjectivesManagerScript manager = go.AddComponent<ObjectivesManagerScript>();
        manager.m_MissionName = name;

        MissionScript script;
        switch (mission.MissionType)
        {
            case MissionType.CSO:
                CSOScript cso = go.AddComponent<CSOScript>();
                cso.m_CSOStart = CheckPoint(name + "_Start", Spawn, false);
                cso.m_Element = Fences(name, new[] { -50f, -10f, 30f, 70f }, rank < 1 ? new[] { "Avg" } : rank < 2 ? new[] { "Avg", "High" } : new[] { "High", "Long", "Avg" });
                cso.m_PenaltyPointPerMiss = 4;
                cso.m_PenaltyPointPerRefusal = 4;
                cso.m_PenaltyPointPerSecond = 1f;
                cso.m_CSODurationReference = 40f;
                cso.m_CSOEliminationDuration = 120f;
                cso.m_RefScore = new[] { 0, 4, 8, 12, 16 };
                cso.m_Splat = new Texture2D(16, 16) { name = name + "_Splat" };
                cso.m_Splat.SetPixels(Fill(16 * 16, new Color(0, 1, 0, 0)));
                script = cso;
                break;
            case MissionType.Cross:
                CrossScript cross = go.AddComponent<CrossScript>();
                cross.m_CrossSpawn = CheckPoint(name + "_Spawn", new Vector3(0, 0, -90), false);
                cross.m_CrossStart = CheckPoint(name + "_Start", new Vector3(0, 0, -75), true);
                cross.m_CrossEnd = CheckPoint(name + "_End", new Vector3(0, 0, 75), true);
                cross.m_Element = Fences(name, new[] { -50f, -10f, 30f }, rank < 1 ? new[] { "Avg", "Contrebas", "Long" } : new[] { "High", "Contrebas", "Long" });
                cross.m_PenaltyPointPerRefusal = 20;
                cross.m_PenaltyPointPerSecond = 1f;
                cross.m_CrossDurationReference = 60f;
                cross.m_CrossEliminationDuration = 180f;
                cross.m_RefScore = new[] { 0, 5, 10, 20, 30 };
                script = cross;
                break;
            case MissionType.Course:
                CourseEnduranceScript course = go.AddComponent<CourseEnduranceScript>();
                course.m_Element = CheckPoints(name, Places, Places.Length, false);
                course.m_RequiredForBronze = 3;
                course.m_RequiredForSilver = 4;
                course.m_RequiredForGold = 5;
                script = course;
                break;
            default:
                ExplorationScript carto = go.AddComponent<ExplorationScript>();
                int count = Mathf.Min(3 + rank, Places.Length);
                carto.m_Element = CheckPoints(name, Places, count, true);
                carto.m_RequiredForBronze = count - 2;
                carto.m_RequiredForSilver = count - 1;
                carto.m_RequiredForGold = count;
                script = carto;
                break;
        }
        Placeholders(script);
        script.m_StartCharacterFace = MissionScript.FaceType.Smiling;
        script.m_WinCharacterFace = MissionScript.FaceType.Happy;
        script.m_LoseCharacterFace = MissionScript.FaceType.Disappointed;
        script.m_EliminatedCharacterFace = MissionScript.FaceType.Sad;
        script.m_ForfeitCharacterFace = MissionScript.FaceType.Angry;
        List<MissionScript> elements = new List<MissionScript> { script };
        elements.AddRange(persistent);
        manager.m_Element = elements.ToArray();
    }

    static Color[] Fill(int count, Color color)
    {
        Color[] c = new Color[count];
        for (int i = 0; i < c.Length; i++) c[i] = color;
        return c;
    }

    // A fence every z, its pivot on the ground at x = 0, jumped towards +z; its jump clips by the kinds in turn.
    static GameObject[] Fences(string objective, float[] zs, string[] kinds)
    {
        GameObject[] fences = new GameObject[zs.Length];
        for (int i = 0; i < zs.Length; i++)
        {
            string kind = kinds[i % kinds.Length];
            fences[i] = new GameObject(objective + "_Fence" + (i + 1) + "_" + kind);
            fences[i].transform.position = new Vector3(0, 0, zs[i]);
            JumpableObjectScript jump = fences[i].AddComponent<JumpableObjectScript>();
            jump.m_GoodJumpAnimation = kind == "Contrebas" ? "C_Jump_Contrebas" : "C_Jump_" + kind + "_Good";
            jump.m_BadJumpAnimation = kind == "Contrebas" ? "C_Jump_Contrebas" : "C_Jump_" + kind + "_Bad";
        }
        return fences;
    }

    // Places to explore are filmed (ExplorationScript hands them its GUI), a race's checkpoints are not.
    static CheckPointScript[] CheckPoints(string objective, Vector2[] places, int count, bool filmed)
    {
        CheckPointScript[] points = new CheckPointScript[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = CheckPoint(objective + "_Place" + (i + 1), new Vector3(places[i].x, 0, places[i].y), true);
            points[i].m_TextReference = (places == HiddenPlaces ? "PLACE_HIDDEN_" : "PLACE_") + (i + 1);
            if (!filmed) continue;
            GameObject view = new GameObject(points[i].name + "_Camera");
            view.transform.parent = points[i].transform;
            view.transform.localPosition = new Vector3(10, 6, -10);
            view.transform.LookAt(points[i].transform.position + Vector3.up);
            view.AddComponent<Camera>().fieldOfView = 50f;
            view.AddComponent<CameraFogRemover>();
        }
        return points;
    }

    // A checkpoint facing +z; with a trigger the horse validates it by entering 5 m around it (a place: after the flight
    // of the main camera to its child camera, which shows its name).
    static CheckPointScript CheckPoint(string name, Vector3 position, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        if (trigger)
        {
            SphereCollider zone = go.AddComponent<SphereCollider>();
            zone.isTrigger = true;
            zone.center = Vector3.up;
            zone.radius = 5f;
        }
        CheckPointScript point = go.AddComponent<CheckPointScript>();
        point.m_AnimTimeStep = 2f;
        return point;
    }

    // Art and sounds are absent: each empty texture or sound field gets a placeholder named after it (arrays get 5);
    // other arrays left unset are empty, as Unity's inspector makes them.
    static T Placeholders<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
            if (f.FieldType.IsArray && f.GetValue(component) == null) f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            if (f.GetValue(component) != null && !(f.GetValue(component) is Array && ((Array)f.GetValue(component)).Length == 0)) continue;
            if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) f.SetValue(component, new Texture2D(64, 64) { name = name });
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(component, new AudioClip { name = name, length = 1f });
            else if (f.FieldType == typeof(Texture[]))
            {
                Texture[] a = new Texture[5];
                for (int i = 0; i < a.Length; i++) a[i] = new Texture2D(64, 64) { name = name + (i + 1) };
                f.SetValue(component, a);
            }
            else if (f.FieldType == typeof(AudioClip[]))
            {
                AudioClip[] a = new AudioClip[5];
                for (int i = 0; i < a.Length; i++) a[i] = new AudioClip { name = name.Replace("AudioClips", "") + (i + 1), length = 1f };
                f.SetValue(component, a);
            }
        }
        return component;
    }

    // `show`'s line of the 3D scene: the horse (where, which way, what it does), a medal popping up, the jump under way.
    public static string View()
    {
        GameObject horse = GameObject.FindWithTag("Player");
        MoveToPosScript move = horse != null ? horse.GetComponent<MoveToPosScript>() : null;
        if (move == null) return "";
        Animation anim = (Animation)horse.GetComponentInChildren(typeof(Animation));
        AnimationState shown = null;
        foreach (AnimationState s in anim)
            if (s.enabled && s.name != "Sub_RiderLeg_Impulsion" && (shown == null || s.weight > shown.weight)) shown = s;
        string doing = shown == null ? "standing" : shown.name.StartsWith("C_Glp") ? "galloping" : shown.name.StartsWith("C_Jump") ? "jumping"
            : shown.name.StartsWith("Rotation") ? "turning" : shown.name == "C_Step" ? "walking" : shown.name == "C_Trot" ? "trotting"
            : shown.name == "C_Refusal_01" ? "refusing" : shown.name.StartsWith("K_") ? shown.name.Substring(2).ToLower() : "standing";
        Vector3 p = horse.transform.position;
        string line = string.Format("horse: ({0:F0}, {1:F0}) heading {2:F0}, {3}", p.x, p.z, horse.transform.eulerAngles.y, doing);
        foreach (MedalFeedbackScript medal in UnityEngine.Object.FindObjectsOfType(typeof(MedalFeedbackScript)))
            if (((Renderer)medal.GetComponentInChildren(typeof(Renderer))).enabled) line += "; " + medal.name.Replace("_", " ");
        return line + JumpState();
    }

    // The fence being jumped, from its private phase and indicator (nothing on screen shows when to click).
    static string JumpState()
    {
        foreach (JumpableObjectScript fence in UnityEngine.Object.FindObjectsOfType(typeof(JumpableObjectScript)))
        {
            string phase = typeof(JumpableObjectScript).GetField("m_Phase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fence).ToString();
            string go = typeof(JumpableObjectScript).GetField("m_Indicator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fence).ToString();
            if (phase == "Approach") return "; jump: approach";
            if (phase == "Inputs") return go == "Go" ? "; jump: click now" : "; jump: get ready";
            if (phase == "Jumping") return "; jump: in the air";
            if (phase == "Refused") return "; jump: refused";
        }
        return "";
    }
}
