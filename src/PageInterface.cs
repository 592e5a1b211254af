/*
 * Serves as the base class for animated IMGUI pages. A page is started with PageOpen, and
 * PageUpdate is then called from an OnGUI pass. PageUpdate advances the shared m_Timer on repaint
 * events and returns Idle during the opening animation, Close after PageClose, or whatever
 * PageUpdateIdle returns. The Draw helpers take a timerOffset on that timer and ask GetScaleFactor
 * how far their own pop-in has progressed, so controls appear one after another with a slight
 * overshoot and are mostly skipped before their offset. Clicks, toggles and text edits are ignored
 * while m_Opening or m_Closing is set. Controls prefix their drawn rect into the tooltip through
 * TooltipHelper.inject, so DrawTooltip can place its box beside the control.
 */
using UnityEngine;

public class PageInterface : MonoBehaviour 
{	protected const float TimerMax =0.66666667f;
	//----- INTERFACE CLASSES -----	
	public enum PageResult
	{
		/// <summary>
		/// PageUpdate itself yields only Idle or Close; the other results can only come from
		/// PageUpdateIdle overrides.
		/// </summary>
		Idle=0,
		Close=1,
		OpenNew=2,
		OpenPopup=3,		
	}
	public enum popupAnswer
	{
		/// <summary>
		/// Undefined is the starting value of popupResult until SetPopupResult stores another
		/// answer.
		/// </summary>
		Undefined=0,
		Yes=1,
		No=2
	}	
	//----- MEMBERS -----	
	protected float m_ScreenXMax;
	protected float m_ScreenYMax;
	
	/// <summary>
	/// Looked up in PageOpen; DrawNewIconTL reads its iconNew, so the new-icon helpers need
	/// PageOpen to have run first.
	/// </summary>
	protected MainScript mainScript;
	/// <summary>
	/// Set in PageOpen from the object named BgMusic; when no such object exists it keeps its
	/// previous value, null at first.
	/// </summary>
	protected BgMusicsManager bgMusicsManager;
		
	protected popupAnswer popupResult = popupAnswer.Undefined;
	/// <summary>
	/// True from PageOpen until m_Timer passes TimerMax; while it is set, controls are drawn but
	/// report no input.
	/// </summary>
	protected bool m_Opening;
	/// <summary>
	/// Set by PageClose; from then on PageUpdate returns Close on every call.
	/// </summary>
	protected bool m_Closing;	
	/// <summary>
	/// Seconds since the last PageOpen or PageClose, and the clock every animation reads. It
	/// advances only on repaint events, so each frame adds deltaTime once even though IMGUI calls
	/// OnGUI for several events per frame.
	/// </summary>
	protected float m_Timer;
	protected PageInterface m_PageTarget = null;
	//----- PUBLIC INTERFACE METHODS -----	
	public virtual PageResult PageUpdate()
	{
		//Increase timer
		if(Event.current.type==EventType.repaint)
			m_Timer+=Time.deltaTime;
				
		//Wait for closure
		if(m_Closing)
			return PageResult.Close;
		
		//Preprocess for opening
		if(m_Opening)
		{
			// Runs the page body during the opening animation so its controls draw, but discards
			// its result so no transition can happen before the animation ends.
			PageUpdateIdle();
			// TimerMax is about two thirds of a second; once m_Timer passes it, PageUpdate
			// forwards PageUpdateIdle's result directly.
			if(m_Timer>TimerMax)
				m_Opening=false;
			return PageResult.Idle;
		}
		
		//General operations
		return PageUpdateIdle();
	}
	/// <summary>
	/// Default body draws nothing and stays Idle; subclasses draw their controls and choose
	/// transitions here.
	/// </summary>
	public virtual PageResult PageUpdateIdle()
	{
		return PageResult.Idle;
	}
	public virtual void PageOpen()
	{
		// MainScript must be on the same GameObject as the page, since GetComponent searches only
		// this object.
		mainScript=(MainScript)GetComponent(typeof(MainScript));
		GameObject bgMusic=GameObject.Find("BgMusic");
		if(bgMusic)
			bgMusicsManager=(BgMusicsManager)bgMusic.GetComponent(typeof(BgMusicsManager));
		// Resetting the timer replays every control's pop-in from zero.
		m_Opening=true;
		m_Closing=false;
		m_Timer=0f;
	}
	public virtual void PageClose()
	{
		m_Opening=false;
		// Clearing m_Opening and setting m_Closing makes every control ignore input and PageUpdate
		// return Close from now on.
		m_Closing=true;
		m_Timer=0f;
	}
	/// <summary>
	/// Stores the screen bounds in m_ScreenXMax and m_ScreenYMax for subclasses to read.
	/// </summary>
	public void SetMaxScreen(float maxX, float maxY)
	{
		m_ScreenXMax=maxX;
		m_ScreenYMax=maxY;		
	}
	/// <summary>
	/// Records the answer in popupResult, where it stays until replaced.
	/// </summary>
	public void SetPopupResult(popupAnswer result)
	{
		popupResult=result;		
	}
	public PageInterface GetPageReference()
	{
		return m_PageTarget;
	}
	private void EndTuto(string tutoName)
	{
	}
	//----- PROTECTED METHODS -----	
	/// <summary>
	/// Gets the loop scale factor.
	/// </summary>
	/// <param name='timerOffset'>
	/// timerOffset starting time of the loop.
	/// </param>
	protected float GetLoopScaleFactor(float timerOffset)
	{
		//Scale the textures
		float scaleFactor=((m_Timer-timerOffset)%2f)/TimerMax;
				
		// Elapsed time is folded into a two-second cycle and divided by TimerMax, giving 0 up to
		// 3. Up to TimerMax the scale grows to 1.05, then eases to 0.975, 0.9875, 1.00625 and
		// 0.996875 at 0.8, 0.9333, 1.0667 and 1.2, and stays 1 for the remaining 1.2 s of each
		// cycle. Example: 0.2 s elapsed gives 0.3, then 0.3/0.6667*1.05 ≈ 0.47. Before timerOffset
		// the remainder is negative and so is the result.
		if(scaleFactor<=TimerMax)
		{
			scaleFactor=scaleFactor/TimerMax * 1.05f;
		}
		else if(scaleFactor<=0.8f)
		{
			scaleFactor=1.05f-((scaleFactor-TimerMax)/0.13333333f)*(1.05f-0.975f);
		}
		else if(scaleFactor<=0.93333334f)
		{
			scaleFactor=0.975f-((scaleFactor-0.8f)/0.13333333f)*(0.975f-0.9875f);
		}
		else if(scaleFactor<=1.0666667f)
		{
			scaleFactor=0.9875f-((scaleFactor-0.93333334f)/0.13333338f)*(0.9875f-1.00625f);
		}
		else if(scaleFactor<=1.1999999f)
		{
			scaleFactor=1.00625f-((scaleFactor-1.0666667f)/0.1333332f)*(1.00625f-0.996875f);
		}
		else if( scaleFactor<1f)
		{
			scaleFactor=0.996875f-((scaleFactor-1.1999999f)/-0.19999993f)*(0.996875f-1f) ;
		}
		else
		{
			scaleFactor=1f;
		}
	
		return scaleFactor;
	}
	/// <summary>
	/// Turns the time since timerOffset into a control's scale. Progress p is elapsed time over
	/// TimerMax, or with reverse 1 minus that, so a reversed control starts full at timerOffset and
	/// shrinks. bFinished is set only when p reaches 1, meaning draw at final size. A negative p
	/// gives a negative scale, which callers treat as not shown: not yet, or when reversed, gone
	/// after timerOffset+TimerMax.
	/// </summary>
	protected float GetScaleFactor(float timerOffset, out bool bFinished, bool reverse)
	{
		bFinished=false;
				
		//Scale the textures
		float scaleFactor=(((!reverse)?m_Timer-timerOffset:timerOffset-m_Timer+TimerMax))/TimerMax;
				
		// Piecewise-linear overshoot: scale rises from 0 to 1.05 by p=0.5, then passes 0.975,
		// 0.9875, 1.00625 and 0.996875 at each following tenth, and reaches 1 at p=1. Example:
		// m_Timer 0.5 and offset 0.1 give p≈0.6, so the scale is 1.05-(0.1/0.1)*0.075=0.975.
		if(scaleFactor<=0.5f)
		{
			scaleFactor=scaleFactor/0.5f * 1.05f;
		}
		else if(scaleFactor<=0.6f)
		{
			scaleFactor=1.05f-((scaleFactor-0.5f)/(0.6f-0.5f))*(1.05f-0.975f);
		}
		else if(scaleFactor<=0.7f)
		{
			scaleFactor=0.975f-((scaleFactor-0.6f)/(0.7f-0.6f))*(0.975f-0.9875f);
		}
		else if(scaleFactor<=0.8f)
		{
			scaleFactor=0.9875f-((scaleFactor-0.7f)/(0.8f-0.7f))*(0.9875f-1.00625f);
		}
		else if(scaleFactor<=0.9f)
		{
			scaleFactor=1.00625f-((scaleFactor-0.8f)/(0.9f-0.8f))*(1.00625f-0.996875f);
		}
		else if( scaleFactor<1f)
		{
			scaleFactor=0.996875f-((scaleFactor-0.9f)/(1f-0.9f))*(0.996875f-1f);
		}
		else
		{
			bFinished=true;
			scaleFactor=1f;
		}
	
		return scaleFactor;
	}
	//Draw
	protected void DrawLabel(Rect position, string text, float timerOffset=0f, bool reverse=false)
	{
		DrawLabel(position,  text,  timerOffset,  reverse, false);
	}
	protected void DrawColoredLabel(Rect position, string text, float timerOffset, bool reverse=false)
	{ 
		DrawLabel(position,  text,  timerOffset,  reverse, true);
	}
	/// <summary>
	/// Labels get no grow animation: a label appears only once GetScaleFactor reports finished, at
	/// its full position.
	/// </summary>
	protected void DrawLabel(Rect position, string text, float timerOffset, bool reverse,bool colored)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, reverse);
		
		if(!bFinished)
			return;
		
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			rect.y=position.y+position.height/2-rect.height/2;
			rect.x=position.x+position.width/2-rect.width/2;
		}
		
		if(colored)
		{
			// The skin's label style is copied so the colour change leaves the shared skin alone;
			// a colored label shows the hover text colour in its normal state.
			GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle("label"));
			localStyle.normal.textColor = localStyle.hover.textColor;
			GUI.Label(rect,text, localStyle);
		}
		else
			GUI.Label(rect,text);
	}	
	protected bool DrawButton(Rect position, string text, float timerOffset=0f, bool reverse=false)
	{
		// Builds a fresh GUIContent, so clearing its text during the animation never touches the
		// caller's data.
		return DrawButton(position, new GUIContent(text), timerOffset,  reverse);
	}
	protected bool DrawButton(Rect position, GUIContent content, float timerOffset, bool reverse)
	{
		return DrawButton(position,  content,  timerOffset,  "button",  reverse);
	}
	/// <summary>
	/// Core button: draws a scaled copy of the named skin style growing from the bottom-right
	/// corner of position, and reports clicks only after the page has finished opening.
	/// </summary>
	protected bool DrawButton(Rect position, GUIContent content, float timerOffset, string guiStyle, bool reverse)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, reverse);
		if(scaleFactor<0f)
			return false;
		
		// The style is copied because its borders may be zeroed below, and the skin's own style
		// must stay intact.
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle(guiStyle));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			// Text is dropped while the button is still scaling, so only an image shows until the
			// animation finishes; this edits the GUIContent the caller passed.
			content.text="";
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			
			// When the scaled height is below the top and bottom borders net of overflow, those
			// borders are zeroed so they are not applied to a rect too small for them; the width
			// check does the same for left and right.
			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}
			
			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			// Bottom-right anchoring keeps position's right and bottom edges fixed. Example:
			// (100,100,80,40) at scale 0.5 becomes (140,120,40,20).
			rect.y=position.y+position.height-rect.height;
			rect.x=position.x+position.width-rect.width;
		}
		
		// Prefixes the tooltip with the drawn rect so DrawTooltip can place its box next to this
		// control.
		TooltipHelper.inject(ref content,rect);
		
		// GUI.Button is evaluated first so the button is still drawn while opening or closing; the
		// page flags mask only the click.
		return ((GUI.Button(rect,content,localStyle)) && !m_Opening && !m_Closing);
	}
	protected bool DrawToggle(Rect position, bool value, string text, float timerOffset)
	{
		return DrawToggle(position,  value,  new GUIContent(text),  timerOffset);
	}
	/// <summary>
	/// Uses the same animation as DrawButton with the toggle style and no reverse; while opening or
	/// closing it returns false rather than the value passed in.
	/// </summary>
	protected bool DrawToggle(Rect position, bool value, GUIContent content, float timerOffset)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, false);
		if(scaleFactor<0f)
			return false;
		
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle("toggle"));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			content.text="";
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			
			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}
			
			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			rect.y=position.y+position.height-rect.height;
			rect.x=position.x+position.width-rect.width;
		}
		
		TooltipHelper.inject(ref content,rect);	
		
		return ((GUI.Toggle(rect,value,content,localStyle)) && !m_Opening && !m_Closing);
	}
	
	protected bool DrawRightToggle(Rect position, bool value, string text, float timerOffset)
	{
		return DrawRightToggle(position,  value, new GUIContent(text), timerOffset);
	}	
	/// <summary>
	/// Works like DrawToggle with the RightToggle style, but only the bottom edge is anchored, so
	/// the control grows up and right from position's bottom-left corner.
	/// </summary>
	protected bool DrawRightToggle(Rect position, bool value, GUIContent content, float timerOffset)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, false);
		if(scaleFactor<0f)
			return false;
		
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle("RightToggle"));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			content.text="";
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			
			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}
			
			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			rect.y=position.y+position.height-rect.height;
		}
		
		TooltipHelper.inject(ref content,rect);
		
		return ((GUI.Toggle(rect,value,content,localStyle)) && !m_Opening && !m_Closing);
	}	
	protected bool DrawRightButton(Rect position, string text, float timerOffset=0f, bool reverse=false)
	{
		return DrawRightButton(position, new GUIContent(text), timerOffset,  reverse);
	}
	/// <summary>
	/// Works like DrawButton with the RightButton style, anchored at the bottom-left corner instead
	/// of the bottom-right.
	/// </summary>
	protected bool DrawRightButton(Rect position, GUIContent content, float timerOffset, bool reverse=false)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, reverse);
		if(scaleFactor<0f)
			return (false);
		
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle("RightButton"));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			content.text="";
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			
			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}
			
			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			rect.y=position.y+position.height-rect.height;
		}
		
		TooltipHelper.inject(ref content,rect);
		
		return (GUI.Button(rect,content,localStyle) && !m_Opening && !m_Closing);
	}
	protected bool DrawRoundButton(Rect position, Texture image, string tooltip, float timerOffset)
	{
		return DrawRoundButton(position, new GUIContent(image, tooltip), timerOffset);
	}
	protected bool DrawRoundButton(Rect position, GUIContent content, float timerOffset)
	{
		return DrawRoundButton(position, content, timerOffset, "RoundButton");
	}
	/// <summary>
	/// Arrows pass empty content, so only the LeftArrow or RightArrow skin style gives them their
	/// look.
	/// </summary>
	protected bool DrawLeftArrow(Rect position, float timerOffset=0f)
	{
		return DrawRoundButton(position, new GUIContent(), timerOffset, "LeftArrow");
	}
	protected bool DrawRightArrow(Rect position, float timerOffset=0f)
	{
		return DrawRoundButton(position, new GUIContent(), timerOffset, "RightArrow");
	}
	/// <summary>
	/// Round controls scale about their centre and keep their content text throughout the
	/// animation.
	/// </summary>
	protected bool DrawRoundButton(Rect position, GUIContent content, float timerOffset, string guiStyle)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, false);
		if(scaleFactor<0f)
			return (false);
		
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle(guiStyle));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			
			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}

			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			// Centring offsets each axis by half the size lost: width 64 at scale 0.5 becomes 32
			// with x moved 16 right.
			rect.y=position.y+position.height/2-rect.height/2;
			
			rect.x=position.x+position.width/2-rect.width/2;
		}
		
		TooltipHelper.inject(ref content,rect);
		
		return (GUI.Button(rect,content,localStyle) && !m_Opening && !m_Closing );
	}	
	/// <summary>
	/// Toggle form of DrawRoundButton using the RoundButton style; like the other toggles it
	/// returns false while the page is opening or closing.
	/// </summary>
	protected bool DrawRoundToggle(Rect position, bool value, GUIContent content, float timerOffset)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, false);
		if(scaleFactor<0f)
			return (false);
		
		GUIStyle localStyle = new GUIStyle(GUI.skin.GetStyle("RoundButton"));
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);

			if(rect.height < localStyle.border.top+localStyle.border.bottom - localStyle.overflow.top - localStyle.overflow.bottom)
			{
				localStyle.border.top=0;
				localStyle.border.bottom=0;
			}

			if(rect.width < localStyle.border.left+localStyle.border.right - localStyle.overflow.left - localStyle.overflow.right)
			{
				localStyle.border.left=0;
				localStyle.border.right=0;
			}
			
			rect.y=position.y+position.height/2-rect.height/2;
			
			rect.x=position.x+position.width/2-rect.width/2;
		}
		
		TooltipHelper.inject(ref content,rect);
		
		return (GUI.Toggle(rect,value,content,localStyle) && !m_Opening && !m_Closing);
	}
	
	/// <summary>
	/// Boxes get no grow animation: nothing is drawn until the animation finishes, then the box
	/// appears at full size, and a null style falls back to the skin's box style.
	/// </summary>
	protected void DrawBox(Rect position, string text, float timerOffset, bool reverse, GUIStyle style)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, reverse);
		if(scaleFactor<0f)
			return;
		
		Rect rect = new Rect(position);
		if(bFinished)
		{
			if(style!=null)
				GUI.Box(rect,text,style);
			else
				GUI.Box(rect,text);
		}
	}
	/// <summary>
	/// Pulses mainScript.iconNew centred on refPosition's top-left point using GetLoopScaleFactor.
	/// Before timerOffset the scale is forced to 0, so a zero-size box is drawn.
	/// </summary>
	protected void DrawNewIconTL(Rect refPosition,float timerOffset)
	{	//Scale the icon
		float scaleFactor=GetLoopScaleFactor(timerOffset);
		if(timerOffset>m_Timer)
			scaleFactor=0f;
		//Small corrections
		Texture iconNew=mainScript.iconNew;
		Rect rect=new Rect(refPosition);
		// Integer halves of the icon size centre the icon's natural rect on the reference point.
		rect.x+=-iconNew.width/2;
		rect.y+=-iconNew.height/2;
		rect.width=iconNew.width;
		rect.height=iconNew.height;
		
		// The scaled rect stays centred inside the icon's natural rect.
		Rect size = new Rect(rect);
		size.width=(int)(scaleFactor*size.width);
		size.height=(int)( scaleFactor*size.height);
		size.y=rect.y+rect.height/2-size.height/2;
		size.x=rect.x+rect.width/2-size.width/2;
		
		GUI.Box(size,iconNew);
	}
	/// <summary>
	/// Rect is a struct passed by value, so shifting refPosition to its centre moves the icon
	/// without touching the caller's rect.
	/// </summary>
	protected void DrawNewIconCenter(Rect refPosition,float timerOffset)
	{
		refPosition.x+=refPosition.width/2;
		refPosition.y+=refPosition.height/2;
		
		DrawNewIconTL(refPosition,timerOffset);
	}
	/// <summary>
	/// Moves the reference point to the bottom-right corner.
	/// </summary>
	protected void DrawNewIconBR(Rect refPosition,float timerOffset)
	{
		refPosition.x+=refPosition.width;
		refPosition.y+=refPosition.height;
		
		DrawNewIconTL(refPosition,timerOffset);
	}
	/// <summary>
	/// Moves the reference point to the bottom-left corner.
	/// </summary>
	protected void DrawNewIconBL(Rect refPosition,float timerOffset)
	{
		refPosition.y+=refPosition.height;
		
		DrawNewIconTL(refPosition,timerOffset);
	}
	protected void DrawTexture(Rect position, Texture texture, float timerOffset, bool reverse=false)
	{
		 DrawTexture(position, texture, null, timerOffset, reverse);
	}
	/// <summary>
	/// Scales about the centre. With a tooltip, the texture goes into a GUI.Box whose content can
	/// carry the injected rect; without one it is drawn plainly with GUI.DrawTexture.
	/// </summary>
	protected void DrawTexture(Rect position, Texture texture, string tooltip, float timerOffset, bool reverse=false)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, reverse);
		if(scaleFactor<0f)
			return;
		
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			rect.width=(int)(scaleFactor*rect.width);
			rect.height=(int)( scaleFactor*rect.height);
			rect.y=position.y+position.height/2-rect.height/2;
			rect.x=position.x+position.width/2-rect.width/2;
		}
		
		if(tooltip!=null)
		{
			GUIContent content = new GUIContent("", texture, tooltip);
			TooltipHelper.inject(ref content,rect);
			GUI.Box(rect, content);
		}
		else
			GUI.DrawTexture(rect,texture);
	}
	
	/// <summary>
	/// Grows only vertically, upward from position's bottom edge, at full width.
	/// </summary>
	protected void DrawTextureBelow(Rect position, Texture texture, float timerOffset=0f)
	{
		bool bFinished=false;
		float scaleFactor=GetScaleFactor(timerOffset, out bFinished, false);
		if(scaleFactor<0f)
			return;
		
		Rect rect = new Rect(position);
		if(!bFinished)
		{
			rect.height=(int)( scaleFactor*rect.height);
			rect.y=position.y+position.height-rect.height;
		}
		GUI.DrawTexture(rect,texture);
	}	
	
	/// <summary>
	/// Hidden until its animation finishes, then drawn at full size; edits made while the page is
	/// opening or closing are discarded by returning the original text.
	/// </summary>
	protected string DrawTextField(Rect position, string text, int maxLength, float timerOffset)
	{
		bool bFinished=false;
		GetScaleFactor(timerOffset, out bFinished, false);
		
		if(!bFinished)
			return text;
		
		string returnedText=GUI.TextField(position,text,maxLength);
		
		if(m_Opening || m_Closing)
			return text;
				
		return returnedText;
	}
	
	
	protected Rect DrawTooltip(string content)
	{
		return DrawTooltip(content, TextAnchor.MiddleCenter);
	}
	
	/// <summary>
	/// Draws a 300x140 tooltip box beside the control rect recovered from the tooltip prefix, and
	/// returns the box's inner area for further content; an empty string draws nothing and returns
	/// an empty rect.
	/// </summary>
	protected Rect DrawTooltip(string content, TextAnchor alignment)
	{
		if(content=="")
			return new Rect();
		
		Rect buttonPos = new Rect();
		
		TooltipHelper.extract(ref content,ref buttonPos);
		
		int width=300;
		int height=140;
		
		// The box is placed above the control first, with its right edge at the control's
		// horizontal centre. It flips below when y is under 384 and to the right when x is under
		// 512, choosing the matching corner style. Example: control (600,500,100,40) gives
		// (350,360,300,140) with TooltipBR. Without a -Rect prefix, buttonPos stays zero and the
		// box lands at (0,0) with TooltipTL.
		Rect position = new Rect(buttonPos.x+buttonPos.width/2 -width, buttonPos.y-height, width,height);
		
		string TooltipBox="TooltipBR";
		
		if(buttonPos.y<384)
		{
			position.y+=height+ buttonPos.height;
			if(buttonPos.x<512)
			{
				position.x+=width;
				TooltipBox="TooltipTL";
			}
			else
			{
				TooltipBox="TooltipTR";
				
			}
		}
		else if(buttonPos.x<512)
		{
			position.x+=width;
			TooltipBox="TooltipBL";
		}
		
		GUIStyle myStyle = new GUIStyle(GUI.skin.GetStyle(TooltipBox));
		myStyle.alignment=alignment;
		GUI.Box(position, content, myStyle);
		
		// Shrinks the rect by the style's padding so the returned area excludes it.
		position.x+= myStyle.padding.left;
		position.y+= myStyle.padding.top;
		position.width -= myStyle.padding.left+myStyle.padding.right;
		position.height -= myStyle.padding.top+myStyle.padding.bottom;
		
		return position;
	}
	
	protected void DrawPagename(string localCst)
	{
		string label=LocalizationManager.instance.GetString(localCst);
		int leftPos=560;
		float timer=0.45f;
		int posLabel=leftPos;
		// Slides the title in from x 1024 to 560 during the first 0.45 s of m_Timer; at 0.225 s it
		// sits at 560+464*0.5=792.
		if(m_Timer<timer)
		{
			posLabel=(int)(leftPos + (1024-leftPos) * (timer-m_Timer)/timer);
		}
		
		// A width of 464 makes the settled label end at x 1024.
		Rect pos=new Rect(posLabel,720,464,30);
		GUI.Label(pos,label);
	}
}
