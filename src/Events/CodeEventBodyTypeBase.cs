/*
 * Base for body-type events: onEvent hands off to changeBody, which each subclass applies to its
 * own Rigidbody2D targets.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public abstract class CodeEventBodyTypeBase : CodeEvent {

    [SerializeField]
    protected RigidbodyType2D type;

    protected abstract void changeBody();

    public override void onEvent() {
      changeBody();
    }
  }
}
