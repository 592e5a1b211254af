/*
 * Shows a yes or no confirmation box that closes on either button and leaves the answer in result
 * for the caller to read through GetResult. PageOpen resets the answer to Undefined, so a read
 * before any button is pressed gives Undefined.
 */
using UnityEngine;

public class GUIPopupConfirmation : PageInterface
{

    public Rect boxRect;
    public Texture boxImage;
    public Rect boxTextRect;

    public Rect yesrect;
    public Rect noRect;

    
    string mainText;
    string yesText;
    string noText;
    popupAnswer result = popupAnswer.Undefined;
	void Start()
	{
		
	}
   
    /// <summary>
    /// Resets both button labels to the localized defaults, so custom labels must be set after this
    /// call.
    /// </summary>
    void SetPopupText(string text)
    {
        mainText = text;
        yesText = LocalizationManager.instance.GetString("GUI_YES");
        noText = LocalizationManager.instance.GetString("GUI_NO");
    }
    void SetPopupYesText(string text)
    {
        yesText = text;
    }
    void SetPopupNoText(string text)
    {
        noText = text;
    }

   
    public popupAnswer GetResult()
    {
        return result;
    }

    public override void PageOpen()
    {
        base.PageOpen();
        result = popupAnswer.Undefined;
    }


    public override PageResult PageUpdateIdle()
    {
        DrawTextureBelow(boxRect, boxImage);
        // The text appears only once the page's opening timer is past TimerMax.
        if (m_Timer > TimerMax)
        {
            GUI.Label(boxTextRect, mainText);

        }
        if (DrawButton(yesrect, yesText))
        {
            ((MainScript)GetComponent("MainScript")).PlayGuiSound(((MainScript)GetComponent("MainScript")).currentClip);
            result = popupAnswer.Yes;

            return PageResult.Close;
        }
        if (DrawRightButton(noRect, noText))
        {
            MainScript ms = ((MainScript)GetComponent("MainScript"));
            // After a delete confirmation, No plays the valid sound instead of the delete clip.
            if (ms.currentClip != null && ms.currentClip.name == "GUIDelete")
            {
                ms.PlayGuiSound(ms.validSound);
            }
            else
            {
                ms.PlayGuiSound(ms.currentClip);
            }
            result = popupAnswer.No;

            return PageResult.Close;
        }

        return PageResult.Idle;
    }
}
