using System;
using com.tinylabproductions.TLPLib.Data;

namespace com.tinylabproductions.TLPLib.Components {
  /// <summary>The generator's state; left at its default, it is seeded from the clock.</summary>
  [Serializable]
  public struct RngOption {
    public Rng __rng;
    public Rng rng => __rng.isInitialized ? __rng : Rng.now;
  }
}
