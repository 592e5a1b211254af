/*
 * A menu page offering two nurturing modes, clean and foam. The chosen mode is stored in the
 * static mode field, Scene_Nurtering is set as the next scene, and Scene_Loading is loaded. Back
 * returns to the Haras page. newClean and newFoam add a new icon to their buttons.
 */
using UnityEngine;

public class GUIPageChoixNurter : PageInterface
{
	public GameObject DisplayObject;

	public Rect backRect;
	public float backTiming = 0.0f;

	public Rect cleanRect;
	public float cleanTiming = 0.0f;

	public Rect foamRect;
	public float foamTiming = 0.0f;

	/// <summary>
	/// The field is static, so the chosen mode outlives this page and the level load that follows
	/// it.
	/// </summary>
	public static Nurtering.Mode mode;

	public bool newClean;
	public bool newFoam;

	public override PageResult PageUpdateIdle()
	{
		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming, false))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;
			return PageResult.OpenNew;
		}

		if (DrawButton(cleanRect, LocalizationManager.instance.GetString("GUI_NURTURING_CLEAN"), cleanTiming, false))
		{
			StartNurtering(Nurtering.Mode.Clean);
			return PageResult.Idle;
		}

		// The icon is drawn after its button, and only in frames where that button was not
		// clicked, because a click returns before reaching this point.
		if (newClean)
		{
			DrawNewIconBR(cleanRect, cleanTiming);
		}

		if (DrawRightButton(foamRect, LocalizationManager.instance.GetString("GUI_NURTURING_FOAM"), foamTiming, false))
		{
			StartNurtering(Nurtering.Mode.Foam);
			return PageResult.Idle;
		}

		if (newFoam)
		{
			DrawNewIconBR(foamRect, foamTiming);
		}

		DrawPagename("GUI_SCREEN_NURTURING");

		return PageResult.Idle;
	}

	void StartNurtering(Nurtering.Mode newMode)
	{
		// While a level is already loading, a click changes neither the mode nor the next scene.
		if (Application.isLoadingLevel)
			return;

		// The mode is set before the load starts, so it is in place once the new scene runs.
		mode = newMode;

		((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).superValidSound;
		((MainScript)GetComponent("MainScript")).PlayGuiSound(((MainScript)GetComponent("MainScript")).currentClip);

		ProfilesManager.instance.SetNextScene("Scene_Nurtering");
		Application.LoadLevel("Scene_Loading");
	}

	public override void PageOpen()
	{
		base.PageOpen();

		DisplayObject.transform.position = new Vector3(512f, 384f, 0f);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();

		SendMessage("StartUVAnim");
	}

	public override void PageClose()
	{
		base.PageClose();

		DisplayObject.transform.position = new Vector3(0f, 2000f, 0f);
		DisplayObject.animation.Stop();
	}
}
