/*
 * A settings panel with toggles for vibration, music and sound, a device ID label and an avatar
 * image. Each toggle stores its state in GameData as 0 for on and 1 for off, and the music and
 * sound toggles also set an AudioController category volume. Show copies those records back into
 * the toggles. A Unity Toggle fires onValueChanged when isOn actually changes, so opening the
 * panel can run a handler again, which writes the same record. The ID text fills in when AdControl
 * calls back.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : UIBase
{
    public Button btnClose;
    public Toggle tglVibrator;
    public Toggle tglMusic;
    public Toggle tglSound;
    public Text txtID;
    public Image imgHead;

    void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        tglVibrator.onValueChanged.AddListener(OnVibrator);
        tglMusic.onValueChanged.AddListener(OnMusic);
        tglSound.onValueChanged.AddListener(OnSound);
        Util.Singleton<AdControl>.Instance.GetAndroidID((id) =>
        {
            txtID.text = "ID:" + id;
        });
        // AddTo(this) ties the subscription to this component's lifetime, so it is disposed when
        // the component is destroyed.
        WeChatContral.Instance.UserUrl_sprite.Subscribe(s =>
        {
            imgHead.sprite = s;
        }).AddTo(this);
    }

    private void OnSound(bool arg0)
    {
        if (arg0)
        {
            // On is stored as 0 and off as 1, which matches the checks in Show. The sound toggle
            // drives the Bgm category and sets it to half volume when on.
            GameData.Instance.SoundRecord = 0;
            AudioController.SetCategoryVolume("Bgm", 0.5f);
        }
        else
        {
            GameData.Instance.SoundRecord = 1;
            AudioController.SetCategoryVolume("Bgm", 0);
        }
    }

    private void OnMusic(bool arg0)
    {
        if (arg0)
        {
            GameData.Instance.MusicRecord = 0;
            AudioController.SetCategoryVolume("Music", 0.7f);
        }
        else
        {
            GameData.Instance.MusicRecord = 1;
            AudioController.SetCategoryVolume("Music", 0);
        }
    }

    private void OnVibrator(bool arg0)
    {
        if (arg0)
        {
            GameData.Instance.VibratorRecord = 0;
        }
        else
        {
            GameData.Instance.VibratorRecord = 1;
        }
    }

    public override void Show()
    {
        base.Show();
        if (GameData.Instance.VibratorRecord == 0)
        {
            tglVibrator.isOn = true;
        }
        else
        {
            tglVibrator.isOn = false;
        }
        if (GameData.Instance.MusicRecord == 0)
        {
            tglMusic.isOn = true;
        }
        else
        {
            tglMusic.isOn = false;
        }
        if (GameData.Instance.SoundRecord == 0)
        {
            tglSound.isOn = true;
        }
        else
        {
            tglSound.isOn = false;
        }
    }

    #region 点击事件
    void OnClose()
    {
        UIManager.Instance.Hide<SettingUI>();
    }

    #endregion
}
