/*
 * Spawns a random number of copies of a randomly picked prefab, placed at a given transform or at
 * this object's pivot. The copies can optionally be parented here and given a uniform scale.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.validations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class RandomSpawn : CodeEvent
    {

        [NotNull] [NonEmpty, SerializeField] GameObject[] toSpawn;
        [SerializeField] int counToSpawnFrom = 1;
        [SerializeField] int counToSpawnTo = 1;
        [SerializeField] bool scaleSpawnedObject = false;
        [SerializeField, AdvancedInspector.Inspect("scaleObject")]
        float scaleTo = 1;
        [SerializeField] bool inObject = false;
        [SerializeField]
        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "If position is not set it will spawn on object pivot.")]
        Transform position;

        public override void onEvent() {
            // The loop body runs once for each value that the random pick over toSpawn yields.
            foreach(var go in toSpawn.random()) {
                // Integer Random.Range excludes its upper bound, hence the + 1: from 1 to 3 gives 1,
                // 2 or 3.
                int countToSpawn = Random.Range(counToSpawnFrom, counToSpawnTo + 1);
                for(int i=0; i<countToSpawn; i++) {
                    // When position is unset, this object's pivot is used.
                    Vector3       pos    = position ? position.position : gameObject.transform.position;
                    GameObject    spawn = Instantiate(go, pos , Quaternion.identity);
                    if (inObject)
                        spawn.transform.parent = gameObject.transform;
                    if(scaleSpawnedObject)
                        spawn.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
                }
            }
        }

        /// <summary>
        /// Named by the Inspect attribute on scaleTo as its inspector condition.
        /// </summary>
        bool scaleObject(){return this.scaleSpawnedObject;}
    }
}
