/*
 * Wraps a log4net ILog under a given name and formats each message as method name, colon, then
 * message before handing it to log4net. The static constructor configures log4net from the
 * application config once, before the first Logger is built. Every instance and GetCurrentLogFile
 * work against the repository of this assembly.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace SydeBex.Wpf.Logging
{
    /// <summary>
    /// Named log4net logger. log4net is configured once, from the log4net section of the
    /// application's config file.
    /// </summary>
    public class Logger
    {
        private readonly ILog _log;

        static Logger()
        {
            XmlConfigurator.Configure();
        }

        public Logger(string name)
        {
            // All Loggers share one repository, so two Loggers created with the same name write
            // through the same log4net logger.
            _log = LogManager.GetLogger(typeof(Logger).Assembly, name);
        }

        public void Error(Exception exception, string methodName)
        {
            _log.Error(methodName, exception);
        }

        public void Error(Exception exception)
        {
            // The exception's Message becomes the log text, so exception must not be null because
            // its Message is read first.
            _log.Error(exception.Message, exception);
        }

        public void Error(string message, string methodName)
        {
            _log.Error(methodName + ": " + message);
        }

        public void Info(string message, string methodName = null)
        {
            _log.Info(methodName == null ? message : methodName + ": " + message);
        }

        public void InfoMethodExecutionComplete(string methodName)
        {
            _log.Info(methodName + ": execution complete");
        }

        public void InfoWithProps(string message, Dictionary<string, string> properties, string methodName)
        {
            // For example, a dictionary with Id 7 and Floor 2 gives the lines "Id = 7" and "Floor
            // = 2" below the message, while an empty dictionary leaves just a trailing newline.
            var props = string.Join(Environment.NewLine, properties.Select(p => p.Key + " = " + p.Value));
            _log.Info(methodName + ": " + message + Environment.NewLine + props);
        }

        public void PageView(string pageName)
        {
            _log.Info("Page view: " + pageName);
        }

        public void ServerResponseError(HttpResponseMessage response, string methodName)
        {
            // Produces, for example, "Save: PUT", then the request URI, then "returned 404 Not
            // Found", with StatusCode cast to its number.
            _log.Error(methodName + ": " + response.RequestMessage.Method + " " + response.RequestMessage.RequestUri
                + " returned " + (int)response.StatusCode + " " + response.ReasonPhrase);
        }

        /// <summary>
        /// Returns the text of each file the configured file appenders write to, or null when no
        /// log file exists. The files stay open in log4net, so they are read with shared access.
        /// </summary>
        public string[] GetCurrentLogFile()
        {
            // Only FileAppender instances and their subclasses are read, only their current file,
            // and in appender order; names whose file does not exist are dropped.
            var files = LogManager.GetRepository(typeof(Logger).Assembly).GetAppenders()
                .OfType<FileAppender>()
                .Select(a => a.File)
                .Where(File.Exists)
                .ToArray();
            if (files.Length == 0)
            {
                return null;
            }
            return files.Select(ReadShared).ToArray();
        }

        private static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
