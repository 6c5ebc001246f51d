using System.Globalization;
using System.Text;
using UnityEngine;

/**
 * Records the player's run while a level is played and replays a run (the player's own or a downloaded ghost's).
 * Replay data: the model ID, then ";time,x,y,z,qx,qy,qz,qw" for each sample of the player's transform.
 */

public static class PlayerReplay
{
	private const float SAMPLE_INTERVAL = 0.1f;

	private static StringBuilder s_samples = new StringBuilder();
	private static float s_time = 0f;
	private static float s_lastSampleTime = -SAMPLE_INTERVAL;

	private static PlayerReplayWorker s_worker = null;
	private static string s_ghostName = null;
	private static int s_ghostScore = 0;


	public static bool IsPlaying { get { return s_worker != null; } }

	public static bool IsPaused { get { return s_worker != null && !s_worker.enabled; } }

	public static string GetGhostName { get { return s_ghostName; } }

	public static int GetGhostScore { get { return s_ghostScore; } }


	/**
	 * Forgets the recorded run.
	 */
	public static void Reset()
	{
		s_samples.Length = 0;
		s_time = 0f;
		s_lastSampleTime = -SAMPLE_INTERVAL;
	}


	/**
	 * Called by the player each frame while it rides.
	 */
	public static void Record(Transform p_player)
	{
		s_time += Time.deltaTime;
		if (s_time - s_lastSampleTime >= SAMPLE_INTERVAL)
		{
			s_lastSampleTime = s_time;
			Vector3 p = p_player.position;
			Quaternion r = p_player.rotation;
			float[] values = { s_time, p.x, p.y, p.z, r.x, r.y, r.z, r.w };
			for (int i = 0; i < values.Length; i++)
			{
				s_samples.Append(i == 0 ? ';' : ',').Append(values[i].ToString("0.####", CultureInfo.InvariantCulture));
			}
		}
	}


	public static string SaveToString()
	{
		return DB.GetInt(DBVars.CharacterID) + s_samples.ToString();
	}


	/**
	 * Replays the player's recorded run on the given model.
	 */
	public static void Replay(GameObject p_ghost)
	{
		GUILevelAchievements achievements = GUILevelBase.LevelAchievements;
		int score = 0;
		if (achievements != null)
		{
			score = achievements.GuiType == LevelLoader.GUIType.TRICK ? achievements.Score : (int)(achievements.Time * 1000f);
		}
		startWorker(SaveToString(), "you", score);
		play(p_ghost);
	}


	/**
	 * Replays a ghost's run on its character model, the camera follows it.
	 */
	public static void ReplayGhost(string p_replayData, string p_name, int p_score)
	{
		startWorker(p_replayData, p_name, p_score);
		GameObject model = UtilityPlayer.InstantiatePlayerModel(DatabaseHelper.GetModelResourcePath(s_worker.ModelID), GUIMySettings.Quality);
		CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
		cameraFollow.target = PlayerAnimationHelper.GetHipsBone(model);
		cameraFollow.cameraState = CameraFollow.State.ReplayCinematic;
		play(model);
	}


	public static void Pause()
	{
		s_worker.enabled = false;
	}


	public static void Continue()
	{
		s_worker.enabled = true;
	}


	/**
	 * Ends the replay: removes the replayed model and gives the camera back to the player.
	 */
	public static void Stop()
	{
		if (s_worker != null)
		{
			Object.Destroy(s_worker.gameObject);
			s_worker = null;

			CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
			cameraFollow.target = GameObject.FindWithTag("Player").transform;
			cameraFollow.cameraState = CameraFollow.State.Follow;
		}
	}


	private static void startWorker(string p_replayData, string p_name, int p_score)
	{
		Stop();
		s_ghostName = p_name;
		s_ghostScore = p_score;
		s_worker = new GameObject("PlayerReplay").AddComponent<PlayerReplayWorker>();
		s_worker.DontDestroyAfterFinish = true;
		s_worker.IsUnscaledTime = true; // the level is paused while its end is replayed
		s_worker.Init(p_replayData);
		s_worker.OnFinish += Stop;
	}


	private static void play(GameObject p_model)
	{
		p_model.transform.parent = s_worker.transform;
		s_worker.Play(p_model);
	}
}
