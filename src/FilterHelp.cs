/*
 * Masks sensitive words with asterisks, using a comma-separated word list loaded once from
 * StreamingAssets in Start. GetTextForStreamingAssets builds a platform-specific URL and waits
 * until the file is read. OnValueChanged rewrites the attached InputField's text, while CheckStr
 * returns a masked copy of any string. Awake publishes the instance, and both filters return early
 * until Start has filled the list.
 */
using UnityEngine;
using UnityEngine.UI;
public class FilterHelp : MonoBehaviour {
    public static FilterHelp Instance { get; private set; }
    //敏感词库
    private static string[] SentiWords;

    private InputField inputField;
    public static string GetTextForStreamingAssets(string path)//获取敏感词数组
    {
        //不同平台需要不同的处理
        string filePath ="";
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = Application.streamingAssetsPath + "/" + path;

        }else {
            filePath = "file:///" + Application.streamingAssetsPath + "/" + path;
        }

        using WWW www = new WWW(filePath);
        // Spins on the calling thread until the request finishes, so the text is returned
        // synchronously.
        while (!www.isDone) { }
        if (www.error != null)
        {
            UnityEngine.Debug.LogError("error while reading files : " + filePath);
            return "";
        }
        return www.text;

    }
    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        inputField = transform.GetComponent<InputField>();
        SentiWords = GetTextForStreamingAssets("SensitiveWords1.txt").Split(',');


    }
    public void OnValueChanged(string t)
    {
        if (SentiWords == null) return;
        foreach (string word in SentiWords)
        {
            if (t.Contains(word) && !word.Equals(""))
            {
                string str = inputField.text;
                // One asterisk per UTF-16 char, so a three-character word becomes "***" and the
                // text keeps its length.
                var str_len = word.ToCharArray().Length;
                string sub = "";
                for (int i = 0; i < str_len; i++)
                {
                    sub += "*";
                }
                str = str.Replace(word, sub);
                inputField.text = str;
            }
        }
    }
    //敏感词检测
    public string CheckStr(string mes)
    {
        if (SentiWords == null) return mes;
        foreach (string word in SentiWords)
        {
            // Empty entries, such as one left by a trailing comma, are skipped.
            if (mes.Contains(word)&&!word.Equals(""))
            {
                string str = mes;
                var str_len = word.ToCharArray().Length;
                string sub = "";
                for (int i = 0; i < str_len; i++)
                {
                    sub += "*";
                }
                str = str.Replace(word, sub);              
                mes = str;
            }
        }
        return mes;
    }
}
