/*
 * Invokes a UnityEvent at most once per cooldown, with time measured on the chosen time scale.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class UnityEventWithCooldown : CodeEvent
    {
        [NotNull] [SerializeField] private UnityEvent evt;
        [SerializeField] private float cooldownSeconds = 1.5f;
        [SerializeField] private TimeScale timeScale = TimeScale.Unity;
        private float _savedTime;

        public override void onEvent()
        {
            // The saved time starts at 0, so with a cooldown of 1.5 a trigger at time 1.0 is
            // skipped and one at 1.5 fires.
            if (timeScale.now() >= _savedTime + cooldownSeconds)
            {
                _savedTime = timeScale.now();
                evt.Invoke();
            }
        }
    }
}
