// Stand-in for the NGUI user-interface plug-in: layout. UIGrid lays its active children out in cells;
// UICenterOnChild keeps the centred child and reports when it has a new target and when it got there.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Vertical;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0, 0) : new Vector3(0, -i * cellHeight, 0);
            i++;
        }
        repositionNow = false;
    }

    void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
}

public class UICenterOnChild : MonoBehaviour
{
    public Action onTarget;
    public Action onFinished;
    public GameObject centeredObject;
    bool moving;

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        moving = true;
        if (onTarget != null) onTarget();
    }

    void Update()
    {
        if (!moving) return;
        moving = false;
        if (onFinished != null) onFinished();
    }
}
