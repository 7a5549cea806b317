/*
 * Vibrates the handheld device each time the event fires.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class VibrateDeviceEvent : CodeEvent
    {
        public override void onEvent()
        {
            Handheld.Vibrate();
        }
    }
}
