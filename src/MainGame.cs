/*
 * Handles app-level events and the timing of interstitial ads. Awake turns off Unity logging, and
 * Update shows an exit popup and an ad on the back key. OnApplicationPause pauses speech on
 * leaving and, on return, either shows a wake-up ad or resumes speech; GameData.isVedioing blocks
 * that ad for a few seconds after another ad. Start fetches a start count and an interval for each
 * id in intIds, and HaveIntAd compares them with the number of answered questions to decide
 * whether an ad is due.
 */
using Crosstales.RTVoice;
using System.Collections;
using System.Collections.Generic;
using static Tool.Utils.Time.GameClock2;
using UniRx;
using UnityEngine;

public class MainGame : MonoBehaviour
{
    public static MainGame m_this;
    /// <summary>
    /// These ids are fetched at start, and only they can make HaveIntAd return true.
    /// </summary>
    List<string> intIds = new List<string>
    {
        "win_close_half","tx_half","cqg_half","cjtx_half",
        "csd_half","win_qthb_video"
    };
    void Awake()
    {
        m_this = this;
        //close debug log
        Debug.unityLogger.logEnabled = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        GetAdIntExtraParams();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Util.Singleton<AdControl>.Instance.ShowIntAd("exit_game");
            UIManager.Instance.ShowPopUp<ExitUI>();
            GameData.Instance.isVedioing = true;
            // The flag stays set for 5 seconds, so a resume within that time skips the game_awaken
            // ad.
            Observable.Timer(System.TimeSpan.FromSeconds
                (5)).Subscribe(_ => { GameData.Instance.isVedioing = false; }).AddTo(this);
        }
    }

    /// <summary>
    /// The parameter is the pause state: true when the app pauses, false when it resumes.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            Speaker.Pause();
            Debug.Log("进入后台");
        }
        else
        {
            // On resume the wake-up ad takes priority; speech is unpaused only when the flag
            // blocked the ad.
            if (!GameData.Instance.isVedioing)
            {
                GameData.Instance.isVedioing = true;
                Util.Singleton<AdControl>.Instance.ShowIntAd("game_awaken");
                Observable.Timer(System.TimeSpan.FromSeconds
                    (3)).Subscribe(_ => { GameData.Instance.isVedioing = false; }).AddTo(this);
            }
            else
                Speaker.UnPause();
        }
    }

    void ShowRed()
    {
        UIManager.Instance.ShowPopUp<PaoPaoOpenUI>().OnShow((b) =>
        {

        },"game_awaken_video");
    }

    Dictionary<string, int> startDic;//开始显示
    Dictionary<string, int> intervaltDic;//显示间隔

    void GetAdIntExtraParams()
    {
        startDic = new Dictionary<string, int>();
        intervaltDic = new Dictionary<string, int>();
        StartCoroutine(StartExtraParams());
        Debug.Log("开始获取插屏信息协程");
    }

    IEnumerator StartExtraParams()
    {
        // Waits 4 seconds, then requests each id 0.15 seconds apart.
        yield return new WaitForSeconds(4);
        for (int i = 0; i < intIds.Count; i++)
        {
            // The reply may come after the loop has moved on, so it keeps its own id.
            string id = intIds[i];
            Util.Singleton<AdControl>.Instance.GetAdIntExtraParams(id, (info) =>
            {
                Debug.Log($"{id}插屏信息：{info}");
                if (info != null && info.Length > 0)
                {
                    // Reads one digit at index 0 as the start and one at index 2 as the interval;
                    // for example "2,3" gives start 2 and interval 3.
                    int start = int.Parse(info.Substring(0, 1));
                    int interval = int.Parse(info.Substring(2, 1));
                    // The indexer overwrites an id that HaveIntAd has fetched already.
                    startDic[id] = start;
                    intervaltDic[id] = interval;
                }
                else
                {
                    // An empty or null reply means start 0 and interval 1, so the ad is due at
                    // every count.
                    startDic[id] = 0;
                    intervaltDic[id] = 1;
                }
                Debug.Log(id + ":" + startDic[id]);
            });
            yield return new WaitForSeconds(0.15f);
        }
    }

    public int[] GetInfo(string key)
    {
        // Ids not fetched yet get start 1 and interval 3.
        if (startDic.ContainsKey(key))
            return new int[]
            {
                startDic[key],intervaltDic[key]
            };
        else
            return new int[]
            {
                1,3
            };
    }

    public bool HaveIntAd(string id)
    {
        int tempCount = GameData.Instance.AllHaveAnswer;
        if (intIds.Contains(id) && startDic.ContainsKey(id))
        {
            int start = startDic[id];
            int span = intervaltDic[id];
            // Example with start 2 and interval 3: counts below 2 give false, and after that only
            // multiples of 3 give true, so 3 and 6 are true while 4 and 5 are false.
            if (tempCount < start)
                return false;
            else
            {                    
                if (tempCount % span == 0)
                    return true;
                else
                    return false;
            }
        }
        else
        {
            // For an id not fetched yet, this requests the params, stores them when the reply
            // arrives and returns false for this call.
            Util.Singleton<AdControl>.Instance.GetAdIntExtraParams(id, (info) =>
            {
                UnityEngine.Debug.Log($"{id}插屏信息：{info}");
                if (info != null && info.Length > 0)
                {
                    int start = int.Parse(info.Substring(0, 1));
                    int interval = int.Parse(info.Substring(2, 1));
                    startDic[id] = start;
                    intervaltDic[id] = interval;
                }
                else
                {
                    startDic[id] = 0;
                    intervaltDic[id] = 1;
                }                
            });
            return false;
        }
    }

    public void CheckNet()
    {
        // Only the no-network state shows the reconnect popup.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                UIManager.Instance.ShowPopUp<ReconnectUI>("");
                break;
            default:
                break;
        }
    }
}
