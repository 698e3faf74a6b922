// Stand-in for the WeChat sign-in SDK (WeChatContral): signs in with the name from services.json and a blank head.
using System;
using UniRx;
using UnityEngine;

public class WeChatContral : Util.Singleton<WeChatContral>
{
    public ReactiveProperty<string> UserName = new ReactiveProperty<string>();
    public ReactiveProperty<Sprite> UserUrl_sprite = new ReactiveProperty<Sprite>();

#pragma warning disable CS0067 // raised by the real SDK only; here the game just listens
    public event Action<string, string, float, int> OnAddWithdraw;
    public event Action OnClear;
#pragma warning restore CS0067

    public void mInit()
    {
        UserName.Value = ServiceSettings.Get.userName;
        UserUrl_sprite.Value = Resources.Load<Sprite>("WeChat/head");
        Console.WriteLine("wechat: signed in as " + UserName.Value);
    }
}
