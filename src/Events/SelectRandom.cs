/*
 * Forwards the trigger to one randomly chosen nested code event.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.validations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class SelectRandom : CodeEvent {

        [SerializeField] RngOption random;

        [AdvancedInspector.CreateDerived, NotNull, NonEmpty, SerializeField]
        CodeEvent[] events = F.emptyArray<CodeEvent>();

        /// <summary>
        /// Draws an index from 0 to events.Length - 1 and stores the advanced generator back, so
        /// the next draw continues the sequence; events must hold at least one entry, as NonEmpty
        /// marks.
        /// </summary>
        public override void onEvent() => events[
            random.rng
                  .nextIntInRange(new com.tinylabproductions.TLPLib.Data.Range(0, events.Length - 1),
                                  out random.__rng)
        ].onEvent();
    }
}
