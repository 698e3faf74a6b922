/*
 * Plain record pairing a chat row's kind with its scene object, text and timestamp.
 */
using System;
using UnityEngine;

public class ChatItem
{
    public enum enumChatItemType
    {
        NONE,
        DateTimeTag,   //时间标签
        LeftChatMessage,//左侧聊天内容
        RightChatMessage,//右侧聊天内容
    }
    public enumChatItemType itemType;
    public GameObject gameObject;
    public string text;
    public DateTime time;
}
