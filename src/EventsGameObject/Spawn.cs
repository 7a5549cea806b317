/*
 * Spawns a random number of copies of a prefab for the given GameObject. Each copy goes to a
 * random point inside that object's Collider2D bounds, to a chosen transform, or to this object,
 * and may then be parented, scaled and rotated.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject {
  [AddComponentMenu("")]
  class Spawn : CodeEventGameObject {
    [SerializeField, NotNull]
    private GameObject toSpawn;
    [SerializeField]
    private int counToSpawnFrom = 1;
    [SerializeField]
    private int counToSpawnTo = 1;
    [SerializeField]
    private bool scaleSpawnedObject;
    [SerializeField, Inspect("scaleObject")]
    private float scaleTo = 1f;
    [SerializeField]
    private bool inheritRotation;
    [SerializeField]
    private bool inObject;
    [SerializeField]
    private bool inCollidingObject;
    [SerializeField]
    private bool parentCollidingObject;
    [SerializeField, Inspect("inObjectCollider")]
    [Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
    private Transform position;

    public override void onEvent(GameObject obj) {
      // Random.Range with ints excludes the upper bound, hence the + 1: from 1 to 3 yields 1, 2
      // or 3 and equal bounds yield exactly that count.
      var count = Random.Range(counToSpawnFrom, counToSpawnTo + 1);
      for (var i = 0; i < count; i++) {
        // The position is computed per copy, so copies spread out over the collider bounds.
        var spawnedObject = Instantiate(toSpawn, targetPosition(obj), Quaternion.identity);
        if (inObject) spawnedObject.transform.parent = gameObject.transform;
        // If inObject and parentCollidingObject are both set, this later assignment wins;
        // reparenting keeps the world position.
        if (parentCollidingObject) spawnedObject.transform.parent = obj.transform;
        // Scale is set after parenting, so it is relative to the new parent.
        if (scaleSpawnedObject) spawnedObject.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
        // Copies this object's world rotation, not the colliding object's.
        if (inheritRotation) spawnedObject.transform.rotation = transform.rotation;
      }
    }

    private Vector3 targetPosition(GameObject obj) {
      if (inCollidingObject) {
        var col = obj.GetComponent<Collider2D>();
        if (col) {
          return randomColliderBounds(col);
        }
      }
      // Reached when not spawning in the colliding object, or when that object has no Collider2D.
      return position ? position.position : gameObject.transform.position;
    }

    private static Vector3 randomColliderBounds(Collider2D col) {
      var bounds = col.bounds;
      return new Vector3(Random.Range(bounds.min.x, bounds.max.x),
                         Random.Range(bounds.min.y, bounds.max.y),
                         Random.Range(bounds.min.z, bounds.max.z));
    }

    /// <summary>
    /// Inspector visibility checks: scaleTo shows only while scaling is on, and position shows only
    /// while not spawning in the colliding object.
    /// </summary>
    private bool scaleObject() { return scaleSpawnedObject; }
    private bool inObjectCollider() { return !inCollidingObject; }
  }
}
