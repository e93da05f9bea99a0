using System;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// The type must implement a given interface, named by its full name or given as a type.
  /// </summary>
  public class InterfaceTypeConstraint : ITypeConstraint
  {
    private readonly string interfaceName;

    /// <param name="interfaceName">full name of the interface, e.g. "Ns.IZoomController".</param>
    public InterfaceTypeConstraint(string interfaceName)
    {
      if (interfaceName == null)
        throw new ArgumentNullException("interfaceName");

      this.interfaceName = interfaceName;
    }

    public InterfaceTypeConstraint(Type interfaceType)
    {
      if (interfaceType == null)
        throw new ArgumentNullException("interfaceType");
      if (!interfaceType.IsInterface)
        throw new ArgumentException(interfaceType.FullName + " is not an interface.", "interfaceType");

      this.interfaceName = interfaceType.FullName;
    }

    public bool IsSatisfiedBy(Type type)
    {
      return type != null && type.GetInterface(this.interfaceName) != null;
    }

    public override string ToString()
    {
      return "implements " + this.interfaceName;
    }
  }
}
