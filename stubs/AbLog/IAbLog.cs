// Stand-in for the maker's AbLog library (not served by any registry): the log interface the code calls.
using System;

namespace AbLog.Commons.Interfaces
{
    public interface IAbLog
    {
        void Debug(string message);
        void Debug(string message, Exception exception);
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception exception);
        void Error(string message);
        void Error(Exception exception);
        void Error(string message, Exception exception);
    }
}
