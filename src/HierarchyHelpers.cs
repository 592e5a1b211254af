/*
 * Searches a Transform's whole subtree for a named descendant, returning null when none matches.
 */
using UnityEngine;

public class HierarchyHelpers
{
    public static Transform DeepSearch(Transform t, string name)
    {
        // Direct children are checked first, then each child's subtree in turn.
        Transform res = t.Find(name);
        if (res != null)
        {
            return res;
        }
        foreach (Transform child in t)
        {
            res = DeepSearch(child, name);
            if (res != null)
            {
                return res;
            }
        }
        return null;
    }
}
