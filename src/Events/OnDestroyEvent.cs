/*
 * Runs its nested code events when its object is destroyed; triggering this component as an event
 * does nothing.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class OnDestroyEvent : CodeEvent, IMB_OnDestroy
    {
        [AdvancedInspector.CreateDerived, SerializeField, NotNull] CodeEvent[] codeEvents = CodeEvent.empty;

        public void OnDestroy() {
            codeEvents?.invoke();
        }

        public override void onEvent() {}
    }
}
