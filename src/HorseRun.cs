/*
 * Scrolling marquee of withdrawal notices: each Text moves from its start x to the mirrored x in 5
 * seconds, looping, with starts staggered by 1.5 s, and gets a new random message on every loop.
 * StopHorse kills the tweens and restores the positions saved in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HorseRun : MonoBehaviour
{
    public List<Text> texts;
    List<Vector3> pos;
    List<Tween> tweens;
    System.Random random;
    /// <summary>
    /// The last entry, 100, is a marker: when drawn it is replaced by a whole number from 0 to 399.
    /// </summary>
    List<float> ranlist = new List<float> { 0.3f, 0.5f, 1f ,100};
    private void Awake()
    {
        pos = new List<Vector3>();

        for (int i = 0; i < this.texts.Count; i++)
        {
            pos.Add(this.texts[i].transform.position);
        }
    }

    public HorseRun()
    {
        this.tweens = new List<Tween>();
        this.random = new System.Random();
    }
    public void StartHorse ()
    {
        float delay = 0;
        for (int i = 0; i < this.texts.Count; i++)
        {
            this.texts[i].gameObject.SetActive(true);
            // Fills the text at once, since the step callback first fires only after one full
            // pass.
            this.RandmText(this.texts[i]).Invoke();
            this.tweens.Add(this.texts[i].transform.DOMoveX(-this.texts[i].transform.position.x, 5, false)
                .SetEase(Ease.Linear).SetLoops(-1).SetDelay(delay).OnStepComplete(this.RandmText(this.texts[i])));
            delay += 1.5f;
        }
    }
    
    TweenCallback RandmText(Text text)
    {
        return () => {
            ChatRoomData.FamilyChatRecord record = ChatRoomData.Instance.GetRandomUser();
            float rm = ranlist[random.Next(ranlist.Count)];
            if (rm == ranlist[ranlist.Count - 1])
                rm = random.Next(400);

            // Masks the name to its first letter, three asterisks and its last letter; expects a
            // non-empty name.
            string name = record.name.Substring(0, 1) + "***" + record.name.Substring(record.name.Length - 1, 1);
            text.text = string.Format("恭喜<color=#ff773b>{0}</color>成功提现<color=#ff773b>{1}</color>元",name,rm);
        };
       
    } 
    

    public void StopHorse()
    {
        if (this.tweens == null || this.tweens.Count < 1)
            return;
        for (int i = 0; i < tweens.Count; i++)
        {
            this.tweens[i].Kill();
            this.texts[i].transform.position = pos[i];
            this.texts[i].gameObject.SetActive(false);
        }
        this.tweens.Clear();
    }
}
