/*
 * Groups child events under one event: onEvent runs them in array order, and the NonEmpty
 * attribute asks for at least one.
 */
using com.tinylabproductions.TLPLib.validations;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class EventBlock : CodeEvent {
    [CreateDerived]
    [SerializeField, NotNull, NonEmpty]
    private CodeEvent[] events = F.emptyArray<CodeEvent>();

    public override void onEvent() {
      events.invoke();
    }
  }
}
