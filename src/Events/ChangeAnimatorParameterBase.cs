/*
 * Shared base for animator-parameter events: each subclass names a parameter type and uses
 * animator and parameterName in its onEvent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public abstract class ChangeAnimatorParameterBase : CodeEvent {

    [SerializeField]
    protected Animator animator;

    [SerializeField]
    [Restrict("restrict")]
    protected string parameterName;

    protected abstract AnimatorControllerParameterType type { get; }

    /// <summary>
    /// Feeds the inspector's Restrict list with the names of the animator's parameters of the
    /// subclass's type. It rebinds first outside play mode and returns an empty list when no
    /// animator is assigned.
    /// </summary>
    IList restrict() {
      if (animator) {
        if (!Application.isPlaying) animator.Rebind();
        return animator.parameters
          .Where(param => param.type == type)
          .Select(param => param.name)
          .ToList();
      }
      else return new List<string>();
    }
  }
}
