/*
 * Debug panel that changes game values at runtime: adds currency, sets ecpm and video counts from
 * text fields, and switches video ads.
 */
using Util;
using UnityEngine;
using UnityEngine.UI;

public class GMUI : UIBase
{
    public Button btnAddIcon;
    public InputField ecpmInput;
    public InputField videoInput;
    public Toggle tglVideo;

    void Start()
    {
        btnAddIcon.onClick.AddListener(OnAddIcon);
        tglVideo.onValueChanged.AddListener(OnChangeVideo);
        ecpmInput.onEndEdit.AddListener(onEcpm);
        videoInput.onEndEdit.AddListener(OnVideos);
        // Set after the listener is added, so a stored value that differs from the toggle also
        // runs OnChangeVideo.
        tglVideo.isOn = GameData.Instance.isWatchVideo;

    }

    private void OnVideos(string arg0)
    {
        // Non-numeric input is ignored and leaves the value unchanged.
        if (int.TryParse(arg0, out int videos))
            GameData.Instance.AllVideos = videos;
    }

    private void onEcpm(string arg0)
    {
        if (int.TryParse(arg0, out int ecpm))
            ConfigMgr.Instance.ecpm = ecpm;
    }

    private void OnChangeVideo(bool arg0)
    {
        AdControl.Instance.VideoSwicth(arg0);
        GameData.Instance.isWatchVideo = arg0;
    }


    private void OnAddIcon()
    {
        GameData.Instance.RMB += 10f;
    }
}
