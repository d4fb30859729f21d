// Stand-in for the data-sync host's logging contract, not the real library.
using System;

namespace caltevia.Common.Core.Logging;

public interface ILogWrapper
{
    void Info(string message, params object[] args);
    void Error(string message, params object[] args);
    void Error(Exception exception, string message, params object[] args);
}
