/*
 * Shows a video reward the moment the panel opens: it adds the GameData reward to RMB, shows it to
 * two decimals, adds piggy-bank icons, advances the game and hides itself after one second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoRedUI : UIBase
{
	public Text txtMore;
	public Text txtPigAdd;
	private int pigadd;

	void Start()
	{

	}

	public override void Show()
	{
		base.Show();
		float reward = GameData.Instance.GetVideoReward();
		GameData.Instance.RMB += reward;
		txtMore.text = string.Format("+{0}元", reward.ToString("f2"));
		pigadd = PiggyBankData.Instance.GetPigIcon();
		PiggyBankData.Instance.UpdatePiggyBank(pigadd);
		txtPigAdd.text = "+" + pigadd;
		GameManager.instance.OnNext();
		StartCoroutine(Close());
		// Each flag is set false and then true, so observers that only react to changes still see
		// a switch to true.
		GameData.Instance.NeedShowRed.Value = false;
		GameData.Instance.NeedShowRed.Value = true;
		GameData.Instance.NeedShowPig.Value = false;
		GameData.Instance.NeedShowPig.Value = true;
		AudioController.Play("Collect");
	}

	System.Collections.IEnumerator Close()
	{
		yield return new WaitForSeconds(1);
		UIManager.Instance.Hide<VideoRedUI>();
	}
}
