/*
 * Once start is called, runs its code events and UnityEvent on a schedule. A coroutine walks
 * through intervals in order, can fire once before the first wait, and either loops or stops after
 * the last interval.
 */
using System.Collections;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Ar = com.tinylabproductions.TLPLib.Extensions.ArrayExts;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventRepeatedly : MonoBehaviour {
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvent = CodeEvent.empty;

    [SerializeField, FormerlySerializedAs("onInterval")]
    UnityEvent unityEvent;

    [SerializeField] float[] intervals = {1f};
    [SerializeField] bool loop = true;
    [SerializeField] bool invokeBeforeDelay;

    WaitForSeconds[] cachedIntervals;

    public void start() {
      // Built once, on the first start, so later changes to intervals have no effect.
      if (cachedIntervals == null) {
        cachedIntervals = intervals.map(f => new WaitForSeconds(f));
      }
      if (cachedIntervals.Length == 0) {
        Debug.LogError($"{nameof(cachedIntervals)} must contain at least one element");
      }
      else {
        // Stops every coroutine on this component, not just an earlier run, before starting the
        // new one.
        stop();
        StartCoroutine(run());
      }
    }

    public void stop() => StopAllCoroutines();

    IEnumerator run() {
      if (invokeBeforeDelay) invokeEvents();

      var index = 0;
      // With intervals {1, 2} and loop off, the events fire at 1 s and 3 s and the coroutine ends;
      // invokeBeforeDelay adds a firing at 0 s.
      while (true) {
        yield return cachedIntervals[index];
        index++;
        invokeEvents();
        if (index >= cachedIntervals.Length) {
          index = 0;
          if (!loop) break;
        }
      }
    }

    void invokeEvents() {
      codeEvent.invoke();
      unityEvent?.Invoke();
    }
  }
}
