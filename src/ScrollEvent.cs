/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollEvent : MonoBehaviour
{
}
