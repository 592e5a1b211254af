using UnityEngine;
using System.Collections.Generic;

public class GearAssetsLoader : MonoBehaviour
{
    private const bool debugMode = true;

    private const string pathName = "HorseAssets/";
    private const string maneMesh2 = "HorseMane2_Mesh";

    public GameObject[] racesMeshes;

    public enum LoadMode
    {
        Rider = 0,
        EquippedHorse,
        BareHorse,
        RiderAndHorse
    }

    private void Awake() 
    {
        // load all gear only if not in the dress up room
        if (FindObjectOfType(typeof(GUIPageNewProfileScreen)) == null)
        {
			LoadGears(ProfilesManager.instance.GetCurrentProfile(),LoadMode.RiderAndHorse);
		}		
    }
	
	////////////////////////////////////////////////
	// Load the gears for a specific profile
	// @param profile The player profile containing the gears to load
	// @param mode use the list of owned items, or only equipped items to display
    public void LoadGears(Profile profile,LoadMode mode )
    {
		List<int> listToDisplay = null;
				
		if (mode == LoadMode.Rider)
		{
			listToDisplay = profile.equippedItems;
			HideHorse(false);
		}
		else
		{	 
			if (mode == LoadMode.EquippedHorse)
			{						
				listToDisplay = profile.GetCurrentHorse().equippedItems;
			}	
			else
			if (mode == LoadMode.RiderAndHorse)
			{						
				listToDisplay = profile.GetAllEquippedItems();
			}
			ReloadRaceAndCoat(profile.GetCurrentHorse().race,profile.GetCurrentHorse().robe,mode != LoadMode.BareHorse);
			LoadSock(HorseDB.instance.socks[profile.GetCurrentHorse().sock]);
			LoadStripe(HorseDB.instance.stripes[profile.GetCurrentHorse().stripe]);
		}		
        // hide all items default visibility
		
		bool ridermesh = mode == LoadMode.RiderAndHorse || mode == LoadMode.Rider;
		SetVisible("Rider_Cils-Tail",ridermesh);
        SetVisible("Rider_Head_Mesh",ridermesh);
        SetVisible("Rider_Eye_Mesh",ridermesh);
        
        SetAccessoriesVisible(mode == LoadMode.RiderAndHorse);
		
        foreach (Gear gear in GearManager.instance.Gears)
        {
            if (gear.MaterialIndex == 0)
            {
                foreach (string meshName in gear.MeshName.Split(';'))
                {
                    Transform thisMesh = HierarchyHelpers.DeepSearch(transform, meshName);
                    if (thisMesh)
                    {
                        thisMesh.gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        Debug.LogError("Mesh not found " + meshName + " " + gear.MaterialIndex);
                    }
                }
            }
        }
        // show & apply textures according to the profile
        if (listToDisplay != null)
        {
            foreach (int gearId in listToDisplay)
            {
                Gear gear = GearManager.instance.Gears[gearId];
                string[] listOfMeshes = gear.MeshName.Split(';');
                foreach (string meshName in listOfMeshes)
                {
                    ApplyTextureToMeshes(gear.TextureName, meshName, gear.MaterialIndex, true);
                }
                HideManVisiblityForCap(gear, profile.GetCurrentHorse().race);
            }
        }

        // delete the dressage saddle and the unused boots
        DeleteObject("SaddleDressage_Mesh");
        DeleteObject("Rider_BootsCB_02_Mesh");
        DeleteObject("Rider_Boots_01_Mesh");

        {
            Transform thisMesh = HierarchyHelpers.DeepSearch(transform, "HorseMane_Mesh");
            if (thisMesh != null)
            {
                SkinnedMeshRenderer rend = (SkinnedMeshRenderer)thisMesh.GetComponent(typeof(SkinnedMeshRenderer));
                if (rend)
                {
                    rend.updateWhenOffscreen = thisMesh.gameObject.active;
                }
            }
        }

        ApplySaddleTextureToBriddleAndStrirrup();
        if (animation != null)
        {
            //move the default animation to the new mesh
            Transform child = transform.Find("HorseStd");
            if (child)
            {
                bool oneClipAdded = false;
                foreach (AnimationState state in animation)
                {
                    child.animation.AddClip(state.clip, state.name);
                    oneClipAdded = true;
                }
                if (oneClipAdded)
                {
                    child.animation.wrapMode = animation.wrapMode;
                    child.animation.clip = animation.clip;
                    animation.clip = null;
                    foreach (AnimationState state in animation)
                    {
                        animation.RemoveClip(state.clip);
                    }
                    Destroy(animation);
                    if (child.animation.playAutomatically)
                    {
                        child.animation.Play();
                    }
                }
            }
        }
    }

    // destroy the object referenced
    private void DeleteObject(string name)
    {
        Transform thisMesh = HierarchyHelpers.DeepSearch(transform, name);
        if (thisMesh != null)
        {
            Destroy(thisMesh.gameObject);
        }
    }

    // set the visible stuff according to the boolean value
    // by default all uniq mesh are hidden
    private void HideHorse(bool showExtraMeshes)
    {
        foreach (HorseDB.Horse_race race in HorseDB.instance.races)
        {
            string fullMeshDef = race.BodyMeshes+";"+race.ManeMeshes+";"+race.TailMeshes;
            string[] allMeshesUnique = fullMeshDef.Split(';');
            foreach (string meshName in allMeshesUnique)
            {
                Transform thisMesh = HierarchyHelpers.DeepSearch(transform, meshName);
                if (thisMesh)
                {
                    thisMesh.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    Debug.LogError("Mesh not found " + meshName);
                }
            }
        }
        // specific skin stuff
        SetVisible("HorseFur_Mesh", false);
        SetVisible("HorseHorn_Mesh", false);

        SetAccessoriesVisible(showExtraMeshes);
    }
    public void SetAccessoriesVisible(bool bVisible)
    {
        // dont show stirrups/bridle/reins that are stuck to the rider
        SetVisible("Bridle_R_Mesh",bVisible);
        SetVisible("Bridle_L_Mesh", bVisible);
        SetVisible("Bridle_Mesh", bVisible);
        SetVisible("Bridle_R_Mesh", bVisible);
        SetVisible("Bridle_Hands_R_Mesh", bVisible);
        SetVisible("Bridle_Hands_L_Mesh", bVisible);
        SetVisible("Stirrup_R_Foot_Mesh", bVisible);
        SetVisible("Stirrup_L_Foot_Mesh", bVisible);
    }
	////////////////////////////////////////////////
	// Override the selectimplementation of meshes
	// @param newRace name of the race itemn in the HorseDB database
	// @param newCoat name of the coat item in the HorseDB database
    public void ReloadRaceAndCoat(string newRace, string newCoat, bool accessoriesVisible)
    {
        HideHorse(accessoriesVisible);
		
		HorseDB.Horse_race race = HorseDB.instance.races[newRace];
		HorseDB.Horse_coat coat = HorseDB.instance.coats[newCoat];

        // look for the proper mesh
        bool ok = false;
        foreach (GameObject racesMesh in racesMeshes)
        {
            if (race.CONSTANT == racesMesh.name)
            {
                ok = true;
                foreach (Transform child in racesMesh.transform)
                {
                    SkinnedMeshRenderer rend = (SkinnedMeshRenderer)child.GetComponent(typeof(SkinnedMeshRenderer));
                    if (rend)
                    {
                        Transform original = HierarchyHelpers.DeepSearch(transform, rend.name);
                        if (original)
                        {
                            SkinnedMeshRenderer previousRend = (SkinnedMeshRenderer)original.GetComponent(typeof(SkinnedMeshRenderer));
                            if (previousRend)
                            {
                                previousRend.sharedMesh = rend.sharedMesh;
                            }
                            else
                            {
                                Debug.LogError("no skin renderer on " + original.name);
                            }
                        }
                        else
                        {
                            Debug.LogError("mesh to replace not found " + rend.name);
                        }
                    }
                }
                break;
            }
        }
        if (!ok)
        {
            Debug.LogError("not found " + race.CONSTANT);
        }

        // change all textures
        ApplyTextureToMeshes(coat.DiffuseMapName, race.BodyMeshes, 0, true);
        ApplyTextureToMeshes(coat.ManeMapName, race.ManeMeshes, 0, true);
        ApplyTextureToMeshes(coat.TailMapName, race.TailMeshes, 0, true);

        // handles unicorn specific meshes
        SetVisible("HorseFur_Mesh", race.CONSTANT == "Licorne");
        SetVisible("HorseHorn_Mesh", race.CONSTANT == "Licorne");
    }

	////////////////////////////////////////////////
	// Reads and apply the socks texture
	// @param sock configuration object
    public void LoadSock(HorseDB.Horse_sock sock)
    {
        Material mat = HierarchyHelpers.DeepSearch(transform, "HorseBody_Mesh").renderer.material;
        string texName = pathName + sock.MapName;
        Texture2D texture = (Texture2D)Resources.Load(texName);
        mat.SetTexture("_MainTex2", texture);
    }

	////////////////////////////////////////////////
	// Reads and apply the stripe texture
	// @param stripe configuration object
    public void LoadStripe(HorseDB.Horse_stripe stripe)
    {
        Material mat = HierarchyHelpers.DeepSearch(transform, "HorseHead_Mesh").renderer.material;
        string texName = pathName + stripe.MapName;
        Texture2D texture = (Texture2D)Resources.Load(texName);
        mat.SetTexture("_MainTex2", texture);
    }

	
    private void SetVisible(string meshName, bool visible)
    {
        Transform thisMesh = HierarchyHelpers.DeepSearch(transform, meshName);
        if (thisMesh == null)
        {
            Debug.Log("Noty found  " + meshName);
            return;
        }
        thisMesh.gameObject.SetActiveRecursively(visible);
    }
	
    private void ApplyTextureToMeshes(string textureName, string meshesName, int materialIdx,bool forceVisible)
    {
        // special case: do not apply texture when hide
        if (textureName == "Hide") return;

        string texName = pathName + textureName;
        Texture2D texture = (Texture2D)Resources.Load(texName);
        if (null == texture)
        {
            Debug.LogError("Texture not found " + texName);
        }
        ApplyTextureToMeshes(texture,meshesName,materialIdx,forceVisible);
    }

    private void ApplyTextureToMeshes(Texture tex, string meshesName, int materialIdx, bool forceVisible)
    {
        // split the meshes into a list
        string[] allMeshesUnique = meshesName.Split(';');
        foreach (string meshName in allMeshesUnique)
        {
            Transform thisMesh = HierarchyHelpers.DeepSearch(transform, meshName);
            if (thisMesh)
            {
                if (materialIdx == 0)
                {
                    // enable if required
                    if (forceVisible)
                    {
                        thisMesh.gameObject.SetActiveRecursively(true);
                    }
                }
                if (null != thisMesh.renderer)
                {
                    thisMesh.renderer.materials[materialIdx].mainTexture = tex;
                }
                foreach (Transform child in thisMesh)
                {
                    if (null != child.renderer)
                    {
                        child.renderer.materials[materialIdx].mainTexture = tex;
                    }
                }
            }
            else
            {
                Debug.LogError("Mesh not found " + meshName);
            }
        }
    }
	
	////////////////////////////////////////////////
	// Remove an item and add a new item
	// @param oldItemId the id in the unity table of the gear to remove
	// @param newItemId the id in the unity table of the gear to apply
    public void ReplaceItem(int oldItemId, int newItemId)
    {		
        Gear oldGear = GearManager.instance.Gears[oldItemId];
        Gear newGear = GearManager.instance.Gears[newItemId];
		
        // Delete the previous mesh
        if (newGear.MaterialIndex == 0)
        {
            foreach (string meshName in oldGear.MeshName.Split(';'))
            {
                Transform thisMesh = HierarchyHelpers.DeepSearch(transform, meshName);
                if (thisMesh)
                {
                    thisMesh.gameObject.SetActiveRecursively(false);
                }
            }
        }

        // Add the new mesh with the right texture.
        string[] listOfMeshes = newGear.MeshName.Split(';');
        foreach (string meshName in listOfMeshes)
        {
            ApplyTextureToMeshes(newGear.TextureName, meshName, newGear.MaterialIndex,true);
        }
        // special: re apply the saddle texture
        if (newGear.Type == Gear.SlotType.GearSaddle)
        {
            ApplySaddleTextureToBriddleAndStrirrup();
		}
		// special: handle caps
		HideManVisiblityForCap(newGear,ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().race);
    }
    
	////////////////////////////////////////////////
	// Handle the case of some caps that hide the second mane mesh
	// @param newGear the gear that might be a cap
	// @param horseRace the colt type, naed same as mesh
	private void HideManVisiblityForCap(Gear newGear,string horseRace)
	{
		if (newGear.Type == Gear.SlotType.GearHat)
        {
            HorseDB.Horse_race race = HorseDB.instance.races[horseRace];
			
            if (race.ManeMeshes.IndexOf(maneMesh2) != -1)
            {
                Transform thisMesh = HierarchyHelpers.DeepSearch(transform, maneMesh2);
                thisMesh.gameObject.SetActiveRecursively(newGear.TextureName == "Hide");
                return;
            }
		}
		
	}
	
    private void ApplySaddleTextureToBriddleAndStrirrup()
    {
        // get teh saddle applied
        Transform saddle = HierarchyHelpers.DeepSearch(transform, "SaddleCSO_Mesh");
        if (saddle == null)
        {
            return;
        }

        ApplyTextureToMeshes(saddle.renderer.material.mainTexture, "Bridle_R_Mesh;Bridle_L_Mesh;Bridle_Mesh;Bridle_R_Mesh;Bridle_Hands_R_Mesh;Bridle_Hands_L_Mesh;Stirrup_R_Foot_Mesh;Stirrup_L_Foot_Mesh", 0, false);
    }
}
