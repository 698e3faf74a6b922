/*
 * An overlay that shows a floating hint text and flies red-packet or pig icons from one point to
 * another. Each public method moves this object to the end of its parent's child list, so it draws
 * over its sibling UI. ShowText reuses a single hint object. RedAnim and PigAnim spawn one icon
 * every 0.1 seconds, each following its own curved path and destroyed on arrival.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopUI : UIBase
{
    public Transform textHint;
    public GameObject red;
    public GameObject pig;
    System.Random random = new System.Random();

    Vector3 txtHintPos;
    Tween tween1;
    Tween tween2;

    public override void Awake()
    {
        textHint.gameObject.SetActive(false);
        txtHintPos = textHint.position;
    }

    public void ShowText(string mes)
    {
        // Completing a running tween runs its OnComplete first, which puts the hint back at its
        // start before the new text moves it.
        if (tween1 != null && tween1.IsPlaying())
        {
            tween1.Complete();
        }
        textHint.gameObject.SetActive(true);
        textHint.GetComponentInChildren<Text>().text = mes;
        // Waits 1 second, then rises 1 unit over 1 second before hiding.
        tween1 = textHint.DOMoveY(txtHintPos.y + 1f, 1f).SetDelay(1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            textHint.position = txtHintPos;
            textHint.gameObject.SetActive(false);
        });
        SetTop();
    }

    void SetTop()
    {
        transform.SetAsLastSibling();
    }

    public void RedAnim(int num, Vector3 start, Vector3 end)
    {
        StartCoroutine(Red(num, start, end));
        SetTop();
    }
    IEnumerator Red(int num, Vector3 start, Vector3 end)
    {
        for (int i = 0; i < num; i++)
        {
            ShowRed(start, end);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void PigAnim(int num, Vector3 start, Vector3 end)
    {
        StartCoroutine(Pig(num, start, end));
        SetTop();
    }
    IEnumerator Pig(int num, Vector3 start, Vector3 end)
    {
        for (int i = 0; i < num; i++)
        {
            ShowPig(start, end);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ShowRed(Vector3 start, Vector3 end)
    {
        var red = GameObject.Instantiate(this.red, transform);
        red.transform.position = start;
        // Next's upper bound is exclusive, so the midpoint offset is -1.5 to 1.49 on x and -0.5 to
        // 1.49 on y, which gives each icon its own bend.
        var addV = random.Next(-150, 150) / 100f;
        var addV2 = random.Next(-50,150) / 100f;
        Vector3[] wayPoints = { start + new Vector3(addV,addV2), end };
        red.transform.DOPath(wayPoints, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(red);
        });
    }

    void ShowPig(Vector3 start, Vector3 end)
    {
        var red = GameObject.Instantiate(this.pig, transform);
        red.transform.position = start;
        var addV = random.Next(-150, 150) / 100f;
        var addV2 = random.Next(-50, 150) / 100f;
        Vector3[] wayPoints = { start + new Vector3(addV, addV2), end };
        red.transform.DOPath(wayPoints, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(red);
        });
    }
}
