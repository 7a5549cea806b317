/*
 * Applies the base's chosen body type to every Rigidbody2D in the bodies array, in array order.
 */
using UnityEngine;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventBodyTypeMultiple : CodeEventBodyTypeBase {

    [SerializeField]
    [NotNull]
    private Rigidbody2D[] bodies;

    protected override void changeBody() {
      foreach (var body in bodies) body.bodyType = type;
    }
  }
}
