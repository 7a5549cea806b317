/*
 * Defines the event building blocks: components that perform one action in onEvent, either with no
 * argument or for a given GameObject. Array extensions run a list of these components in array
 * order.
 */
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

using static com.tinylabproductions.TLPLib.Extensions.TypeExts;
using static com.tinylabproductions.TLPLib.Extensions.FieldInfoExts;
using static com.tinylabproductions.TLPLib.Extensions.ComponentExts;

namespace Assets.modules.code_events.Events {
  public abstract class CodeEventBase : ComponentMonoBehaviour {
    protected override void Reset() {
      base.Reset();
      setDefaultValuesForReferences();
    }

    /// <summary>
    /// On editor reset, fills each serializable field whose type can be a Unity component with a
    /// component of that type from the same GameObject. Fields are left as they are when no such
    /// component is found.
    /// </summary>
    void setDefaultValuesForReferences() {
      foreach (var field in GetType().getAllFields()) {
        if (field.isSerializable()) {
          var type = field.FieldType;
          if (type.canBeUnityComponent()) {
            var component = GetComponent(type);
            if (component) {
              field.SetValue(this, component);
            }
          }
        }
      }
    }
  }

  public abstract class CodeEvent : CodeEventBase {
    [HideInInspector]
    public static readonly CodeEvent[] empty = new CodeEvent[0];
    public abstract void onEvent();
  }

  public abstract class CodeEventGameObject : CodeEventBase {
    public static CodeEventGameObject[] empty = new CodeEventGameObject[0];
    public abstract void onEvent(GameObject go);
  }
    
  public static class CodeEventExts {
    public static void invoke(this CodeEvent[] evts) {
      if (evts == null) return;
      foreach (var evt in evts) evt.onEvent();
    }

    public static void invoke(this CodeEventGameObject[] evts, GameObject go) {
      if (evts == null) return;
      foreach (var evt in evts) evt.onEvent(go);
    }

    /// <summary>
    /// True only for a non-null array with at least one element.
    /// </summary>
    public static bool isSet<A>(this A[] evts) where A : CodeEventBase => evts != null && evts.nonEmpty();
  }
}
