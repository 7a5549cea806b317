/*
 * Spawns one object for each entry in spawnTimes. The objects come in order from an endless
 * sequence of shuffles of objectPool. Each entry supplies the spawn point and chooses whether to
 * parent the object here and whether to scale it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.validations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class RandomSpawnOnlyOnce : CodeEvent
    {
        [NotNull] [NonEmpty, SerializeField] GameObject[] objectPool;
        [NotNull] [SerializeField] SpawnInfo[] spawnTimes;
        [Serializable]
        struct SpawnInfo {
            public bool inObject;
            public bool scaleObject;
            public float scale;
            [NotNull]
            public Transform position;
        }

        /// <summary>
        /// Created on the first event and then reused, so later events continue the same sequence.
        /// </summary>
        IEnumerator<GameObject> randomized;

        void init() {
            if (randomized == null) {
                randomized = objectPool.shuffleRepeatedly(Rng.now).GetEnumerator();
            }
        }

        public override void onEvent() {
            init();
            foreach (var s in spawnTimes) {
                spawn(s);
            }
        }

        void spawn(SpawnInfo sObj) {
            // Advances before reading Current, since an enumerator starts before its first
            // element.
            randomized.MoveNext();
            var spawnedGO = Instantiate(randomized.Current, sObj.position.position, Quaternion.identity);
            if (sObj.inObject)
                spawnedGO.transform.parent = transform;
            if(sObj.scaleObject)
                spawnedGO.transform.localScale = new Vector3(sObj.scale, sObj.scale, sObj.scale);
        }
    }
}
