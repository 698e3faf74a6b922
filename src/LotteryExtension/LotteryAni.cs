using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace LotteryExtension
{
    /// <summary>
    /// The draw's highlight running round the slots.
    /// </summary>
    public static class LotteryAni
    {
        /// <summary>
        /// The slot the highlight is passing.
        /// </summary>
        public static ReactiveProperty<Transform> mLunboingTrans = new ReactiveProperty<Transform>();

        /// <summary>
        /// Runs round the items in order, rounds times, and eases to a stop on slot target
        /// (1-based) after duration seconds, then calls onEnd.
        /// </summary>
        public static void PlayOrderSkipAni(List<Transform> items, int target, Ease ease, int rounds, float duration, Action onEnd)
        {
            int steps = rounds * items.Count + target - 1;
            float step = 0;
            mLunboingTrans.Value = items[0];
            DOTween.To(() => step, x => step = x, steps, duration).SetEase(ease).OnUpdate(() =>
            {
                mLunboingTrans.Value = items[(int)step % items.Count];
            }).OnComplete(() =>
            {
                mLunboingTrans.Value = items[target - 1];
                onEnd?.Invoke();
            });
        }
    }
}
