/*
 * Spawns a 2D body at a transform and pushes it with a force of random strength along that
 * transform's z angle.
 */
using UnityEngine;

using JetBrains.Annotations;
namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class SpawnBodyWithForce : CodeEvent
    {
        [SerializeField, NotNull] Rigidbody2D go;
        [SerializeField, NotNull]Transform position;
        [SerializeField] ForceMode2D forceMode;
        [SerializeField] float forceFrom, forceTo;
        [SerializeField] bool inheritRotation = false;

        public override void onEvent()
        {

            float force = Random.Range(forceFrom, forceTo);
            // The angle is measured in the XY plane: z 0 gives direction (1,0) and z 90 gives
            // (0,1).
            float azimuth = position.rotation.eulerAngles.z;
            float angle = azimuth*Mathf.Deg2Rad;
            var forceVector = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

            // The body spawns unrotated unless inheritRotation is set; the push direction is the
            // same either way.
            var spawn = Instantiate(go, position.position, Quaternion.identity);
            if (inheritRotation)
                spawn.transform.rotation = position.rotation;
            spawn.AddForce(forceVector * force , forceMode);
        }
    }
}
