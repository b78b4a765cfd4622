using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.AnimatedValues;
#endif

public enum ESmoothGridLayoutAnchorType : byte
{
	Left,
	Right,
	Top,
	Bottom
}
