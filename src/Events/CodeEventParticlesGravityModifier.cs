/*
 * Sets the particle system's gravity modifier multiplier. The main module is a struct handle, so
 * writing through the local copy still changes the system.
 */
using UnityEngine;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventParticlesGravityModifier : CodeEvent {
    [SerializeField, NotNull]
    private ParticleSystem target;
    [SerializeField]
    private float value;

    public override void onEvent() {
      var mod = target.main;
      mod.gravityModifierMultiplier = value;
    }
  }
}
