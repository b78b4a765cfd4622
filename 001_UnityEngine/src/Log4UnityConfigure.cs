/*
 * Sets up log4net in code: it creates the log folder, publishes its path as a global property, and
 * attaches a single file appender that appends timestamped lines to game.log inside that folder.
 */
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

/// <summary> Configures log4net in code: every level to &lt;path&gt;/game.log, one line each. </summary>
public static class Log4UnityConfigure
{
	public const string FILE_NAME = "game.log";

	public static void Configure(string path)
	{
		Directory.CreateDirectory(path);
		GlobalContext.Properties["Log4UnityRootPath"] = path;

		PatternLayout layout = new PatternLayout("%date{HH:mm:ss.fff} %-5level %logger - %message%newline");
		layout.ActivateOptions();
		FileAppender file = new FileAppender
		{
			File = Path.Combine(path, FILE_NAME),
			AppendToFile = true,
			Layout = layout
		};
		// The appender opens its file only here, so every property above must be set before this
		// call.
		file.ActivateOptions();
		BasicConfigurator.Configure(LogManager.GetRepository(), file);
	}
}
