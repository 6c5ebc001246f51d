using UnityEngine;

/**
 * A behaviour on its own game object that runs coroutines for classes that are no behaviours.
 * The caller destroys the worker's game object when the work is done.
 */

public class UtilityWorkerBehaviour : MonoBehaviour
{
	public static UtilityWorkerBehaviour GetWorker()
	{
		return new GameObject("UtilityWorker").AddComponent<UtilityWorkerBehaviour>();
	}
}
