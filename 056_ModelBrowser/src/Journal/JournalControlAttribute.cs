using System;
using System.Linq;
using System.Reflection;

namespace AddInJournalClient;

/// <summary>
/// Marks a journal wrapper (a WPFJournalControl) with the control type it journals; RegisterAll
/// registers the marked wrappers with the WPF journal.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class JournalControlAttribute : Attribute
{
  public JournalControlAttribute(Type controlType)
  {
    ControlType = controlType;
  }

  public Type ControlType { get; }

  /// <summary>Registers the marked wrappers of an assembly whose control derives from baseControl.</summary>
  internal static void RegisterAll(Assembly assembly, Type baseControl)
  {
    foreach (Type wrapper in assembly.GetTypes().Where(t => typeof(WPFJournalControl).IsAssignableFrom(t)))
      foreach (JournalControlAttribute attribute in wrapper.GetCustomAttributes<JournalControlAttribute>())
        if (baseControl.IsAssignableFrom(attribute.ControlType))
          WPFJournalManager.Register(attribute.ControlType, wrapper);
  }
}
