/*
 * Moves a camera toward a chase target and later back to a player position, as a three-state
 * machine. Each frame, getCameraPos is called with that frame's delta time. chase stores the
 * target, smoothing time and zoom, and switches to Chasing. resetChase is accepted only while
 * Chasing and starts a timed linear return. The state goes back to None once the return completes.
 */
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.camera_chase
{
    public class CameraChaseController
    {
        /// <summary>
        /// Either a Transform, whose position is read anew on every call so a moving object is
        /// followed, or a fixed point.
        /// </summary>
        Either<Transform, Vector3> target;

        public ChaseState state { get; private set; } = ChaseState.None;
        float chaseDuration;
        float zoom;

        float resetDuration;
        float resetProgressTime;
        Vector3 resetStartPos;


        /// <summary>
        /// Running velocity for SmoothDamp, carried from one call to the next and zeroed when a
        /// return starts.
        /// </summary>
        Vector3 cameraChaseVelocity;

        public void chase(Either<Transform, Vector3> target, float chaseDuration, float zoom)
        {
            this.chaseDuration = chaseDuration;
            this.target        = target;
            this.zoom          = zoom;

            state = ChaseState.Chasing;
        }

        public void resetChase(float duration, Vector3 resetStartPos)
        {
            // A call in None or Returning is ignored, so a return in progress is never restarted.
            if (state != ChaseState.Chasing) return;

            this.resetStartPos = resetStartPos;
            resetDuration = duration;
            resetProgressTime = 0;
            state             = ChaseState.Returning;
            cameraChaseVelocity = Vector3.zero;
        }

        public Vector3 getCameraPos(Vector3 currentCameraPos, Vector3 playerCamPos, float deltaTime)
        {
            // In None this zero vector is returned unchanged.
            var cameraPos = Vector3.zero;
            if (state == ChaseState.Chasing)
            {
                var chaseTargetPos = target.fold(t => t.position, a => a);
                // The target's z is replaced by zoom, so the chase also moves the camera to that
                // depth.
                var chaseTarget = chaseTargetPos.withZ(zoom);
                cameraPos = Vector3.SmoothDamp(
                    currentCameraPos, chaseTarget, ref cameraChaseVelocity, chaseDuration, 
                    float.PositiveInfinity, deltaTime
                );
            }
            else if (state == ChaseState.Returning)
            {
                resetProgressTime += deltaTime;

                // Example: resetDuration 0.5 and deltaTime 0.1 give 0.2, 0.4 and so on, reaching 1
                // on the fifth call, which ends the return; Lerp clamps values above 1 to the
                // player position.
                var percDone = resetProgressTime / resetDuration;
                cameraPos = Vector3.Lerp(resetStartPos, playerCamPos, percDone);

                if (percDone >= 1)
                {
                    state = ChaseState.None;
                }
            }
            return cameraPos;
        }

        public enum ChaseState : byte {
            None = 0,
            Chasing,
            Returning,
        }
    }
}
