/*
 * Runs a horse-grooming scene in three phases: a camera intro, an interactive brushing phase, and
 * an outro that swings the camera around a look-at point while a conclusion animation plays. Dirt
 * lives in the alpha of the horse meshes' vertex colors. Start paints rear-facing vertices dusty
 * with a low alpha, and each frame's mouse rays raise alpha at the hit triangles, adding the gain
 * to dustRemoved, which is measured against dustTotal. In Foam mode that same progress spawns foam
 * objects, and crossing finishRatioFoam switches to Rince, where rays drain each foam's energy
 * until none is left. Update dispatches on the intro and outro flags and the mode, OnGUI draws the
 * fades and a texture cursor, and the finish path records progress through ProfilesManager before
 * loading the next scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Nurtering : MonoBehaviour
{
    public GameObject horse;
    public Shader       replacementShader;

    Animation           horseAnim;
    public float        rayRadius;
    public float        optimalDuration;
    public float        optimalDurationFoam;
    public float        optimalDurationRince;
    public float        initialAlpha;
    public float        maxMouseSpeed;
    public float        finishRatio; //At least x% of the horse needs to be cleaned
    public float        finishRatioFoam;
    public float        blinkTimer;
    public float        blinkTimerMax;
    public float        blinkPeriod;
    public Color        blinkColor;
    public Texture      fadeTexture;
    public ParticleEmitter  emitter;
    public ParticleEmitter  emitterFoam;
    public ParticleAnimator animator;
    
    public Camera[]        introCameraPairs;
    public float           introTiming;
    public float           introFadeTiming;
    public GameObject      outroPos;
    public GameObject      lookAt;
    public Texture         cleanTex;
    public Texture         foamTex;
    Texture                cursorTex;
    
    /// <summary>
    /// Every GameObject under the horse that carries a SkinnedMeshRenderer; indices line up with
    /// touchablesColors and touchablesWeights.
    /// </summary>
    List<GameObject>    touchables;
    List<Color[]>       touchablesColors; //Colors stored here are the initial ones, they will never be overwritten
    /// <summary>
    /// Per-vertex surface weights from SetVertexColorAlpha, scaled so that the dusty vertices of a
    /// mesh average 1.
    /// </summary>
    List<float[]>       touchablesWeights;
    /// <summary>
    /// Sum of (1 - initialAlpha) over all dusty vertices; for example, 200 dusty vertices at
    /// initialAlpha 0.2 give 160. Progress is dustRemoved / dustTotal.
    /// </summary>
    float               dustTotal;
    float               dustRemoved;
    /// <summary>
    /// Screen-plane offsets for the brush rays: the centre plus eight points on a circle of radius
    /// rayRadius.
    /// </summary>
    List<Vector2>       rayOffsets;
    /// <summary>
    /// World-space speed of the mouse ray origin per second, recomputed by UpdateMouseSpeed.
    /// </summary>
    float               mouseSpeed;
    Vector3             mouseSpeedVec;
    Vector3             lastRayOrigin;
    Vector3             lastRayMousePos;
    float               emitterMinEmission;
    float               emitterMaxEmission;
    float               emitterFoamMinEmission;
    float               emitterFoamMaxEmission;
    public AudioClip  brosse1AudioClip;
    public AudioClip  brosse2AudioClip;
    public AudioClip  brosse1softAudioClip;
    public AudioClip  brosse2softAudioClip;
    public AudioClip  horseGroanAudioClip;
    public AudioClip  finishedAudioClip;
    public AudioClip[]       mousseAudioClips;
    public AudioClip  mousseLoopAudioClip;
    public AudioClip  jet1AudioClip;
    public AudioClip  jet2AudioClip;
    public AudioClip  jetOut1AudioClip;
    public AudioClip  jetOut2AudioClip;
    
    bool              groanPlayed;
    
    /// <summary>
    /// fading, deltaVolSign and pipeVol drive UpdateSoundRince, which moves pipe1's volume toward
    /// pipeVol at fadeSpeed per second in the direction of deltaVolSign.
    /// </summary>
    bool              fading;
    float             fadeSpeed = 1;
    float             deltaVolSign = 0;
    float             pipeVol = 1;
    
    /// <summary>
    /// Seconds since the brush last touched the horse; after 0.5 s the brush sound is stopped.
    /// </summary>
    float  audioTimer;
    bool  hitHorse;
    
    /// <summary>
    /// Brushing waits for the first left click, which also swaps the system cursor for cursorTex.
    /// </summary>
    bool bStarted;
    
    /// <summary>
    /// Clean and Foam share UpdateCleanOrFoam and differ only in durations, emitters and
    /// thresholds; Rince uses UpdateRince.
    /// </summary>
    public enum Mode
    {
        Clean,
        Foam,
        Rince
    }
    
    GameObject nurtAudio;
    GameObject pipe1Audio;
    GameObject pipe2Audio;
    public AudioClip introAudioClip;
    bool introSoundPlayed;
    
    public AudioClip panserAudioClip;
    bool panserSoundPlayed; 

    
    Mode mode;
    int layerHorse;
    int layerFoam;

    public GameObject foamObject;
    /// <summary>
    /// Foams are spawned one per 1/numFoamsMax of cleaning progress; numFoams counts how many have
    /// been spawned.
    /// </summary>
    int numFoamsMax;
    int numFoams;
    Color foamTargetColor;
    /// <summary>
    /// newFoams are growing, oldFoams are shrinking after being drained, and foams holds every
    /// spawned foam; foamEnergyLeft is indexed like foams.
    /// </summary>
    List<GameObject> newFoams;
    List<GameObject> oldFoams;
    List<GameObject> foams;
    float[] foamEnergyLeft;

    public ParticleEmitter rewardEmitter;

    /// <summary>
    /// Seconds in a row in which no dust was removed; this drives the groan and the blink warning.
    /// </summary>
    float ineffectivePanserTimer;
    bool blinkColorReplaced;
    float mouseSpeedRatio;

    public GameObject hosePipe;
    public ParticleEmitter hoseEmitter;

    bool outro;
    bool intro;
    Quaternion finalCamRot;
    Vector3 finalCamPos;
    float finalCamFOV;
    int introCamIndex;
    float introTimer;
    float fadeIntroTimer;
    int foamObjectsLeft;
    Vector3 outtroStartPos;
    /// <summary>
    /// Set once the dust phase ends, so that Update fades every remaining vertex alpha up to 1.
    /// </summary>
    bool outroNeedTouchAlpha;

    void Start ()
    {
        // The mode is chosen before the scene loads, through a static on the menu page.
        mode = GUIPageChoixNurter.mode;
        horseAnim = (Animation)horse.GetComponentInChildren (typeof(Animation));
        nurtAudio = GameObject.Find ("nurtAudio");
        layerHorse = horse.layer;
        layerFoam = foamObject.layer;

        touchables = new List<GameObject> ();
        touchablesColors = new List<Color[]> ();
        touchablesWeights = new List<float[]> ();
        // Each mesh is painted with the dust colour at initialAlpha, and dustTotal accumulates by
        // ref across all meshes.
        foreach (SkinnedMeshRenderer smr in horse.GetComponentsInChildren (typeof(SkinnedMeshRenderer)))
        {
            float[] weights;
            touchables.Add (smr.gameObject);
            touchablesColors.Add (SetVertexColorAlpha (smr.gameObject, new Color (0.45f, 0.35f, 0.2f, initialAlpha), ref dustTotal, out weights));
            touchablesWeights.Add (weights);
        }

        // Offsets are spaced in steps of PI/4; i = 2 gives (0, rayRadius), straight up on screen.
        rayOffsets = new List<Vector2> { Vector2.zero };
        for (int i = 0; i < 8; i++)
        {
            rayOffsets.Add (rayRadius * new Vector2 (Mathf.Cos (i * Mathf.PI / 4f), Mathf.Sin (i * Mathf.PI / 4f)));
        }

        // The base emission rates are kept because Update scales the emitters by mouseSpeedRatio
        // and sets them to zero when nothing is hit.
        emitterMinEmission = emitter.minEmission;
        emitterMaxEmission = emitter.maxEmission;
        emitterFoamMinEmission = emitterFoam.minEmission;
        emitterFoamMaxEmission = emitterFoam.maxEmission;

        numFoamsMax = 20;
        // New and dying foams fade toward this prefab tint, scaled by their current size.
        foamTargetColor = ((Renderer)foamObject.GetComponentInChildren (typeof(Renderer))).material.GetColor ("_TintColor");
        foams = new List<GameObject> ();
        newFoams = new List<GameObject> ();
        oldFoams = new List<GameObject> ();

        // The camera's starting transform is the gameplay view, which is restored when the intro
        // ends.
        finalCamFOV = Camera.main.fieldOfView;
        finalCamPos = Camera.main.transform.localPosition;
        finalCamRot = Camera.main.transform.localRotation;
        // Because both timers advance together, fadeIntroTimer reaches 0 just as the intro ends.
        // With introTiming 3 and introFadeTiming 1, it starts at -4, the fade to the texture runs
        // from -1 to 0, the fade back runs from 0 to 1, and input is read after 1.
        fadeIntroTimer = -introTiming - introFadeTiming;
        intro = true;
    }

    void Update ()
    {
        fadeIntroTimer += Time.deltaTime;

        if (intro)
        {
            UpdateIntro();
        }
        else if (!outro)
        {
            // Gameplay input waits until the post-intro fade has fully cleared.
            if (fadeIntroTimer > introFadeTiming)
            {
                if (mode == Mode.Rince)
                {
                    UpdateRince ();
                }
                else
                {
                    UpdateCleanOrFoam ();
                }
            }
        }
        else
        {
            UpdateOutro ();
        }

        // Foam grow and shrink animations keep running in every phase, including the outro.
        UpdateFoamAnimations ();

        // Raises all vertex alphas by one unit per second and stops one frame after no vertex is
        // still below 1.
        if (outroNeedTouchAlpha)
        {
            bool needTouch = false;
            for (int i = 0; i < touchables.Count; i++)
            {
                needTouch |= BlendToFullAlpha (touchables [i], Time.deltaTime);
            }
            if (!needTouch)
            {
                outroNeedTouchAlpha = false;
            }
        }
    }

    void UpdateCleanOrFoam()
    {
        hitHorse = false;
        // The looping brush clip is started once, on the first gameplay frame.
        if(!panserSoundPlayed)
        {
            nurtAudio.audio.loop = true;
            nurtAudio.audio.clip = panserAudioClip;
            nurtAudio.audio.Play ();
            panserSoundPlayed = true;
        }

        if(!bStarted)
        {
            if (Input.GetMouseButton (0))
            {
                bStarted = true;
                // From here on, OnGUI draws the brush or foam texture at the mouse instead of the
                // system cursor.
                Screen.showCursor = false;
                cursorTex = (mode == Mode.Clean ? cleanTex : foamTex);
            }
            else
                return;
        }

        // Snapshot used below to tell whether this frame removed any dust.
        float previousDustRemoved = dustRemoved;

        //Update the mouse speed
        Ray r = UpdateMouseSpeed ();
        float cleanIntensity = (mode == Mode.Clean ? optimalDuration : optimalDurationFoam);
        // At full mouse speed, all rays together remove dustTotal over the chosen duration. With
        // dustTotal 160, duration 20, a 0.02 s frame and 9 rays, each ray adds about 0.0178 alpha
        // per hit.
        float alphaDelta = mouseSpeedRatio * dustTotal * Time.deltaTime / cleanIntensity / rayOffsets.Count;

        //Conditional, only used for particle system
        Vector3 centerPoint = Vector3.zero;
        Vector3 n = Vector3.left;

        //Raycast for each ray in the list (depends on the pan size)
        foreach (Vector2 o in rayOffsets)
        {
            Ray actualRay = new Ray(r.origin, r.direction);
            // Shifts the ray in the camera's right/up plane, so the brush covers a disc around the
            // cursor.
            actualRay.origin += Camera.main.transform.right * o.x;
            actualRay.origin += Camera.main.transform.up * o.y;
        
            RaycastHit hit;
            // Only the horse layer is tested, within 100 units.
            if (Physics.Raycast (actualRay.origin, actualRay.direction, out hit, 100f, 1 << layerHorse))
            {
                int index = touchables.IndexOf (hit.collider.gameObject);
                if (index != -1)
                {
                    SkinnedMeshRenderer smr = (SkinnedMeshRenderer)hit.collider.GetComponent(typeof(SkinnedMeshRenderer));
                    Color[] colors = smr.sharedMesh.colors;
                    for (int i=0 ; i<3 ; i++)
                    {
                        // The gain is split over the hit triangle's three vertices by barycentric
                        // weight. Alpha is clamped at 1, and dustRemoved receives only the real
                        // increase, so brushing an already clean vertex adds nothing.
                        int vertIdx = smr.sharedMesh.triangles [3 * hit.triangleIndex + i];
                        float oldAlpha = colors[vertIdx].a;
                        float add = alphaDelta * hit.barycentricCoordinate [i];
                        colors[vertIdx].a = Math.Min (1f, colors[vertIdx].a + add);
                        dustRemoved += colors[vertIdx].a - oldAlpha;
                    }
                    smr.sharedMesh.colors = colors;

                    // The first ray that hits places the particles; Vector3.zero doubles as the
                    // marker for no hit yet.
                    if(centerPoint == Vector3.zero)
                    {
                        centerPoint = hit.point;
                        n = hit.normal;
                    }

                    hitHorse = true;
                }
            }
        }

        UpdateSoundCleanOrFoam();

        //Test if we finished the cleaning
        float actualRatio = dustRemoved/dustTotal;
        // When no ray hit the horse, both emitters are silenced.
        if(centerPoint == Vector3.zero)
        {
            emitter.minEmission = 0f;
            emitter.maxEmission = 0f;
            emitterFoam.minEmission = 0f;
            emitterFoam.maxEmission = 0f;
        }
        else
        {
            if (mode == Mode.Clean)
            {
                emitter.transform.position = centerPoint + new Vector3(-0.1f,0,0);
                emitter.minEmission = mouseSpeedRatio*emitterMinEmission;
                emitter.maxEmission = mouseSpeedRatio*emitterMaxEmission;
            }
            else if (mode == Mode.Foam)
            {
                emitterFoam.transform.position = centerPoint + new Vector3(-0.1f,0,0);
                emitterFoam.minEmission = mouseSpeedRatio*emitterFoamMinEmission;
                emitterFoam.maxEmission = mouseSpeedRatio*emitterFoamMaxEmission;
            }

            bool mousse = false;
            // Spawns one foam each time progress passes (numFoams + 1) / numFoamsMax. With 20 max
            // and a ratio of 0.12, foams 1 and 2 appear (0.05 and 0.10 are passed) but not foam 3
            // (0.15). A single frame can spawn several foams, but plays only one sound.
            while (mode == Mode.Foam && actualRatio > ((float)(numFoams + 1) / (float)numFoamsMax))
            {
                GameObject foam = (GameObject)Instantiate (foamObject, centerPoint, Quaternion.LookRotation(n));
                // Each foam starts at zero scale and zero tint alpha, and UpdateFoamAnimations
                // grows it.
                foam.transform.localScale = Vector3.zero;

                Color targetColor = foamTargetColor;
                targetColor.a = 0f;

                ((Renderer)foam.transform.GetComponentInChildren (typeof(Renderer))).material.SetColor ("_TintColor", targetColor);

                newFoams.Add (foam);
                foam.layer = layerFoam;
                foams.Add (foam);
                numFoams ++;
                if(!mousse)
                {
                    audio.PlayOneShot(mousseAudioClips[Random.Range(0,mousseAudioClips.Length)], 1f);
                    mousse = true;
                }
            }
        }

        if (previousDustRemoved == dustRemoved)
        {
            ineffectivePanserTimer += Time.deltaTime;
        }
        else
        {
            ineffectivePanserTimer = 0f;
        }

        // After blinkTimerMax idle seconds, the first blinkTimer seconds of each blinkTimerMax
        // window blink. With 5 and 2, blinking happens at 5–7 s, 10–12 s, and so on. Within those
        // windows the colour alternates every half blinkPeriod.
        if (ineffectivePanserTimer > blinkTimerMax && ineffectivePanserTimer % blinkTimerMax < blinkTimer)
        {
            if(!groanPlayed)
            {
                audio.PlayOneShot(horseGroanAudioClip, 1f);
                groanPlayed = true;
            }

            for (int i = 0; i < touchables.Count; i++)
            {
                blinkColorReplaced = (ineffectivePanserTimer % blinkPeriod < blinkPeriod/2f);

                // A null array makes ApplyRGBtoVColor paint blinkColor; otherwise the stored
                // initial colours come back. Alpha, and therefore progress, is kept either way.
                Color[] colors = (!blinkColorReplaced ? touchablesColors [i] : null);
                ApplyRGBtoVColor (touchables [i], ref colors, blinkColor);
            }
        }
        else if (blinkColorReplaced)
        {
            // Leaving the blink window restores the original RGB and re-arms the groan for the
            // next idle spell.
            groanPlayed = false;
            for (int i = 0; i < touchables.Count; i++)
            {
                Color[] colors = touchablesColors [i];
                ApplyRGBtoVColor (touchables [i], ref colors, blinkColor);
            }
            blinkColorReplaced = false;
        }

        float actualFinishRatio = mode == Mode.Clean ? finishRatio : finishRatioFoam;
        // Finishing Foam moves on to rinsing, while finishing Clean goes straight to the outro.
        if (actualRatio > actualFinishRatio)
        {
            if (mode == Mode.Foam)
            {
                StartRince ();
            }
            else
            {
                StartOutro ();
                outroNeedTouchAlpha = true;
            }
        }
    }

    void UpdateRince()
    {
        hitHorse = false;

        //Update the mouse speed
        Ray r = UpdateMouseSpeed ();
        float rinceIntensity = optimalDurationRince;
        // Unlike cleaning, this drain ignores mouse speed and dustTotal. Each of the 9 rays drains
        // 1/(9 × optimalDurationRince) per second. With 10 foams at 0.1 energy and a duration of
        // 9, one ray clears a foam in 8.1 s, and all nine rays clear it in 0.9 s.
        float alphaDelta = Time.deltaTime / rinceIntensity / rayOffsets.Count;

        //Conditional, only used for particle system
        Vector3 centerPoint = Vector3.zero;

        //Raycast for each ray in the list (depends on the pan size)
        foreach (Vector2 o in rayOffsets)
        {
            Ray actualRay = new Ray(r.origin, r.direction);
            actualRay.origin += Camera.main.transform.right * o.x;
            actualRay.origin += Camera.main.transform.up * o.y;

            // No layer mask is used, so one ray can report both foams and horse meshes.
            RaycastHit[] hits = Physics.RaycastAll(actualRay.origin, actualRay.direction);
            foreach (RaycastHit hit in hits)
            {
                int index = foams.IndexOf (hit.collider.gameObject);
                // The >= 0 test makes a foam count only once, since its collider stays hittable
                // until Destroy takes effect at the end of the frame.
                if (index != -1 && foamEnergyLeft[index] >= 0f)
                {
                    if (centerPoint == Vector3.zero)
                    {
                        centerPoint = hit.point;
                    }
                        
                    foamEnergyLeft [index] -= alphaDelta;
                    if (foamEnergyLeft [index] < 0f)
                    {
                        Component sc = foams [index].GetComponent (typeof(SphereCollider));
                        if (sc)
                        {
                            Destroy (sc);
                        }

                        oldFoams.Add (foams [index]);

                        foamObjectsLeft--;
                        // When the last foam is drained, the hose stops, the end sounds play and
                        // the outro starts; return skips the rest of this frame.
                        if (foamObjectsLeft <= 0)
                        {
                            hoseEmitter.maxEmission = 0f;
                            hoseEmitter.minEmission = 0f;

                            EndSoundRince();
                            StartOutro ();
                            return;
                        }
                    }
                }
                else
                {
                    // A hit that is not a live foam is checked against the horse, which picks
                    // which pipe sound plays.
                    index = touchables.IndexOf (hit.collider.gameObject);
                    if (index != -1)
                    {
                        hitHorse = true;
                    }
                }
            }
        }

        UpdateSoundRince();

        if(centerPoint == Vector3.zero)
        {
            emitter.minEmission = 0f;
            emitter.maxEmission = 0f;
            emitterFoam.minEmission = 0f;
            emitterFoam.maxEmission = 0f;
        }
        else
        {
            emitterFoam.transform.position = centerPoint + new Vector3(-0.1f,0,0);
            emitterFoam.minEmission = emitterFoamMinEmission;
            emitterFoam.maxEmission = emitterFoamMaxEmission;
        }

        // Aims the hose at a point 2.5 units along the mouse ray.
        hosePipe.transform.LookAt(r.origin + 2.5f*r.direction);
    }

    void UpdateFoamAnimations()
    {
        int i = 0;
        while (i < newFoams.Count)
        {
            var foam = newFoams [i];
            // The x scale serves as the animation progress. It grows at one unit per second up to
            // 1, and the tint alpha follows it; i advances only when no entry was removed.
            float alpha = foam.transform.localScale.x;
            alpha += Time.deltaTime;

            if (alpha > 1f)
            {
                alpha = 1f;
                newFoams.RemoveAt (i);
            }
            else
            {
                i++;
            }
        
            foam.transform.localScale = new Vector3 (alpha, alpha, alpha);

            Color newColor = foamTargetColor;
            newColor.a = foamTargetColor.a * alpha;
            ((Renderer)foam.transform.GetComponentInChildren (typeof(Renderer))).material.SetColor ("_TintColor", newColor);
        }

        i = 0;
        while (i < oldFoams.Count)
        {
            var foam = oldFoams [i];
            // Drained foams shrink to zero and leave the list, but the objects are not destroyed
            // here.
            float alpha = foam.transform.localScale.x;
            alpha -= Time.deltaTime;

            if (alpha < 0f)
            {
                alpha = 0f;
                oldFoams.RemoveAt (i);
            }
            else
            {
                i++;
            }

            foam.transform.localScale = new Vector3 (alpha, alpha, alpha);

            Color newColor = foamTargetColor;
            newColor.a = foamTargetColor.a * alpha;

            ((Renderer)foam.transform.GetComponentInChildren (typeof(Renderer))).material.SetColor ("_TintColor", newColor);
        }
    }

    Ray UpdateMouseSpeed()
    {
        // Speed is measured from the world-space ray origin rather than screen pixels. It is zero
        // if the mouse did not move on screen or if the frame took no time.
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (mouseSpeed >= 0f)
        {
            mouseSpeed = 0f;
            mouseSpeedVec = Vector3.zero;
            if (Time.deltaTime > 0f && Input.mousePosition != lastRayMousePos)
            {
                mouseSpeedVec = (r.origin - lastRayOrigin) / Time.deltaTime;
                mouseSpeed = mouseSpeedVec.magnitude;
            }
        }
        else
        {
            mouseSpeed = 0f;
            mouseSpeedVec = Vector3.zero;
        }
        // Storing the origin every call makes the next call measure a single frame's motion, so
        // the method must run once per frame.
        lastRayOrigin = r.origin;
        lastRayMousePos = Input.mousePosition;
        
        // With maxMouseSpeed 4, a speed of 2 gives 0.5 and a speed of 6 is clamped to 1.
        mouseSpeedRatio = Math.Min(1f,mouseSpeed/maxMouseSpeed);

        return r;
    }
    
    void UpdateIntro()
    {
        if (!introSoundPlayed)
        {
            nurtAudio.audio.loop = false;
            nurtAudio.audio.clip = introAudioClip;
            nurtAudio.audio.Play ();
            introSoundPlayed = true;
        }

        // Only the pair starting at introCamIndex is used, so the array needs at least
        // introCamIndex + 2 cameras.
        Camera cStart = introCameraPairs [introCamIndex];
        Camera cEnd = introCameraPairs [introCamIndex+1];

        float t = introTimer / introTiming;
        // SmoothStep clamps t, so during the extra introFadeTiming the camera holds at cEnd.
        float at = Mathf.SmoothStep (0, 1, t);

        // Once the intro and its fade time have passed, the gameplay view is restored and the
        // intro ends.
        if(introTimer > introTiming+introFadeTiming)
        {
            Camera.main.fieldOfView = finalCamFOV;
            Camera.main.transform.localPosition = finalCamPos;
            Camera.main.transform.localRotation = finalCamRot;
            StartPanser ();
        }
        else
        {
            introTimer += Time.deltaTime;
            
            // Field of view stays at the start camera's value while position and rotation ease
            // toward cEnd.
            Camera.main.fieldOfView = cStart.fieldOfView;
            Camera.main.transform.localPosition = Vector3.Lerp(cStart.transform.position, cEnd.transform.position, at);
            Camera.main.transform.localRotation = Quaternion.Slerp(cStart.transform.rotation, cEnd.transform.rotation, at);
        }    
    }
    
    void StartOutro ()
    {
        outro = true;
        // The conclusion clip plays once, and its normalizedTime drives both the outro camera and
        // the final fade.
        horseAnim.CrossFade("S_Conclusion", 1.5f, PlayMode.StopAll);
        horseAnim ["S_Conclusion"].wrapMode = WrapMode.Once;

        cursorTex = null;
        Screen.showCursor = true;
        emitter.minEmission = 0f;
        emitter.maxEmission = 0f;
        emitterFoam.minEmission = 0f;
        emitterFoam.maxEmission = 0f;

        // The start point of the camera arc in UpdateOutro.
        outtroStartPos = Camera.main.transform.position;
        audio.Stop();
        audio.pitch = 1.0f;
        audio.PlayOneShot(finishedAudioClip,0.65f);
        rewardEmitter.active = true;
    }

    void StartRince ()
    {
        emitterFoam.minEmission = 0f;
        emitterFoam.maxEmission = 0f;
        outroNeedTouchAlpha = true;

        cursorTex = null;

        mode = Mode.Rince;
        
        // Total energy is 1, shared equally; 20 foams get 0.05 each.
        foamEnergyLeft = new float[foams.Count];
        for(int i=0 ; i<foamEnergyLeft.Length ; i++)
        {
            foamEnergyLeft[i] = 1f/foamEnergyLeft.Length;
        }

        foamObjectsLeft = foamEnergyLeft.Length;

        hosePipe.SetActiveRecursively (true);

        fading = true;
        // The pipe sounds start silent and pipe1 fades up to pipeVol in UpdateSoundRince.
        deltaVolSign = 1f;
        pipe1Audio = GameObject.Find("pipeAudio1");
        pipe1Audio.audio.volume = 0f;
        pipe1Audio.audio.Play();
        pipe2Audio =  GameObject.Find("pipeAudio2");
        pipe2Audio.audio.volume = 0f;
        pipe2Audio.audio.Play();
    }

    void StartPanser ()
    {
        // Resetting the idle timer keeps the intro time from triggering an immediate blink.
        intro = false;
        ineffectivePanserTimer = 0f;
    }
    
    void UpdateOutro()
    {        
        Vector3 lookAtPos = lookAt.transform.position;
        // Slerping the offsets from lookAt moves the camera along an arc around it rather than on
        // a straight line, eased by the animation's progress.
        Vector3 prev = outtroStartPos - lookAtPos;
        Vector3 end = outroPos.transform.position - lookAtPos;

        float at = Mathf.SmoothStep (0, 1, horseAnim ["S_Conclusion"].normalizedTime);
        
        Camera.main.transform.localPosition = lookAtPos + Vector3.Slerp(prev,end, at);
        		
        Camera.main.transform.LookAt(lookAtPos);

        // Leaving the scene waits for the conclusion animation to stop.
        if (!horseAnim.isPlaying)
        {
            OnFinished();            
        }
    }

    void OnFinished()
    {
        // Marks nurturing done, saves the profile, clears the current mission and loads the
        // loading scene, which continues to the main menu.
        ProfilesManager.instance.GetCurrentProfile().NurteringDone ();
        ProfilesManager.instance.Save ();
        ProfilesManager.instance.SetNextScene("Scene_MainMenu");
        ProfilesManager.instance.GetCurrentProfile ().SetCurrentMissions (new Mission (), null);
        Application.LoadLevel ("Scene_Loading");
    }

    float fadeAlpha;
    void OnGUI ()
    {
        if (intro)
        {
            // During the intro the fade alpha rises from 0 to 1 over the last introFadeTiming;
            // afterwards it falls back from 1 to 0.
            if(fadeIntroTimer >= -introFadeTiming)
            {
                DrawFade(1f+fadeIntroTimer/introFadeTiming);
            }
        }
        else
        {
            if(fadeIntroTimer <= introFadeTiming)
            {
                DrawFade(1f-fadeIntroTimer/introFadeTiming);
            }
        }


        if (cursorTex)
        {
            // The cursor is 64 px at a 768-pixel-high screen and scales with height; at 1080 it is
            // 90 px. GUI y runs downward, so the mouse y is flipped.
            float cursorDim = 64 * Screen.height / 768.0f;
            float h = Input.mousePosition.x;
            float v = Screen.height - Input.mousePosition.y;
            Rect position = new Rect (h - cursorDim / 2, v - cursorDim / 2, cursorDim, cursorDim);
            GUI.DrawTexture (position, cursorTex);
        }

        if(outro)
        {
            // Alpha is 3t - 2, which stays negative until t = 2/3 and reaches 1 at the end; t =
            // 0.8 gives 0.4. Taking the max keeps the fade from ever going back down.
            float alpha = horseAnim ["S_Conclusion"].normalizedTime * 3 - 2;
            fadeAlpha = Math.Max (fadeAlpha, alpha);
            DrawFade (fadeAlpha);
        }
    }

    void DrawFade(float alpha)
    {
        Color previous = GUI.color;
        // White with the given alpha tints the fade texture; GUI.color is restored afterwards so
        // other GUI drawing is unaffected.
        Color fadeIn = new Color (1f, 1f, 1f, alpha);
        GUI.color = fadeIn;
        Rect position = new Rect (0, 0, (float)Screen.width, (float)Screen.height);
        GUI.DrawTexture (position, fadeTexture);
        GUI.color = previous;
    }
    
    Color[] SetVertexColorAlpha(GameObject obj, Color newColor, ref float dustTotal, out float[] weights)
    {        
        Color[] colors = null;
        weights = null;

        //Random init
        System.Random rand = new System.Random((int)Time.time);
        
        
        //Obj must not be an empty gameobject
        int dustyVertexCount = 0;
        // Without a renderer, colors and weights stay null and dustTotal gains nothing.
        if (obj.renderer != null)
        {
            SkinnedMeshRenderer smr = (SkinnedMeshRenderer)obj.renderer;
            float normalTreshold = 0.1f;
            
            //smr needs a mesh (use skinnedMesh) to read/write its vertex colors
            if (smr && smr.sharedMesh)
            {
                //Save initial vertex colors, same for mesh as for skinned mesh
                colors = smr.sharedMesh.colors;
                int[] triangles = smr.sharedMesh.triangles;
                Vector3[] vertices = smr.sharedMesh.vertices;
                // A triangle's area is half the magnitude of the cross product of two of its
                // edges.
                float[] triangleSurfaces = new float[triangles.Length/3];
                for(int i=0 ; i<triangleSurfaces.Length ; i++)
                {
					Vector3 edge1 = vertices[triangles[3*i+1]]-vertices[triangles[3*i]];
					Vector3 edge2 = vertices[triangles[3*i+2]]-vertices[triangles[3*i]];
                    float surface = Vector3.Cross(edge1,edge2).magnitude / 2.0f;
                    triangleSurfaces[i] = surface;
                }

                Vector3[] normals = smr.sharedMesh.normals;

                //Weight the importance of each vertex in the behaviors of the raycasts
                weights = new float[colors.Length];
                float total = 0f;
                
                //If the Z axis of a vertex is the front direction
                for (int j = 0; j < colors.Length; j++)
                {            
                    //new value for the vertex color index
                    if(colors[j] != Color.white)
                    {
                        colors[j] = Color.white;
                        
                        Vector3 n = normals[j];
                        
                        if (n.z < -normalTreshold)
                        {
                            Color c = newColor;
                            // Jitter is ±0.05 on red and ±0.025 on green and blue, clamped to [0,
                            // 1]; alpha stays at newColor.a.
                            c.r = Math.Min(1f, Math.Max(0f, c.r + 0.1f*(float)rand.NextDouble() - 0.05f));
                            c.g = Math.Min(1f, Math.Max(0f, c.g + 0.05f*(float)rand.NextDouble() - 0.025f));
                            c.b = Math.Min(1f, Math.Max(0f, c.b + 0.05f*(float)rand.NextDouble() - 0.025f));
                            colors [j] = c;
                            dustyVertexCount++;
                            
                            //Computing weights
                            float w = 0f;
                            // The weight is the summed area of every triangle using this vertex,
                            // found by scanning the whole index list, so cost grows with vertices
                            // times indices.
                            for(int k=0 ; k<triangles.Length ; k++)
                            {
                                if(j==triangles[k])
                                {
                                    w += triangleSurfaces[k/3];
                                }
                            }
                            weights[j] = w;
                            total += w;
                        }
                    }
                }
                smr.sharedMesh.colors = colors;
                
                //Normalize weights and multiply by number of vertices so that the average weight is 1
                for(int i=0 ; i<colors.Length ; i++)
                {
                    weights[i] *= dustyVertexCount / total;
                }
            }
        }

        // Every dusty vertex carries exactly 1 - newColor.a of removable dust, since the jitter
        // leaves alpha untouched.
        dustTotal = dustTotal + (1f-newColor.a)*(float)dustyVertexCount;

        return colors;
    }

    //Change the one value Alpha
    bool BlendToFullAlpha(GameObject obj, float addedValue)
    {
        // Returns true if any vertex was still below 1 before this step, so the caller stops one
        // frame after every vertex reaches 1.
        bool needTouch = false;
        if (obj.renderer != null)
        {
            SkinnedMeshRenderer smr = (SkinnedMeshRenderer)obj.renderer;
            if (smr && smr.sharedMesh)
            {
                Color[] colors = smr.sharedMesh.colors;
                for (int i = 0; i < colors.Length; i++)
                {
                    if(colors[i].a != 1f)
                    {
                        needTouch = true;
                        Color c = colors[i];
                        c.a += addedValue;
                        if (c.a > 1f)
                        {
                            c.a = 1f;
                        }

						colors[i] = c;
                    }
                }
                smr.sharedMesh.colors = colors;
            }
        }
        return needTouch;
    }
    
    void ApplyRGBtoVColor(GameObject obj, ref Color[] colors, Color RGB)
    {
        if (obj.renderer != null)
        {
            SkinnedMeshRenderer smr = (SkinnedMeshRenderer)obj.renderer;
            if (smr && smr.sharedMesh)
            {
                Color[] colors0 = smr.sharedMesh.colors;
                for (int i = 0; i < colors0.Length; i++)
                {
                    // Only vertices that are not white and still below full alpha are recoloured,
                    // so cleaned spots never blink. RGB comes from colors when it is given,
                    // otherwise from RGB, and the current alpha is always kept.
                    if(colors0[i] != Color.white && colors0[i].a != 1f)
                    {
                        Color c;
                        if(colors != null)
                            c = colors[i];
                        else
                            c = RGB;
                        c.a = colors0[i].a;
                        colors0[i] = c;
                    }
                }
                smr.sharedMesh.colors = colors0;
            }
        }
    }

    void UpdateSoundCleanOrFoam ()
    {
        if (hitHorse)
        {
            audioTimer = 0f;
            if(mouseSpeed != 0f)
            {
                // Maps a ratio of 0.3 to volume 0.5 and 1 to volume 1; a ratio of 0.65 gives 0.75.
                float mousevol = (mouseSpeedRatio-0.3f)*(1f-0.5f)/(1f-0.3f) + 0.5f; //map sur [0.5, 1]

                if(mode == Mode.Clean)
                {
                    if(mouseSpeedRatio > 0.3)
                    {
                        // The sign of the world-space velocity's z picks the clip. Switching clips
                        // stops playback, and the next frame restarts it at mousevol.
                        if(mouseSpeedVec.z > 0.001)
                        {
                            if(audio.clip != brosse1AudioClip)
                            {
                                audio.Stop ();
                                audio.clip = brosse1AudioClip;
                            }
                            else if(!audio.isPlaying)
                            {
                                audio.volume = mousevol;
                                audio.Play();
                            }
                        }
                        else if(mouseSpeedVec.z < -0.001)
                        {                    
                            if(audio.clip != brosse2AudioClip)
                            {
                                audio.Stop ();
                                audio.clip = brosse2AudioClip;
                            }
                            else if(!audio.isPlaying)
                            {
                                audio.volume = mousevol;
                                audio.Play();
                            }
                        }
                        else
                        {
                            // With nearly zero z motion, the current clip simply resumes.
                            if(!audio.isPlaying)
                                audio.Play();
                        }
                    }
                }
                else if(mode == Mode.Foam)
                {
                    if(mouseSpeedRatio > 0.3)
                    {
                        // Foam plays whatever clip the source holds while the mouse is fast
                        // enough, and stops it when the mouse slows.
                        if(!audio.isPlaying)
                            audio.Play();
                    }
                    else
                    {
						audio.Stop();
                    }
                }
            }
        }
        else
        {
            // Sound stops only 0.5 s after the brush leaves the horse, which bridges brief misses.
            audioTimer += Time.deltaTime;
            if(audioTimer > 0.5f)
            {
                audio.Stop();
            }
        }
    }

    void UpdateSoundRince ()
    {
        if (!fading)
        {
            // Outside a fade, pipe1 sounds while the horse is hit and pipe2 sounds otherwise.
            if (hitHorse)
            {
                pipe1Audio.audio.volume = 1f;
                pipe2Audio.audio.volume = 0f;
            }
            else
            {
                pipe1Audio.audio.volume = 0f;
                pipe2Audio.audio.volume = 1f;
            }
        }

        // Pitch runs from 0.9 at rest to 1.1 at full speed; a ratio of 0.5 gives 1.0.
        pipe1Audio.audio.pitch = (mouseSpeedRatio-0f)*(1.1f-0.9f)/(1f-0f) + 0.9f;
        pipe2Audio.audio.pitch = (mouseSpeedRatio-0f)*(1.1f-0.9f)/(1f-0f) + 0.9f;

        // During a fade only pipe1's volume moves, stepping toward pipeVol and ending the fade
        // once it arrives.
        if(fading && deltaVolSign == -1f && pipe1Audio.audio.volume > pipeVol)
        {
            pipe1Audio.audio.volume += deltaVolSign * fadeSpeed * Time.deltaTime;
            if(pipe1Audio.audio.volume <= pipeVol)
            {
                pipe1Audio.audio.volume = pipeVol;
                fading = false;
            }
        }
        if(fading && deltaVolSign == 1f && pipe1Audio.audio.volume < pipeVol)
        {
            pipe1Audio.audio.volume += deltaVolSign * fadeSpeed * Time.deltaTime;
            if(pipe1Audio.audio.volume >= pipeVol)
            {
                pipe1Audio.audio.volume = pipeVol;
                fading = false;
            }
        }

        if(!audio.isPlaying)
        {
            audio.Play();
        }
    }

    void fadingSoundRince ()
    {
    }

    void EndSoundRince()
    {
        // Both pipes switch to the non-looping end clips at pitch 0.9.
        pipe1Audio.audio.loop = false;
        pipe2Audio.audio.loop = false;
        pipe1Audio.audio.clip = jetOut1AudioClip;
        pipe2Audio.audio.clip = jetOut2AudioClip;
        pipe1Audio.audio.pitch = 0.9f;
        pipe2Audio.audio.pitch = 0.9f;
        pipe1Audio.audio.Play();
        pipe2Audio.audio.Play();
    }
}
