/*
 * A menu page that chooses a mission setting, EUR or USA. The choice is written into pageEpreuve's
 * filterSetting and that page is opened, so its PageOpen lists only missions of that setting. Back
 * returns to the Haras page. newEUR and newUSA add a new icon to their buttons.
 */
using UnityEngine;

public class GUIPageChoixSetting : PageInterface
{
	public GameObject DisplayObject;

	public Rect backRect;
	public float backTiming = 0.0f;

	public Rect eurRect;
	public float eurTiming = 0.0f;

	public Rect usaRect;
	public float usaTiming = 0.0f;

	/// <summary>
	/// Must be assigned, because either choice dereferences it in OpenEpreuve.
	/// </summary>
	public GUIPageChoixEpreuve pageEpreuve;

	public bool newEUR;
	public bool newUSA;

	public override PageResult PageUpdateIdle()
	{
		if (DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming, false))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageHarasScreen");
			((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).backSound;
			return PageResult.OpenNew;
		}

		if (DrawButton(eurRect, LocalizationManager.instance.GetString("GUI_NEXTCHALLENGE_SETTING_EUR"), eurTiming, false))
		{
			return OpenEpreuve(MissionSetting.EUR);
		}

		if (newEUR)
		{
			DrawNewIconBR(eurRect, eurTiming);
		}

		if (DrawRightButton(usaRect, LocalizationManager.instance.GetString("GUI_NEXTCHALLENGE_SETTING_USA"), usaTiming, false))
		{
			return OpenEpreuve(MissionSetting.USA);
		}

		if (newUSA)
		{
			DrawNewIconBR(usaRect, usaTiming);
		}

		DrawPagename("GUI_SCREEN_SETTING");

		return PageResult.Idle;
	}

	PageResult OpenEpreuve(MissionSetting setting)
	{
		// The filter is set before OpenNew is returned, so it is already in place when the mission
		// page's PageOpen reads it. A setting other than SETTINGMAX also makes that page's Back
		// return here.
		pageEpreuve.filterSetting = setting;
		m_PageTarget = pageEpreuve;
		((MainScript)GetComponent("MainScript")).currentClip = ((MainScript)GetComponent("MainScript")).validSound;
		return PageResult.OpenNew;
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
