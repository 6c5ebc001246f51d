/*
 * Puts this object's Rigidbody to sleep at Start; requires one attached.
 */
using UnityEngine;

public class RigidbodySleepOnStart : MonoBehaviour
{
    void Start()
    {
        GetComponent<Rigidbody>().Sleep();
    }
}
