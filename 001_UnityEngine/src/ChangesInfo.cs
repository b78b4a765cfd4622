/*
 * Pairs a target, a screen offset and change data; it is valid only when the target and its
 * transform exist and the data reports itself valid.
 */
using UnityEngine;

public struct ChangesInfo
{
	public static ChangesInfo empty => default(ChangesInfo);

	public bool valid
	{
		get
		{
			// The bool cast uses Unity's object check, so a destroyed transform counts as missing.
			if (target != null && (bool)target.transformForChangesInfo)
			{
				return data != null && data.valid;
			}
			return false;
		}
	}

	public IChangesInfoTarget target;
	public Vector2 offset;
	public IChangesInfoData data;

	public ChangesInfo(IChangesInfoTarget target, Vector2 offset, IChangesInfoData data)
	{
		this.target = target;
		this.offset = offset;
		this.data = data;
	}
}
