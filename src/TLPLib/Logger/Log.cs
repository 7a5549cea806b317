using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Logger {
  public static class Log {
    public enum Level : byte { VERBOSE, DEBUG, INFO, WARN, ERROR }

    /// <summary>The one default logger; d is its short name.</summary>
    public static readonly ILog @default = new UnityLog();
    public static ILog d => @default;
  }

  public interface ILog {
    Log.Level level { get; set; }
    void log(Log.Level level, LogEntry entry);

    bool willLog(Log.Level l) => l >= level;
    bool isWarn() => willLog(Log.Level.WARN);
    void warn(string message) => log(Log.Level.WARN, LogEntry.simple(message));
    void error(string message) => log(Log.Level.ERROR, LogEntry.simple(message));
  }

  public class Backtrace {}

  public class LogEntry {
    public readonly string message;
    public readonly Object context;

    LogEntry(string message, Object context) {
      this.message = message;
      this.context = context;
    }

    public static LogEntry simple(
      string message, bool reportToErrorTracking = true, Option<Backtrace> backtrace = default(Option<Backtrace>),
      Object context = null
    ) => new LogEntry(message, context);

    public override string ToString() => context ? $"{message} (context: {context})" : message;
  }

  /// <summary>Writes to the engine's console.</summary>
  class UnityLog : ILog {
    public Log.Level level { get; set; } = Log.Level.DEBUG;

    public void log(Log.Level level, LogEntry entry) {
      if (!((ILog) this).willLog(level)) return;
      var message = $"[{level}] {entry}";
      if (level >= Log.Level.ERROR) Debug.LogError(message);
      else if (level == Log.Level.WARN) Debug.LogWarning(message);
      else Debug.Log(message);
    }
  }
}
