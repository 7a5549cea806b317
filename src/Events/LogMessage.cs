/*
 * Writes a fixed message at a chosen level to the default logger each time the event fires.
 */
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class LogMessage : CodeEvent
    {
        public Log.Level Level = Log.Level.DEBUG;
        public string Message = ""; // to get rid of pre-5.4 warnings

        public override void onEvent()
        {
            // Checking the level first skips building the log entry when it would be dropped.
            if (Log.@default.willLog(Level))
                Log.@default.log(Level, LogEntry.simple(Message, true, default(Option<Backtrace>), this));
        }
    }
}
