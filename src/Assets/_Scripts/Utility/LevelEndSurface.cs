/*
 * Ends the level when the player touches this surface, by trigger or by solid contact. It switches
 * the player to its level-end state and plays an attached sound.
 */
using UnityEngine;

public class LevelEndSurface : MonoBehaviour {

    private GameObject m_player;
    
    // Use this for initialization
    void Start()
    {
        // Cached once; if no object tagged Player exists at Start, this surface never reacts.
        m_player = GameObject.FindWithTag("Player");
    }


    void OnTriggerEnter(Collider other)
    {
        collision(other.gameObject);
    }
    
    void OnCollisionEnter(Collision collisionInfo)
    {
        collision(collisionInfo.gameObject);
    }

    private void collision(GameObject pGameObject)
    {
        
        // Comparing roots lets any child collider of the player count, and the flags stop a second
        // ending once the level is over.
        if (m_player != null 
            && !GUILevelBase.IsLevelFinished 
            && !GUILevelBase.IsLevelFailed
            && pGameObject.transform.root.gameObject == m_player
            )
        {
            m_player.GetComponent<PlayerController>().SetState(PlayerState.LevelEnd);


            GUILevelBase.EndLevel();
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().Play();
            }
            else
            {
                Debug.LogError("LevelEndSurface: owner game object has no sound source attached!");
            }
        }

    }
}
