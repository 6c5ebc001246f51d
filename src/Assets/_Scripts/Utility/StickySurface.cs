/*
 * Freezes any rigidbody that touches or rests on this surface by zeroing its motion and making it
 * kinematic without gravity. On objects with a CharacterJoint, it also makes the joint practically
 * unbreakable and removes two effect components.
 */
using UnityEngine;

public class StickySurface : MonoBehaviour
{
    public bool DESTROY_AFTER_COLLISION = true;

    void OnTriggerEnter(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }

    /// <summary>
    /// The stay callbacks reapply the freeze each step while contact lasts.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }

    void collide(GameObject pGo)
    {
        if (pGo.GetComponent<Rigidbody>() != null && 
            !pGo.name.Contains("Alrotia"))
        {
            pGo.GetComponent<Rigidbody>().velocity = Vector3.zero;
            pGo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            pGo.GetComponent<Rigidbody>().isKinematic = true;
            pGo.GetComponent<Rigidbody>().useGravity = false;
            if (DESTROY_AFTER_COLLISION)
            {
                // Destroy is deferred to the end of the frame, so the rest of this call still
                // runs; only this component is removed.
                Destroy(this);
            }
            if (pGo.GetComponent<CharacterJoint>() != null)
            {
                pGo.GetComponent<CharacterJoint>().breakForce = 1e10f;
                pGo.GetComponent<CharacterJoint>().breakTorque = 1e10f;
                Destroy(pGo.GetComponent<PlayerDeadGutsFX>());
                Destroy(pGo.GetComponent<BloodSkidEffect>());
            }
        }
    }
}
