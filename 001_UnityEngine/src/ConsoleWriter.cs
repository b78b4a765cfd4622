using System;
using System.IO;
using System.Text;

/// <summary> Sends what is written to System.Console into Unity's log, a line at a time (Unity shows no console). </summary>
public class ConsoleWriter : TextWriter
{
	/// <summary> Set while a line is handed to Debug: what Debug itself writes to the console then goes straight through. </summary>
	[ThreadStatic] private static bool forwarding;
	private static TextWriter hookedOut;
	private static TextWriter hookedError;

	private readonly TextWriter console;
	private readonly bool isError;
	private readonly StringBuilder line = new StringBuilder();

	private ConsoleWriter(TextWriter console, bool isError)
	{
		this.console = console;
		this.isError = isError;
	}

	public override Encoding Encoding { get { return console.Encoding; } }

	/// <summary> Redirects the console's output and error streams (again if someone replaced them since). </summary>
	public static void Hook()
	{
		if (Console.Out != hookedOut)
		{
			Console.SetOut(new ConsoleWriter(Console.Out, false));
			hookedOut = Console.Out;
		}
		if (Console.Error != hookedError)
		{
			Console.SetError(new ConsoleWriter(Console.Error, true));
			hookedError = Console.Error;
		}
	}

	public override void Write(char value)
	{
		if (forwarding)
		{
			console.Write(value);
		}
		else if (value == '\n')
		{
			string text = line.ToString();
			line.Length = 0;
			forwarding = true;
			try
			{
				if (isError)
				{
					UnityEngine.Debug.LogError(text);
				}
				else
				{
					UnityEngine.Debug.Log(text);
				}
			}
			finally
			{
				forwarding = false;
			}
		}
		else if (value != '\r')
		{
			line.Append(value);
		}
	}

	public override void Write(string value)
	{
		if (forwarding)
		{
			console.Write(value);
			return;
		}
		foreach (char c in value ?? string.Empty)
		{
			Write(c);
		}
	}
}
