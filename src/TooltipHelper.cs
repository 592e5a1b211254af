/*
 * Carries a control's screen rect inside its GUIContent tooltip. inject prefixes non-empty
 * tooltips with "-Rect" and the space-separated x, y, width and height, and extract parses them
 * back and strips the prefix.
 */
using UnityEngine; 

public class TooltipHelper {
	
	private const char separator=' ';
	private static char[] speratorArray={separator};
	
	public static void inject(ref GUIContent content, Rect objectRec)
	{
		if(content.tooltip!="")
        	content.tooltip = ("-Rect" +separator+ objectRec.x+separator+objectRec.y+separator+objectRec.width+separator+objectRec.height+separator+ content.tooltip);
	}
	public static void extract(ref string toolTip, ref Rect outRect)
	{
		if(toolTip.StartsWith("-Rect"))
		{			
			// The limit of six parts keeps any spaces of the original tooltip together in
			// parts[5].
			string[] parts = toolTip.Split(speratorArray, 6);
			outRect.x=float.Parse(parts[1]);
			outRect.y=float.Parse(parts[2]);
			outRect.width=float.Parse(parts[3]);
			outRect.height=float.Parse(parts[4]);
			toolTip=parts[5];
		}
	}
}
