/*
 * Passes trigger hits from a separate collider to its Guard. A wall flips isReverse, increments
 * forceReverseTime and picks a new waypoint, a spike kills the guard, and nothing happens before
 * RealStart.
 */
using UnityEngine;

/// <summary>
/// Guard Collider
/// </summary>
public class GuardCollider : MonoBehaviour
{
    public Guard guard;

	void Start ()
    {
        	
	}

    /// <summary>
    /// 碰到圆柱体碰撞框触发反转
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other)
    {
        if (!guard.IsRealStart)
            return;

        if (other.gameObject.tag == "Wall")
        {
            guard.isForceReverse = true;
            guard.forceReverseTime++;

            guard.isReverse = !guard.isReverse;

            guard.GetNextWayPoint();
        }
        else if (other.gameObject.tag == "Spike")
        {
            Debug.Log("hitInfo " + other.gameObject.tag);
            guard.Die();
        }
    }
}
