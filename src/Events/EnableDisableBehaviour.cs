/*
 * Sets the assigned Behaviour's enabled flag to the configured Enabled value each time the event
 * runs.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
  [AddComponentMenu("")]
  public class EnableDisableBehaviour : CodeEvent
  {
    public Behaviour Behaviour;
    public bool Enabled;

    public override void onEvent()
    {
      Behaviour.enabled = Enabled;
    }
  }
}
