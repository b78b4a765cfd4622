/*
 * An integer 2D vector with named unit directions, component-wise addition and subtraction, and
 * value equality with a matching hash, so it can serve as a dictionary or set key.
 */
using System;

/// <summary> An integer 2D vector: tile coordinates and sizes. </summary>
[Serializable]
public struct Vector2i : IEquatable<Vector2i>
{
	public int x;
	public int y;

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Each static property returns a new struct value, so there is no shared instance to modify.
	/// </summary>
	public static Vector2i zero { get { return new Vector2i(0, 0); } }
	public static Vector2i up { get { return new Vector2i(0, 1); } }
	public static Vector2i down { get { return new Vector2i(0, -1); } }
	public static Vector2i left { get { return new Vector2i(-1, 0); } }
	public static Vector2i right { get { return new Vector2i(1, 0); } }

	public static Vector2i operator +(Vector2i a, Vector2i b) { return new Vector2i(a.x + b.x, a.y + b.y); }
	public static Vector2i operator -(Vector2i a, Vector2i b) { return new Vector2i(a.x - b.x, a.y - b.y); }
	public static bool operator ==(Vector2i a, Vector2i b) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=(Vector2i a, Vector2i b) { return !(a == b); }

	public bool Equals(Vector2i other) { return this == other; }
	public override bool Equals(object obj) { return obj is Vector2i && this == (Vector2i)obj; }
	/// <summary>
	/// Multiplies x by 397 before the xor; for example, (1, 2) gives 397 ^ 2 = 399. Equal vectors
	/// always hash the same, and the multiplication wraps on overflow.
	/// </summary>
	public override int GetHashCode() { return (x * 397) ^ y; }
	public override string ToString() { return "(" + x + ", " + y + ")"; }
}
