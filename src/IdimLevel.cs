/*
 * Holds an idiom level as a list of items, each with an index, a word and an isSloution flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdimLevel
{
    public List<ItemData> itemData { get; set; }
    public class ItemData
    {
        public int index { get; set; }
        public string word { get; set; }
        public bool isSloution { get; set; }
    }
}
