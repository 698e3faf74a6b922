/*
 * Static helpers that feed DOTween value tweens into text or number callbacks, each wrapped in a
 * self-killing sequence and sometimes followed by a completion callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public static class DoTweenExtension
{
    public static void DoAnimation_heartbeat(this Transform mtrans, float duration, int skipTimes, float skipSpeed)
    {
    }

    public static void TextJump(this Text mtext,float oldtext, float newText, float durtion, Action onComplete)
    {
        Sequence jumpSequence = DOTween.Sequence();
        jumpSequence.SetAutoKill(true);
        // Tweens a float from oldtext to newText and writes each step, passed through GetFloat(1),
        // into the Text.
        jumpSequence.Append(DOTween.To(value => { mtext.text = value.GetFloat(1).ToString() ; }, oldtext, newText, durtion));
        jumpSequence.AppendCallback(() => onComplete?.Invoke());
    }
    public static void NumberJump(int startNumber,int targetNumber,float durtion,Action<int> callbackValue)
    {
        Sequence jumpSequence = DOTween.Sequence();
        jumpSequence.SetAutoKill(true);
        jumpSequence.Append(DOTween.To(value => {
            // The cast truncates the tweened float, so going from 0 to 10 a step at 3.7 reports 3.
            callbackValue((int)value);
        }, startNumber, targetNumber , durtion));
    }

    /// <summary>
    /// 数值跳动
    /// </summary>
    /// <param name="startNumber"></param>
    /// <param name="targetNumber"></param>
    /// <param name="durtion"></param>
    /// <param name="callbackValue"></param>
    public static void NumberJump(int startNumber, int targetNumber, float durtion, Action<int> callbackValue,Action onComplete)
    {
        Sequence jumpSequence = DOTween.Sequence();
        jumpSequence.SetAutoKill(true);
        jumpSequence.Append(DOTween.To(value => {
            callbackValue((int)value);
        }, startNumber, targetNumber, durtion));
        // Runs only after the value tween ends; a null onComplete is skipped.
        jumpSequence.AppendCallback(() =>
        {
            if(onComplete != null)
               onComplete();
        });
    }


    public static void NumberJump(float startNumber, float targetNumber, float durtion, Action<float> callbackValue)
    {
        Sequence jumpSequence = DOTween.Sequence();
        jumpSequence.SetAutoKill(true);
        jumpSequence.Append(DOTween.To(value => {
            // Passes the raw float on each update, with no rounding.
            callbackValue(value);
        }, startNumber, targetNumber, durtion));
    }
}
