/*
 * Spawns from a randomly chosen group of settings. One prefab is picked from the group, and a
 * random count of copies within the group's bounds is placed at the group's position or at this
 * object's pivot. The copies can optionally be parented here.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.validations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class RandomSpawnSpecific : CodeEvent
    {
        [System.Serializable]
        struct SpecifiedObject
        {
            [NotNull, NonEmpty] public GameObject[] toSpawn;
            public int counToSpawnFrom;
            public int counToSpawnTo;
            public bool inObject;
            [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "If position is not set it will spawn on object pivot.")]
            public Transform position;
        }

        [NotNull] [UnityEngine.SerializeField] [NonEmpty]
        SpecifiedObject[] objects;


        public override void onEvent() {
            foreach (var o in objects.random()) {
                foreach (var go in o.toSpawn.random()) {
                    // Both bounds are included; equal from and to gives exactly that count.
                    int countToSpawn = Random.Range(o.counToSpawnFrom, o.counToSpawnTo + 1);
                    // Computed once per prefab, so all copies in a batch share the same point.
                    Vector3       pos    = o.position ? o.position.position : gameObject.transform.position;
                    for (int i = 0; i < countToSpawn; i++) {
                        GameObject    spawn = Instantiate(go, pos , Quaternion.identity);
                        if (o.inObject)
                            spawn.transform.parent = gameObject.transform;
                    }
                }
            }
        }
    }
}
