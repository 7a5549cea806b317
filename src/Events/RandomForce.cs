/*
 * Applies a random 2D force to one body: the configured body, else a Rigidbody2D on the same
 * object, else it logs an error.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class RandomForce : RandomForceBase
    {
        [SerializeField]
        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "If not set, will use this game object Rigidbody2D to apply force.")]
        Rigidbody2D forceToApply;

        protected override void applyForce()
        {
            if (forceToApply) forceToApply.AddForce(randomForceToBody());
            else
            {
                var rigidbody = GetComponent<Rigidbody2D>();
                if (rigidbody) rigidbody.AddForce(randomForceToBody());
                else Debug.LogError("No RigidBody2D found on object: \n" + getRecursiveNameOfGameObject(gameObject)+".");
            }
        }

        /// <summary>
        /// Builds the name path from the object up to the root, such as Wheel &lt;- Car &lt;-
        /// Level, so the object can be found in the hierarchy.
        /// </summary>
        string getRecursiveNameOfGameObject(GameObject go){
            return go.name + (go.transform.parent ? " <- " + getRecursiveNameOfGameObject(go.transform.parent.gameObject) : "");
        }
    }
}
