// Stand-in for the NGUI user-interface plug-in: layout. UIGrid lays its active children out in a column;
// UICenterOnChild centres its panel on a child through SpringPanel and reports when it has a new target
// and when it got there.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    public bool repositionNow;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(0, -i * cellHeight, 0);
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

/// <summary>Moves its panel to target over a few frames, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
    public float strength = 8f;
    public Action onFinished;
    Vector3 targetField;
    bool moving;

    public Vector3 target
    {
        get { return targetField; }
        set { targetField = value; moving = true; }
    }

    void Update()
    {
        if (!moving) return;
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetField, strength * RealTime.deltaTime);
        if (Vector3.Distance(transform.localPosition, targetField) > 1f) return;
        transform.localPosition = targetField;
        moving = false;
        if (onFinished != null) onFinished();
    }
}

/// <summary>Centres its scroll panel on a child: the panel springs there, then onFinished is called.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public Action onTarget;
    public Action onFinished;
    public GameObject centeredObject;

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        SpringPanel spring = GetComponent<SpringPanel>() ?? gameObject.AddComponent<SpringPanel>();
        spring.onFinished = onFinished;
        spring.target = new Vector3(-target.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        if (onTarget != null) onTarget();
    }
}
