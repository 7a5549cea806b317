/*
 * Publishes camera offset requests that game code acts on, and defines a value type for an offset
 * paired with a duration. Firing the event pushes the component itself into one static stream
 * shared by every instance. Subscribers read the offset and duration from that component and do
 * the moving themselves. CameraOffsetData is an immutable offset and duration pair that compares
 * by value.
 */
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Events
{
    [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "This is not a standalone code event, game code needs to support it.")]
    [AddComponentMenu("")]
    public class MoveCameraOffsetOverTime : CodeEvent
    {
        /// <summary>
        /// FormerlySerializedAs lets this field load values stored under the name offset.
        /// </summary>
        [FormerlySerializedAs("offset")]
        [SerializeField] Vector3 _offset;
        public Vector3 offset { get { return _offset; } }
        [FormerlySerializedAs("duration")]
        [SerializeField] float _duration = 1;
        public float duration { get { return _duration; } }

        /// <summary>
        /// Static, so a single subscription receives events from every instance.
        /// </summary>
        static readonly Subject<MoveCameraOffsetOverTime> eventSubject = new Subject<MoveCameraOffsetOverTime>();

        [PublicAPI]
        public static IObservable<MoveCameraOffsetOverTime> onEvent_ { get { return eventSubject; } }

        public override void onEvent() { eventSubject.push(this); }
    }

    public struct CameraOffsetData : System.IEquatable<CameraOffsetData> {
        public readonly Vector3 offset;
        public readonly float duration;

        public CameraOffsetData(Vector3 offset, float duration) {
            this.offset = offset;
            this.duration = duration;
        }

        public override string ToString() {
            return string.Format("CameraOffsetData(offset: {0}, duration: {1})", offset, duration);
        }

        /// <summary>
        /// Combines the two field hashes using the multiplier 397; unchecked arithmetic makes
        /// overflow wrap instead of throw.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = 0;
                hashCode = (hashCode*397) ^ offset.GetHashCode();
                hashCode = (hashCode*397) ^ duration.GetHashCode();
                return hashCode;
            }
        }

        public bool Equals(CameraOffsetData other) {
            return offset.Equals(other.offset) && duration.Equals(other.duration);
        }

        /// <summary>
        /// Null or an object of any other type compares unequal; a boxed CameraOffsetData compares
        /// by value.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is CameraOffsetData && Equals((CameraOffsetData) obj);
        }

        public static bool operator ==(CameraOffsetData left, CameraOffsetData right) { return left.Equals(right); }

        public static bool operator !=(CameraOffsetData left, CameraOffsetData right) { return !left.Equals(right); }
    }
}
