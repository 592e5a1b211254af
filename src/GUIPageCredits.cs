using UnityEngine;

/// <summary>
/// Credits page.
/// Simple screen with scrolling text.
/// 
/// @NOTE : came from C++ code, there will certainly be a more "Unity like" way to do stuff here.
/// </summary>
public class GUIPageCredits : PageInterface
{
	// Guess it...
	public GameObject DisplayObject;
	public Rect backRect;
	public float backTiming;
	public float textWidth = 500.0f;
	public float scrollSpeed = 25.0f;

	private GUIContent creditsText;
	private Rect labelRect;
	private float textHeight;
	
	private void Start()
	{
		// Credits text
		creditsText = new GUIContent(LocalizationManager.instance.GetString("CREDITS_DD"), "");
	}
	
	public override void PageOpen()
	{
		base.PageOpen();
		textHeight=GUI.skin.GetStyle("label").CalcHeight(creditsText, textWidth);
		labelRect=new Rect((1024-textWidth)/2, 768, textWidth, textHeight);
	}
	
	
	// Update is called once per frame
	public override PageInterface.PageResult PageUpdateIdle()
	{	
		if(DrawRightButton(backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming, false))
		{
			m_PageTarget = (PageInterface)GetComponent("GUIPageTitleScreen");
			((MainScript)GetComponent("MainScript")).currentClip=((MainScript)GetComponent("MainScript")).backSound;
			return PageResult.OpenNew;
		}
		
		
		if(Event.current.type==EventType.Repaint)
		{
			labelRect.y-=scrollSpeed*Time.deltaTime;
			if(labelRect.y < -textHeight-3*scrollSpeed)
				labelRect.y=768;
		}
	
		DrawLabel(labelRect, creditsText.text, 0.0f, false);
			
		
			

		
		return PageInterface.PageResult.Idle;
	}
	
	// this page doesn't destroys itself (static)
	public override void PageClose()
	{
		base.PageClose();
		if(DisplayObject)
		{
			DisplayObject.transform.position=new Vector3(0,2000,0);
		}
	}
}
