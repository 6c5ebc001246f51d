using UnityEngine;

public class StaticBatchCombine : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
        StaticBatchingUtility.Combine(gameObject);
	}	
}
