using System;
using System.Collections.Generic;

namespace com.tinylabproductions.TLPLib.dispose {
  public interface IDisposableTracker : IDisposable {
    void track(IDisposable disposable);
  }

  /// <summary>Disposes everything it tracks when disposed.</summary>
  public class DisposableTracker : IDisposableTracker {
    readonly List<IDisposable> tracked = new List<IDisposable>();

    public void track(IDisposable disposable) => tracked.Add(disposable);

    public void Dispose() {
      foreach (var disposable in tracked.ToArray()) disposable.Dispose();
      tracked.Clear();
    }
  }
}
