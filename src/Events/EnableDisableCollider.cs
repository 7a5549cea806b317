/*
 * Sets the assigned 3D Collider's enabled flag to the configured Enable value whenever the event
 * runs.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
	[AddComponentMenu("")]
  public class EnableDisableCollider : CodeEvent
  {
    public Collider Collider = null;
    public bool Enable = false;

    public override void onEvent()
    {
      Collider.enabled = Enable;
    }
  }
}
