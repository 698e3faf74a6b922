/*
 * A two-step new-player survey. Show opens the gender question, and a gender button stores the
 * choice and switches to the age question. An age button stores an age id from 1 to 5, refreshes
 * the answer config, closes the panel and moves on to the next question.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UserResearchUI : UIBase
{
    public Button btnBoy;
    public Button btnGirl;
    public Button btn1;
    public Button btn2;
    public Button btn3;
    public Button btn4;
    public Button btn5;
    public Text txtQustion;
    public GameObject Q1;
    public GameObject Q2;

    void Start()
    {
        btnBoy.onClick.AddListener(OnBoy);
        btnGirl.onClick.AddListener(OnGirl);
        // Each button gets its own closure that captures its id and transform, so one handler body
        // serves all five.
        btn1.onClick.AddListener(OnAge(1, btn1.transform));
        btn2.onClick.AddListener(OnAge(2, btn2.transform));
        btn3.onClick.AddListener(OnAge(3, btn3.transform));
        btn4.onClick.AddListener(OnAge(4, btn4.transform));
        btn5.onClick.AddListener(OnAge(5, btn5.transform));
    }

    UnityEngine.Events.UnityAction OnAge(int id, Transform btn)
    {
        return () =>
        {
            GameData.Instance.UserAge = id;
            GameData.Instance.UpdateAnswerConfig();
            UIManager.Instance.Hide<UserResearchUI>();
            GameManager.instance.OnNext();
            GameData.Instance.NewResearch = 1;
            // Logs the button's label, found even when the Text is inactive, together with the
            // gender chosen in the first step.
            UmengDisMgr.Instance.CountOnPeoples("research", $"年龄:{btn.GetComponentInChildren<Text>(true).text}_性别:{GameData.Instance.UserGender}");
        };
    }

    private void OnGirl()
    {
        GameData.Instance.UserGender = "女";
        ShowQ2();
    }

    private void OnBoy()
    {
        GameData.Instance.UserGender = "男";
        ShowQ2();
    }

    void ShowQ2()
    {
        txtQustion.text = "您的年龄区间是？（2/2）";
        Q1.SetActive(false);
        Q2.SetActive(true);
        UmengDisMgr.Instance.CountOnPeoples("newer_guide", "用户调研第二题");
    }

    public override void Show()
    {
        base.Show();
        txtQustion.text = "您的性别是？（1/2）";
        Q1.SetActive(true);
        Q2.SetActive(false);
        UmengDisMgr.Instance.CountOnPeoples("newer_guide", "用户调研第一题");
    }
}
