using System;
using System.Collections;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Concurrent {
  public enum TimeScale { Unity }

  public static class TimeScaleExts {
    public static float now(this TimeScale timeScale) => Time.time;
  }

  public static class ASync {
    static MonoBehaviour _behaviour;
    /// <summary>Runs coroutines that outlive scene objects.</summary>
    static MonoBehaviour behaviour =>
      _behaviour ? _behaviour : (_behaviour = new GameObject("ASync helper").AddComponent<ASyncHelperBehaviour>());

    static IDisposable start(MonoBehaviour on, IEnumerator routine) {
      var owner = on ? on : behaviour;
      var coroutine = owner.StartCoroutine(routine);
      return new Subscription(() => owner.StopCoroutine(coroutine));
    }

    /// <summary>Runs the action once after the delay; disposing cancels it.</summary>
    public static IDisposable WithDelay(float seconds, Action action, MonoBehaviour behaviour, TimeScale timeScale) =>
      start(behaviour, withDelay(seconds, action));

    static IEnumerator withDelay(float seconds, Action action) {
      yield return new WaitForSeconds(seconds);
      action();
    }

    /// <summary>Calls f once a frame, from the next frame on, until it returns false or is disposed.</summary>
    public static IDisposable EveryFrame(MonoBehaviour behaviour, Func<bool> f) => start(behaviour, everyFrame(f));

    static IEnumerator everyFrame(Func<bool> f) {
      do yield return null;
      while (f());
    }

    /// <summary>Runs the action after the fixed steps that make up the delay; the result cancels it.</summary>
    public static Action WithDelayFixedUpdate(GameObject go, float seconds, Action action) {
      var subscription = start(go.EnsureComponent<ASyncHelperBehaviour>(), withDelayFixedUpdate(seconds, action));
      return subscription.Dispose;
    }

    static IEnumerator withDelayFixedUpdate(float seconds, Action action) {
      for (var steps = Mathf.CeilToInt(seconds / Time.fixedDeltaTime - 0.001f); steps > 0; steps--)
        yield return new WaitForFixedUpdate();
      action();
    }
  }

  public class ASyncHelperBehaviour : MonoBehaviour {}
}
