// Stand-in for the maker's AbLog library: writes leveled entries to a log file.
using System;
using System.IO;
using System.Text;
using AbLog.Commons.Interfaces;

namespace AbLog
{
    public class FileLog : IAbLog
    {
        private readonly string _filePath;
        private readonly object _lock = new object();

        public FileLog(string filePath)
        {
            _filePath = filePath;
        }

        public void Debug(string message) => Write("DEBUG", message, null);
        public void Debug(string message, Exception exception) => Write("DEBUG", message, exception);
        public void Info(string message) => Write("INFO", message, null);
        public void Warn(string message) => Write("WARN", message, null);
        public void Warn(string message, Exception exception) => Write("WARN", message, exception);
        public void Error(string message) => Write("ERROR", message, null);
        public void Error(Exception exception) => Write("ERROR", exception?.Message, exception);
        public void Error(string message, Exception exception) => Write("ERROR", message, exception);

        private void Write(string level, string message, Exception exception)
        {
            var entry = new StringBuilder();
            entry.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level).Append("] ").AppendLine(message);
            if (exception != null)
            {
                // ToString carries type, message, inner exceptions and stack traces.
                entry.AppendLine(exception.ToString());
            }
            lock (_lock)
            {
                var folder = Path.GetDirectoryName(_filePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.AppendAllText(_filePath, entry.ToString(), Encoding.UTF8);
            }
        }
    }
}
