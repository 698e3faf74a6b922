using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the draw: its amount, its highlight, and the blink when the draw stops on it.
/// </summary>
public class LuckyItem : MonoBehaviour
{
    public Text txtValue;
    public GameObject imgHL;

    public void SetValue(float value)
    {
        txtValue.text = value + "元";
    }

    public void SetHL(bool isHL)
    {
        imgHL.SetActive(isHL);
    }

    public void OnBlink(Action cb)
    {
        StartCoroutine(Blink(cb));
    }

    IEnumerator Blink(Action cb)
    {
        for (int i = 0; i < 6; i++)
        {
            imgHL.SetActive(!imgHL.activeSelf);
            yield return new WaitForSeconds(0.15f);
        }
        imgHL.SetActive(true);
        cb?.Invoke();
    }
}
