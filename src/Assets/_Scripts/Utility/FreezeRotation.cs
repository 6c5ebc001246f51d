using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
    private Vector3 mLocalPosition;
    private Quaternion mRotation;

    // Use this for initialization
	void Awake ()
    {
        mLocalPosition = transform.localPosition;
        mRotation = transform.rotation;
	}

    // Update is called once per frame
    void LateUpdate()
    {
        if (transform.parent != null)
        {
            transform.position = transform.parent.position + mLocalPosition;
        }
        transform.rotation = mRotation;
    }
}
