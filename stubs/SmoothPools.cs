// Stand-in for the pool library: lists borrowed and given back for reuse. See README.md.
using System;
using System.Collections.Generic;

namespace Smooth.Pools {
  public class ListPool<T> {
    public static readonly ListPool<T> Instance = new ListPool<T>();
    readonly Stack<List<T>> free = new Stack<List<T>>();

    public List<T> Borrow() => free.Count > 0 ? free.Pop() : new List<T>();
    /// <summary>Clears the list and keeps it for reuse.</summary>
    public void Release(List<T> list) { list.Clear(); free.Push(list); }
    public Disposable<List<T>> BorrowDisposable() => new Disposable<List<T>>(Borrow(), Release);
  }

  public sealed class Disposable<T> : IDisposable {
    public readonly T value;
    readonly Action<T> release;
    public Disposable(T value, Action<T> release) { this.value = value; this.release = release; }
    public void Dispose() => release(value);
  }
}
