/*
 * Draws characteristic gauges for the GUI by stacking textures in one rect: an empty background,
 * the filled point images, a mask, then a per-characteristic core image. Start builds the icon,
 * core and localized tooltip arrays, all indexed by the HorseCarac value cast to int, so it must
 * run before any drawing or lookup. DrawSimple fills a single group, while DrawFull2 spreads
 * points over several groups and colours them by where they come from.
 */
using UnityEngine;

public class CaracsIcons : PageInterface
{
    public Texture vitesseIcon;
    public Texture enduranceIcon;
    public Texture sautIcon;
    public Texture vitesseNoyau;
    public Texture enduranceNoyau;
    public Texture sautNoyau;
    public Texture riderNoyau;
    public Texture empty;
    public Texture masque;
    public Texture[] values;

    Texture[] icons;
    Texture[] noyaux;
    string[] tooltips;
	void Start()
	{
		icons = new Texture[]{
			vitesseIcon,enduranceIcon, sautIcon
		};
		noyaux = new Texture[]{
			vitesseNoyau,enduranceNoyau, sautNoyau, riderNoyau
		};
		tooltips = new string[]{
		    LocalizationManager.instance.GetString("GUI_SPEED_TOOLTIP"),
			LocalizationManager.instance.GetString("GUI_STAMINA_TOOLTIP"),
		    LocalizationManager.instance.GetString("GUI_JUMPING_TOOLTIP"),
		    LocalizationManager.instance.GetString("GUI_RIDING_TOOLTIP")
		};
	}

    /// <summary>
    /// Each filled point overlays values[i] on the same rect, so points beyond values.Length are
    /// not drawn.
    /// </summary>
    public void DrawSimple(HorseCarac carac, Rect pos, int points, float timing)
    {
        string tooltip = tooltips[(int)carac];
        DrawTexture(pos, empty, tooltip, timing);
        for (int i = 0; i < points && i < values.Length; ++i)
        {
            DrawTexture(pos, values[i], tooltip, timing);
        }
        DrawTexture(pos, masque, tooltip, timing);
        DrawTexture(pos, noyaux[(int)carac], tooltip, timing);

    }

    /// <summary>
    /// Points are split into white base, pink rider and green bonus. Example with five value
    /// images, maxPoints 10, base 3, rider 2, bonus 7: used is clamped to 10, i 0 to 2 are white, 3
    /// and 4 pink, 5 to 9 green, and at i 5 a second group starts one xOffset to the right.
    /// </summary>
    public void DrawFull2(HorseCarac carac, Rect pos, int xOffset, int maxPoints, int basePoints, int riderpoints, int bonusValue, float timing, float timingOffset)
    {
        string tooltip = tooltips[(int)carac];
        int i = 0;
        Color oldC = GUI.color;
        int usedPoints = basePoints + riderpoints + bonusValue;
        
		if(usedPoints > maxPoints)
		{
			usedPoints = maxPoints;
		}
        for (; i < maxPoints; ++i)
        {
            int valueIdx = i % values.Length;
            bool isFirst = valueIdx == 0;
            if (isFirst)
            {
                if (i != 0)
                {
                    pos.x += xOffset;
                    timing += timingOffset;
                }
                DrawTexture(pos, empty, tooltip, timing);
            }

            if (i < usedPoints)
            {
                GUI.color = Color.white;
                if (i >= basePoints)
                {
                    if (i >= basePoints + riderpoints)
                    {
                        GUI.color = new Color(162f / 255f, 233f / 255f, 79f / 255f);
                    }
                    else
                    {
                        GUI.color = new Color(255f / 255f, 178f / 255f, 238f / 255f);
                    }
                }
                    DrawTexture(pos, values[valueIdx], tooltip, timing);
                    GUI.color = Color.white;
            }

            // The mask and core go on after the group's first point so they cover it; later points
            // of the same group are drawn over them.
            if (isFirst)
            {
                DrawTexture(pos, masque, tooltip, timing);
                if (null != noyaux[(int)carac])
                {
                    DrawTexture(pos, noyaux[(int)carac], tooltip, timing);
                }

            }
        }
        GUI.color = oldC;
    }

    /// <summary>
    /// Only three icons exist, so the riding characteristic and any higher index get null.
    /// </summary>
    public Texture GetIcon(HorseCarac carac)
    {
        if ((int)carac < icons.Length)
        {
            return icons[(int)carac];
        }
        return null;
    }

    public string GetTooltip(HorseCarac carac)
    {
        if ((int)carac < tooltips.Length)
        {
            return tooltips[(int)carac];
        }
        return "aielle";
    }
}
