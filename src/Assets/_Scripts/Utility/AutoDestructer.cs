using UnityEngine;

public class AutoDestructer : MonoBehaviour {

	//Var
	public float TimeToLive = 15F;
	
	// Use this for initialization
	void Start () 
	{
        Object.Destroy(this.gameObject, TimeToLive);
	}
}
