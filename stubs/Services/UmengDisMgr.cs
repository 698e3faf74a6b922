// Stand-in for the Umeng analytics SDK (UmengDisMgr): prints each counted event.
using System;

public class UmengDisMgr : Util.Singleton<UmengDisMgr>
{
    public void CountOnNumber(string eventId, string label = null) => Print(eventId, label);

    public void CountOnPeoples(string eventId, string label) => Print(eventId, label);

    static void Print(string eventId, string label) =>
        Console.WriteLine("analytics: " + eventId + (string.IsNullOrEmpty(label) ? "" : " " + label));
}
