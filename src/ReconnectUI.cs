/*
 * Offers a reconnect button that asks the game clock to fetch data from the server.
 */
using static Tool.Utils.Time.GameClock2;
using UnityEngine;
using UnityEngine.UI;

public class ReconnectUI : UIBase
{
    public Button btnReconnect;
    private void Start()
    {
        btnReconnect.onClick.AddListener(OnReconnect);
    }
    public override void Show()
    {
        base.Show();
        btnReconnect.interactable = true;
    }
    void OnReconnect()
    {
        GameClock.GetDataFromServer();
        // The button is disabled after one tap so no second request is sent; Show enables it
        // again.
        btnReconnect.interactable = false;
    }
}
