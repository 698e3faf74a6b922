using UnityEngine.UI;

/// <summary>
/// Tells the player that a withdrawal of the amount succeeded.
/// </summary>
public class WithdrawSucceedUI : UIBase
{
    public Text txtRmb;
    public Button btnSure;

    void Start()
    {
        btnSure.onClick.AddListener(() => UIManager.Instance.Hide<WithdrawSucceedUI>());
    }

    public void OnOpen(float rmb)
    {
        txtRmb.text = string.Format("{0}元", rmb);
    }
}
