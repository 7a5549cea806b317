// Stand-in for the inspector attribute library: plain attribute classes and ComponentMonoBehaviour.
// See README.md.
using System;
using UnityEngine;

namespace AdvancedInspector {
  public enum HelpType { Info }
  public enum TextFieldType { Tag }

  public sealed class CreateDerived : Attribute {}
  public sealed class ReadOnly : Attribute {}
  public sealed class Help : Attribute { public Help(HelpType type, string message) {} }
  public sealed class Inspect : Attribute { public Inspect() {} public Inspect(string methodName) {} }
  public sealed class Group : Attribute { public Group(string name) {} }
  public sealed class Expandable : Attribute { public Expandable(bool expandable) {} }
  /// <summary>Names a method that gives the inspector's list of allowed values.</summary>
  public sealed class Restrict : Attribute { public Restrict(string methodName) {} }
  public sealed class TextField : Attribute { public TextField(TextFieldType type) {} }
  public sealed class AdvancedInspectorAttribute : Attribute { public AdvancedInspectorAttribute(bool showScript) {} }

  public abstract class ComponentMonoBehaviour : MonoBehaviour {
    protected virtual void Reset() {}
  }
}
