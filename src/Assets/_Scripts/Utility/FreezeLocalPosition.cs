using UnityEngine;

public class FreezeLocalPosition : MonoBehaviour
{
    private Vector3 mLocalPosition;

    // Use this for initialization
	void Awake ()
    {
        mLocalPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (transform.parent != null)
        {
            transform.position = transform.parent.position + mLocalPosition;
        }
	}
}
