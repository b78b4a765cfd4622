/*
 * Float value fixed at construction and read through value while isConstant stays true.
 */
using UnityEngine;

public class ConstantFloat : AbstractConstantValue<float> {
	public ConstantFloat(float constant) : base(constant) { }
}
