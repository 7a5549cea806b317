/*
 * Runs its child events once, after a random delay between delaySecondsFrom and delaySecondsTo on
 * the chosen time scale.
 */
using System;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventRandomDelayed : CodeEvent {
	  [SerializeField, NotNull, CreateDerived]
    private CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField]
    private float delaySecondsFrom;
    [SerializeField]
    private float delaySecondsTo;
    [SerializeField]
    private TimeScale timeScale = TimeScale.Unity;
    [SerializeField, Help(HelpType.Info, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    private bool runOnSelf = true;

    /// <summary>
    /// The float Random.Range includes both ends, so bounds of 1 and 3 wait anywhere from 1 to 3
    /// seconds. The delay handle is not kept, so this component cannot cancel it.
    /// </summary>
    public override void onEvent() {
      if (codeEvents.isSet())
        ASync.WithDelay(
          UnityEngine.Random.Range(delaySecondsFrom, delaySecondsTo),
          () => codeEvents.invoke(), runOnSelf ? this : null, timeScale
        );
    }
  }
}
