/*
 * In Start, runs the code events and then the UnityEvent once, or logs a warning when neither is
 * set.
 */
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnStart : MonoBehaviour, IMB_Start {
    [SerializeField, AdvancedInspector.CreateDerived, NotNull] 
    CodeEvent[] codeEvent = CodeEvent.empty;

    // ReSharper disable once FieldCanBeMadeReadOnly.Local
    [SerializeField, FormerlySerializedAs("runOnStart")]
    UnityEvent unityEvent;

    public void Start() {
      // The warning is logged only when the logger's warn level is on, and in that case nothing is
      // invoked either.
      if (unityEvent == null && !codeEvent.isSet()) {
        if (Log.d.isWarn())
          Log.d.warn($"{nameof(UnityEventOnStart)} events are not set on game object '{name}'!");
      }
      else {
        codeEvent.invoke();
        unityEvent?.Invoke();
      }
    }
  }
}
