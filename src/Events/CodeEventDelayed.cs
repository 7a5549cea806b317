/*
 * Runs its child events after delaySeconds on the chosen time scale through ASync.WithDelay. It
 * passes itself as the owner only when runOnSelf is set, and schedules nothing when the list is
 * null or empty.
 */
using System;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventDelayed : CodeEvent, IMB_OnDisable {
    [SerializeField, NotNull, CreateDerived]
    private CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField]
    private float delaySeconds;
    [SerializeField]
    private TimeScale timeScale = TimeScale.Unity;
    [SerializeField]
    private bool stopOnDisable;
    [SerializeField, Help(HelpType.Info, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    private bool runOnSelf = true;

    /// <summary>
    /// Handle of the latest scheduled delay. Each onEvent replaces it, so OnDisable with
    /// stopOnDisable cancels only that one.
    /// </summary>
    IDisposable delayCoroutine = F.emptyDisposable;

    public override void onEvent() {
      if (codeEvents.isSet())
        delayCoroutine = ASync.WithDelay(delaySeconds, () => codeEvents.invoke(), runOnSelf ? this : null, timeScale);
    }

    public void OnDisable() {
      if (stopOnDisable)
        delayCoroutine.Dispose();
    }
  }
}
