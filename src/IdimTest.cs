/*
 * Loads the idiom JSON resource, deserializes its first array element into an IdimLevel and starts
 * a coroutine that only waits one second.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;


public class IdimTest : MonoBehaviour
{
    public IdiomUI ui;
    void Start()
    {
        IdimLevel levelConfig = JsonConvert.DeserializeObject<IdimLevel>(JArray.Parse(Resources.Load<TextAsset>("IdiomConfig/idiom").text)[0].ToString());
        StartCoroutine(Show(levelConfig));
    }

    IEnumerator Show(IdimLevel level)
    {
        yield return new WaitForSeconds(1);
    }
}
