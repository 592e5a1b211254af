/*
 * Shows a trophy screen with one medal slot per mission, grouped into the six buckets of
 * Placement. PageOpen rebuilds those buckets from the missions and the current profile. A mission
 * in a chapter the profile has reached gets a tooltip. If it also has a recorded result, it gets
 * its medal and a type-specific tooltip filled from placeholder values. PageUpdateIdle draws the
 * page each frame through DrawMedals, so PageOpen must have run first to create the per-bucket
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIPageTrophees:PageInterface
{
	
	public GameObject DisplayObject;
	
	public Rect backRect;
	public float backTiming;
	
	public Texture[] medalImages;
	public Texture medalGreyed;
	
	public Rect[] medalRect;
	
	public int[] XOffsetOdd;
	public int[] YOffsetOdd;
	public int[] XOffsetEven;
	public int[] YOffsetEven;
	
	public float medalTiming;
	public float medalTimingOffset;	
	
	public Rect CSOLabel;
	public Rect EuropeLabel;
	public Rect USLabel;
	public Rect StrollLabel;
	public Rect CrossLabel;
	
	/// <summary>
	/// Each value indexes both results and the medalRect and offset arrays, so those arrays need at
	/// least MAX (6) entries.
	/// </summary>
	private enum Placement	
	{
			CSO,
			EUR,
			EURPers,
			US,
			USPers,
			Cross,
			MAX
	}
	
	/// <summary>
	/// Outer list is indexed by Placement; each inner list keeps the order of
	/// MissionsManager.instance.Missions.
	/// </summary>
	private List<List<Result>> results = new List<List<Result>>( );
	
	
	/// <summary>
	/// An empty tooltip marks a mission whose chapter is not reached yet; DrawMedals then draws
	/// only the grey outline.
	/// </summary>
	private class Result
	{
		public MissionScript.Medal medal = MissionScript.Medal.None;
		public string tooltip = "";
	}
	
	
	
	
	override public void PageOpen()
	{
		base.PageOpen();
		
		// Brings the display object into view; PageClose parks it at y 2000.
		DisplayObject.transform.position = new Vector3(512,384,0);
		DisplayObject.animation.Stop();
		DisplayObject.animation.Play();
		
		SendMessage( "StartUVAnim" );
	
		// Cleared and refilled on every open so reopening the page does not duplicate medals.
		results.Clear( );
		
		for (int i = 0; i < (int)Placement.MAX; i++)
		{
			results.Add( new List<Result>( ) );
		}
		
		int chapterNum = ProfilesManager.instance.GetCurrentProfile( ).GetCurrentChapter( );
		
		foreach (Mission mission in MissionsManager.instance.Missions)
		{
			
			Profile.MissionInfo info = ProfilesManager.instance.GetCurrentProfile( ).GetMissionResult( mission.CONSTANT );
			
			Result result = new Result( );
			result.medal = MissionScript.Medal.None;
			if (mission.Chapter <= chapterNum)
			{
				result.tooltip = LocalizationManager.instance.GetString( mission.LocalstringCst );
			}
			// With no recorded result, the medal stays None and the tooltip stays the plain
			// mission name set just above.
			if (info != null && mission.Chapter <= chapterNum)
			{
				result.medal = info.medal;
				
				// The placeholders are set before the type-specific tooltip strings are fetched
				// below.
				LocalizationManager.instance.SetPlaceHolderValue( "%ITEMNUMBER%", info.m_ScoreMax.ToString( ) );
				LocalizationManager.instance.SetPlaceHolderValue( "%BESTITEMNUMBER%", info.m_BestScore.ToString( ) );
				LocalizationManager.instance.SetPlaceHolderValue( "%MISSIONNAME%", LocalizationManager.instance.GetString( mission.LocalstringCst ) );
				LocalizationManager.instance.SetPlaceHolderValue( "%BESTPENALTIES%", info.m_BestScore.ToString( ) );
						
				// Splits seconds into parts, e.g. 125.5 gives minutes 2, seconds 5, hundredths 50,
				// shown as 2'05''50.
				int minutes = (int)(info.m_BestTime / 60);
				int seconds = (int)(info.m_BestTime - (minutes * 60));
				int hundredths = (int)(100 * (info.m_BestTime - (minutes * 60) - seconds));
				
				string time = string.Format( "{0:D}'{1:D2}''{2:D2}", minutes, seconds, hundredths );
			
				LocalizationManager.instance.SetPlaceHolderValue( "%BESTTIME%", time );
						
				// Mission types not listed here keep the mission-name tooltip.
				if (mission.MissionType == MissionType.CSO)
				{
					result.tooltip = LocalizationManager.instance.GetString( "TROPHEES_CSO_TOOLTIP" );
				}
				else if (mission.MissionType == MissionType.Cross)
				{
					result.tooltip = LocalizationManager.instance.GetString( "TROPHEES_CROSS_TOOLTIP" );
				}
				else if (mission.MissionType == MissionType.Collect)
				{
					result.tooltip = LocalizationManager.instance.GetString( "TROPHEES_COLLECTE_TOOLTIP" );
				}
				else if (mission.MissionType == MissionType.Course)
				{
					result.tooltip = LocalizationManager.instance.GetString( "TROPHEES_COURSE_TOOLTIP" );
				}
				else if (mission.MissionType == MissionType.Carto)
				{
					result.tooltip = LocalizationManager.instance.GetString( "TROPHEES_EXPLORATION_TOOLTIP" );
				}
			}
			
			// CSO and Cross missions are bucketed by type whatever their setting. The rest go by
			// setting and HiddenObjective, and a mission matching no branch is not shown.
			if (mission.MissionType == MissionType.CSO)
			{
				results[(int)Placement.CSO].Add( result );
			}
			else if (mission.MissionType == MissionType.Cross)
			{
				results[(int)Placement.Cross].Add( result );
			}
			else if (mission.Setting == MissionSetting.EUR)
			{
				if (mission.HiddenObjective)
				{
					results[(int)Placement.EURPers].Add( result );
				}
				else
				{
					results[(int)Placement.EUR].Add( result );
				}
			}
			else if (mission.Setting == MissionSetting.USA)
			{
				if (mission.HiddenObjective)
				{
					results[(int)Placement.USPers].Add( result );
				}
				else
				{
					results[(int)Placement.US].Add( result );
				}
			}
		}
	}
	
	override public void PageClose()
	{
		base.PageClose();
		DisplayObject.transform.position = new Vector3(0,2000,0);
		DisplayObject.animation.Stop();
	}
	
	override public PageResult PageUpdateIdle( )
	{
		// Returning here skips drawing the medals for the frame in which back is pressed.
		if (DrawRightButton( backRect, LocalizationManager.instance.GetString("GUI_BACK"), backTiming ))
		{
			m_PageTarget = GetComponent<GUIPageHarasScreen>( );
			GetComponent<MainScript>( ).currentClip = GetComponent<MainScript>( ).backSound;
			return PageResult.OpenNew;
		}
		
		DrawMedals( );
		
		DrawPagename( "GUI_SCREEN_TROPHIES" );
		DrawLabel( CSOLabel, LocalizationManager.instance.GetString("TROPHEES_CSO"), medalTiming );
		DrawLabel( EuropeLabel, LocalizationManager.instance.GetString("GUI_NEXTCHALLENGE_SETTING_EUR"), medalTiming );
		DrawLabel( USLabel, LocalizationManager.instance.GetString("GUI_NEXTCHALLENGE_SETTING_USA"), medalTiming );
		DrawLabel( StrollLabel, LocalizationManager.instance.GetString("TROPHEES_PROMENADE"), medalTiming );
		DrawLabel( CrossLabel, LocalizationManager.instance.GetString("TROPHEES_CROSS"), medalTiming );
		
		DrawTooltip( GUI.tooltip );

		return PageResult.Idle;
	}
	
	
	
	
	
	
	/// <summary>
	/// Lays out each bucket from its medalRect origin, stepping by alternating offsets, with a
	/// delay that keeps growing across all buckets.
	/// </summary>
	public void DrawMedals( )
	{
		float timing = medalTiming;

		for (int setting = 0; setting < (int)Placement.MAX; setting++)
		{
			Rect rect = new Rect( medalRect[setting] );

			int i = 0;
			
			foreach (Result result in results[setting])
			{
				// The grey medal is drawn 3 px larger on every side, as a frame behind the real
				// medal, then the rect is restored.
				rect.x -= 3;
				rect.y -= 3;
				rect.width += 6;
				rect.height += 6;
				
				DrawTexture( rect, medalGreyed,timing );
				
				rect.x += 3;
				rect.y += 3;
				rect.width -= 6;
				rect.height -= 6;
				
				if (result.tooltip != "")
				{
					// The image index is the medal's distance from None, clamped at 0, so None
					// uses medalImages[0].
					int texNum = (int)result.medal - (int)MissionScript.Medal.None;
					if (texNum < 0)
						texNum = 0;
					DrawTexture( rect, medalImages[texNum], result.tooltip, timing );
				}
				
				// Item 0, 2 and so on add the Odd offsets, and items 1, 3 and so on add the Even
				// offsets. For example, i=0 moves by XOffsetOdd and i=1 by XOffsetEven, giving a
				// zigzag.
				rect.x += ((i+1)%2)*XOffsetOdd[setting] + (i%2)*XOffsetEven[setting];
				rect.y += ((i+1)%2)*YOffsetOdd[setting] + (i%2)*YOffsetEven[setting];

				timing += medalTimingOffset;
				i++;
			}
		}
	}

}
