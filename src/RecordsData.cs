/*
 * Value record of a key, time string, amount and state, compared field by field.
 */
using UnityEngine;
using System;

public class RecordsData
{
    public string key;
    public string time;
    public float rmb;
    public int state;
    public RecordsData(string k, string t, float r,int s)
    {
        key = k;
        time = t;
        rmb = r;
        state = s;
    }
    public override bool Equals(object obj)
    {
        if (obj == null || !this.GetType().Equals(obj.GetType()))
            return false;

        // 将 obj 转换为 RecordsData 类型，并检查每个字段是否相等  
        var other = (RecordsData)obj;
        return key == other.key && time == other.time &&
               rmb == other.rmb && state == other.state;
    }
    /// <summary>
    /// Hashes only key, which stays consistent with Equals because equal records always share a
    /// key.
    /// </summary>
    public override int GetHashCode()
    {
        return key.GetHashCode();
    }
}
