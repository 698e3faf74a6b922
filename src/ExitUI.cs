/*
 * Exit confirmation dialog: one button hides the dialog, the other quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitUI : UIBase
{
    public Button btnQuit;
    public Button btnNo;

    void Start()
    {
        btnNo.onClick.AddListener(delegate
        {
            UIManager.Instance.Hide<ExitUI>();
        });
        btnQuit.onClick.AddListener(delegate { Application.Quit(); });

    }
}
