using System;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.unity_serialization {
  /// <summary>A serialized flag and value.</summary>
  [Serializable]
  public abstract class UnityOption<A> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;

    public bool isSome => _isSome;
    public A __unsafeGetValue => _value;
    public Option<A> value => _isSome ? new Option<A>(_value) : Option<A>.None;
  }

  [Serializable] public class UnityOptionFloat : UnityOption<float> {}
  [Serializable] public class UnityOptionVector2 : UnityOption<Vector2> {}
  [Serializable] public class UnityOptionVector3 : UnityOption<Vector3> {}

  /// <summary>A serialized choice of an A or a B.</summary>
  [Serializable]
  public abstract class UnityEither<A, B> {
    [SerializeField] bool _isA;
    [SerializeField] A a;
    [SerializeField] B b;

    public Either<A, B> value => _isA ? new Either<A, B>(a) : new Either<A, B>(b);
  }
}
