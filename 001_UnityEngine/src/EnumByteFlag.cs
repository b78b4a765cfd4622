using UnityEngine;

/// <summary> Marks a byte enum field edited as a mask of flags in the inspector. </summary>
public class EnumByteFlag : PropertyAttribute
{
}
