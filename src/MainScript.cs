/*
 * Runs the menu GUI. Each OnGUI pass scales a 1024x768 layout to the screen, advances a UV scroll
 * and draws up to four windows: the current page, a confirmation popup, a tutorial overlay and, in
 * debug builds, a console. Each page returns a PageInterface.PageResult from its update.
 * MainWindow uses that result to switch pages, to keep the former page updating until it reports
 * Close, or to open the popup, whose answer goes back through SetPopupResult. Tutorial keys wait
 * in a queue and are shown one at a time. The sound helpers play one-shot clips on the attached
 * AudioSource.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MainScript : MonoBehaviour
{
	/// <summary>
	/// After each Enter the field is reset to this prompt. Submitting the prompt unchanged gives
	/// the word "type", which matches no case and is reported as an incorrect command.
	/// </summary>
	private const string defaultString="type help or your cmd";
	private const string helpString="chapter x : advance to chapter x\ncaracspeed x\ncaracjump x\ncaracstamina x\ncaracrider x\nnurter x\naddmoney x\ngiveitems";
	public Texture iconNew;
    private bool showConsole=false;
	private bool showTuto=false;
    private string tutoText;
    /// <summary>
    /// A single flag for the whole tutorial queue. When it is true, validating a tutorial does not
    /// record it as passed in the profile.
    /// </summary>
    private bool noCheck = false;
    public Texture tutoTexture;
	public Texture tutoBackground;
	
	private string consoleText=String.Copy(defaultString);
	private string labelCommandText="";
	
	private PageInterface m_CurrentPage=null;
	private PageInterface m_FormerPage=null;
	private GUIPopupConfirmation m_Popup=null;
	
    /// <summary>
    /// Queue of tutorial string keys. Index 0 is the tutorial on screen; the others are shown, in
    /// order, after each validation.
    /// </summary>
    private List<string> tutoCst = new List<string>();
	
	public GUISkin skin;
	
	private float UVTimer=0.0f;
	private float UVTimerMax=1.0f;
	
	public Material UVMaterial;
	
	public GameObject displayHorse;
	public GameObject displayHorseRoot;
	public Camera Camera3D;
	
	/// <summary>
	/// With no profile, opens the new-profile page and plays a sound. Otherwise it opens the title
	/// page, or the haras page when a mission is in progress, except in a demo build at chapter 5
	/// or later.
	/// </summary>
	void Start() {
		GUIPageNewProfileScreen pageNewProfile=(GUIPageNewProfileScreen)GetComponent ("GUIPageNewProfileScreen");

		if (ProfilesManager.instance.OneProfileExisting()){
			Profile profile=ProfilesManager.instance.GetCurrentProfile();
			int currentChapter=profile.GetCurrentChapter();
			m_CurrentPage=(PageInterface)GetComponent ("GUIPageTitleScreen");
			pageNewProfile.displayHorse.LoadGears(ProfilesManager.instance.GetCurrentProfile(),GearAssetsLoader.LoadMode.RiderAndHorse);
			if (null!=profile.GetCurrentMission()){
				if (!ProfilesManager.isDemo || currentChapter<5){
					m_CurrentPage=(PageInterface)GetComponent ("GUIPageHarasScreen");
				}
			}
		}
		else{
			
			m_CurrentPage=(PageInterface)GetComponent ("GUIPageNewProfileScreen");
			PlayGuiSound(superValidSound);
		}
		m_CurrentPage.PageOpen();
	}
	
	private void PopupWindow(int windowID) {
		GUI.FocusWindow (windowID);
		
		// The popup window takes focus while it is open. When the popup reports Close, its answer
		// is handed to the current page and the popup is dropped.
		PageInterface.PageResult r=m_Popup.PageUpdate();
		
		if (r==PageInterface.PageResult.Close) {
			m_CurrentPage.SetPopupResult(m_Popup.GetResult());
			m_Popup=null;
		}
		
	}
	
	/// <summary>
	/// Commands run on Enter: the text is lowercased and split on single spaces. A missing
	/// argument, a non-numeric argument or an unknown word all throw, and the bare catch reports
	/// every one of them the same way. Example: "addmoney 50" adds 50 to the profile's money.
	/// </summary>
	private void ConsoleWindow(int windowID) {
		Rect rback=new Rect(0,0,1024,768);
		GUI.DrawTexture (rback,tutoBackground);

        Rect r=new Rect(0,0,512,100);
		consoleText=GUI.TextField(r,consoleText);
		
		if (Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter))
        {
			try	{
				// Two spaces in a row produce an empty argument, so "chapter  3" fails to parse.
				string[] cmd=consoleText.ToLower().Split(new char[]{' '});
				switch (cmd[0].ToLower()){
		
					case "chapter":
						{
						int chap=int.Parse(cmd[1]);
                        ProfilesManager.instance.GetCurrentProfile().SetHighestChapter(chap);
					
						labelCommandText="Chapter set to "+chap;
						}

						break;
						
					case "caracspeed":
						{
						int car=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().DebugSetCarac(HorseCarac.Vitesse,car);
						labelCommandText="Speed carac is "+car;
						}
						break;
						
					case "caracjump":
						{
						int car=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().DebugSetCarac(HorseCarac.Saut,car);
						labelCommandText="Jump carac is "+car;
						}
						break;
						
					case "caracstamina":
						{
						int car=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().GetCurrentHorse().DebugSetCarac(HorseCarac.Endurance,car);
						labelCommandText="Stamina carac is "+car;
						}
						break;
						
					case "caracrider":
						{
						int car=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().DebugSetRiderCarac(car);
						labelCommandText="Rider carac is "+car;
						}
						break;
					
					case "nurter":
						{
						int nurt=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().nurteringCounter = nurt;
						labelCommandText="Nurter counter is "+nurt;
						}
						break;
						
					case "addmoney":
						{
						int money=int.Parse(cmd[1]);
						ProfilesManager.instance.GetCurrentProfile().money+=money;
						labelCommandText="You have now "+ProfilesManager.instance.GetCurrentProfile().money;
						}
						break;
						
					case "giveitems":
						{
						// Clearing first means the owned list ends up holding each gear Id exactly
						// once, in GearManager order.
						ProfilesManager.instance.GetCurrentProfile().ownedItems.Clear();
						foreach (Gear g in GearManager.instance.Gears)
							ProfilesManager.instance.GetCurrentProfile().ownedItems.Add(g.Id);
						labelCommandText="all items given ";
						}
						break;
						
					case "help":	
						labelCommandText=helpString;
						break;
					
					default:
						throw new ApplicationException();
						
					}
			}
			catch{
				labelCommandText="Command "+consoleText+" is not correct; type help or your cmd";
			}
			consoleText=String.Copy(defaultString);
		}
		Rect r2=new Rect(0,100,512,300);
		GUI.Label(r2,labelCommandText);		
	}
	
	/// <summary>
	/// Draws the current tutorial. Validate plays a sound, records the tutorial unless noCheck is
	/// set, and shifts the queue.
	/// </summary>
	private void TutoWindow(int windowID) {
		GUI.FocusWindow (windowID);

		Rect rback=new Rect(0,0,1024,768);
		GUI.DrawTexture (rback,tutoBackground);
		
		Rect r=new Rect(20,480,984,218);
		GUI.DrawTexture (r,tutoTexture);
		
		GUIStyle gs=new GUIStyle(GUI.skin.GetStyle("label"));
		gs.normal.textColor=gs.hover.textColor;
		
		Rect rlabel=new Rect(200,495,615,180);
		GUI.Label (rlabel,tutoText,gs);
	
		Rect r2=new Rect(830,580,150,104);
		if (GUI.Button(r2,LocalizationManager.instance.GetString("GUI_VALIDATE"),GUI.skin.GetStyle("RightButton"))){
            // The key is captured before RemoveAt so that EndTutorial is broadcast with the
            // tutorial that was just validated, not the next one.
            string cstpassed = tutoCst[0];
            ((MainScript)GetComponent("MainScript")).PlayGuiSound(((MainScript)GetComponent("MainScript")).validSoftSound);
            
            if (!noCheck)
            {
                ProfilesManager.instance.GetCurrentProfile().ValidateTuto(tutoCst[0]);
            }
            tutoCst.RemoveAt(0);
            if (tutoCst.Count <= 0)
            {
                // The 3D camera was turned off when the queue began; it is turned back on only
                // once the last tutorial is gone.
                showTuto = false;
                Camera3D.active = true;
            }
            else
            {
                tutoText = LocalizationManager.instance.GetString(tutoCst[0]);
            }
			BroadcastMessage("EndTutorial",cstpassed);
		}
		
	}
	
    private void ShowTuto(string tutoTextCst)
    {
		// A tutorial that is already passed is not shown. EndTutorial is broadcast at once, so
		// listeners go on exactly as if it had been validated.
		if (!ProfilesManager.instance.GetCurrentProfile().HasPassedTuto(tutoTextCst))
        {
			ShowTutoNoCheck(tutoTextCst);
			// ShowTutoNoCheck sets the flag to true, so it is cleared afterwards so that this
			// tutorial is recorded when it is validated.
			noCheck=false;
		}
		else{
			BroadcastMessage("EndTutorial",tutoTextCst);
		}
	}
	
	private void ShowTutoNoCheck(string tutoTextCst){
		noCheck = true;
        // Only the first key in an empty queue sets the text, shows the overlay and hides the 3D
        // camera. Later keys just wait in the queue.
        if (tutoCst.Count <= 0)
        {
            tutoText = LocalizationManager.instance.GetString(tutoTextCst);
            showTuto = true;
            Camera3D.active = false;
        }
        tutoCst.Add(tutoTextCst);
	}
	
	private void MainWindow (int windowID) {
		
		// While an overlay is open, the page is drawn at 25% opacity and does not take focus.
		if (null != m_Popup || showConsole || showTuto) {
			GUI.color = new Color (1, 1, 1, 0.25f);
		}
		else {
			GUI.FocusWindow (windowID);
			
		}
		
		if (m_FormerPage) {
			
			// The former page keeps receiving updates until it returns Close, and is then
			// released.
			PageInterface.PageResult r=m_FormerPage.PageUpdate ();
			
			if (r==PageInterface.PageResult.Close) {
				m_FormerPage = null;
			}
		}
		
		if (m_CurrentPage) {
        
			PageInterface.PageResult r=m_CurrentPage.PageUpdate ();
			
			switch (r) {
			
			// The next page comes from the old page's GetPageReference. If that is null, there is
			// no current page afterwards.
			case PageInterface.PageResult.OpenNew:
				m_CurrentPage.PageClose();
				m_FormerPage=m_CurrentPage;
				m_CurrentPage=m_FormerPage.GetPageReference();
				if (m_CurrentPage) {
					PlayGuiSound (currentClip);
					m_CurrentPage.PageOpen ();
				}
				break;
			
			case PageInterface.PageResult.Close:
				// PageClose is skipped while a popup is open.
				if (null==m_Popup){
					m_CurrentPage.PageClose();
				}
				m_FormerPage=m_CurrentPage;
				break;
				
			case PageInterface.PageResult.OpenPopup:
				m_Popup=(GUIPopupConfirmation)GetComponent("GUIPopupConfirmation");
				PlayGuiSoundAndKeepClip(popupSound);
				m_Popup.PageOpen();
				// The page's stored answer is reset to Undefined, so a previous answer is never
				// read as this popup's answer.
				m_CurrentPage.SetPopupResult(PageInterface.popupAnswer.Undefined);
				break;
			}
		}
		
		// Restores full opacity after any dimming.
		GUI.color = new Color (1, 1, 1, 1);
		
	}
	

	void OnGUI(){
		GUI.skin = skin;
		
		// Example: on a 2048x1536 screen both factors are 2, so a Rect given in 1024x768 units
		// fills the screen.
		Vector2 resizeVec=new Vector2(Screen.width/1024.0f,Screen.height/768.0f);
		GUIUtility.ScaleAroundPivot(resizeVec,Vector2.zero);
		
		UpdateUV();
		
		int MainWindowID=0;
		int MainPopupWindowID=1;
		int MainConsoleWindowID=2;
        int MainTutoWindowID = 3;
		Rect r=new Rect(0,0,1024,768);
	
		GUI.Window (MainWindowID,r,MainWindow,"");

		if (m_Popup) {
			GUI.Window (MainPopupWindowID,r,PopupWindow,"");
			GUI.BringWindowToFront(MainPopupWindowID);
		}
		if (showTuto) {
            GUI.Window(MainTutoWindowID, r, TutoWindow, "");
            GUI.BringWindowToFront(MainTutoWindowID);
		}
		// Escape toggles the console only in debug builds. The console window is drawn after the
		// tutorial window, so it is brought to the front last.
		if (ProfilesManager.debugBuild && Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.Escape)) {
			showConsole=!showConsole;
	
		}
        if (showConsole) {
            GUI.Window(MainConsoleWindowID, r, ConsoleWindow, "");
            GUI.BringWindowToFront(MainConsoleWindowID);
        }
	}
	
	void StartUVAnim(){
		StartUVAnimOffset(0.0f);
	}
	
	/// <summary>
	/// An offset of 1 starts the timer at 0.5, so the scroll begins one cycle along.
	/// </summary>
	void StartUVAnimOffset(float UVOffset){
		UVTimerMax=0.5f;
		UVTimer=UVTimerMax*UVOffset;
	}
	
	void UpdateUV(){
		// OnGUI runs several times per frame, so time is added only on Repaint events. The timer
		// stops at three cycles (1.5 s). Offset y = 0.5 − timer/max: 0.5 at start, −0.5 after 0.5
		// s, −2.5 at the cap.
		if (Event.current.type == EventType.Repaint && UVTimer<3*UVTimerMax){
			UVTimer+=Time.deltaTime;
		}
		UVMaterial.mainTextureOffset=new Vector2(0,0.5f-UVTimer/UVTimerMax);
	}
	
	void OnApplicationQuit(){
		// In the editor, changes made to a material asset during play remain after play ends, so
		// the offset is put back to zero.
		if (Application.isEditor){
			UVMaterial.mainTextureOffset=new Vector2(0,0);
		}
	}
	
	~MainScript(){
		if (Application.isEditor){
			UVMaterial.mainTextureOffset=new Vector2(0,0);
		}
	}
	
	
	/// <summary>
	/// Puts the display horse back under its root with an identity transform, restarts its trot
	/// animation and loads gear from the current profile, or from a default profile if none exists.
	/// It also turns off the 3D camera.
	/// </summary>
	void ResetHorseForBG(){
		displayHorse.transform.parent=displayHorseRoot.transform;
		displayHorse.transform.localPosition=new Vector3(0,0,0);
		displayHorse.transform.localRotation=Quaternion.identity;
		displayHorse.transform.localScale=Vector3.one;
		displayHorse.transform.Find("HorseStd").animation.Stop();
		displayHorse.transform.Find("HorseStd").animation.Play("C_Trot");
		Profile p=ProfilesManager.instance.GetCurrentProfile();
		if (null==p){
			p=Profile.CreateDefault();
		}
		((GearAssetsLoader)displayHorse.GetComponent(typeof(GearAssetsLoader))).LoadGears(p,GearAssetsLoader.LoadMode.RiderAndHorse);
		
		Camera3D.active=false;
	} 
	
	public AudioClip validSound;
	public AudioClip validMoreSound;
	public AudioClip backSound;
	public AudioClip popupSound;
	public AudioClip buySound;
	public AudioClip superValidSound;
	public AudioClip validSoftSound;
	public AudioClip deleteSound;
	
	/// <summary>
	/// Played when a page opens another page. PlayGuiSound sets it to null after playing;
	/// PlayGuiSoundAndKeepClip leaves it unchanged.
	/// </summary>
	public AudioClip currentClip=null;
	
	
	public void PlayValidGuiSound(){
		PlayGuiSound (validSound);
	}
	
	public void PlayBackGuiSound(){
		PlayGuiSound (backSound);
	}

	public void PlayGuiSoundAndKeepClip(AudioClip theAudioClip) {
		if (theAudioClip) {
			audio.PlayOneShot (theAudioClip,1.0f);
		}
	}

	/// <summary>
	/// Picks the volume from the clip's asset name: 0.6 or 0.7 for the three named clips, 1.0 for
	/// any other. A null clip does nothing.
	/// </summary>
	public void PlayGuiSound(AudioClip theAudioClip) {
		float vol=1.0f;
		if (theAudioClip) {
			switch (theAudioClip.name) {
				case "GUISuperValid":
					vol=0.6f;
					break;
				
				case "SFXglingB3":
					vol=0.7f;
					break;
			
				case "GUIButtonSoft":
					vol=0.7f;
					break;
				
				default:
					vol=1.0f;
					break;
					
			}
			
			audio.PlayOneShot (theAudioClip,vol);
			currentClip=null;
		}
	}
	
	public void PlayGuiSound(AudioClip theAudioClip,float vol) {
		if (theAudioClip) {
			audio.PlayOneShot (theAudioClip,vol);
			currentClip=null;
		}
	}
}
