using System.Diagnostics;
using System.Text;

/// <summary> Sends System.Diagnostics.Trace output (log4net's own warnings go there too) into Unity's log, a line at a time. </summary>
public class UnityWriter : TraceListener
{
	private static UnityWriter instance;

	private readonly StringBuilder line = new StringBuilder();

	/// <summary> Adds the listener to Trace, once. </summary>
	public static void Hook()
	{
		if (instance == null)
		{
			instance = new UnityWriter();
			Trace.Listeners.Add(instance);
		}
	}

	public override void Write(string message)
	{
		line.Append(message);
	}

	public override void WriteLine(string message)
	{
		line.Append(message);
		UnityEngine.Debug.Log(line.ToString());
		line.Length = 0;
	}
}
