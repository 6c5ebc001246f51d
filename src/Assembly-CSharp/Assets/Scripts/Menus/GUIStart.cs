using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Manages the application start-up.
/// </summary>
public class GUIStart : GUIBase
{
	public static string s_sceneToLoad = null; //used to force the start-up scene to load

	#region GUIBase members

	protected override void BeforeSceneLoad() { }

	/// <summary>
	/// Gets the loading message.
	/// </summary>
	/// <value>The loading message.</value>
	protected override string LoadingMessage
	{
		get
		{
			return "\n\nLOADING...\n0%\n";
		}
	}

	/// <summary>
	/// This function is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The one-time setup runs only in the "_Start" scene.
		if(Application.loadedLevelName == "_Start")
		{
			// A component disabled in Awake gets its Start deferred until it is enabled, so the
			// scene load waits for LateEnable.
			this.enabled = false;

			#region ONE TIME ONLY
			
			//random
			UnityEngine.Random.seed = new System.Random().Next();
			
			//-1: Never dim.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			//ANALYTICS
			A_Analytics.SetInstance(new A_UnityAnalyticsImplementation("YOUR_UNITY_ANALYTICS_PROJECT_ID"));
			
			#endregion

			//LateEnable:
			UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
			// The coroutine runs on a separate worker object, which it destroys once done.
			worker.StartCoroutine(this.LateEnable(this, worker));

			DatabaseHelper.CheckDBVersion();

			//SERVER 4.3: 
			WebDatabase.SetRequestRetryHandler(WebRequestRetryHandler.Instance);
			DB.OnSave += DatabaseHelper.SaveDatabaseInWeb;
			
			// Written only once per install, in the "o" round-trip format.
			if(string.IsNullOrEmpty(DB.GetString(DBVars.InstallationDate)))
				DB.SetString(DBVars.InstallationDate,DateTime.Now.ToString("o"));

		}

	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if(String.IsNullOrEmpty(s_sceneToLoad))
			LoadScene("Menu");
		else
		{
			// Cleared before loading so the forced scene is used only once.
			string toLoad = s_sceneToLoad;
			s_sceneToLoad = null;
			LoadScene(toLoad);
		}
	}

	/// <summary>
	/// Start loading a level using the Unity method Application.LoadLevel.
	/// </summary>
	/// <param name="p_levelName">P_level name.</param>
	protected override void ApplicationLoadLevel(string p_levelName)
	{
		// Stops this component's coroutines before the scene is replaced.
		this.StopAllCoroutines();

		Application.LoadLevel(p_levelName);
	}
	#endregion

	/// <summary>
	/// Coroutine to enable this after two frames.
	/// </summary>
	/// <returns>The enable.</returns>
	/// <param name="p_gui">The GuiStart instance.</param>
	private IEnumerator LateEnable(GUIStart p_gui, UtilityWorkerBehaviour p_worker)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		p_gui.enabled = true;
		GameObject.Destroy(p_worker.gameObject);
	}
}
