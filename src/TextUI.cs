/*
 * An empty panel whose overrides only call the base class and whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextUI : UIBase
{
    public override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public override void Refresh()
    {
        base.Refresh();
    }
}
