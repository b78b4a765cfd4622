using UnityEngine;

/// <summary> Marks an enum field edited as a mask of flags in the inspector. </summary>
public class EnumFlag : PropertyAttribute
{
}
