/*
 * Controls a motorized continuous zoom on a dual-motor device, where a zoom setting is a motor
 * count. Motor counts and magnifications are converted both ways by piecewise-linear interpolation
 * over calibration points kept in an XML calibration file. The same file also holds the program
 * limits, the wand (software) limits, a one-X position and the standard positions, and
 * WriteCalibrationFile rewrites all of them from memory. The constructor resolves the device and
 * loads the master position list. InitializeImplementation then reads the calibration, builds the
 * read-only list from the master list, sets the current zoom and hooks the device events. Moves
 * put motor 1 into encoded-position mode, return it to velocity mode afterwards, and are skipped
 * while the device reports the zoom locked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    [ActivationFactory("GpiEncodedZoom", false)]
    public class GpiEncodedZoomController :
        HardwareDevice,
        IZoomController
    {
        #region Data Members

        private static readonly ILog log = LogManager.GetLogger(typeof(GpiEncodedZoomController));

        /// <summary>
        /// The device that handles every motion, lock query and wand limit; only the configuration
        /// constructor sets it.
        /// </summary>
        private DualMotorZoom encodedZoom;

        /// <summary>
        /// Positions loaded in the constructor; FindByMotorPosition maps the actual motor count
        /// back to one of them.
        /// </summary>
        private GpiEncodedZoomPositionCollection masterZoomList;

        /// <summary>
        /// The working list behind readOnlyZoomList. InitializeImplementation fills it from the
        /// master list, AddMagnificationToZoomPositionToStandardPositions appends to it, and
        /// ClearCustomMagnifications empties it. The 6 is only its initial capacity.
        /// </summary>
        private List<GpiEncodedZoomPosition> detectedZoomPositions;

        // Encapsulates the protection of the Read Only Zoom List
        private ReadOnlyZoomPositionCollection readOnlyZoomList;

        /// <summary>
        /// Set by moves to a position object and reset to null by moves to a raw motor count.
        /// </summary>
        private ZoomPosition selectedZoom;

        /// <summary>
        /// The master entry at the actual motor count, set on detection and on move completion;
        /// null when no entry matches.
        /// </summary>
        private ZoomPosition currentZoom;

        /// <summary>
        /// Holds the full path after construction; both reading and writing the calibration use it.
        /// </summary>
        private string configurationFileName;

        /// <summary>
        /// The inclusive range of target counts that Move and BeginMove accept. Both are 0 until
        /// the calibration file or the setters change them, so with both at 0 only a target of 0
        /// passes.
        /// </summary>
        private int lowerProgramLimit;
        private int upperProgramLimit;
        /// <summary>
        /// Read from and saved to the calibration file as OneXPosition.
        /// </summary>
        private int oneXPosition;

        /// <summary>
        /// Updated in InitializeImplementation and OnIsLockedChanged from the device.
        /// </summary>
        private bool isLocked;
        /// <summary>
        /// Each point has X as the motor count and Z as the magnification; Y is 0 when read from
        /// the file. The interpolation search walks the points in stored order, so it expects X and
        /// Z both ascending.
        /// </summary>
        private Point3DArray calibrationPoints;
        #endregion

        #region Ctor

        /// <summary>
        /// Leaves empty collections and no device; the configuration constructor chains here first.
        /// </summary>
        public GpiEncodedZoomController()
        {
            masterZoomList = new GpiEncodedZoomPositionCollection();
            detectedZoomPositions = new List<GpiEncodedZoomPosition>(6);
            readOnlyZoomList = new ReadOnlyZoomPositionCollection(new List<ZoomPosition>());

            calibrationPoints = new Point3DArray();
        }

        public GpiEncodedZoomController(
            ConfigurationSection configSection,
            HardwareInfo hardwareInformation,
            HardwareDeviceCollection devices)
            : this()
        {
            if (configSection is null)
            {
                log.Error("GPIEncodedZoomController configuration section is a null reference");
                throw new ArgumentNullException("configSection", "GPIEncodedZoomController configuration section is a null reference.");
            }

            if (devices is null)
            {
                log.Error("GPIEncodedZoomController device collection is a null reference");
                throw new ArgumentNullException("devices", "GPIEncodedZoomController device collection is a null reference.");
            }

            string deviceReference = configSection.GetValue("DeviceReference");

            // When the referenced device is not a DualMotorZoom, the cast gives null and
            // construction fails below.
            encodedZoom = devices[deviceReference] as DualMotorZoom;
            if (encodedZoom is null)
            {
                log.Error("GPIEncodedZoomController invalid reference to dual motor zoom device");
                throw new ArgumentException("GPIEncodedZoomController invalid reference to dual motor zoom device.");
            }

            configurationFileName = configSection.GetValue("ConfigFile", @"GPIEncodedZoomCalibration.xml");

            var mySettings = new GpiEncodedZoomPositionList();

            if (!string.IsNullOrEmpty(configurationFileName))
            {
                // Joins the configuration directory, the separator and the name, e.g. a directory
                // Config and the default name give Config, separator,
                // GPIEncodedZoomCalibration.xml.
                configurationFileName = string.Concat(hardwareInformation.ConfigurationPath, Path.DirectorySeparatorChar, configurationFileName);
                // A missing file is created empty so that WriteCalibrationFile can save to it
                // later; the master list then stays empty.
                if (File.Exists(configurationFileName))
                {
                    mySettings.Load(configurationFileName);
                }
                else
                {
                    // else create and close the file; so we can write to it later.
                    var fs = File.Create(configurationFileName);
                    fs.Close();
                }
            }
            else
            {
                log.Error("The configuration file name is the null or empty string. Cannot create encoded zoom controller");
                throw new ArgumentException("The configuration file name is the null or empty string. Cannot create encoded zoom controller.");
            }
            masterZoomList = mySettings.Positions;

            // Static, so one flag is shared by all instances; it becomes true once any instance
            // finishes construction.
            BuiltZoomController = true;
        }

        #endregion

        #region IZoomController

        public void LockZoom()
        {
            encodedZoom.LockZoom();
        }

        public void UnlockZoom()
        {
            encodedZoom.UnlockZoom();
        }

        public bool IsZoomLocked
        {
            get
            {
                return encodedZoom.IsZoomLocked;
            }
        }

        public void Home()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ZoomPositionCollection MasterZoomList
        {
            get { return masterZoomList; }
        }

        public ReadOnlyZoomPositionCollection ZoomPositions
        {
            get { return readOnlyZoomList; }
        }

        public ZoomPosition SelectedZoomPosition
        {
            get { return selectedZoom; }
        }

        public ZoomPosition CurrentZoomPosition
        {
            get
            {
                // After initialization, when no master entry matches the actual count, a fresh
                // position is built on each call with the actual count and its interpolated
                // magnification. It is not stored, so each call returns a new object, and
                // NominalMagnification and SystemMagnification still return -1.0.
                if (currentZoom is null && IsInitialized)
                {
                    GpiEncodedZoomPosition position = new GpiEncodedZoomPosition(new ZoomInfo());
                    position.MotorPosition = ActualMotorPosition;
                    position.Zoom.SystemMagnification = GetMagnificationForMotorPosition(ActualMotorPosition);
                    return position;
                }
                return currentZoom;
            }
        }

        public ITurretConfiguration Configuration
        {
            // This zoom exposes no turret configuration, so callers receive null.
            get { return null; }
        }

        public double NominalMagnification
        {
            get
            {
                // -1.0 is the sentinel for no current master position.
                double nominalMag = -1.0;
                if (currentZoom != null)
                {
                    nominalMag = currentZoom.NominalMagnification;
                }
                return nominalMag;
            }
        }

        public double SystemMagnification
        {
            get
            {
                double systemMag = -1.0;
                if (currentZoom != null)
                {
                    systemMag = currentZoom.SystemMagnification;
                }
                return systemMag;
            }
        }

        public void Move(ZoomPosition position)
        {
            // The lock check comes first, so a locked zoom returns silently even for a null
            // position.
            if (IsLocked)
                return;

            if (position == null)
            {
                throw new ArgumentNullException("position", "Error moving to zoom position, position is a null reference.");
            }

            GpiEncodedZoomPosition encodedZoomPos = position as GpiEncodedZoomPosition;

            // The move is skipped without error when the position is already the current one (same
            // object), is not a GpiEncodedZoomPosition, or lies outside the program limits. For
            // example, with limits 100 to 5000, a position at count 6000 does nothing.
            if (!ReferenceEquals(currentZoom, position) && (encodedZoomPos != null) && (encodedZoomPos.MotorPosition >= lowerProgramLimit) && (encodedZoomPos.MotorPosition <= upperProgramLimit))
            {
                // Motor 1 has to be in encoded-position mode for a targeted move; the finally
                // block restores velocity mode even if the move throws.
                GoToPositionMode();

                selectedZoom = encodedZoomPos;
                try
                {
                    encodedZoom.Move(encodedZoomPos.MotorPosition);
                }
                finally
                {
                    GoToVelocityMode();
                }
            }
        }

        public void Move(int motorPosition)
        {
            if (IsLocked)
                return;

            // Compares against the device's actual count rather than currentZoom, because a raw
            // count has no position object.
            if (motorPosition != encodedZoom.ActualPosition && motorPosition >= lowerProgramLimit && motorPosition <= upperProgramLimit)
            {
                GoToPositionMode();

                // selectedZoom is cleared because a raw count corresponds to no position object.
                selectedZoom = null;              
                try
                {
                    encodedZoom.Move(motorPosition);
                }
                finally
                {
                    GoToVelocityMode();
                }
            }
        }

        public IAsyncResult BeginMove(ZoomPosition position, AsyncCallback callback, Object asyncState)
        {
            // Returns null when locked or when the move is skipped below. Callers need to check
            // for null before calling EndMove, which casts the result.
            if (IsLocked)
                return null;

            if (position == null)
            {
                throw new ArgumentNullException("position", "Error moving to zoom position, position is a null reference.");
            }

            GpiEncodedZoomPosition encodedZoomPos = position as GpiEncodedZoomPosition;

            if (!ReferenceEquals(currentZoom, position) && (encodedZoomPos != null) && (encodedZoomPos.MotorPosition >= lowerProgramLimit) && (encodedZoomPos.MotorPosition <= upperProgramLimit))
            {
                // Unlike the synchronous Move, velocity mode is restored only in EndMove, so every
                // non-null result has to be ended.
                GoToPositionMode();

                selectedZoom = encodedZoomPos;
                return encodedZoom.BeginMove(encodedZoomPos.MotorPosition, callback, asyncState);
            }

            return null;
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            // Expects the Common.AsyncResult produced by the device's BeginMove; EndInvoke
            // completes the move before the mode switches back.
            Common.AsyncResult asyncResultType = (Common.AsyncResult)asyncResult;
            asyncResultType.EndInvoke();
            GoToVelocityMode();
        }

        /// <summary>
        /// Each event starts with an empty handler, so the raise helpers can invoke it without a
        /// null check.
        /// </summary>
        public event EventHandler ZoomAtPositionChanging = delegate { };

        private void OnZoomAtPositionChanging(EventArgs e)
        {
            ZoomAtPositionChanging(this, e);
        }

        public event EventHandler ZoomAtPositionChanged = delegate { };

        private void OnZoomAtPositionChanged(EventArgs e)
        {
            ZoomAtPositionChanged(this, e);
        }

        public event EventHandler<ZoomPositionChangedEventArgs> ZoomPositionChanged = delegate { };

        private void OnZoomPositionChanged(ZoomPositionChangedEventArgs e)
        {
            ZoomPositionChanged(this, e);
        }

        public event EventHandler ZoomPositionChanging = delegate { };

        private void OnZoomPositionChanging(EventArgs e)
        {
            ZoomPositionChanging(this, e);
        }

        public event EventHandler Homing = delegate { };

        private void OnHoming(EventArgs e)
        {
            Homing(this, e);
        }

        public event EventHandler Homed = delegate { };

        private void OnHomed(EventArgs e)
        {
            Homed(this, e);
        }


        private void OnMoveStart(object sender, EventArgs e)
        {
            // The device's move start reaches subscribers as ZoomPositionChanging.
            OnZoomPositionChanging(e);
        }
        private void OnMoveComplete(object sender, EventArgs e)
        {
            // Builds a position for wherever the motor stopped, so the event always carries a
            // position. For example, stopping at a count with no master entry leaves currentZoom
            // null, but subscribers still get the interpolated magnification.
            GpiEncodedZoomPosition position = CreateZoomPositionFromMotorPosition(encodedZoom.ActualPosition);
            // Unlike DetectCurrentZoom, currentZoom is set and the event raised even when nothing
            // changed.
            currentZoom = masterZoomList.FindByMotorPosition(position.MotorPosition);
            OnZoomPositionChanged(new ZoomPositionChangedEventArgs(position));
        }

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // The calibration is read first, so the program limits, wand limits and interpolation
            // points are in place before the device events below can call OnMoveComplete, which
            // interpolates.
            ReadCalibrationFile();
            // This needs the device already initialized; otherwise the read-only list stays empty.
            DetectAvailableZoomPositions();
            DetectCurrentZoom();
            encodedZoom.MoveStart += OnMoveStart;
            encodedZoom.MoveComplete += OnMoveComplete;
            encodedZoom.IsLockedChanged += OnIsLockedChanged;

            // get isLocked value from lock device
            isLocked = encodedZoom.IsZoomLocked;
            SetHardwareDeviceState(HardwareDeviceState.Ready);
        }

        #endregion

        #region Public Methods

        public static bool BuiltZoomController { get; set; }

        /// <summary>
        /// True when motor 1's status word reports either the negative or the positive limit.
        /// </summary>
        public bool IsOvertravelLimitAsserted
        {
            get
            {
                Motor1StatusWord statusWord = encodedZoom.Motor1StatusWord;
                if (statusWord.InNegativeLimit == true)
                    return true;
                return encodedZoom.Motor1StatusWord.InPositiveLimit;
            }
        }
        public int ActualMotorPosition
        {
            get { return encodedZoom.ActualPosition; }
        }

        /// <summary>
        /// The value lives on the device; the setter reads the device once and writes only when the
        /// value differs.
        /// </summary>
        public int LowerWandLimit //software hard limit.
        {
            get { return encodedZoom.GetLowerSoftwareLimit(); }
            set
            {
                if (LowerWandLimit != value)
                {
                    encodedZoom.SetLowerSoftwareLimit(value);
                }
            }
        }

        public int UpperWandLimit //software hard limit.
        {
            get { return encodedZoom.GetUpperSoftwareLimit(); }
            set
            {
                if (UpperWandLimit != value)
                {
                    encodedZoom.SetUpperSoftwareLimit(value);
                }
            }
        }
        public int OneXPosition
        {
            get { return oneXPosition; }
            set
            {
                if (oneXPosition != value)
                {
                    oneXPosition = value;
                }
            }
        }

        /// <summary>
        /// Changes stay in memory until WriteCalibrationFile saves them.
        /// </summary>
        public int UpperProgrammableLimit //software program limit for the wand.
        {
            get { return upperProgramLimit; }
            set
            {
                if (upperProgramLimit != value)
                {
                    upperProgramLimit = value;
                }
            }
        }

        public int LowerProgrammableLimit //software program limit for the wand.
        {
            get { return lowerProgramLimit; }
            set
            {
                if (lowerProgramLimit != value)
                {
                    lowerProgramLimit = value;
                }
            }
        }

        public Point3DArray CalibrationPoints
        {
            get { return calibrationPoints; }
            set { calibrationPoints = value; }
        }

        public bool IsLocked
        {
            get
            {
                // Reports unlocked when no device is attached.
                return encodedZoom != null ? encodedZoom.IsZoomLocked : false;
            }
        }

        /// <summary>
        /// Empties the whole standard list, including the entries that came from the master list,
        /// so the file written afterwards has an empty StandardPositions element.
        /// </summary>
        public void ClearCustomMagnifications()
        {
            detectedZoomPositions.Clear();
            ClearReadOnlyZoomList();
            PopulateReadOnlyZoomList();
            WriteCalibrationFile();
        }

        public void WandMoveToLowerWandLimit()
        {
            encodedZoom.WandMoveToLowerLimit();
        }

        public void WandMoveToUpperWandLimit()
        {
            encodedZoom.WandMoveToUpperLimit();
        }

        public void StopWandMove()
        {
            encodedZoom.StopWandMove();
        }

        public IAsyncResult BeginWandMoveToUpperLimit(AsyncCallback callback, Object asyncState)
        {
            return encodedZoom.BeginWandMoveToUpperLimit(callback, asyncState);
        }
        
        public void EndWandMove(IAsyncResult asyncResult)
        {
            encodedZoom.EndWandMove(asyncResult);
        }

        public IAsyncResult BeginWandMoveToLowerLimit(AsyncCallback callback, Object asyncState)
        {
            return encodedZoom.BeginWandMoveToLowerLimit(callback, asyncState);
        }

        /// <summary>
        /// Sets the display, nominal and system magnification all from the interpolated value. For
        /// example, a count that interpolates to 2.5 gives the DisplayName "2.50 X" and the ZoomId
        /// "2.5". Before initialization, or with fewer than two calibration points, the value is
        /// -1, which gives "-1.00 X".
        /// </summary>
        public GpiEncodedZoomPosition CreateZoomPositionFromMotorPosition(int motorPosition)
        {
            double systemMagnification = GetMagnificationForMotorPosition(motorPosition);
            ZoomInfo info = new ZoomInfo();
            info.DisplayName = string.Format("{0:0.00} X", systemMagnification);
            info.NominalMagnification = systemMagnification;
            info.SystemMagnification = systemMagnification;
            info.ZoomId = systemMagnification.ToString();

            GpiEncodedZoomPosition zoomPosition = new GpiEncodedZoomPosition(info);
            zoomPosition.MotorPosition = motorPosition;
            return zoomPosition;
        }
        // method for adding a new "standard" position to the Standard Positions list
        public void AddMagnificationToZoomPositionToStandardPositions(double motorPosition)
        {
            // add to detectedZoomPositions list
            detectedZoomPositions.Add(CreateZoomPositionFromMotorPosition((int)motorPosition));

            // The position added above, with its count truncated toward zero by the int cast, goes
            // to the end of the list unsorted; the read-only list is then rebuilt and the file
            // saved.
            ClearReadOnlyZoomList();

            PopulateReadOnlyZoomList();
            WriteCalibrationFile();
        }

        /// <summary>
        /// Rebuilds the whole file from memory and overwrites it: the program limits, the wand
        /// limits read from the device, the one-X position, the read-only list as standard
        /// positions, and the calibration points.
        /// </summary>
        public void WriteCalibrationFile()
        {
            if (string.IsNullOrEmpty(configurationFileName))
            {
                return;
            }

            XmlDocument xml = new XmlDocument();

            XmlNode root = xml.CreateElement("EncodedZoomCalibration");
            XmlNode min = xml.CreateElement("LowerProgramLimit");
            min.InnerText = lowerProgramLimit.ToString();
            root.AppendChild(min);

            XmlNode max = xml.CreateElement("UpperProgramLimit");
            max.InnerText = upperProgramLimit.ToString();
            root.AppendChild(max);

            XmlNode minWand = xml.CreateElement("LowerWandLimit");
            minWand.InnerText = LowerWandLimit.ToString();
            root.AppendChild(minWand);

            XmlNode maxWand = xml.CreateElement("UpperWandLimit");
            maxWand.InnerText = UpperWandLimit.ToString();
            root.AppendChild(maxWand);

            XmlNode oneX = xml.CreateElement("OneXPosition");
            oneX.InnerText = oneXPosition.ToString();
            root.AppendChild(oneX);

            XmlNode node = xml.CreateElement("StandardPositions");

            // Each entry is cast to GpiEncodedZoomPosition to write its own XML element.
            foreach (GpiEncodedZoomPosition p in readOnlyZoomList)
            {
                XmlElement positionElement = p.ToXmlElement(xml);
                node.AppendChild(positionElement);
            }

            root.AppendChild(node);

            if (calibrationPoints != null)
            {
                XmlNode calibrationNode = xml.CreateElement("CalibratedPositions");
                XmlElement calibratedPositionElement; XmlAttribute attribute;
                foreach (Point3D p in calibrationPoints)
                {
                    calibratedPositionElement = xml.CreateElement("Position");
                    attribute = xml.CreateAttribute("Mag");
                    // Mag comes from Z and MotorCounts from X, the same mapping
                    // ReadCalibrationFile uses when loading.
                    attribute.Value = p.Z.ToString();
                    calibratedPositionElement.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("MotorCounts");
                    attribute.Value = p.X.ToString();
                    calibratedPositionElement.Attributes.Append(attribute);
                    calibrationNode.AppendChild(calibratedPositionElement);
                }
                root.AppendChild(calibrationNode);
            }

            xml.AppendChild(root);

            xml.Save(configurationFileName);
        }

        /// <summary>
        /// Recomputes each standard position's motor count from its system magnification using the
        /// current calibration. This changes the objects in memory without saving them. Before
        /// initialization, or with fewer than two points, every count becomes -1.
        /// </summary>
        public void ResetStandardmagnifications()
        {
            int offset;
            foreach (GpiEncodedZoomPosition p in readOnlyZoomList)
            {
                offset = GetMotorPositionForMagnification(p.SystemMagnification);
                p.MotorPosition = offset;
            }
        }

        /// <summary>
        /// Interpolates linearly between the two calibration points that bracket the count, or
        /// extrapolates from the first or last pair outside their range. For example, with points
        /// (1000, 1.0), (3000, 2.0) and (5000, 4.0), count 4000 falls in the second segment: 2.0 +
        /// 2.0 × 1000 / 2000 = 3.0. Count 500 uses the first pair: 1.0 + 1.0 × (-500) / 2000 =
        /// 0.75.
        /// </summary>
        public double GetMagnificationForMotorPosition(double motorPos)
        {
            // Returns -1.0 before initialization or with fewer than two calibration points.
            if (IsInitialized)
            {
                int pointCount = calibrationPoints.Size;
                if (pointCount > 1)
                {
                    //[Y,X] is MotorCounts vs Mag
                    Point3D start, end;

                    start = calibrationPoints[0];
                    end = calibrationPoints[pointCount - 1];

                    int i;

                    if (motorPos < start.X)
                    {
                        //below start range - use start two points
                        start = calibrationPoints[0];
                        end = calibrationPoints[1];
                    }
                    else if (motorPos > end.X)
                    {
                        //above end range - use end two points
                        start = calibrationPoints[pointCount - 2];
                        end = calibrationPoints[pointCount - 1];
                    }
                    else
                    {
                        //within range, find points
                        for (i = 1; i < pointCount; i++)
                        {
                            end = calibrationPoints[i];
                            if ((motorPos >= start.X) && (motorPos <= end.X))
                            {
                                break;
                            }
                            start = end;
                        }
                    }

                    double x1 = start.X;
                    double x2 = end.X;
                    double y1 = start.Z;
                    double y2 = end.Z;

                    double mag = y1 + (y2 - y1) * (motorPos - x1) / (x2 - x1);

                    return mag;
                }
            }
            return -1.0;
        }

        /// <summary>
        /// The inverse of GetMagnificationForMotorPosition, searching on Z instead of X. With the
        /// example points above, a magnification of 3.0 gives 3000 + 2000 × 1.0 / 2.0 = 4000.
        /// </summary>
        public int GetMotorPositionForMagnification(double mag)
        {
            if (IsInitialized)
            {
                int pointCount = calibrationPoints.Size;
                if (pointCount > 1)
                {
                    Point3D start = calibrationPoints[0];
                    Point3D end = calibrationPoints[pointCount - 1];

                    int i;

                    if (mag < start.Z)
                    {
                        //below start range - use start two points
                        start = calibrationPoints[0];
                        end = calibrationPoints[1];
                    }
                    else if (mag > end.Z)
                    {
                        //above end range - use end two points
                        start = calibrationPoints[pointCount - 2];
                        end = calibrationPoints[pointCount - 1];
                    }
                    else
                    {
                        //within range, find points
                        for (i = 1; i < pointCount; i++)
                        {
                            end = calibrationPoints[i];
                            if ((mag >= start.Z) && (mag <= end.Z))
                            {
                                break;
                            }
                            start = end;
                        }
                    }

                    double x1 = start.X;
                    double x2 = end.X;
                    double y1 = start.Z;
                    double y2 = end.Z;

                    double motorCts = x1 + (x2 - x1) * (mag - y1) / (y2 - y1);

                    // The cast truncates toward zero, e.g. 3999.7 becomes 3999.
                    return (int)motorCts;

                }
            }
            return -1;
        }
        #endregion

        #region Utility private methods

        private void ReadCalibrationFile()
        {
            if (!string.IsNullOrEmpty(configurationFileName))
            {
                if (!File.Exists(configurationFileName))
                {
                    // A missing file leaves the limits, points and one-X position at their current
                    // values.
                    return;
                }
                try
                {
                    XmlDocument xml = new XmlDocument();
                    // With no resolver, the document's external references are not fetched while
                    // loading.
                    xml.XmlResolver = null;
                    // FileShare.ReadWrite lets the file be opened while another handle has it open
                    // for writing.
                    using (FileStream fs = new FileStream(configurationFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        xml.Load(fs);
                    }

                    XmlNode root = xml.SelectSingleNode("EncodedZoomCalibration");
                    XmlNode min = root.SelectSingleNode("LowerProgramLimit");
                    XmlNode max = root.SelectSingleNode("UpperProgramLimit");
                    XmlNode minWand = root.SelectSingleNode("LowerWandLimit");
                    XmlNode maxWand = root.SelectSingleNode("UpperWandLimit");
                    XmlNode oneX = root.SelectSingleNode("OneXPosition");

                    XmlNode calibratedPositionsNode = root.SelectSingleNode("CalibratedPositions");

                    if (calibratedPositionsNode != null)
                    {
                        // Points are replaced only when a CalibratedPositions element exists;
                        // otherwise the earlier points stay.
                        calibrationPoints.Reset();
                        List<Point3D> myList = new List<Point3D>();

                        int motorCounts;
                        double magnification;
                        foreach (XmlNode node in calibratedPositionsNode.SelectNodes("Position"))
                        {
                            motorCounts = Convert.ToInt32(node.Attributes["MotorCounts"].Value);
                            magnification = Convert.ToDouble(node.Attributes["Mag"].Value);
                            myList.Add(new Point3D(motorCounts, 0, magnification));
                        }
                        calibrationPoints.Resize(myList.Count);
                        calibrationPoints.Raw = myList.ToArray();
                    }

                    // A value that fails to parse sets the field to 0.
                    Int32.TryParse(min.InnerText, out lowerProgramLimit);
                    Int32.TryParse(max.InnerText, out upperProgramLimit);

                    int wandLimit;

                    // Wand limits reach the device only when their values parse.
                    if (Int32.TryParse(minWand.InnerText, out wandLimit))
                    {
                        encodedZoom.SetLowerSoftwareLimit(wandLimit);
                    }
                    if (Int32.TryParse(maxWand.InnerText, out wandLimit))
                    {
                        encodedZoom.SetUpperSoftwareLimit(wandLimit);
                    }
                    Int32.TryParse(oneX.InnerText, out oneXPosition);
                }
                catch (XmlException)
                {
                }
            }
        }

        /// <summary>
        /// Always clears both lists first, so when detection is not possible the standard list ends
        /// up empty.
        /// </summary>
        private void DetectAvailableZoomPositions()
        {
            detectedZoomPositions.Clear();
            ClearReadOnlyZoomList();

            if (!CanDetectAvailableZoomPositions())
            {
                return;
            }


            // Each master entry is cast to GpiEncodedZoomPosition, and null entries are skipped.
            foreach (GpiEncodedZoomPosition p in masterZoomList)
            {
                if (p != null)
                {
                    detectedZoomPositions.Add(p);
                }
            }

            if (detectedZoomPositions.Count > 0)
            {
                // Sorts with the default comparer of GpiEncodedZoomPosition.
                detectedZoomPositions.Sort();
            }

            PopulateReadOnlyZoomList();
        }

        /// <summary>
        /// Detection needs a non-empty master list and an initialized device.
        /// </summary>
        private bool CanDetectAvailableZoomPositions()
        {
            if (masterZoomList == null)
            {
                return false;
            }

            if (masterZoomList.Count == 0)
            {
                return false;
            }

            if (encodedZoom == null || !encodedZoom.IsInitialized)
            {
                return false;
            }

            return true;
        }

        private void ClearReadOnlyZoomList()
        {
            // A new empty collection replaces the old one, so a collection already obtained from
            // ZoomPositions is not emptied by this call.
            readOnlyZoomList = new ReadOnlyZoomPositionCollection(new List<ZoomPosition>());
        }

        private void PopulateReadOnlyZoomList()
        {
            List<ZoomPosition> list = new List<ZoomPosition>();
            foreach (GpiEncodedZoomPosition p in detectedZoomPositions)
            {
                list.Add(p);
            }

            readOnlyZoomList = new ReadOnlyZoomPositionCollection(list);
        }

        private void DetectCurrentZoom()
        {
            int position = encodedZoom.ActualPosition;
            GpiEncodedZoomPosition zoom = masterZoomList.FindByMotorPosition(position);

            // ZoomPositionChanged fires only when the matched entry object changes; a null match
            // still counts as a change.
            if (!ReferenceEquals(currentZoom, zoom))
            {
                currentZoom = zoom;
                OnZoomPositionChanged(new ZoomPositionChangedEventArgs(zoom));
            }
        }

        private void GoToPositionMode()
        {
            encodedZoom.SetMotor1ModeOfOperation(Motor1ModesOfOperation.EncodedPosition);
        }

        private void GoToVelocityMode()
        {
            encodedZoom.SetMotor1ModeOfOperation(Motor1ModesOfOperation.Velocity);
        }

        #endregion

        private void OnIsLockedChanged(object sender, EventArgs e)
        {
            // The zoom counts as locked whenever motor 1 is not enabled in the keypress mode
            // register.
            isLocked = !encodedZoom.KeypressModeRegister.IsMotor1Enabled;

            // notify subscribers
            if (IsLockedChanged != null)
            {
                IsLockedChanged(this, e);
            }
        }

        public event EventHandler IsLockedChanged = delegate { };
    }
}
