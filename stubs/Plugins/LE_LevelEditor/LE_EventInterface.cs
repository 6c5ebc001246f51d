// Stand-in for the Multiplatform Runtime Level Editor asset's LE_EventInterface (the asset is not available here).
using System;
using System.Collections.Generic;

/**
 * The events of the level editor and the buttons the game adds to its windows.
 */
public static class LE_EventInterface
{
	public static EventHandler<LE_SaveEvent> OnSave;
	public static EventHandler<LE_LoadEvent> OnLoad;
	public static EventHandler<LE_CollectMetaDataEvent> OnCollectMetaDataBeforeSave;
	public static EventHandler<LE_TerrainCreatedEvent> OnTerrainCreated;
	public static EventHandler OnChangeLevelData;

	private static List<string> s_leftMenuButtonNames = new List<string>();
	private static Dictionary<string, EventHandler> s_leftMenuButtonHandlers = new Dictionary<string, EventHandler>();
	private static List<string> s_levelTabButtonNames = new List<string>();
	private static Dictionary<string, EventHandler> s_levelTabButtonHandlers = new Dictionary<string, EventHandler>();

	public static List<string> AdditionalLeftMenuButtonNames { get { return s_leftMenuButtonNames; } }
	public static List<string> AdditionalLevelTabButtonNames { get { return s_levelTabButtonNames; } }

	public static void AddAdditionalLeftMenuButtonHandler(string p_buttonName, EventHandler p_handler)
	{
		AddHandler(s_leftMenuButtonNames, s_leftMenuButtonHandlers, p_buttonName, p_handler);
	}

	public static void AddAdditionalLevelTabButtonHandler(string p_buttonName, EventHandler p_handler)
	{
		AddHandler(s_levelTabButtonNames, s_levelTabButtonHandlers, p_buttonName, p_handler);
	}

	public static void OnAdditionalLeftMenuButtonClick(string p_buttonName, object p_sender)
	{
		s_leftMenuButtonHandlers[p_buttonName](p_sender, EventArgs.Empty);
	}

	public static void OnAdditionalLevelTabButtonClick(string p_buttonName, object p_sender)
	{
		s_levelTabButtonHandlers[p_buttonName](p_sender, EventArgs.Empty);
	}

	public static void UnregisterAll()
	{
		OnSave = null;
		OnLoad = null;
		OnCollectMetaDataBeforeSave = null;
		OnTerrainCreated = null;
		OnChangeLevelData = null;
		s_leftMenuButtonNames.Clear();
		s_leftMenuButtonHandlers.Clear();
		s_levelTabButtonNames.Clear();
		s_levelTabButtonHandlers.Clear();
	}

	private static void AddHandler(List<string> p_names, Dictionary<string, EventHandler> p_handlers, string p_buttonName, EventHandler p_handler)
	{
		if (p_handlers.ContainsKey(p_buttonName))
		{
			p_handlers[p_buttonName] += p_handler;
		}
		else
		{
			p_names.Add(p_buttonName);
			p_handlers.Add(p_buttonName, p_handler);
		}
	}
}
