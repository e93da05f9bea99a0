/*
 * Exercises the device jobs of one initialized sample instrument that the SampleHardware fixture
 * shares with every test of the class. It covers objective and zoom moves with calibration and TRC
 * lookups, position and objective list files, light levels with and without level matching, a
 * focus ramp, sensors, the UPS monitor, and the filter, field stop, aperture, ring spot and focus
 * lock. Tests that change lasting settings (matching, monitoring, listeners) undo them in finally
 * blocks so later tests find the hardware as before. Tests that edit configuration files work on a
 * ConfigCopy and build their own hardware from it. WaitFor waits for conditions that devices reach
 * asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.Automation;
using Ellalin.Metrology.Hardware.ImageMagnification;
using Ellalin.Metrology.Hardware.LightSource;
using Ellalin.Metrology.Hardware.Ramping;
using Ellalin.Metrology.Hardware.Ups;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;
using HardwareRingSpotMode = Ellalin.Metrology.Hardware.RingSpot.RingSpotMode;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The jobs of the devices InstrumentHardwareBuilder makes from the sample configuration,
    /// each on the initialized sample hardware (virtual CAN bus with node simulators, simulated
    /// motion, mock UPS).
    /// </summary>
    public class DeviceJobsTests : IClassFixture<SampleHardware>
    {
        /// <summary>
        /// The fixture's hardware, already initialized and shared with every other test of this
        /// class, so state left here is seen by the next test.
        /// </summary>
        private readonly InstrumentHardware hardware;

        public DeviceJobsTests(SampleHardware sample)
        {
            hardware = sample.Hardware;
        }

        /// <summary>
        /// Polls the condition up to 100 times with 50 ms pauses, about 5 s in all, and returns
        /// without error on timeout, so the caller's asserts are what report a device that never
        /// got there; a condition already true returns at once without sleeping.
        /// LightAndControlJobsTests uses it too.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void ChangesObjectiveAndZoomPosition()
        {
            IObjectiveController objectives = hardware.ObjectiveController;
            ObjectivePosition fifty = objectives.ObjectivePositions.GetObjectivePositionById("2");
            objectives.Move(fifty);
            // The objective move completes asynchronously, so the test waits before reading the
            // current position; the zoom position is read right after Move.
            WaitFor(() => objectives.CurrentObjectivePosition == fifty);

            IZoomController zoom = hardware.ZoomController;
            ZoomPosition twoX = zoom.ZoomPositions.GetZoomPositionById("3");
            zoom.Move(twoX);

            // Every objective position must map to its own turret position: the number of distinct
            // turret positions has to equal the number of positions.
            Assert.Equal(objectives.ObjectivePositions.Count, objectives.ObjectivePositions.Select(p => ((DTObjectivePosition)p).TurretPosition).Distinct().Count());
            Assert.Same(fifty, objectives.CurrentObjectivePosition);
            Assert.Equal(0.55, objectives.NA);
            Assert.Equal(50, objectives.NominalMagnification);
            Assert.Same(twoX, zoom.CurrentZoomPosition);
            Assert.Equal(2.05, zoom.SystemMagnification);

            // Calibration and TRC tables over the controllers' positions, as the program that
            // loads this part fills them, read for the position reached.
            ObjectiveGroupCalibrationCollection calibrations = new ObjectiveGroupCalibrationCollection();
            ObjectiveGroupTrcCollection objectiveTrcs = new ObjectiveGroupTrcCollection();
            ZoomGroupTrcCollection zoomTrcs = new ZoomGroupTrcCollection();
            // One zoom TRC group per zoom position, in the same order, so zoomTrcs[i] below
            // belongs to zoom position i.
            foreach (ZoomPosition z in zoom.ZoomPositions)
            {
                zoomTrcs.Add(new TrcGroup());
            }
            foreach (ObjectivePosition o in objectives.ObjectivePositions)
            {
                CalibrationGroup calibration = new CalibrationGroup();
                TrcGroup trc = new TrcGroup();
                for (int i = 0; i < zoom.ZoomPositions.Count; i++)
                {
                    ZoomPosition z = zoom.ZoomPositions[i];
                    // Calibrated magnification is the objective's nominal magnification times the
                    // zoom's system magnification; for 50x and 2.05 that gives 102.5, the value
                    // asserted below.
                    calibration.Points.Add(new CalibrationPoint { ObjectivePosition = o, ZoomPosition = z, CalibratedMagnification = o.Objective.NominalMagnification * z.SystemMagnification });
                    TrcPoint point = new TrcPoint(o, z) { ReferenceCoordinates = new StagePosition() };
                    // X holds the sum so each point carries a value of its own: 50 + 2.05 = 52.05
                    // for the position reached.
                    point.ReferenceCoordinates.X.SetValue(o.Objective.NominalMagnification + z.SystemMagnification);
                    trc.Points.Add(point);
                    // The same TrcPoint instance goes into both the objective group and the zoom
                    // group, which the Assert.Same below relies on.
                    zoomTrcs[i].Points.Add(point);
                }
                calibrations.Add(calibration);
                objectiveTrcs.Add(trc);
            }

            Assert.Equal(102.5, calibrations.GetGroupByObjectivePositionId("2").Points.GetPointByObjectiveZoomPosition(fifty, twoX).CalibratedMagnification, 6);
            Assert.Equal(52.05, objectiveTrcs.GetGroupByObjectivePosition(fifty).Points.GetPointByObjectiveZoomPosition(fifty, twoX).ReferenceCoordinates.X.GetValue(), 6);
            // Looking the point up through the objective group and through the zoom group must
            // yield the same object, not an equal copy.
            Assert.Same(objectiveTrcs.GetGroupByObjectivePositionId("2").Points.GetPointByObjectiveZoomPosition(fifty, twoX), zoomTrcs.GetGroupByZoomPosition(twoX).Points.GetPointByObjectiveZoomPosition(fifty, twoX));
        }

        [Fact]
        public void ReadsPositionFilesThatHoldComments()
        {
            // The files are edited in a copy so the sample configuration and the shared hardware
            // stay unchanged; disposing the copy loads the sample system information again.
            using (ConfigCopy copy = new ConfigCopy())
            {
                string instrument = Path.Combine(copy.Folder, "config", "Instrument");
                foreach (string name in new[] { "FieldStopPositions.xml", "AperturePositions.xml", "FilterPositions.xml", "ObjectivePositions.xml", "MasterZoomTubeList.xml" })
                {
                    string file = Path.Combine(instrument, name);
                    // Inserts an XML comment after every occurrence of "Positions>", in opening
                    // and closing tags alike, so the readers must skip comment nodes among the
                    // positions.
                    File.WriteAllText(file, File.ReadAllText(file).Replace("Positions>", "Positions><!-- edited -->"));
                }

                // Built from the edited copy, because ConfigCopy has loaded it as the system
                // information; the counts must match those of the unedited files.
                using (InstrumentHardware other = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
                {
                    Assert.Equal(2, other.AutoFieldStopController.FieldStops.Count);
                    Assert.Equal(2, other.AutoApertureController.Apertures.Count);
                    Assert.Equal(2, other.AutoFilterController.Filters.Count);
                    Assert.Equal(3, other.ZoomController.ZoomPositions.Count);
                }
                // The objective controller reads its position file when it is initialized.
                ObjectiveCollection master = new ObjectiveList(Path.Combine(instrument, "MasterObjectiveList.xml")).Objectives;
                // Both position list types parse the edited file against the master objective list
                // and must each still find two positions.
                Assert.Equal(2, new DTObjectivePositionList(Path.Combine(instrument, "ObjectivePositions.xml"), master).Positions.Count);
                Assert.Equal(2, new ObjectivePositionList(Path.Combine(instrument, "ObjectivePositions.xml"), master).Positions.Count);
            }
        }

        [Fact]
        public void SavesTheObjectivesOfTheMasterObjectiveList()
        {
            // A temporary file keeps the written list out of the configuration; the finally block
            // deletes it even when an assert fails.
            string file = Path.GetTempFileName();
            try
            {
                ObjectiveList objectives = new ObjectiveList(Path.Combine(HardwareTestConfig.Root, "config", "Instrument", "MasterObjectiveList.xml"));
                objectives.WriteObjectiveFile(file);

                // Round trip: the objective ids must come back in the order of the master list,
                // the entry named Empty included.
                Assert.Equal(new[] { "MI10", "MI50", "Empty" }, new ObjectiveList(file).Objectives.Select(o => o.ObjectiveId));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadsTheEncodedZoomPositionsItWrote()
        {
            string file = Path.GetTempFileName();
            try
            {
                GpiEncodedZoomPositionList list = new GpiEncodedZoomPositionList();
                // One position with motor position 1200 and system magnification 2.05, both
                // checked after reading the file back.
                list.Positions.Add(new GpiEncodedZoomPosition(new ZoomInfo { NominalMagnification = 2, SystemMagnification = 2.05 }) { MotorPosition = 1200 });
                list.Write(file);

                // Single() also fails if the round trip produced more or fewer than one position.
                GpiEncodedZoomPosition read = (GpiEncodedZoomPosition)new GpiEncodedZoomPositionList(file).Positions.Single();
                Assert.Equal(1200, read.MotorPosition);
                Assert.Equal(2.05, read.SystemMagnification);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SetsAndReadsTheLightLevelOfEachSource()
        {
            LightSource led = hardware.LightSources["Led"];
            LightSource laser = hardware.LightSources["Laser"];

            // An assert precision of 1 compares the values after rounding to one decimal place.
            led.LightLevelController.LightLevel = 40;

            Assert.Equal(40, led.LightLevelController.LightLevel, 1);
            // The laser level is only range-checked, since other tests on the shared hardware set
            // it.
            Assert.InRange(laser.LightLevelController.LightLevel, 0, 100);
            // The LED's attenuator stays blocked until the device gives an external enable, as
            // LightAndControlJobsTests checks.
            Assert.True(led.BeamAttenuator.IsBeamBlocked);
        }

        [Fact]
        public void MatchedLightLevelDrivesTheLedAtTheRawLevel()
        {
            ILightLevelController level = hardware.LightSources["Led"].LightLevelController;
            LightLevelMatchingController matcher = level.LightLevelMatcher;
            // With matching on, the raw LED percent is level / Gain - Offset: 60 / 2 - 5 = 25,
            // while the controller still reports 60.
            matcher.Gain = 2;
            matcher.Offset = 5;
            matcher.IsEnabled = true;
            try
            {
                level.LightLevel = 60;

                Assert.Equal(60, level.LightLevel, 1);
                Assert.Equal(25, ((LedLlc)level.HardwareDevice).GetLightLevelPercent(), 1);
            }
            finally
            {
                // Matching is switched off again so that later tests on the shared hardware drive
                // raw levels.
                matcher.IsEnabled = false;
            }
        }

        [Fact]
        public void EnablingTheMatchingMovesTheLedToTheRawLevelAndTellsRawLevelListeners()
        {
            ILightLevelController level = hardware.LightSources["Led"].LightLevelController;
            LightLevelMatchingController matcher = level.LightLevelMatcher;
            // Picks a level that differs from the current one so the setter causes exactly one raw
            // level change.
            double newLevel = level.LightLevel == 40 ? 60 : 40;
            int rawChanges = 0;
            EventHandler counter = (s, e) => rawChanges++;
            matcher.RawLightLevelChanged += counter;
            try
            {
                level.LightLevel = newLevel;
                Assert.Equal(1, rawChanges);

                matcher.Gain = 2;
                matcher.Offset = 5;
                matcher.IsEnabled = true;
                // Enabling matching alone moves the LED to the matched raw level: 60 gives 60 / 2
                // - 5 = 25, and 40 gives 15.
                Assert.Equal(newLevel / 2 - 5, ((LedLlc)level.HardwareDevice).GetLightLevelPercent(), 1);
            }
            finally
            {
                // Removing the listener and disabling matching keep this test's state from
                // reaching later tests.
                matcher.RawLightLevelChanged -= counter;
                matcher.IsEnabled = false;
            }
        }

        [Fact]
        public void RunsAScanRampOnTheAxisRampDevice()
        {
            IRampDevice device = hardware.RampManager.RampDevices["ZRamp"];
            RampCollection ramps = device.RampStore.GetRamps();
            IAxisBase z = (IAxisBase)hardware.Devices["FocusZ"];
            ((IAxis)hardware.Devices["Z"]).MoveToHome();
            double start = z.GetActualPositionInUnit(Unit.MicroMeters);

            // ramps[1] is the second of the two ramps the store holds; the assert below expects it
            // to move the axis 50 µm.
            device.RampSpecification = ramps[1].GetRampSpecification();
            device.PrepareRamp();
            // WaitUntilReady is given 1000 and must report ready before Start is called.
            Assert.True(device.WaitUntilReady(1000));
            double reached = double.NaN;
            // Records the position at the first PositionChanged after Start; NaN marks that none
            // has come yet.
            z.PositionChanged += (s, e) => { if (double.IsNaN(reached)) reached = z.GetActualPositionInUnit(Unit.MicroMeters); };
            device.Start();
            WaitFor(() => !z.IsMoving);

            Assert.Equal(2, ramps.Count);
            // The first position reported must lie 50 µm from the start, in either direction,
            // after rounding to one decimal place.
            Assert.Equal(50, Math.Abs(reached - start), 1);
        }

        [Fact]
        public void ReadsSensorsEncoderAndRadiusScale()
        {
            double pressure = hardware.PressureSensorManager.GetCurrentSystemSensorReading(Unit.Millibar);
            double temperature = hardware.TemperatureSensorManager.GetCurrentSystemSensorReading(Unit.Celsius);
            int encoder = hardware.DmiEncoder.GetPosition(1);
            IAxis z = (IAxis)hardware.Devices["Z"];

            Assert.True(!double.IsNaN(pressure), "pressure");
            Assert.True(!double.IsNaN(temperature), "temperature");
            // The DMI encoder read with argument 1 is expected at 0 on the simulated hardware.
            Assert.Equal(0, encoder);
            // The radius scale's Z reading must match the Z axis in millimetres to six decimal
            // places.
            Assert.Equal(z.GetActualPositionInUnit(Unit.MilliMeters), hardware.RadiusScaleController.PositionInstrument.GetCurrentZAxisPosition(Unit.MilliMeters), 6);
            Assert.True(hardware.RadiusScaleController.PositionInstrument.IsOperational);
        }

        [Fact]
        public void UpsMonitorReportsTheMockPowerSource()
        {
            UpsMonitor monitor = hardware.UpsMonitor;
            // Monitoring runs asynchronously, so the test waits for the mock to report AC before
            // it checks the status.
            monitor.StartMonitoring();
            try
            {
                WaitFor(() => monitor.PowerSource == PowerSource.AC);

                Assert.Equal(UpsMonitorStatus.Connected, monitor.Status);
                Assert.Equal(PowerSource.AC, monitor.PowerSource);
                Assert.False(monitor.IsBatteryBackupEnabled());
            }
            finally
            {
                // Stopped in finally so that the shared monitor does not keep running after the
                // test.
                monitor.StopMonitoring();
            }
        }

        [Fact]
        public void MovesFilterFieldStopApertureAndRingSpot()
        {
            IFilterController filter = hardware.AutoFilterController;
            IFieldStopController fieldStop = hardware.AutoFieldStopController;
            IApertureController aperture = hardware.AutoApertureController;
            // The field stop and the aperture both drive this one stepper, so each move is checked
            // by its position: 300 for field stop 1 and 250 for aperture 1.
            DMStepperDriver stepper = (DMStepperDriver)hardware.Devices["Stepper"];

            filter.Move(filter.Filters[1]);
            Assert.Same(filter.Filters[1], filter.CurrentFilter);
            fieldStop.Move(fieldStop.FieldStops[1]);
            WaitFor(() => stepper.GetActualPosition() == 300);
            Assert.Equal(300, stepper.GetActualPosition());
            aperture.Move(aperture.Apertures[1]);
            WaitFor(() => stepper.GetActualPosition() == 250);
            Assert.Equal(250, stepper.GetActualPosition());

            hardware.RingSpotDevice.SetRingSpotMode(HardwareRingSpotMode.Spot);
            hardware.FocusDevice.LockFocus();
            Assert.Equal(HardwareRingSpotMode.Spot, hardware.RingSpotDevice.RingSpotMode);
            Assert.True(hardware.FocusDevice.IsFocusLocked);
            // Unlocking again both checks the reverse step and leaves focus unlocked for later
            // tests.
            hardware.FocusDevice.UnlockFocus();
            Assert.False(hardware.FocusDevice.IsFocusLocked);
        }
    }
}
