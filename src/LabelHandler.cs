/*
 * Reads a PlayerPrefs flag keyed "labels_" plus the component's type name; only a stored 1 counts
 * as visible.
 */
using UnityEngine;

public class LabelHandler
{
    public static bool GizmoVisible(Component c)
    {
        string component_name = c.GetType().Name;

		if(PlayerPrefs.HasKey("labels_" + component_name))
		{
			return (PlayerPrefs.GetInt("labels_" + component_name) == 1);
		}

        return false;
    }
}
