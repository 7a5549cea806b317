/*
 * Base for events that write one Vector3 property of a target transform. The value is either read
 * from another transform, in local or world space, or is a fixed vector. A fixed vector replaces
 * the current value, or is added to it when marked relative. Each subclass passes in the current
 * property and a getter for the matching property of the source.
 */
using System;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.modules.code_events.Events {
    public abstract class TransformSetterBase : CodeEvent {
        [SerializeField, NotNull] protected Transform target;

        [Serializable]
        protected struct TransformValue {
            [SerializeField, NotNull] Transform target;
            [SerializeField] bool isLocal;

            public Vector3 getPosition => isLocal ? target.localPosition : target.position;
            public Vector3 getRotation => isLocal ? target.localEulerAngles : target.eulerAngles;
            /// <summary>
            /// Non-local scale reads lossyScale, the read-only world scale.
            /// </summary>
            public Vector3 getScale => isLocal ? target.localScale : target.lossyScale;
        }

        [Serializable]
        protected struct Vector3Value {
            [SerializeField] Vector3 _value;
            [SerializeField] bool _isRelative;

            public Vector3 value => _value;
            public bool isRelative => _isRelative;
        }

        [Serializable]
        protected class UnityEitherTransformValueVector3Value
        : UnityEither<TransformValue, Vector3Value> {}

        [SerializeField] protected UnityEitherTransformValueVector3Value value;

        /// <summary>
        /// Example: current (1,0,0) with a relative (0,2,0) gives (1,2,0); the same vector without
        /// relative gives (0,2,0).
        /// </summary>
        protected Vector3 getValue(Vector3 startingValue, Func<TransformValue, Vector3> transformValueGetter) =>
            value.value.fold(
                t => transformValueGetter(t),
                vv => vv.isRelative ? vv.value + startingValue : vv.value
            );
    }
}
