/*
 * Runs the game's question loop as a singleton that survives scene loads. Start waits for the
 * server-data success signal, does one-time data setup, and sends the first question after 1.5
 * seconds. SendTopic picks an idiom or a quiz question and publishes it through a reactive
 * property. A quiz question is spoken and then repeated by a looping tween. An answer opens the
 * settlement popup, and OnNext updates the counters and sends the next question. The remaining
 * methods drive the top bar, convert world points to canvas points, and show or hide the guide
 * panel, which stays cached in guide until HintFinger clears it.
 */
using Crosstales.RTVoice;
using EasyExcelGenerated;
using static Tool.Utils.Time.GameClock2;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public enum TopicType
{
    quiz,
    idiom
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later GameManager destroys its own object.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// 音频
    /// </summary>
    public LiveSpeaker speaker;
    /// <summary>
    /// 朵拉头像
    /// </summary>
    public Sprite dfHead;
    /// <summary>
    /// 是否本局对了
    /// </summary>
    private bool isRight = false;

    /// <summary>
    /// 头部UI
    /// </summary>
    private TopUI topUI;

    /// <summary>
    /// 引导界面
    /// </summary>
    private UIGuidePanel guide;

    /// <summary>
    /// 是否是长屏机型
    /// </summary>
    [HideInInspector]
    public bool isLongPhone = false;

    /// <summary>
    /// Looping tween that speaks the current quiz subject again; it is killed before a new quiz
    /// question and on any answer.
    /// </summary>
    private Tween twen;

    /// <summary>
    /// 题目Id
    /// </summary>
    [HideInInspector]
    public string qustionId;

    [HideInInspector]
    public TopicType topicType;

    /// <summary>
    /// Assigning Value notifies subscribers of the new quiz question; OnAnswer later reads right
    /// and wrong from it.
    /// </summary>
    [HideInInspector]
    public ReactiveProperty<AnswerConfig> ShowProblem1 = new ReactiveProperty<AnswerConfig>();

    public ReactiveProperty<IdimLevel> ShowIdiomProblem1 = new ReactiveProperty<IdimLevel>();

    public ReactiveProperty<bool> IdiomResurgence = new ReactiveProperty<bool>(false);

    private void Awake()
    {
        // Keeps one instance across scene loads; the return stops a duplicate from running the
        // config init and the screen check.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        ConfigMgr.Instance.Init();
        // A height-to-width ratio of at least 2 counts as long: 2340x1080 gives about 2.17 and
        // sets the flag, 1920x1080 gives about 1.78 and leaves it false; the float cast keeps the
        // fraction that integer division would drop.
        if (((float)Screen.height / Screen.width) >= 2f)
        {
            isLongPhone = true;
        }
    }

    private bool isInitData = false;
    void Start()
    {
        UIManager.Instance.ShowPopUp<LoadingUI>();
        //播放背景音乐
        AudioController.Play("bgm1");
        GameClock.ServerDataFaild.Subscribe(a =>
        {
            if (a)
            {
                UIManager.Instance.ShowPopUp<ReconnectUI>("");
            }
        });
        GameClock.ServerDataSuccess.Subscribe(a =>
        {
            if (a)
            {
                UIManager.Instance.Hide<ReconnectUI>();
                // Success can fire again after a reconnect. The guard makes one-time setup and the
                // first question happen only once, while the reconnect popup above is hidden on
                // each success.
                if (!isInitData) //判断游戏是不是第一次加载
                {                                   
                    isInitData = true;
                    WeChatContral.Instance.mInit();
                    GameData.Instance.OnInit();
                    PiggyBankData.Instance.InitData();//判断存钱罐小玩具是否开启，是否合成
                    // Returning here sends no question.
                    if (GameData.Instance.NewReward == 0)
                        return;
                    // Both NewReward and NewResearch must be nonzero before the first question is
                    // scheduled.
                    if (GameData.Instance.NewResearch == 0)
                        return;                                         
                    // Only the first question is sent from here, after the data init calls above;
                    // every later one comes from OnNext.
                    Observable.Timer(TimeSpan.FromSeconds(1.5)).Subscribe(b => SendTopic());//启动游戏直接发题
                }
            }
        });
    }

    /// <summary>
    /// 发题
    /// </summary>
    void SendTopic()
    {
       // Every third count of answered questions gives an idiom: AllHaveAnswer 0, 3 and 6 give
       // idiom, while 1, 2, 4 and 5 give quiz. topicType is set first because OnNext reads it.
       if(GameData.Instance.AllHaveAnswer % 3 == 0)
        {
            topicType = TopicType.idiom;
            SendIdiomProblem();
        }
        else
        {
            topicType = TopicType.quiz;
            SendProblm1();
        }
    }

    /// <summary>
    /// 发成语题目
    /// </summary>
    public void SendIdiomProblem()
    {
        // This method does not assign qustionId, so the start event carries the id last set by a
        // quiz question.
        ShowIdiomProblem1.Value = GameData.Instance.GetIdiomConfig();
        UmengDisMgr.Instance.CountOnNumber("level_start", $"第{GameData.Instance.AllHaveAnswer}题,题目Key{qustionId}");
    }

    /// <summary>
    /// 发题
    /// </summary>
    void SendProblm1()
    {
        ShowProblem1.Value = GameData.Instance.GetAnswerConfig();
        speaker.Speak(ShowProblem1.Value.subject);
        qustionId = ShowProblem1.Value.id.ToString();
        // Stops the previous question's repeat loop so two loops never speak at once.
        if (twen != null && twen.IsPlaying())
        {
            twen.Kill(false);
        }
        int inv = 0;
        // A dummy counter runs from 0 to 4 over 10 seconds and loops forever; OnStepComplete fires
        // at the end of each loop, so the subject is spoken again every 10 seconds until an answer
        // kills the tween.
        twen = DOTween.To(() => inv, x => inv = x,
              4, 10).OnStepComplete(()=> { speaker.Speak(ShowProblem1.Value.subject); }).SetLoops(-1);
        UmengDisMgr.Instance.CountOnNumber("level_start", $"第{GameData.Instance.AllHaveAnswer}题,题目Key{qustionId}");
    }

    /// <summary>
    /// 点击的选项 传字符串
    /// </summary>
    /// <param name="a">传进来的答案选项</param>
    public void OnAnswer(string a)
    {
        // Both checks run; text that matches neither right nor wrong opens no popup but still
        // silences speech and stops the repeat.
        if (a == ShowProblem1.Value.right)
        {
            OnRight();
        }
        if (a == ShowProblem1.Value.wrong)
        {
            OnWrong();
        }
        speaker.Silence();
        if (twen != null && twen.IsPlaying())
        {
            twen.Kill(false);
        }
    }

    /// <summary>
    /// 回答错误
    /// </summary>
    public void OnWrong()
    {
        isRight = false;
        UIManager.Instance.ShowPopUp<SettlementUI>().OnOpen(false);
        UmengDisMgr.Instance.CountOnNumber("level_fail", $"第{GameData.Instance.AllHaveAnswer}题,题目Key{qustionId}");
    }

    /// <summary>
    /// 回答正确
    /// </summary>
    public void OnRight()
    {
        isRight = true;
        SettlementUI ui = UIManager.Instance.ShowPopUp<SettlementUI>();
        // With RMB at 0 the popup is opened through OnNew instead of the normal success view.
        if (GameData.Instance.RMB==0)
        {
            ui.OnNew();
        }
        else
        {
            ui.OnOpen(true);
        }
        UmengDisMgr.Instance.CountOnNumber("level_win", $"第{GameData.Instance.AllHaveAnswer}题,题目Key{qustionId}");
    }

    /// <summary>
    /// 点击下一题
    /// </summary>
    public void OnNext()
    {
        // Raises the counter of the topic just answered, as chosen by topicType in SendTopic.
        if(topicType == TopicType.quiz)
            GameData.Instance.HaveAnswer1 += 1;
        else
            GameData.Instance.IdiomAnswers += 1;

        // A right answer extends the streak and the total right count; a wrong one resets the
        // streak to 0.
        if (isRight)
        {
            GameData.Instance.ContinuousRight += 1;
            GameData.Instance.AllRightAnswer += 1;
        }
        else
        {
            GameData.Instance.ContinuousRight = 0;
        }
        SendTopic();
    }

    /// <summary>
    /// 显示头部文本
    /// </summary>
    /// <param name="str">文本</param>
    public void ShowText(string str)
    {
        // TopUI is fetched through ShowPopUp on each call, so it is shown before the text is set.
        topUI = UIManager.Instance.ShowPopUp<TopUI>();
        topUI.ShowText(str);
    }

    /// <summary>
    /// 头部动画
    /// </summary>
    /// <param name="num"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public void ShowRedAnim(int num,Vector3 start,Vector3 end)
    {
        topUI = UIManager.Instance.ShowPopUp<TopUI>();
        topUI.RedAnim(num, start,end);
    }
    /// <summary>
    /// 头部动画
    /// </summary>
    /// <param name="num"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public void ShowPigAnim(int num, Vector3 start, Vector3 end)
    {
        topUI = UIManager.Instance.ShowPopUp<TopUI>();
        topUI.PigAnim(num, start, end);
    }

    /// <summary>
    /// 查询转UI
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector2 WorldToUGUI(Vector3 pos)
    {
        // Maps a world point to a position relative to the canvas centre in canvas units. Example:
        // screen 1080x1920, canvas 720x1280 and screen point (810, 960) give an offset of (270, 0)
        // and a result of (180, 0).
        Vector2 canvansSize = UIManager.Instance.root.GetComponent<RectTransform>().sizeDelta;//获取画布大小
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(pos);//将原物体的世界 坐标转换成 屏幕坐标
        Vector2 anchoredPosition = new Vector2();//计算目标物体的屏幕坐标
        anchoredPosition.x = screenPoint.x - Screen.width / 2;
        anchoredPosition.y = screenPoint.y - Screen.height / 2;
        Vector2 uiPos = new Vector2();//计算目标位置的百分比
        uiPos.x = anchoredPosition.x / Screen.width * canvansSize.x;
        uiPos.y = anchoredPosition.y / Screen.height * canvansSize.y;
        return uiPos;
    }

    /// <summary>
    /// 出现手指动画
    /// </summary>
    public void ShowFinger(RectTransform obj)
    {
        if (guide == null)
        {
            // Reuses the cached guide; it is opened again only after HintFinger sets it to null.
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();
        }
        //让UIGuidePanel显示在最上层
        guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
        guide.ShowGuideView2(obj);
        guide.hintObj.SetActive(false);
        guide.StartFingerAnim(obj.transform);
    }

    /// <summary>
    /// 出现引导
    /// </summary>
    public void ShowGuideView(RectTransform obj)
    {
        if (guide == null)
        {
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();
        }
        //让UIGuidePanel显示在最上层
        guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
        guide.ShowGuideView(obj);
        guide.hintObj.SetActive(true);
        guide.hintObj.transform.position = obj.transform.position + new Vector3(0, -2, 0);
        guide.txtStr.text = string.Format($"抽奖即可提现！微信秒到账！\n任意点击继续");
        // Listeners are cleared first so that repeated calls don't stack several HintFinger
        // handlers on one click.
        guide.clickGoOn.GetComponent<Button>().onClick.RemoveAllListeners();
        guide.clickGoOn.GetComponent<Button>().onClick.AddListener(() =>
        {
            HintFinger();
        });
        guide.clickGoOn.SetActive(true);
        // Unlike ShowGUID2, this view has no finger and uses the default mask transparency.
        guide.CloseFingerAnim();//关闭手手指动画
        guide.guideView.SetDefultTransparency();//设置透明度为默认透明度
    }

    /// <summary>
    /// 出现引导
    /// </summary>
    public void ShowIdionGV(RectTransform obj,string str)
    {
        // Closes every popup first, then opens the guide again if the cached one is missing or
        // inactive.
        UIManager.Instance.HideAllPopUp();
        if (guide == null || !guide.gameObject.activeSelf)
        {
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();
        }
        //让UIGuidePanel显示在最上层
        guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
        guide.ShowGuideView2(obj);
        guide.hintObj.SetActive(true);
        // The hint sits 1.5 units below the target at x 0; no continue listener is set here,
        // unlike in ShowGUID2.
        guide.hintObj.transform.position = new Vector3(0,obj.transform.position.y - 1.5f , 0);
        guide.StartFingerAnim(obj.transform);
        guide.txtStr.text = string.Format(str);
    }

    /// <summary>
    /// 显示引导UI
    /// </summary>
    /// <param name="obj">指向对象</param>
    /// <param name="str">文本内容</param>
    public void ShowGUID2(RectTransform obj, string str)
    {
        if (guide == null)
        {
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();
        }
        //让UIGuidePanel显示在最上层
        guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
        guide.ShowGuideView2(obj);
        guide.hintObj.SetActive(true);
        guide.hintObj.transform.position = new Vector3(0,obj.transform.position.y - 1.5f, 0);
        guide.StartFingerAnim(obj.transform);
        guide.txtStr.text = string.Format(str);
        guide.clickGoOn.GetComponent<Button>().onClick.RemoveAllListeners();
        guide.clickGoOn.GetComponent<Button>().onClick.AddListener(() =>
        {
            HintFinger();
        });
        guide.clickGoOn.SetActive(true);
        guide.guideView.SetAllTransparency();
    }

    /// <summary>
    /// 隐藏手指
    /// </summary>
    public void HintFinger()
    { 
        // Hiding the panel and clearing guide together makes the next show call open a fresh
        // panel.
        if(guide != null)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
            guide = null;
        }
    }
}
