/*
 * Runs GET requests through a lazily created, scene-persistent component. AutoInit must run first,
 * because it creates the object whose Awake sets Instance. The callback gets the response body and
 * true on success, or the error text and false on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;

public class MUniRxWWWRequest : MonoBehaviour
{
    private static bool mIsInited;

    public static MUniRxWWWRequest Instance;

    public static void AutoInit()
    {
        if (!mIsInited)
        {
            mIsInited = true;
            var go = new GameObject("UniRxWWW");
            DontDestroyOnLoad(go);
            go.AddComponent<MUniRxWWWRequest>();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 拉去WWW 数据
    /// </summary>
    public void GetWWW(string url, Action<string, bool> callback)
    {
        StartCoroutine(IE_GetWWW(url, callback));
    }

    IEnumerator IE_GetWWW(string url, Action<string, bool> callback)
    {
        // Disposed when the coroutine ends, on both the success and the error path.
        using var request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
            callback(request.error, false);
        }
        else
        {
            callback(request.downloadHandler.text, true);
        }
        yield return null;
    }
}
