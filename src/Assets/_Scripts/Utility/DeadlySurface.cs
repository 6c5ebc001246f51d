/*
 * Kills the player when any part of its hierarchy touches this surface. The kill is immediate, or,
 * when MAX_TOUCH_TIME is positive, happens once contact has lasted that long. The enter and stay
 * callbacks for both triggers and collisions all route into collide. FixedUpdate clears a grace
 * contact after COLLISION_REMOVE_TIME seconds without touching.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class DeadlySurface : MonoBehaviour
{ 
    public const string DEATH_SOUND_PATH = "Sound/Misc/37215__Sound_Author__Ba_da_dum";
    
    public float COLLISION_REMOVE_TIME = 2f;
    public float MAX_TOUCH_TIME=0f;
    public bool IS_DEATH_MESSAGE_SUPPRESSED=false;
    public bool IS_KICK_AWAY_ALROTIA = false;

    private GameObject m_player;
    private float m_collisionTime = -1;
    private float m_collisionRemoveTimer = 0;
    private bool m_isPlayerKilled = false;

    public bool IsPlayerKilled
    {
        get { return m_isPlayerKilled; }
    }

    // Use this for initialization
    void Start()
    {
        m_player = GameObject.FindWithTag("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }

    void OnTriggerStay(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }
    
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step. A remove timer of 0 means idle.
    /// When the timer runs out, the contact start is cleared, so the next touch begins a fresh
    /// grace period.
    /// </summary>
    void FixedUpdate()
    {
        if (m_collisionRemoveTimer != 0)
        {
            m_collisionRemoveTimer -= Time.deltaTime;
            if (m_collisionRemoveTimer <= 0)
            {
                m_collisionTime = -1;
                m_collisionRemoveTimer = 0;
            }
        }
    }

    private void collide(GameObject pGo)
    {
        if (isPlayerColliding(pGo))
        {
            if (MAX_TOUCH_TIME <= 0f)
            {
                kill();
            }
            else // grace surface
            {
                // Every contact event refills the remove timer, so it only expires after the
                // player has stayed off the surface. Example: with MAX_TOUCH_TIME 1.5 and first
                // contact at t=10, continued touching kills on the first contact event at or after
                // t=11.5.
                m_collisionRemoveTimer = COLLISION_REMOVE_TIME;
                m_player.SendMessage("OnPlayerOffRoad");
                if (m_collisionTime == -1)
                {
                    // is new collision
                    m_collisionTime = Time.time;
                }
                else
                {
                    // was colliding before
                    if (Time.time - m_collisionTime >= MAX_TOUCH_TIME)
                    {
                        // too long collision with deadly surface!
                        kill();
                    }
                }
            }
        }
    }

    private void kill()
    {
        m_isPlayerKilled = true;
        if (IS_DEATH_MESSAGE_SUPPRESSED)
        {
            // SendMessage runs synchronously, so this reaches the player before
            // OnPlayerCollisionDeadlySurface.
            m_player.SendMessage("SuppressDeathMessage");
        }
        m_player.SendMessage("OnPlayerCollisionDeadlySurface");

        Camera.main.GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load(DEATH_SOUND_PATH), 0.2f);
        if (IS_KICK_AWAY_ALROTIA)
        {
            PlayerController wPlayerController = m_player.GetComponent<PlayerController>();
            if (wPlayerController)
            {
                // The dead player is looked up only after the death message has been sent. Its
                // "Alrotia" child is pushed against the board's up vector at 2.5 times its length.
                GameObject wDeadPlayerGo = GameObject.FindWithTag("DeadPlayer");
                Transform wBoard = wDeadPlayerGo.transform.FindChild("Alrotia");
                wBoard.GetComponent<Rigidbody>().velocity -= wPlayerController.BordUpVector * 2.5f;
            }
            else
            {
                Debug.LogError("PlayerController not found!");
            }
        }
    }

    private bool isPlayerColliding(GameObject pGo)
    {
        // Returns false during a replay or when no player was found at Start. Matching on the root
        // means a hit on any child collider of the player counts.
        return
            !PlayerReplay.IsPlaying &&
            m_player != null &&
            pGo.transform.root.gameObject == m_player;
    }
}
