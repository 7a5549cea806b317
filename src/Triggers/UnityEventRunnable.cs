/*
 * Lets other code or inspector wiring run a fixed list of code events by calling runEvents.
 */
using UnityEngine;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventRunnable : MonoBehaviour {
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;

    public void runEvents() => codeEvents.invoke();
  }
}
