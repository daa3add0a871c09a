/*
 * Treats the scene named "menu" as the main menu, for callers such as MainPanelView.
 */
using UnityEngine;

public static class Utils
{
	public static bool IsMainMenu()
	{
		return Application.loadedLevelName == "menu";
	}
}
