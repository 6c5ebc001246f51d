/*
 * Keeps the snow emitter Y_OFFSET above the player, so an offset of 100 over a player at y 20
 * gives y 120. When the player is gone it follows the dead player's hips. If neither exists, it
 * parks at the last position and removes only this script.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class SnowParticleSystem : MonoBehaviour
{
    public Transform Player;
    public float Y_OFFSET = 100;

    private Vector3 m_lastPlayerPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        if (Player == null)
        {
            Debug.LogError("Player is not set!");
            Object.Destroy(gameObject);
            return;
        }
        if (GUIMySettings.Quality == GameQualityType.LOW)
        {
            Object.Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Player == null)
        {
            GameObject wDeadPlayerGo = GameObject.FindGameObjectWithTag("DeadPlayer");
            if (wDeadPlayerGo != null)
            {
                // Later frames follow the dead body through this hips bone.
                Player = PlayerAnimationHelper.GetHipsBone(wDeadPlayerGo);
            }
            else
            {
                transform.position = m_lastPlayerPos + Vector3.up * Y_OFFSET;
                Object.Destroy(this);
                return;
            }                
        }
        m_lastPlayerPos = Player.position;

        Vector3 wForward = Player.forward;
        wForward.y = 0;
        wForward.Normalize();
        transform.position = m_lastPlayerPos + Vector3.up * Y_OFFSET;
    }

}
