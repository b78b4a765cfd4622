/*
 * Color value fixed at construction and read through value while isConstant stays true.
 */
using UnityEngine;

public class ConstantColor : AbstractConstantValue<Color> {
	public ConstantColor(Color constant) : base(constant) { }
}
