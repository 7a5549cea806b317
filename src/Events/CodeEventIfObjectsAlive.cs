/*
 * Runs its child events only when the check passes: in All mode every listed object must be alive,
 * and in Any mode at least one must be.
 */
using System.Linq;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventIfObjectsAlive : CodeEvent {

    enum Mode : byte {
      All,
      Any
    }

    [SerializeField] private Mode mode = Mode.All;
    [SerializeField, NotNull]
    private CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField]
    private Object[] objectsToCheck;

    public override void onEvent() {
      if (codeEvents.isSet() && check())
        codeEvents.invoke();
    }

    /// <summary>
    /// With an empty list, All passes and Any fails, following LINQ's rules.
    /// </summary>
    bool check() {
      switch (mode) {
        case Mode.All: return objectsToCheck.All(o => o);
        default: return objectsToCheck.Any(o => o);
      }
    }
  }
}
