/*
 * Fires code events when an object's renderers enter or leave a camera's view. Start hooks every
 * child renderer, inactive ones included, to a render callback that marks the current frame as
 * seen by the chosen camera. Update shifts that flag through a three-frame history and compares
 * the two older samples, so each transition is reported once and one frame late. The subscriptions
 * live in a tracker that is disposed on destroy.
 */
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Logger;
using Smooth.Pools;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Events {
  public class EventInOutOfCameraView 
  : MonoBehaviour, IMB_OnDestroy, IMB_Start, IMB_Update {
    [SerializeField] [Help(HelpType.Info, "Optional. If not set uses main camera.")]
    Camera camera;

    readonly IDisposableTracker tracker = new DisposableTracker();

    [FormerlySerializedAs("onOutOfCamera")]
    [SerializeField, CreateDerived, NotNull] 
    CodeEvent[] outOfCameraView = CodeEvent.empty;

    [SerializeField, CreateDerived, NotNull]
    CodeEvent[] inCameraView = CodeEvent.empty;

    [Group("Debug")]
    [Inspect]
    [ReadOnly]
    bool seenInSecondToLastFrame;
    [Inspect]
    [Group("Debug")]
    [ReadOnly]
    bool seenLastFrame;
    [Inspect]
    [Group("Debug")]
    [ReadOnly]
    bool seenThisFrame;

    public void Start() {
      using (var rendererList = ListPool<Renderer>.Instance.BorrowDisposable()) {
        GetComponentsInChildren(true, rendererList.value);
        foreach (var renderer in rendererList.value) {
          renderer.gameObject.EnsureComponent<OnWillRenderObjectForwarder>()
            .onEvent.subscribe(tracker, onWillRenderObject);
        }

        // Without renderers no visibility can be detected, so the component logs an error and
        // removes itself.
        if (rendererList.value.isEmpty()) {
          Log.d.error($"Can't find any renderers on {this} for {nameof(EventInOutOfCameraView)}!");
          // Destroying so we would not run code if bugs are present
          Destroy(this);
        }
      }
    }

    public void OnDestroy() => tracker.Dispose();

    public void Update() {
      // Falls back to the main camera on each frame while none is set.
      if (!camera) camera = Camera.main;

      // Seen then not seen fires outOfCameraView; not seen then seen fires inCameraView; an
      // unchanged state fires nothing.
      if (seenInSecondToLastFrame && !seenLastFrame) outOfCameraView.invoke();
      else if (!seenInSecondToLastFrame && seenLastFrame) inCameraView.invoke();

      seenInSecondToLastFrame = seenLastFrame;
      seenLastFrame = seenThisFrame;
      seenThisFrame = false;
    }

    void onWillRenderObject(Camera camera) {
      // Renders by any other camera are ignored.
      if (camera != this.camera) return;
      seenThisFrame = true;
    }
  }
}
