/*
 * Each time the component is enabled, it schedules its code events and then its UnityEvent to run
 * once after delaySeconds through ASync.WithDelayFixedUpdate.
 */
using System;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AdvancedInspector;
using Ex = com.tinylabproductions.TLPLib.Extensions.CoroutineExts;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventDelayed : MonoBehaviour, IMB_OnDisable {
    [SerializeField] float delaySeconds = 1f;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;

    [SerializeField, FormerlySerializedAs("afterDelay")] UnityEvent unityEvent;
    /// <summary>
    /// The action returned by the scheduler is kept so OnDisable can call it. Each enable schedules
    /// a new run and replaces the stored action.
    /// </summary>
    internal void OnEnable() => finishAction = ASync.WithDelayFixedUpdate(gameObject, delaySeconds, run);

    [SerializeField] bool stopOnDisable;

    /// <summary>
    /// Empty by default, so disabling before any enable does nothing.
    /// </summary>
    Action finishAction = () => { };
    public void OnDisable() {
      // With stopOnDisable off, the stored action is never called.
      if (stopOnDisable) finishAction();
    } 

    void run() {
      codeEvents.invoke();
      unityEvent?.Invoke();
    }
  }
}
