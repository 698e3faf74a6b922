/*
 * Runs an action once after the given number of seconds through a UniRx timer.
 */
using System;
using UniRx;
public class UniRxExtension
{
    public static void DelayTime(float time, Action action)
    {
        Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe(_ => {
            action();
        });
    }
}
