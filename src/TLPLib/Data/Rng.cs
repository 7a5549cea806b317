using System;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Data {
  /// <summary>Integers from..to, both ends included.</summary>
  public struct Range {
    public readonly int from, to;
    public Range(int from, int to) { this.from = from; this.to = to; }
  }

  [Serializable]
  public struct FRange {
    [SerializeField] float from, to;
    public float random => UnityEngine.Random.Range(from, to);
  }

  /// <summary>A seeded generator (splitmix64); each draw gives the next state.</summary>
  public struct Rng {
    readonly ulong state;

    public Rng(ulong seed) { state = seed; }

    public static Rng now => new Rng((ulong) DateTime.Now.Ticks);
    public bool isInitialized => state != 0;

    public int nextIntInRange(Range range, out Rng newState) {
      var next = state + 0x9E3779B97F4A7C15UL;
      newState = new Rng(next);
      var z = (next ^ (next >> 30)) * 0xBF58476D1CE4E5B9UL;
      z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
      z ^= z >> 31;
      return range.from + (int) (z % (ulong) (range.to - range.from + 1));
    }
  }
}
