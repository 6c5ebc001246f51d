// Stand-in for the Multiplatform Runtime Level Editor asset's LE_CollectMetaDataEvent (the asset is not available here).
using System;
using System.Collections.Generic;

public class LE_CollectMetaDataEvent : EventArgs
{
	private Dictionary<string, string> m_levelMetaData = new Dictionary<string, string>();
	public Dictionary<string, string> LevelMetaData { get { return m_levelMetaData; } }
}
