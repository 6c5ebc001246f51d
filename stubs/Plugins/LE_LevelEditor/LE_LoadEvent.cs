// Stand-in for the Multiplatform Runtime Level Editor asset's LE_LoadEvent (the asset is not available here).
using System;

public class LE_LoadEvent : EventArgs
{
	public delegate void LoadLevelDataFromBytes(byte[] p_savedLevelData);
	public delegate void LoadLevelMetaFromBytes(byte[] p_savedLevelMeta);

	private LoadLevelDataFromBytes m_loadLevelDataFromBytesCallback;
	public LoadLevelDataFromBytes LoadLevelDataFromBytesCallback { get { return m_loadLevelDataFromBytesCallback; } }

	private LoadLevelMetaFromBytes m_loadLevelMetaFromBytesCallback;
	public LoadLevelMetaFromBytes LoadLevelMetaFromBytesCallback { get { return m_loadLevelMetaFromBytesCallback; } }

	public LE_LoadEvent(LoadLevelDataFromBytes p_loadLevelDataFromBytesCallback, LoadLevelMetaFromBytes p_loadLevelMetaFromBytesCallback)
	{
		m_loadLevelDataFromBytesCallback = p_loadLevelDataFromBytesCallback;
		m_loadLevelMetaFromBytesCallback = p_loadLevelMetaFromBytesCallback;
	}
}
