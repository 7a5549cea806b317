/*
 * Checks on each physics step whether the attached Rigidbody2D touches any layer in layerMask,
 * bridging short gaps of up to durationInFrames steps. It runs start, while and end events on the
 * transitions and steps of that bridged state. FixedUpdate keeps the last result in prevColliding
 * and counts non-touching steps in framesNotColliding.
 */
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Logger;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  [RequireComponent(typeof(Rigidbody2D))]
  public class UnityEventWhileColliding : MonoBehaviour, IMB_Awake, IMB_FixedUpdate {
    [SerializeField] LayerMask layerMask;
    [Help(HelpType.Info, "Number of FixedUpdate frames not colliding until collision stops.")]
    [SerializeField] int durationInFrames;

    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("startColliding")]
    UnityEvent startCollidingUnityEvent;
    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("whileColliding")]
    UnityEvent whileCollidingUnityEvent;
    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("endColliding")]
    UnityEvent endCollidingUnityEvent;

    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] startCollidingCodeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] whileCollidingCodeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] endCollidingCodeEvents = CodeEvent.empty;

    Rigidbody2D rigidbody2D;

    bool prevColliding;
    int framesNotColliding;

    public void Awake() {
      rigidbody2D = GetComponent<Rigidbody2D>();
      // Starts past the grace window, so the first steps count as not colliding until a real
      // touch.
      framesNotColliding = durationInFrames + 1;
    }

    public void FixedUpdate() {
      var colliding = rigidbody2D.IsTouchingLayers(layerMask);
      if (colliding) framesNotColliding = 0;
      else framesNotColliding += 1;

      // Stays colliding for durationInFrames steps after contact ends, e.g. with 2, contact lost
      // at step N still counts at N+1 and N+2 and ends at N+3, where the end events fire.
      var actuallyColliding = colliding || framesNotColliding <= durationInFrames;
      if (actuallyColliding) {
        // Start events run before the while events of the same step.
        if (!prevColliding) {
          startCollidingCodeEvents.invoke();
          startCollidingUnityEvent?.Invoke();
        }

        // Runs on every colliding step, including the first one and the grace steps.
        whileCollidingCodeEvents.invoke();
        whileCollidingUnityEvent?.Invoke();
      }
      else {
        // End events run once, on the first step past the grace window.
        if (prevColliding) {
          endCollidingCodeEvents.invoke();
          endCollidingUnityEvent?.Invoke();
        }
      }

      prevColliding = actuallyColliding;
    }
  }
}
