using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// Makes instances of T: by activation key among the registered classes (see
  /// <see cref="ActivationFactoryAttribute"/>), or by type name. Each type must meet the constraints
  /// the factory is built with.
  /// </summary>
  public class ActivationFactory<T> where T : class
  {
    private readonly ITypeConstraint[] constraints;
    private readonly List<Type> registeredTypes = new List<Type>();

    public ActivationFactory(ITypeConstraint constraint)
      : this(new ITypeConstraint[] { constraint })
    {
    }

    public ActivationFactory(ITypeConstraint[] constraints)
    {
      if (constraints == null)
        throw new ArgumentNullException("constraints");

      this.constraints = constraints;
    }

    /// <summary>
    /// Registers a class to be made by key.
    /// </summary>
    /// <exception cref="TypeConstraintException">the type does not meet the constraints.</exception>
    public void Register(Type type)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      Validate(type);

      lock (this.registeredTypes)
      {
        if (!this.registeredTypes.Contains(type))
          this.registeredTypes.Add(type);
      }
    }

    /// <summary>
    /// Makes the registered class whose activation key matches the given key, with the constructor that
    /// takes the given arguments.
    /// </summary>
    /// <exception cref="ActivationFactoryException">no registered class has the key, or none such constructor.</exception>
    public T Make(string key, params object[] args)
    {
      if (key == null)
        throw new ArgumentNullException("key");

      Type type = FindRegisteredType(key);
      if (type == null)
      {
        throw new ActivationFactoryException(string.Format(CultureInfo.InvariantCulture,
          "No class registered for activation key \"{0}\" in the factory of {1}.", key, typeof(T).FullName));
      }

      return CreateInstance(type, args);
    }

    /// <summary>
    /// Makes the class of the given name (a full name found in the loaded assemblies, or an assembly-qualified
    /// name), with the constructor that takes the given arguments.
    /// </summary>
    /// <exception cref="ActivationFactoryException">the type cannot be found, or has no such constructor.</exception>
    /// <exception cref="TypeConstraintException">the type does not meet the constraints.</exception>
    public T MakeType(string typeName, params object[] args)
    {
      if (typeName == null)
        throw new ArgumentNullException("typeName");

      Type type = ResolveType(typeName);
      if (type == null)
      {
        throw new ActivationFactoryException(string.Format(CultureInfo.InvariantCulture,
          "Type \"{0}\" not found.", typeName));
      }

      Validate(type);
      return CreateInstance(type, args);
    }

    private Type FindRegisteredType(string key)
    {
      lock (this.registeredTypes)
      {
        foreach (Type type in this.registeredTypes)
        {
          foreach (object attribute in type.GetCustomAttributes(typeof(ActivationFactoryAttribute), false))
          {
            if (((ActivationFactoryAttribute)attribute).MatchesKey(key))
              return type;
          }
        }
      }
      return null;
    }

    private static Type ResolveType(string typeName)
    {
      string name = typeName.Trim();

      Type type = Type.GetType(name, false);
      if (type != null)
        return type;

      // "Full.TypeName, AssemblyName[, Version...]": look in the loaded assembly of that name
      string typePart = name;
      string assemblyPart = null;
      int comma = name.IndexOf(',');
      if (comma > 0 && name.IndexOf('[') < 0)
      {
        typePart = name.Substring(0, comma).Trim();
        assemblyPart = name.Substring(comma + 1).Split(',')[0].Trim();
      }

      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assemblyPart != null && !string.Equals(assembly.GetName().Name, assemblyPart, StringComparison.OrdinalIgnoreCase))
          continue;

        type = assembly.GetType(typePart, false);
        if (type != null)
          return type;
      }
      return null;
    }

    private void Validate(Type type)
    {
      StringBuilder failures = new StringBuilder();
      if (!typeof(T).IsAssignableFrom(type))
        failures.Append(" is not assignable to " + typeof(T).FullName + ";");

      foreach (ITypeConstraint constraint in this.constraints)
      {
        if (constraint != null && !constraint.IsSatisfiedBy(type))
          failures.Append(" does not meet the constraint '" + constraint + "';");
      }

      if (type.IsAbstract || type.IsInterface)
        failures.Append(" cannot be instantiated;");

      if (failures.Length > 0)
        throw new TypeConstraintException("Type " + type.FullName + failures.ToString().TrimEnd(';'));
    }

    private static T CreateInstance(Type type, object[] args)
    {
      object[] arguments = args ?? new object[0];
      try
      {
        return (T)Activator.CreateInstance(type,
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
          null, arguments, CultureInfo.InvariantCulture);
      }
      catch (MissingMethodException ex)
      {
        throw new ActivationFactoryException(string.Format(CultureInfo.InvariantCulture,
          "{0} has no constructor taking ({1}).", type.FullName, DescribeArguments(arguments)), ex);
      }
      catch (AmbiguousMatchException ex)
      {
        throw new ActivationFactoryException(string.Format(CultureInfo.InvariantCulture,
          "{0} has several constructors taking ({1}).", type.FullName, DescribeArguments(arguments)), ex);
      }
      catch (TargetInvocationException ex)
      {
        // the constructor itself failed: hand on its own exception
        ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
        throw;
      }
    }

    private static string DescribeArguments(object[] args)
    {
      string[] names = new string[args.Length];
      for (int i = 0; i < args.Length; i++)
        names[i] = args[i] == null ? "null" : args[i].GetType().Name;
      return string.Join(", ", names);
    }
  }
}
