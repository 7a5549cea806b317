using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.tinylabproductions.TLPLib.Components.Forwarders {
  /// <summary>Pushes the camera that is about to render this object.</summary>
  public class OnWillRenderObjectForwarder : MonoBehaviour {
    readonly Subject<Camera> subject = new Subject<Camera>();
    public IObservable<Camera> onEvent => subject;

    void OnWillRenderObject() => subject.push(Camera.current);
  }

  /// <summary>Pushes each UI click on this object.</summary>
  public class PointerClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<PointerEventData> subject = new Subject<PointerEventData>();
    public IObservable<PointerEventData> onEvent => subject;

    public void OnPointerClick(PointerEventData eventData) => subject.push(eventData);
  }

  /// <summary>Disposes what it tracks when its game object is destroyed.</summary>
  public class OnDestroyForwarder : MonoBehaviour, IMB_OnDestroy {
    public readonly IDisposableTracker tracker = new DisposableTracker();

    public void OnDestroy() => tracker.Dispose();
  }
}
