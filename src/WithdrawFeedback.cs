using System;
using System.Globalization;

/// <summary>
/// Sends a withdrawal to the game's server. On success it is recorded and WithdrawSucceedUI shows
/// the amount; on failure the reason is shown. done gets the outcome either way.
/// </summary>
public class WithdrawFeedback
{
    private static WithdrawFeedback mInstance;
    public static WithdrawFeedback Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new WithdrawFeedback();
            }
            return mInstance;
        }
    }

    public void Withdraw(float rmb, string key, Action<string, float, int> record, Action<bool> done)
    {
        Util.Singleton<AdControl>.Instance.GetAndroidID(id =>
        {
            string url = string.Format("http://game.example/api/apps/game/withdraw.action?id={0}&key={1}&rmb={2}",
                Uri.EscapeDataString(id), Uri.EscapeDataString(key), rmb.ToString(CultureInfo.InvariantCulture));
            MUniRxWWWRequest.AutoInit();
            MUniRxWWWRequest.Instance.GetWWW(url, (text, isSuccess) =>
            {
                if (isSuccess)
                {
                    record(key, rmb, 1);
                    UIManager.Instance.ShowPopUp<WithdrawSucceedUI>().OnOpen(rmb);
                    done(true);
                }
                else
                {
                    GameManager.instance.ShowText("提现失败：" + text);
                    done(false);
                }
            });
        });
    }
}
