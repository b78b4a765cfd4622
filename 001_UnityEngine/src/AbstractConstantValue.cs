/*
 * Holds a struct value that can come from a fixed static slot or a settable dynamic slot. The
 * constructor stores the static value and turns constant mode on, so value returns it until
 * isConstant is cleared.
 */
using UnityEngine;

public abstract class AbstractConstantValue<T> : IConstantValue<T> where T : struct {
	public AbstractConstantValue(T staticValue) {
		isConstant  = true;
		this.staticValue = staticValue;
	}

	public bool isConstant { get; set; }
	public T staticValue { 
		get { 
			return _staticValue;
		} set {
            _staticValue = value;
        } 
	}
	public T dynamicValue {
		get { 
			return _dynamicValue;
		} set {
            _dynamicValue = value;
        } 
	}

	public T value { get { return (isConstant) ? staticValue : dynamicValue; } }
	private T _staticValue = default(T);
	private T _dynamicValue = default(T);
}
