/*
 * Holds an observable integer that inspector wiring can set or add to. On each change it runs the
 * code events of every rule whose comparison matches the new value. Awake creates the value from
 * startingNumber and subscribes to it. changeNumber and addNumber read _number, so they only work
 * after Awake.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Tc = com.tinylabproductions.TLPLib.Extensions.TransformExts;
using Fc = com.tinylabproductions.TLPLib.Functional.F;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public class NumericEvent : MonoBehaviour, com.tinylabproductions.TLPLib.Components.Interfaces.IMB_Awake {
    [SerializeField] int startingNumber;
   
    IRxRef<int> _number;
    [Inspect, ReadOnly, Expandable(false)]
    public IRxVal<int> number => _number;

    public void Awake() {
      _number = RxRef.a(startingNumber);
      // Rules are checked in array order, and several can fire for one value.
      _number.subscribe(gameObject, value => {
        foreach (var onNum in onNumberEvents) {
          if (onNum.isvalidFor(value)) onNum.codeEvents.invoke();
        }  
      });
    }

    #region Exposed methods

    [UsedImplicitly]
    public void changeNumber(int value) => _number.value = value;

    [UsedImplicitly]
    public void addNumber(int value) => _number.value += value;
    #endregion

    enum Comparers {
      Equal, GreaterThan, LessThan
    }

    [System.Serializable]
    class OnNumber {
      [SerializeField] int number;
      [SerializeField] Comparers comparer = Comparers.Equal;
      [SerializeField, NotNull, CreateDerived]
      public CodeEvent[] codeEvents = CodeEvent.empty;

      /// <summary>
      /// Compares the incoming value with this rule's number, e.g. GreaterThan with number 5
      /// matches 6 but not 5. A comparer outside the three named ones throws.
      /// </summary>
      public bool isvalidFor(int value) {
        switch (comparer) {
          case Comparers.Equal: return value == number;
          case Comparers.GreaterThan: return value > number;
          case Comparers.LessThan: return value < number;
          default: throw new System.Exception();
        }
      }
    }

    [SerializeField] OnNumber[] onNumberEvents = Fc.emptyArray<OnNumber>();
  }
}
