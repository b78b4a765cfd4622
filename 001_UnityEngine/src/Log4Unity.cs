using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using UnityEngine;

/// <summary>
/// Unity component for loging
/// </summary>
public class Log4Unity
{
    /// <summary>
    /// Need to config or not
    /// </summary>
    private static bool isConfigured = false;
    /// <summary>
    /// Logged type
    /// </summary>
    private System.Type type;
    /// <summary>
    /// Logger manager
    /// </summary>
    private readonly ILog logger;
    private static readonly Log4Unity self = GetLogger<Log4Unity>();
    /// <summary>
    /// Loggers per type
    /// </summary>
    private static Dictionary<Type, Log4Unity> loggers = null;

    private Log4Unity(System.Type type)
    {
        this.type = type;
        this.logger = LogManager.GetLogger(type);
    }

    public static Log4Unity GetLogger<T>()
    {
        return GetLogger(typeof(T));
    }

    /// <summary>
    /// Returns one shared instance per type, or null for a null type; repeated calls with the same
    /// type give back the same object.
    /// </summary>
    public static Log4Unity GetLogger(System.Type type)
    {
        if(type == null)
        {
            return null;
        }

        // Created on first use rather than in the declaration, because the static logger above
        // calls this during static initialization.
        if(loggers == null)
        {
            loggers = new Dictionary<Type, Log4Unity>();
        }

        if (!loggers.ContainsKey(type))
        {
            var logger = new Log4Unity(type);
            loggers.Add(type, logger);
            return logger;
        }

        return loggers[type];
    }

    /// <summary>
    /// Configure
    /// </summary>
    public static void Configure()
    {
        if(!isConfigured)
        {
            var path = Path.Combine(Utils.GetApplicationPath(), "Logs");
            Log4UnityConfigure.Configure(path);
            // The flag follows the repository state. A failed configuration leaves it false, so
            // the next log call tries again.
            isConfigured = LogManager.GetRepository().Configured;
            var msg = "Configure: "+(isConfigured ? "YES" : "NO") + " in folder " + GlobalContext.Properties["Log4UnityRootPath"];
            UnityEngine.Debug.Log(msg);
            // Logs through self only once configured, because otherwise its Debug call would
            // re-enter Configure.
            if (isConfigured)
            {
                self.Debug(msg);
            }
        }
    }

    private void CheckConfigure()
    {
        if (!isConfigured)
        {
            Configure();
        }
    }

    /// <summary>
    /// Log DEBUG message
    /// Unity - Debug
    /// Log4Net - Debug
    /// </summary>
    public void Debug(object message)
    {
        CheckConfigure();
        UnityEngine.Debug.Log("["+type+"] " + message);
        logger.Debug(message);
    }

    /// <summary>
    /// Log INFO message
    /// Unity - Log
    /// Log4Net - Info
    /// </summary>
    public void Info(object message)
    {
        CheckConfigure();
        UnityEngine.Debug.Log("[" + type + "] " + message);
        logger.Info(message);
    }

    /// <summary>
    /// Log WARNING message
    /// Unity - LogWarning
    /// Log4Net - Warn
    /// </summary>
    public void Warning(object message)
    {
        CheckConfigure();
        UnityEngine.Debug.LogWarning("[" + type + "] " + message);
        logger.Warn(message);
    }

    /// <summary>
    /// Log ERROR message
    /// Unity - LogError
    /// Log4Net - Error
    /// </summary>
    public void Error(object message)
    {
        CheckConfigure();
        UnityEngine.Debug.LogError("[" + type + "] " + message);
        logger.Error(message);
    }

    /// <summary>
    /// Log FATAL message
    /// Unity - LogError
    /// Log4Net - Fatal
    /// </summary>
    public void Fatal(object message)
    {
        CheckConfigure();
        // Unity has no fatal level, so fatal messages go to the error log.
        UnityEngine.Debug.LogError("[" + type + "] " + message);
        logger.Fatal(message);
    }
}
