// Stand-in for the ad SDK (AdControl): prints the ads a player would see and rewards at once; settings from services.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>The stand-ins' settings, read once from services.json beside the game.</summary>
internal static class ServiceSettings
{
    internal class Data
    {
        public string userName = "";
        public float ecpm = 0;
        public float ltv = 0;
        public Dictionary<string, string> interstitials = new Dictionary<string, string>();
    }

    static Data data;

    internal static Data Get
    {
        get
        {
            if (data == null)
            {
                var file = Path.Combine(AppContext.BaseDirectory, "services.json");
                data = (File.Exists(file) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(file)) : null) ?? new Data();
                data.interstitials ??= new Dictionary<string, string>();
            }
            return data;
        }
    }
}

public class AdControl : Util.Singleton<AdControl>
{
    bool videosOn = true;

    public void ShowRwAd(string placement, Action onReward, Action onFail = null, Action onClose = null)
    {
        if (videosOn) Console.WriteLine("ad: video " + placement);
        onReward?.Invoke();
    }

    public void ShowIntAd(string placement, Action onClose = null, Action onFail = null)
    {
        Console.WriteLine("ad: interstitial " + placement);
        onClose?.Invoke();
    }

    public void ShowBanner() => Console.WriteLine("ad: banner shown");

    public void HideBanner() => Console.WriteLine("ad: banner hidden");

    public void ShowMessageAd(string placement, int x, int y) => Console.WriteLine("ad: message ad shown");

    public void HideMessageAd() => Console.WriteLine("ad: message ad hidden");

    public void ShowSplash() => Console.WriteLine("ad: splash");

    public void ShowUser() => Console.WriteLine("ad: user agreement");

    public void ShowProtocol() => Console.WriteLine("ad: privacy policy");

    public void VideoSwicth(bool on)
    {
        videosOn = on;
        Console.WriteLine("ad: videos " + (on ? "on" : "off"));
    }

    /// <summary>A 16-hex-digit id, made once and kept in the game's data folder.</summary>
    public void GetAndroidID(Action<string> callback)
    {
        var file = Path.Combine(UnityEngine.Application.persistentDataPath, "android_id");
        string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        if (id.Length != 16)
        {
            id = Convert.ToHexStringLower(System.Security.Cryptography.RandomNumberGenerator.GetBytes(8));
            File.WriteAllText(file, id);
        }
        callback?.Invoke(id);
    }

    public void GetAdIntExtraParams(string placement, Action<string> callback)
    {
        callback?.Invoke(ServiceSettings.Get.interstitials.TryGetValue(placement, out var s) && s != null ? s : "");
    }

    public void GetUserValue(Action<float, float> callback) => callback?.Invoke(ServiceSettings.Get.ecpm, ServiceSettings.Get.ltv);
}
