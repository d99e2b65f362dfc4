/*
 * Wraps a LineRenderer so callers can replace its whole point list and choose whether the line
 * closes into a loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardianLine : MonoBehaviour
{
    private LineRenderer linerender;

    private void Awake()
    {
        linerender = GetComponent<LineRenderer>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// 设置线段
    /// </summary>
    public void SetLine(List<Vector3> poslist, bool isloop)
    {
        // The renderer is fetched here too in case SetLine is called before Awake has run.
        if(linerender==null)
        {
            linerender = GetComponent<LineRenderer>();
        }
        linerender.positionCount = poslist.Count;
        linerender.SetPositions(poslist.ToArray());
        linerender.loop = isloop;
    }
}
