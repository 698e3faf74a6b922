using UnityEngine;

/// <summary>
/// Example script that auto replies to the user.
/// </summary>
public class testAutoReply : MonoBehaviour {
    public ChatUI ui;
    string delayText = "";
    float tick = 0;

    // Use this for initialization
    void Start () {
        if (ui != null)
        {
            ui.OnChatMessage += new ChatUI.chatMessage(Ui_OnChatMessage);
        }

    }

    private void Ui_OnChatMessage(string text, ChatUI.enumChatMessageType messageType)
    {
        // Only the user's right-side messages are echoed back. A new one within the delay replaces
        // the pending text and restarts the timer, so only the last one is echoed.
        if (messageType == ChatUI.enumChatMessageType.MessageRight)
        {
            //fake auto reply
            delayText = text;
            tick = 0;
        }
    }

    // Update is called once per frame
    void Update () {
        // "" means nothing pending, so an empty message is never echoed.
        if (delayText != "")
        {
            tick += Time.deltaTime;
            // The echo appears as a left-side message 1.2 seconds after the last user message.
            if (tick >= 1.2f)
            {
                ui.AddChatMessage(delayText, ChatUI.enumChatMessageType.MessageLeft);
                delayText = "";
                tick = 0;
            }
        }

    }
}
