// Stand-in for the data-sync host's NLog logging, not the real library.
using System;
using System.IO;
using caltevia.Common.Core.Logging;

namespace caltevia.Common.Logging.NLog;

public static class NLogHelper
{
    /// <summary>
    /// Loads the NLog XML file of that name from the program's folder.
    /// </summary>
    public static void InitLoggerFromConfigurationFile(string fileName, bool throwExceptions)
    {
        global::NLog.LogManager.ThrowExceptions = throwExceptions;
        global::NLog.LogManager.Configuration =
            new global::NLog.Config.XmlLoggingConfiguration(Path.Combine(AppContext.BaseDirectory, fileName));
    }
}

public class NLogWrapper : ILogWrapper
{
    private readonly global::NLog.Logger _logger;

    public NLogWrapper() : this("caltevia.velsatro.DataClient.CommandLine")
    {
    }

    /// <summary>
    /// NLog builds a logger's rules when the logger is first created.
    /// </summary>
    public NLogWrapper(string loggerName)
    {
        _logger = global::NLog.LogManager.GetLogger(loggerName);
    }

    public void Info(string message, params object[] args) => _logger.Info(message, args);

    public void Error(string message, params object[] args) => _logger.Error(message, args);

    public void Error(Exception exception, string message, params object[] args) => _logger.Error(exception, message, args);
}
