/*
 * Holds a fixed set of stage axes and a single motion object given at construction, and answers
 * the controller queries from them without talking to hardware. The public constructor chains to
 * the private one, which creates the empty axis collection and blank configuration name, then
 * copies each supplied axis in and keeps the motion object as a prototype that GetMotion clones on
 * every request. The configuration name and versions are plain values set together by
 * SetConfiguration. Halt forwards to every held axis, and disposal clears the fault event
 * subscribers once.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// A simple implementation of the IController interface.
    /// This enables the GUI clients to run without actual Aerotech controller
    /// hardware present.
    /// </summary>
    public class Controller : IController, IDisposable
    {
        /// <summary>
        /// The initialized flag.
        /// </summary>
        bool isInitialized;

        #region Constructor
        /// <summary>
        /// This is the private zero arg constructor.
        /// </summary>
        Controller()
        {
            pendent = null;
            // Created here so the public constructor, which runs this one first, can add axes to
            // an existing collection; the field is readonly and is never replaced afterwards.
            axisList = new AxisCollection();
            // ConfigName reads as an empty string, not null, until SetConfiguration is called;
            // both version numbers start at zero.
            configName = "";
            UnusedEvents();
        }

        /// <summary>
        /// This ctor is for MotionFactory to use.
        /// </summary>
        /// <param name="axes">axes.</param>
        /// <param name="motion">motion.</param>
        public Controller(IEnumerable<IAxis> axes, IMotion motion)
            : this()
        {
            // Both arguments are checked before the loop, so a null motion throws before any axis
            // is copied into the collection.
            if (axes == null)
                throw new ArgumentNullException("axes", "axes is null");
            if (motion == null)
                throw new ArgumentNullException("motion", "motion is null");

            // Axes are added in the order the sequence yields them; an empty sequence gives a
            // controller with AxisCount zero, which Initialize later treats as ready.
            foreach (IAxis axis in axes)
            {
                axisList.Add(axis);
            }

            // clone this argument in every case where we use it
            motionPrototype = motion;
        }

        private void UnusedEvents()
        {
            EventHandler<FaultEventArgs> dummyFE = Fault;
            EventHandler<FaultEventArgs> dummyFC = FaultCleared;
        }
        #endregion Constructor

        #region IController members

        /// <summary>
        /// Raised when there is an axis fault.
        /// </summary>
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// Raised when there is an axis fault cleared.
        /// </summary>
        public event EventHandler<FaultEventArgs> FaultCleared;

        /// <summary>
        /// Raised when we're about to initialize the stages.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Raises the event InitializeConfirmation.
        /// </summary>
        /// <param name="e">The event.</param>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
            {
                InitializeConfirmation(this, e);
            }
        }

        /// <summary>
        /// The pendent.
        /// </summary>
        private IPendent pendent;
        /// <summary>
        /// Gets or sets the motion controller's optional, physical user interface device.
        /// </summary>
        /// <value>The pendant.</value>
        public IPendent Pendent {
            get { return pendent; }
            set { pendent = value; }
        }

        /// <summary>
        /// Axis collection.
        /// </summary>
        readonly AxisCollection axisList;
        /// <summary>
        /// Gets a collection of axes in this motion system.
        /// </summary>
        /// <value>The axes.</value>
        public AxisCollection Axes {
            get { return axisList; }
        }

        /// <summary>
        /// The single motion prototype.
        /// </summary>
        readonly IMotion motionPrototype;
        /// <summary>
        /// Returns a motion interface.
        /// </summary>
        /// <returns>motion object. In this implementation, a clone of the motion prototype is returned.</returns>
        public IMotion GetMotion()
        {
            // Every call clones, so the stored prototype itself is never handed to a caller.
            return motionPrototype.Clone();
        }

        /// <summary>
        /// Returns a motion interface.
        /// </summary>
        /// <returns>motion object. In this implementation, a clone of the motion prototype is returned for "All", otherwise null.</returns>
        public IMotion GetMotion(string name)
        {
            // Ordinal, case-sensitive comparison: "All" returns a clone, while "all", any other
            // text or a null name returns null.
            if( name == "All" )
            {
                return GetMotion();
            }
            return null;
        }

        /// <summary>
        /// Indicates whether the hardware is initialized
        /// </summary>
        /// <returns>The value of the IsInitialized member variable.</returns>
        public bool IsInitialized { get { return isInitialized; } }

        private string configName;
        private short configMajorVersion;
        private short configMinorVersion;

        /// <summary>
        /// ConfigName returns the name of the motion configuration file.
        /// </summary>
        public string ConfigName
        {
            get { return configName; }
        }

        /// <summary>
        /// SetConfiguration sets the name, minor version and major version.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        public void SetConfiguration(string name, short majorVersion, short minorVersion)
        {
            // No validation: a null name is stored and later returned by ConfigName, and negative
            // versions are kept as given.
            configName = name;
            configMajorVersion = majorVersion;
            configMinorVersion = minorVersion;
        }

        /// <summary>
        /// ConfigMajorVersion returns the major version number.
        /// </summary>
        public short ConfigMajorVersion
        {
            get { return configMajorVersion; }
        }

        /// <summary>
        /// ConfigMinorVersion returns the minor version number.
        /// </summary>
        public short ConfigMinorVersion
        {
            get { return configMinorVersion; }
        }

        /// <summary>
        /// Initialize sets the isInitialized flag only if there are no axes configured.
        /// </summary>
        public void Initialize()
        {
            // Example: a controller built with two axes has AxisCount 2, so the flag stays false;
            // built with none, the first call sets it true and later calls leave it true.
            if( AxisCount.Equals( 0 ) )
            {
                isInitialized = true;
            }
        }

        /// <summary>
        /// AxisCount returns the number of configured axes.
        /// </summary>
        public int AxisCount
        {
            get { return axisList.Count; }
        }

        /// <summary>
        /// Halt does nothing but iterate across the axes, halting each.
        /// </summary>
        public void Halt()
        {
            // Walks the live collection exposed by Axes; with no axes nothing happens, and if one
            // axis's Halt throws, the axes after it in the collection are not halted.
            foreach( IAxis ia in axisList )
            {
                ia.Halt();
            }
        }
        #endregion IController members

        #region dispose machinery
        private bool isDisposed;
        /// <summary>
        /// Destructor that calls Dispose().
        /// </summary>
        ~Controller()
        {
            // Passes false so the finalizer path leaves the event fields untouched.
            Dispose(false);
        }

        /// <summary>
        /// Dispose. Releases the event subscribers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so Dispose(bool) runs once
            // with true rather than again from the finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes member resources.
        /// </summary>
        /// <param name="disposeManaged">indicates whether to dispose managed members.</param>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (!isDisposed)
            {
                // The flag is set first, so a second Dispose call, from either path, does nothing.
                isDisposed = true;
                if (disposeManaged)
                {
                    // no action; just remove managed references
                    Fault = null;
                    FaultCleared = null;
                }
            }
        }

        /// <summary>
        /// This property guards against disposed calls
        /// </summary>
        protected bool IsDisposed { get { return isDisposed; } }

        #endregion dispose machinery
    }
}
