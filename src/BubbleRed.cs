/*
 * Moves a UI bubble around inside a target rectangle, or bobs it in place, and on click opens a
 * popup that runs the stored callback on success. Start builds the movement bounds, then either
 * starts Next, whose linear moves each schedule the next one on completion, or starts an endless
 * Wave loop.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;

public class BubbleRed : MonoBehaviour
{
    public RectTransform areaTarget;
    public float speed;
    System.Random random = new System.Random();
    /// <summary>
    /// Holds minX, maxX, minY, maxY for the bubble's centre: a 600x400 area and a 100x100 bubble
    /// give -250, 250, -150, 150.
    /// </summary>
    List<float> points = new List<float>();
    [Header("是否移动")]
    public bool isMoveing;
    private int lastPointIndx;
    Tween tween;
     RectTransform obj;

    void Start()
    {
        obj = this.transform.GetComponent<RectTransform>();
        Vector2 size = areaTarget.sizeDelta;
        size -= obj.sizeDelta;
        points.Add(-size.x / 2f);
        points.Add(size.x / 2f);
        points.Add(-size.y / 2f);
        points.Add(size.y / 2f);
        lastPointIndx = random.Next(points.Count);
        
        if (isMoveing)
            Next();
        else
            Wave();
    }

    private Action action;
    public void SetAction(Action ac)
    {
        this.action = ac;
    }
    void Wave()
    {

        Vector3[] path = new Vector3[]{
                obj.localPosition + new Vector3(0,30,0),
                obj.localPosition
                };
        // Bobs 30 units up and back forever; each loop lasts 1.5 * speed / 100 seconds, so 1.5 s
        // at speed 100.
        obj.DOLocalPath(path, 1.5f * speed / 100, PathType.Linear).SetEase(Ease.Linear).SetLoops(-1);
    }

    void Next()
    {
        int nextPointIndex = random.Next(points.Count);
        // Rerolls so a move never targets the same edge twice in a row.
        while (nextPointIndex == lastPointIndx)
        {
            nextPointIndex = random.Next(points.Count);
        }
        lastPointIndx = nextPointIndex;
        Vector3 targetPos = GetPos(nextPointIndex);
        float distance = Vector3.Distance(obj.localPosition, targetPos);
        // Duration grows with distance, so the bubble travels at a constant speed units per
        // second.
        float time = distance / speed;

        tween = obj.DOLocalMove(targetPos, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            Next();
        });
    }

    Vector3 GetPos(int index)
    {
        float pointx;
        float pointy;
        // Indexes 0 and 1 fix x on the left or right edge with a random y; 2 and 3 fix y on the
        // bottom or top edge with a random x.
        if (index <= 1)
        {
            pointx = points[index];
            pointy = random.Next((int)points[2], (int)points[3]);
        }
        else
        {
            pointy = points[index];
            pointx = random.Next((int)points[0], (int)points[1]);
        }
        var pos = new Vector3(pointx, pointy);
        // Offsets are relative to the area's centre, converted into the bubble's parent space.
        return obj.parent.InverseTransformPoint(areaTarget.position) + pos;
    }


    public void OnClick()
    {
        UIManager.Instance.ShowPopUp<PaoPaoOpenUI>("").OnShow((bool b) =>
        {
            if(b)
               this.action?.Invoke();
        }, "bubble_hb_video");
        // The bubble hides at once; the callback runs later only if the popup reports true.
        this.gameObject.SetActive(false);
    }


    private void OnDestroy()
    {
        if (tween != null && tween.IsPlaying())
            tween.Kill();
        tween = null;
    }

}
