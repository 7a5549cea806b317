/*
 * Forwards each event to the assigned FunTweenManager, passing the configured action to its run
 * method.
 */
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class CodeEventControlFunTween : CodeEvent
  {
    [SerializeField, NotNull]
    private FunTweenManager _manager;
    [SerializeField]
    private FunTweenManager.Action _action;
    public override void onEvent() => _manager.run(_action);
  }
}
