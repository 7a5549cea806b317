using System;

namespace com.tinylabproductions.TLPLib.validations {
  /// <summary>Marks a collection that must hold at least one element.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class NonEmpty : Attribute {}
}
