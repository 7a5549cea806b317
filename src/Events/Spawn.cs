/*
 * Spawns a random count of one prefab at a transform or at this object's pivot. Each copy can be
 * jittered within a box, parented here, scaled uniformly and given this object's rotation.
 * OnValidate keeps the upper count bound no lower than the lower one. When the object is selected,
 * a gizmo draws the jitter box.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class Spawn : CodeEvent, IMB_OnDrawGizmosSelected, IMB_OnValidate {

        [SerializeField, NotNull] GameObject toSpawn;
        [FormerlySerializedAs("counToSpawnFrom"),SerializeField]
        uint countToSpawnFrom = 1;
        [FormerlySerializedAs("counToSpawnTo"),SerializeField]
        uint countToSpawnTo = 1;
        [SerializeField]  bool scaleSpawnedObject;
        [SerializeField, AdvancedInspector.Inspect("scaleObject")]
        float scaleTo = 1;
        [SerializeField] bool inheritRotation;
        [SerializeField] bool inObject;
        [SerializeField] UnityOptionVector3 inArea;
        [SerializeField]
        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "If position is not set it will spawn on object pivot.")]
        Transform position;

        /// <summary>
        /// Example: raising countToSpawnFrom to 5 while countToSpawnTo is 2 lifts countToSpawnTo to
        /// 5 as well.
        /// </summary>
        public void OnValidate() => countToSpawnTo = System.Math.Max(countToSpawnTo, countToSpawnFrom);

        public override void onEvent() {
            // With both bounds at 1, exactly one copy is spawned.
            var countToSpawn = Random.Range(countToSpawnFrom, countToSpawnTo);

            for(var i=0; i<countToSpawn; i++) {
                var pos = targetPosition;
                // inArea holds half-extents: (1,2,0) shifts x by up to 1 either way, y by up to 2
                // and leaves z alone; when unset there is no shift.
                foreach (var v3 in inArea.value) {
                    pos += new Vector3(
                        Random.Range(-v3.x, v3.x),
                        Random.Range(-v3.y, v3.y),
                        Random.Range(-v3.z, v3.z)
                    );
                }

                var spawn = Instantiate(toSpawn, pos, Quaternion.identity);

                if (inObject) spawn.transform.parent = gameObject.transform;
                if (scaleSpawnedObject) {
                    spawn.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
                }
                if (inheritRotation) {
                    // Copies this object's rotation, not the rotation of the position transform.
                    spawn.transform.rotation = transform.rotation;
                }
            }
        }

        bool scaleObject() { return this.scaleSpawnedObject; }

        Vector3 targetPosition => position ? position.position : gameObject.transform.position;

        public void OnDrawGizmosSelected() {
            foreach (var v3 in inArea.value) {
                // Twice as big because starts from center
                Gizmos.DrawWireCube(targetPosition, v3 * 2);
            }
        }
    }
}
