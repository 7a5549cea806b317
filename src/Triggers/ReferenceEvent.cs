/*
 * Keeps a static registry of enabled ReferenceEvent components grouped by ID. Other code can look
 * up every active component with a given ID and call triggerEvents on each. Enabling adds the
 * component and disabling removes it.
 */
using System.Collections.Generic;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using Fc = com.tinylabproductions.TLPLib.Functional.F;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public class ReferenceEvent : MonoBehaviour, IMB_OnDisable, IMB_OnEnable {
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;

    [SerializeField] string ID;

    static readonly Dictionary<string, HashSet<ReferenceEvent>> enabled = new Dictionary<string, HashSet<ReferenceEvent>>();
    /// <summary>
    /// Creates and stores an empty set on the first lookup of an unknown ID, so callers never get
    /// null.
    /// </summary>
    public static HashSet<ReferenceEvent> eventsByID(string ID) => enabled.getOrUpdate(ID, () => new HashSet<ReferenceEvent>());

    public void OnEnable() => eventsByID(ID).Add(this);
    public void OnDisable() => eventsByID(ID).Remove(this);

    public void triggerEvents() => codeEvents.invoke();
  }
}
