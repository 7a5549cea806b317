/*
 * Moves this object toward a target every frame while enabled, leaving each step to the subclass's
 * run. It fires onFinish once the object comes within offset of the target.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.MoveTowards {
  public abstract class MoveTowardsBase :
    MonoBehaviour, IMB_Awake, IMB_OnDisable, IMB_OnEnable, IMB_OnValidate {
    [SerializeField, NotNull, FormerlySerializedAs("target")]
    private Transform _target;
    [CreateDerived, NotNull]
    [SerializeField]
    private CodeEvent[] onFinish = CodeEvent.empty;
    [SerializeField]
    [Help(HelpType.Info, "Distance from the target to stop and trigger events")]
    private float offset;

    protected Transform t;
    private IDisposable movement = Subscription.empty;
    protected abstract void run(float deltaTime, float elapsedTime);
    protected Transform target { get { return _target; } }

    /// <summary>
    /// Caches the transform; Unity calls Awake before the first OnEnable, so t is set when movement
    /// starts.
    /// </summary>
    public void Awake() { t = transform; }

    public void OnEnable() {
      var elapsedTime = 0f;
      // elapsedTime is captured by the closure and restarts at zero on every enable.
      movement = ASync.EveryFrame(this, () => {
        var deltaTime = Time.deltaTime;
        run(deltaTime, elapsedTime);
        elapsedTime += deltaTime;
        // Example: an offset of 0.5 gives a threshold of 0.2501 on the squared distance, about
        // 0.5001 units. The callback returns false after onFinish, and true while still moving.
        if ((t.position - target.position).sqrMagnitude <= 0.0001f + offset * offset) {
          onFinish.invoke();
          return false;
        }
        return true;
      });
    }

    public void OnDisable() { movement.Dispose(); }

    /// <summary>
    /// Clamps offset to zero or more.
    /// </summary>
    public void OnValidate() { offset = Math.Max(offset, 0.0f); }
  }
}
