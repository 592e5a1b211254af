// Scene_Nurtering: the grooming game (Nurtering) with its inspector values, sounds and textures; the horse (root "Horse"
// with HorseSoundManagerGui and its AudioSource, "HorseStd" with the Animation and HorseSoundCallbackGui, and two
// touchable meshes "Body" and "Head" on layer 8: flat grids facing the camera, each with a SkinnedMeshRenderer and a
// MeshCollider); the main camera and the two intro cameras; the dust, foam, reward and hose emitters; the foam template
// (layer 9, a SphereCollider); "nurtAudio", "pipeAudio1", "pipeAudio2"; the outro's camera goal and look-at point.
// Seen by the main camera, the horse's body spans the screen from (246, 331) to (778, 544), its head from (805, 224)
// to (964, 437): `down`, `move` and `up` over those points brush it.
// `show` also prints the state of the grooming: "grooming: ..." (how much dirt is off, or the foam patches left to rinse
// with their screen points).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the grooming scene entirely from code and hooks its state into the player's `show`
/// command. Build creates the camera, the audio sources, the horse hierarchy with its two grid
/// meshes, the hidden foam template, the hose and reward emitters, and finally a Nurtering
/// component whose fields point at those objects and clips. It then sets Player.onShow to Status,
/// which reads Nurtering's private fields by reflection and turns them into a single line. Status
/// checks intro first, then outro; otherwise it reports dirt progress as percentages, or, when
/// rinsing, the screen points of the foam still left. Part, Child, IntroCamera, Emitter, Pipe and
/// Clip each create one object for Build.
/// </summary>
public static class NurteringScene
{
    /// <summary>
    /// HorseLayer goes on the Horse root, HorseStd and both grid parts; FoamLayer goes only on the
    /// foam template.
    /// </summary>
    const int HorseLayer = 8, FoamLayer = 9;
    /// <summary>
    /// Grid spacing in world units: the 11 x 5 Body grid runs x from -1 to 1 and y from 0.8 to 1.6,
    /// and the 4 x 5 Head grid runs x from 1.1 to 1.7 and y from 1.2 to 2.0.
    /// </summary>
    const float Step = 0.2f;
    // The horse's S_Conclusion clip is an asset: it stays loaded from one visit of the scene to the next, with the
    // events added to it.
    static readonly AnimationClip Conclusion = new AnimationClip { name = "S_Conclusion", length = 5.5f, wrapMode = WrapMode.Once };

    public static void Build()
    {
        GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.AddComponent<Camera>();
        // The camera keeps its default rotation, so it looks along +z at the grids in the plane z
        // = 0 from 2.5 units away; moving it shifts where body and head land on screen.
        cameraObject.transform.position = new Vector3(0f, 1.4f, -2.5f);

        GameObject nurtAudio = new GameObject("nurtAudio");
        nurtAudio.AddComponent<AudioSource>();
        // The same two clip objects go both to the pipe sources and to Nurtering's jet fields
        // further down.
        AudioClip jet1 = Clip("Jet1", 2f), jet2 = Clip("Jet2", 2f);
        Pipe("pipeAudio1", jet1);
        Pipe("pipeAudio2", jet2);

        GameObject horse = new GameObject("Horse") { layer = HorseLayer };
        horse.AddComponent<AudioSource>();
        HorseSoundManagerGui sounds = horse.AddComponent<HorseSoundManagerGui>();
        sounds.m_stepPailleAudioClips = new[] { Clip("StepPaille1", 0.4f), Clip("StepPaille2", 0.4f) };
        sounds.m_tailAudioClip = Clip("Tail", 0.5f);
        sounds.m_whinnyAudioClip = Clip("Whinny", 1.5f);
        GameObject horseStd = Child("HorseStd", horse, Vector3.zero);
        horseStd.layer = HorseLayer;
        Animation anim = horseStd.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = "S_Idle", length = 2f, wrapMode = WrapMode.Loop };
        // The default clip is also registered under its name so it can be played by name alongside
        // S_Conclusion.
        anim.AddClip(anim.clip, "S_Idle");
        anim.AddClip(Conclusion, "S_Conclusion");
        horseStd.AddComponent<HorseSoundCallbackGui>();
        Part("Body", horseStd, -1f, 0.8f, 11, 5);
        Part("Head", horseStd, 1.1f, 1.2f, 4, 5);

        GameObject foam = new GameObject("Foam") { layer = FoamLayer };
        // The template is parked far below the horse, out of the camera's view.
        foam.transform.position = new Vector3(0f, -100f, 0f);
        foam.AddComponent<SphereCollider>().radius = 0.2f;
        Renderer foamRenderer = Child("FoamMesh", foam, Vector3.zero).AddComponent<Renderer>();
        foamRenderer.material = new Material(Shader.Find("Particles/Alpha Blended"));
        foamRenderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));

        GameObject hose = new GameObject("HosePipe");
        hose.transform.position = new Vector3(-1.5f, 1.2f, -1.5f);
        ParticleEmitter hoseEmitter = Emitter("HoseWater", 30f, 50f);
        hoseEmitter.transform.parent = hose.transform;
        // Deactivating the hose also deactivates its child water emitter; the reward emitter is
        // switched off on its own.
        hose.SetActiveRecursively(false);
        ParticleEmitter reward = Emitter("RewardStars", 20f, 30f);
        reward.active = false;

        GameObject game = new GameObject("Nurtering");
        AudioSource gameAudio = game.AddComponent<AudioSource>();
        gameAudio.clip = Clip("MousseLoop", 2f);
        // The loop clip is handed to Nurtering as mousseLoopAudioClip as well; with playOnAwake
        // off, the source stays silent until it is started.
        gameAudio.playOnAwake = false;
        Nurtering n = game.AddComponent<Nurtering>();
        n.horse = horse;
        n.rayRadius = 0.15f;
        n.optimalDuration = 0.6f;
        n.optimalDurationFoam = 0.6f;
        n.optimalDurationRince = 2f;
        n.initialAlpha = 0.2f;
        n.maxMouseSpeed = 0.5f;
        n.finishRatio = 0.9f;
        n.finishRatioFoam = 0.9f;
        n.blinkTimer = 1f;
        n.blinkTimerMax = 3f;
        n.blinkPeriod = 0.5f;
        n.blinkColor = new Color(1f, 0.9f, 0.3f, 1f);
        n.fadeTexture = new Texture2D(64, 64) { name = "Fade" };
        n.emitter = Emitter("BrushDust", 10f, 20f);
        n.emitterFoam = Emitter("FoamSplash", 5f, 10f);
        n.introCameraPairs = new[] { IntroCamera("IntroCamera1", new Vector3(-3f, 2.5f, -4f)), IntroCamera("IntroCamera2", new Vector3(-1.5f, 1.6f, -3f)) };
        n.introTiming = 3f;
        n.introFadeTiming = 0.5f;
        n.outroPos = new GameObject("OutroPos");
        n.outroPos.transform.position = new Vector3(2.5f, 1.6f, -2f);
        n.lookAt = new GameObject("OutroLookAt");
        n.lookAt.transform.position = new Vector3(0.3f, 1.3f, 0f);
        n.cleanTex = new Texture2D(64, 64) { name = "Cursor_Brush" };
        n.foamTex = new Texture2D(64, 64) { name = "Cursor_Sponge" };
        n.brosse1AudioClip = Clip("Brosse1", 0.6f);
        n.brosse2AudioClip = Clip("Brosse2", 0.6f);
        n.brosse1softAudioClip = Clip("Brosse1Soft", 0.6f);
        n.brosse2softAudioClip = Clip("Brosse2Soft", 0.6f);
        n.horseGroanAudioClip = Clip("HorseGroan", 1.5f);
        n.finishedAudioClip = Clip("NurteringFinished", 3f);
        n.mousseAudioClips = new[] { Clip("Mousse1", 0.5f), Clip("Mousse2", 0.5f), Clip("Mousse3", 0.5f) };
        n.mousseLoopAudioClip = gameAudio.clip;
        n.jet1AudioClip = jet1;
        n.jet2AudioClip = jet2;
        n.jetOut1AudioClip = Clip("JetOut1", 1f);
        n.jetOut2AudioClip = Clip("JetOut2", 1f);
        n.introAudioClip = Clip("NurteringIntro", 4f);
        n.panserAudioClip = Clip("PanserLoop", 20f);
        n.foamObject = foam;
        n.rewardEmitter = reward;
        n.hosePipe = hose;
        n.hoseEmitter = hoseEmitter;

        // Each Build replaces the hook, so `show` reports on the Nurtering built most recently.
        Player.onShow = () => Status(n);
    }

    static string Status(Nurtering n)
    {
        // Unity's bool operator also treats a destroyed component as false, which makes `show`
        // print no extra line.
        if (!n) return null;
        if (Field<bool>(n, "intro")) return "grooming: intro";
        if (Field<bool>(n, "outro")) return "grooming: done";
        Nurtering.Mode mode = Field<Nurtering.Mode>(n, "mode");
        // Clean and foam modes report dust removed over dust total; for example, 45 of 50 prints
        // 90% against the mode's threshold, which is 0.9 for both modes here.
        if (mode != Nurtering.Mode.Rince)
            return "grooming (" + mode + "): " + Percent(Field<float>(n, "dustRemoved") / Field<float>(n, "dustTotal")) + " of the dirt off, "
                + Percent(mode == Nurtering.Mode.Clean ? n.finishRatio : n.finishRatioFoam) + " needed";
        // foamEnergyLeft is indexed by position in the foams list, and only entries with energy 0
        // or more are listed.
        float[] energy = Field<float[]>(n, "foamEnergyLeft");
        List<GameObject> foams = Field<List<GameObject>>(n, "foams");
        IEnumerable<string> left = Enumerable.Range(0, foams.Count).Where(i => energy[i] >= 0f).Select(i =>
        {
            Vector3 p = Camera.main.WorldToScreenPoint(foams[i].transform.position);
            // Unity's screen y counts up from the bottom, so it is flipped to the top-down
            // coordinates that `down` and `move` use: at a height of 768, y 331 prints as 437.
            return Round(p.x) + "," + Round(Screen.height - p.y);
        });
        return "grooming (rinse): foam left at " + string.Join(" ", left);
    }

    static string Percent(float ratio) { return Round(100f * ratio) + "%"; }
    /// <summary>
    /// Math.Round rounds halves to the nearest even number, so 2.5 prints as 2 and 3.5 as 4.
    /// </summary>
    static int Round(float f) { return (int)System.Math.Round(f); }

    static T Field<T>(Nurtering n, string name)
    {
        // The name must match a private instance field exactly; otherwise GetField returns null
        // and GetValue throws. The cast must also match the field's exact type.
        return (T)typeof(Nurtering).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(n);
    }

    // A flat grid of cols x rows vertices, Step apart, from (x0, y0) in the plane z = 0, facing the camera (-z).
    static void Part(string name, GameObject parent, float x0, float y0, int cols, int rows)
    {
        Mesh mesh = new Mesh { name = name + "_Mesh" };
        // Vertices are stored row by row: the vertex at column x, row y has index y * cols + x.
        Vector3[] vertices = new Vector3[cols * rows];
        for (int y = 0; y < rows; y++)
            for (int x = 0; x < cols; x++) vertices[y * cols + x] = new Vector3(x0 + x * Step, y0 + y * Step, 0f);
        List<int> triangles = new List<int>();
        // Each cell gets two triangles, for 80 on the 11 x 5 body; at i = 0 with 11 columns they
        // are (0, 11, 1) and (1, 11, 12), which run clockwise as seen from the camera, so the
        // front faces point at it.
        for (int y = 0; y + 1 < rows; y++)
            for (int x = 0; x + 1 < cols; x++)
            {
                int i = y * cols + x;
                triangles.AddRange(new[] { i, i + cols, i + 1, i + 1, i + cols, i + cols + 1 });
            }
        mesh.vertices = vertices;
        mesh.triangles = triangles.ToArray();
        mesh.normals = Enumerable.Repeat(new Vector3(0f, 0f, -1f), vertices.Length).ToArray();
        // Every vertex colour starts fully transparent.
        mesh.colors = Enumerable.Repeat(Color.clear, vertices.Length).ToArray();
        GameObject part = Child(name, parent, Vector3.zero);
        part.layer = HorseLayer;
        // The renderer and the collider share one mesh instance.
        part.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
        part.AddComponent<MeshCollider>().sharedMesh = mesh;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Parenting happens before localPosition is set, so the offset is relative to the parent.
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static Camera IntroCamera(string name, Vector3 position)
    {
        Camera c = new GameObject(name).AddComponent<Camera>();
        // Both intro cameras start disabled, leaving only the main camera rendering, and they aim
        // at the same point as OutroLookAt.
        c.enabled = false;
        c.fieldOfView = 50f;
        c.transform.position = position;
        c.transform.LookAt(new Vector3(0.3f, 1.3f, 0f));
        return c;
    }

    static ParticleEmitter Emitter(string name, float min, float max)
    {
        ParticleEmitter e = new GameObject(name).AddComponent<ParticleEmitter>();
        e.minEmission = min;
        e.maxEmission = max;
        return e;
    }

    static void Pipe(string name, AudioClip clip)
    {
        AudioSource source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = clip;
        // The source loops once started but does not start by itself.
        source.loop = true;
        source.playOnAwake = false;
    }

    /// <summary>
    /// Each clip carries only a name and a length.
    /// </summary>
    static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
}
