/*
 * Picks the nearest lock point ahead of a moving position and the nearest one behind it.
 * GetLockPoints reports success only when both are found, which needs at least two points.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class PlayerMovementLocker : MonoBehaviour
{
    private const float MIN_DIST = 0.5f;
    
    [SerializeField]
    private Transform[] m_lockPoints = new Transform[0];

    public Transform[] LockPoints
    {
        get { return m_lockPoints; }
        set { m_lockPoints = value; }
    }

    public bool GetLockPoints(Vector3 p_position, Vector3 p_velocity, out Transform o_closestInMotionDir, out Transform o_closestInOppositeDir)
    {
        o_closestInMotionDir = null;
        o_closestInOppositeDir = null;

        if (LockPoints.Length >= 2)
        {
            float wClosestDistInMotionDir = float.MaxValue;
            float wClosestDistInOppositeDir = float.MaxValue;
            for (int i = 0; i < m_lockPoints.Length; i++)
            {
                Vector3 wMdir = (m_lockPoints[i].position - p_position);
                float wSqrDist = wMdir.sqrMagnitude;
                // The dot product is not normalized, so the threshold scales with speed and
                // distance. With velocity (2,0,0) and a point 0.2 ahead, the product is 0.4, so
                // that point counts as behind.
                if (Vector3.Dot(wMdir, p_velocity) > MIN_DIST)
                {
                    // This inequality rejects only a Transform already chosen for the other side,
                    // which can happen only if it is listed twice.
                    if (wClosestDistInMotionDir > wSqrDist && o_closestInOppositeDir != m_lockPoints[i])
                    {
                        wClosestDistInMotionDir = wSqrDist;
                        o_closestInMotionDir = m_lockPoints[i];
                    }
                }
                else if(wClosestDistInOppositeDir > wSqrDist && o_closestInMotionDir != m_lockPoints[i])
                {
                    wClosestDistInOppositeDir = wSqrDist;
                    o_closestInOppositeDir = m_lockPoints[i];
                }
            }

            if (o_closestInMotionDir != null && o_closestInOppositeDir != null)
            {
                return true;
            }
        }
        return false;
    }
}
