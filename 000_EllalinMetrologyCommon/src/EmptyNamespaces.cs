// Namespaces of the maker's other assemblies that the parts name only in a using line and take no
// type from. A namespace is only seen by another assembly when it holds a type, so each holds an
// empty internal NamespaceDoc class; nothing uses it. Namespaces whose declaration would hide
// another name (see the notes for 002), that hold a type a part needs, or that belong to a part's
// own stand-in are left to the part.

namespace Ellalin.Metrology.Common.ExceptionHandling { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.Xml { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.Utilities { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.Memory { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.MathCommon { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.SerializationObjects { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.Serialization { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Common.ErrorHandling { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.ErrorHandling.EllalinCan.Checkout { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.Automation { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.Exceptions { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.Algorithms.FrequencyDomainAnalysis { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.Mapping { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.RFId.Configuration { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Instrument.Interfaces.Server { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Devices { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.DataExchange { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Settings { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Profiler { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Configuration.Storage { internal static class NamespaceDoc { } }
namespace Ellalin.Cnsa { internal static class NamespaceDoc { } }
namespace Ellalin.Can.Protocols.Common { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.Bridge.Converters { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.DS301.Device { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.EllalinCan.Utility { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.EllalinCan.Bridge.XPermConstants { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.Impl { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.NI { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Can.Status { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.Cameras { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.FieldStop { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.IrisAperture { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.MotionControl.Motors { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.MotionControl.PiezoelectricMotors { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.MotionControl.StepperMotors { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.Networking { internal static class NamespaceDoc { } }
namespace Ellalin.Metrology.Hardware.Utility { internal static class NamespaceDoc { } }
