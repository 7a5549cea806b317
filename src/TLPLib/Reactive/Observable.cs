using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Reactive {
  public interface IObservable<out A> {
    IDisposable subscribe(Action<A> onEvent);

    /// <summary>The subscription ends when the tracker is disposed.</summary>
    IDisposable subscribe(IDisposableTracker tracker, Action<A> onEvent) {
      var subscription = subscribe(onEvent);
      tracker.track(subscription);
      return subscription;
    }

    /// <summary>The subscription ends when the game object is destroyed.</summary>
    IDisposable subscribe(GameObject gameObject, Action<A> onEvent) =>
      subscribe(gameObject.EnsureComponent<OnDestroyForwarder>().tracker, onEvent);
  }

  public class Subject<A> : IObservable<A> {
    readonly List<Action<A>> observers = new List<Action<A>>();

    public virtual IDisposable subscribe(Action<A> onEvent) {
      observers.Add(onEvent);
      return new Subscription(() => observers.Remove(onEvent));
    }

    public void push(A value) {
      foreach (var observer in observers.ToArray()) observer(value);
    }
  }

  public interface IRxVal<out A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  /// <summary>Subscribers get the current value at once; setting pushes only a changed value.</summary>
  public class RxRef<A> : Subject<A>, IRxRef<A> {
    A _value;

    public RxRef(A value) { _value = value; }

    public A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        push(value);
      }
    }

    public override IDisposable subscribe(Action<A> onEvent) {
      var subscription = base.subscribe(onEvent);
      onEvent(_value);
      return subscription;
    }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) => new RxRef<A>(value);
  }

  public sealed class Subscription : IDisposable {
    public static readonly Subscription empty = new Subscription(() => {});

    Action onDispose;

    public Subscription(Action onDispose) { this.onDispose = onDispose; }

    /// <summary>Runs the unsubscribe action once.</summary>
    public void Dispose() {
      var action = onDispose;
      onDispose = null;
      action?.Invoke();
    }
  }
}
