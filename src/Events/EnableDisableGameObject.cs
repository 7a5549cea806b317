/*
 * Activates or deactivates the assigned GameObject through SetActive, using the configured
 * _enabled flag, each time the event runs.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
  [AddComponentMenu("")]
  public class EnableDisableGameObject : CodeEvent
  {
    [SerializeField]
    private GameObject _gameObject;
    [SerializeField]
    private bool _enabled;

    public override void onEvent()
    {
      _gameObject.SetActive(_enabled);
    }
  }
}
