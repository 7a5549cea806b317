/*
 * Triggers every ReferenceEvent registered under this ID, and logs a warning and stops when none
 * is found.
 */
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Logger;
using Smooth.Pools;
using UnityEngine;
using Assets.modules.code_events.Triggers;

namespace Assets.modules.code_events.Events
{
  [AddComponentMenu("")]
  public class DoReferenceEvent : CodeEvent 
  {
    [SerializeField]
    string ID;

    public override void onEvent()
    {
      var events = ReferenceEvent.eventsByID(ID);

      if (events.Count == 0)
      {
        if (Log.d.isWarn()) Log.d.warn($"Could not find any events with ID [{ID}]");
        return;
      }

      // The loop runs over a pooled copy rather than the collection from eventsByID, so that
      // collection may change while events trigger.
      var toRun = ListPool<ReferenceEvent>.Instance.Borrow();
      toRun.AddRange(events);

      foreach (var referenceEvent in toRun)
        referenceEvent.triggerEvents();

      ListPool<ReferenceEvent>.Instance.Release(toRun);
    }

  }
}
