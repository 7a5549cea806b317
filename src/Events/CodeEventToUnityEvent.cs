/*
 * Bridges to Unity's event system by invoking the serialized UnityEvent, skipping the call when it
 * is null.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.modules.code_events.Events {
	[AddComponentMenu("")]
  public sealed class CodeEventToUnityEvent : CodeEvent
  {
	  [SerializeField]
	  private UnityEvent unityEvent;

	  public override void onEvent()
	  {
	    if (unityEvent != null)
		    unityEvent.Invoke();
	  }
  }
}
