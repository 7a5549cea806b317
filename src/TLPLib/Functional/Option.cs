using System;
using System.Collections;
using System.Collections.Generic;

namespace com.tinylabproductions.TLPLib.Functional {
  /// <summary>A value or none; enumerates as zero or one item.</summary>
  public struct Option<A> : IEnumerable<A> {
    public static Option<A> None => default(Option<A>);

    readonly A value;
    public readonly bool isSome;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isNone => !isSome;

    public bool valueOut(out A a) {
      a = value;
      return isSome;
    }

    public void voidFold(Action ifEmpty, Action<A> ifNonEmpty) {
      if (isSome) ifNonEmpty(value);
      else ifEmpty();
    }

    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public struct Either<A, B> {
    readonly A leftValue;
    readonly B rightValue;
    readonly bool isLeft;

    public Either(A left) { leftValue = left; rightValue = default(B); isLeft = true; }
    public Either(B right) { leftValue = default(A); rightValue = right; isLeft = false; }

    public C fold<C>(Func<A, C> onLeft, Func<B, C> onRight) => isLeft ? onLeft(leftValue) : onRight(rightValue);
  }

  public class LazyVal<A> {
    readonly Func<A> compute;
    bool computed;
    A value;

    public LazyVal(Func<A> compute) { this.compute = compute; }

    /// <summary>Computes the value on the first read only.</summary>
    public A strict {
      get {
        if (!computed) {
          value = compute();
          computed = true;
        }
        return value;
      }
    }
  }

  public static class F {
    public static LazyVal<A> lazy<A>(Func<A> compute) => new LazyVal<A>(compute);
    /// <summary>None for null.</summary>
    public static Option<A> opt<A>(A value) where A : class => value == null ? Option<A>.None : new Option<A>(value);
    public static A[] emptyArray<A>() => Array.Empty<A>();
    public static IDisposable emptyDisposable => Reactive.Subscription.empty;
  }

  public static class FunctionalExts {
    public static Option<A> some<A>(this A value) => new Option<A>(value);
    /// <summary>Marks a value computed only for what computing it does.</summary>
    public static void forSideEffects<A>(this A value) {}
  }
}
