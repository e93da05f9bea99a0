/*
 * Turns bit registers from one CAN node into tracked Error entries, where bit i of a register
 * stands for entry i of one of three code tables. Emergency messages come in through
 * HandleEmergencyMessage. UpdateErrorStatus polls the manufacturer status register and the fault
 * register (SDO object 0x2183), masking each with a mask that is read from the device once. Both
 * paths go through ProcessErrorRegister, which keeps the errors dictionary and the CanErrorTracker
 * in step: it adds an entry when its bit first appears and removes it once no table that reports
 * the code shows the bit. Fault entries get RecoverFault as their retry handler; it resets the
 * node and then polls again.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.EllalinCan.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.ErrorHandling;

using ErrorCode = global::Ellalin.Metrology.ErrorHandling.ErrorCode;

#endregion

namespace Ellalin.Metrology.Can.ErrorTracking
{
  public class CopleyErrorHandler : IDS402ErrorHandler, ICanNodeErrorHandler, ICanErrorHandler
  {
    #region Private/Internal methods and operators

    private static readonly ILog log = LogManager.GetLogger(typeof(CopleyErrorHandler));

    /// <summary>
    /// Bit i of the 16-bit register built in HandleEmergencyMessage maps to element i, so inserting
    /// or reordering entries shifts every later mapping.
    /// </summary>
    private static readonly ErrorCode[] EmergencyMessageErrors = new ErrorCode[]
      {
        ErrorCode.CL_ER_INRUSH_CURRENT_FAULT,
        ErrorCode.CL_ER_UNDERVOLTAGE, 
        ErrorCode.CL_ER_OVERVOLTAGE,
        ErrorCode.CL_ER_OVERTEMP,
        ErrorCode.CL_ER_TRAJECTORY_FOLLOWING_ERROR,
        ErrorCode.CL_ER_PWM_OUTPUT_FAULT,
        ErrorCode.CL_ER_WATCHDOG_RESET,
        ErrorCode.CL_ER_MOTOR_PHASING_ERROR, 
        ErrorCode.CL_ER_CAN_BUS_OFF_ERROR,
        ErrorCode.CL_ER_HOMING_ERROR, 
        ErrorCode.CL_ER_INDEXING_ERROR,
        ErrorCode.CL_ER_BRAKE_NO_CURRENT_FAULT,
        ErrorCode.CL_ER_PARAMETER_DOWNLOAD_FAULT,
        ErrorCode.CL_ER_SOFTWARE_FAULT,
        ErrorCode.CL_ER_ENCODER_FAULT
      };

    /// <summary>
    /// Bit i of the masked manufacturer status register maps to element i, giving 30 entries on
    /// bits 0 to 29. ProcessErrorRegister recognises this table by reference, so it must be passed
    /// as this exact array for its entries to be marked as status-reported.
    /// </summary>
    private static readonly ErrorCode[] ManufacturerStatusErrors = new ErrorCode[]
      {
        ErrorCode.CL_ER_INRUSH_CURRENT_FAULT,
        ErrorCode.CL_ER_UNDERVOLTAGE, 
        ErrorCode.CL_ER_OVERVOLTAGE,
        ErrorCode.CL_ER_OVERTEMP,
        ErrorCode.CL_ER_TRAJECTORY_FOLLOWING_ERROR,
        ErrorCode.CL_ER_PWM_OUTPUT_FAULT,
        ErrorCode.CL_ER_WATCHDOG_RESET,
        ErrorCode.CL_ER_MOTOR_PHASING_ERROR, 
        ErrorCode.CL_ER_CAN_BUS_OFF_ERROR,
        ErrorCode.CL_ER_HOMING_ERROR, 
        ErrorCode.CL_ER_INDEXING_ERROR,
        ErrorCode.CL_ER_SUB1_SOFTWARE_FAULT,
        ErrorCode.CL_ER_MOVE_INHIBITED,
        ErrorCode.CL_ER_QUADRATURE_ENCODER_SIGNAL_ERROR,
        ErrorCode.CL_ER_SIN_COS_ENCODER_SIGNAL_ERROR,
        ErrorCode.CL_ER_SINUSOIDAL_ENCODER_SIGNAL_ERROR,
        ErrorCode.CL_ER_STO_ACTIVE,
        ErrorCode.CL_ER_AMPLIFIER_CALIBRATION_ERROR,
        ErrorCode.CL_ER_BRAKE_NO_CURRENT_FAULT,
        ErrorCode.CL_ER_SUB2_SOFTWARE_FAULT,
        ErrorCode.CL_ER_MOTOR_TEMPERATURE_SENSOR_ERROR,
        ErrorCode.CL_ER_PARAMETER_DOWNLOAD_FAULT,
        ErrorCode.CL_ER_MAIN_SOFTWARE_FAULT,
        ErrorCode.CL_ER_ENCODER_SIN_COS_SIGNAL_ERROR,
        ErrorCode.CL_ER_RESOLVER_SIGNAL_ERROR,
        ErrorCode.CL_ER_ENCODER_SIGNAL_ERROR,
        ErrorCode.CL_ER_BRAKE_ERROR,
        ErrorCode.CL_ER_POSITIVE_LIMIT_SWITCH,
        ErrorCode.CL_ER_NEGATIVE_LIMIT_SWITCH,
        ErrorCode.CL_ER_MASSIVE_ERROR
      };

    /// <summary>
    /// Bit i of the masked fault register maps to element i. Passing this exact array marks entries
    /// as faults, which puts them in ActiveCriticalErrors and gives them RecoverFault.
    /// </summary>
    private static readonly ErrorCode[] FaultErrors = new ErrorCode[]
    {
      ErrorCode.CL_ER_DRIVE_DISABLED, 
      ErrorCode.CL_ER_SERVO_DISABLED,
      ErrorCode.CL_ER_INRUSH_CURRENT_FAULT,
      ErrorCode.CL_ER_UNDERVOLTAGE,
      ErrorCode.CL_ER_TRAJECTORY_FOLLOWING_ERROR,
      ErrorCode.CL_ER_OVERVOLTAGE,
      ErrorCode.CL_ER_OVERTEMP,
      ErrorCode.CL_ER_MOTOR_PHASING_FAULT, 
      ErrorCode.CL_ER_WATCHDOG_RESET,
      ErrorCode.CL_ER_BRAKE_NO_CURRENT_FAULT,
      ErrorCode.CL_ER_ENCODER_FEEDBACK_FAULT
    };

    /// <summary>
    /// Keyed by the raw code, not the display code, so a remapped error is still found and cleared
    /// through its bit; it holds at most one entry per code.
    /// </summary>
    private readonly Dictionary<ErrorCode, WrappedCanError> errors;

    /// <summary>
    /// Lives only in the tracker, never in errors. It is created when InferEStop is on and an
    /// overtemperature entry is tracked, and removed when either of those ends.
    /// </summary>
    private CanError emergencyStopError;
    /// <summary>
    /// Non-null exactly while the software drive-disabled entry is in errors; this stops
    /// AddDriveDisabledError from adding that key twice.
    /// </summary>
    private CanError driveDisabledError;

    /// <summary>
    /// Decides whether homing and indexing errors are raised as Informational (true) or Warning
    /// (false).
    /// </summary>
    private bool homeSearchActive;

    private bool inferEStop;

    // list of errors that block synchronous commands
    private readonly List<ErrorCode> synchronousErrors;

    /// <summary>
    /// The limit mask starts as uint.MaxValue, so every status bit passes until a read of object
    /// 0x2184 succeeds; the flag then stops further reads.
    /// </summary>
    private bool readLimitStatusMask;
    private uint limitStatusMask;

    /// <summary>
    /// Same scheme for the fault register, using object 0x2182.
    /// </summary>
    private bool readFaultStatusMask;
    private uint faultStatusMask;

    /// <summary>
    /// When set, RecoverFault calls this instead of looking up a Reset method on the node by
    /// reflection.
    /// </summary>
    private DS402ResetHandler resetHandler;

    private Dictionary<ErrorCode, ErrorCode> errorRemap; // for new messages

    #endregion

    #region Construction and Destruction

    public virtual void UpdateErrorStatus()
    {
      // A DS402Device supplies the register from its own property; any other node falls back to
      // its communication profile.
      DS402Device device = Node as DS402Device;

      uint manufacturerRegister;

      if (device != null)
      {
        manufacturerRegister = device.ManufacturerStatusRegister;
      }
      else
      {
        manufacturerRegister = Node.CommunicationProfile.ManufacturerStatusRegister;
      }

      // The mask is fetched only until one read succeeds. An SdoException leaves the flag set, so
      // the next poll tries again while the all-ones mask stays in force.
      if (readLimitStatusMask)
      {
        try
        {
          var data = Node.SdoRead(0x2184, 0x00, 4);
          limitStatusMask = BitConverter.ToUInt32(data.Data, 0);

          readLimitStatusMask = false;
        }
// ReSharper disable once EmptyGeneralCatchClause
        catch (SdoException)
        {
        } // in case this fails, don't do anything
      }

      // Example: register 0x11 with mask 0x01 leaves 0x01, so only bit 0 (inrush current) is
      // reported and bit 4 counts as clear, which drops the status flag of any trajectory
      // following error entry.
      manufacturerRegister &= limitStatusMask;

      // No recovery handler and no texts are passed, so status-register entries get
      // RecoveryOption.None.
      ProcessErrorRegister(manufacturerRegister, ManufacturerStatusErrors, null, null);

      // read the fault register
      Sdo sdo;
      try
      {
        // If the fault register can't be read, the poll ends here and fault entries keep their
        // last state instead of being cleared.
        sdo = Node.SdoRead(0x2183, 0x00, 4);
        manufacturerRegister = BitConverter.ToUInt32(sdo.Data, 0);
      }
      catch (SdoException)
      {
        return;
      }

      if (readFaultStatusMask)
      {
        try
        {
          var data = Node.SdoRead(0x2182, 0x00, 4);
          faultStatusMask = BitConverter.ToUInt32(data.Data, 0);

          readFaultStatusMask = false;
        }
// ReSharper disable once EmptyGeneralCatchClause
        catch (SdoException)
        {
        } // in case this fails, don't do anything
      }

      manufacturerRegister &= faultStatusMask;

      // Both texts are non-empty, so fault entries offer Retry and Continue, and RecoverFault
      // handles whichever option is chosen.
      ProcessErrorRegister(manufacturerRegister, FaultErrors, null, RecoverFault, "Reset Axis", "Clear Message");
    }

    public void HandleEmergencyMessage(CanEmergencyMsg message)
    {
      if (message != null)
      {
        // Byte 1 is the low byte and byte 2 the high byte. For example, byte 1 = 0x05 and byte 2 =
        // 0x01 give 0x0105, which sets bits 0, 2 and 8: inrush current, overvoltage and CAN bus
        // off.
        int register = ((message.ManufacturerErrorField[2] << 8) + message.ManufacturerErrorField[1]);

        // Entries made here carry neither the status flag nor the fault flag. The next pass over
        // any table holding their code that finds the bit clear removes them, and that includes a
        // later emergency message.
        ProcessErrorRegister((uint) register, EmergencyMessageErrors, message, null);
      }
    }

    #endregion

    #region Public properties

    private readonly CanErrorTracker errorTracker;
    public ICanErrorTracker ActiveErrors { get { return errorTracker; } }

    public bool HomeSearchActive
    {
      get { return homeSearchActive; }
      set
      {
        // Only a real change walks the tracker. Homing and indexing entries are cleared, given the
        // new severity and reset; every other entry is skipped by the continue.
        if (homeSearchActive != value)
        {
          homeSearchActive = value;
          // need to change the status of home errors
          foreach (ICanError icerror in errorTracker.ErrorList)
          {
            var error = icerror as IErrorHandlingEntry;
            if (error != null)
            {
              var internError = error.Error;
              switch (internError.Code)
              {
                case ErrorCode.CL_ER_HOMING_ERROR:
                case ErrorCode.CL_ER_INDEXING_ERROR:
                  break;

                default:
                  continue;
              }

              internError.Clear(RecoveryOption.None);
              internError.Severity = (homeSearchActive ? Severity.Informational : Severity.Warning);
              internError.Reset();
            }
          }
        }
      }
    }

    // used to infer an emergency stop when we enable an axis
    // CiA Draft Standard 402, subclause 6.2.1
    public bool InferEStop
    {
      get { return inferEStop; }
      set
      {
        if (inferEStop != value)
        {
          inferEStop = value;

          // Turning it on raises the stop entry only if an overtemperature error is already
          // tracked, and reuses that error's emergency message. Otherwise ProcessErrorRegister
          // raises it when the overtemperature bit appears.
          if (inferEStop && emergencyStopError == null)
          {
            if (errors.ContainsKey(ErrorCode.CL_ER_OVERTEMP))
            {
              CanError error = errors[ErrorCode.CL_ER_OVERTEMP].CanError;
              var message = error.EmergencyMessage;
              const ErrorCode code = ErrorCode.CL_ER_CAN_EMERGENCY_STOP;

              var internError = new Error(Severity.Warning, code, RecoveryOption.None);
              if (message == null)
              {
                internError.FormatMessage("{0} on node {1:X}.", internError.Name, Node.NodeId);
              }
              else
              {
                internError.FormatMessage("{0} on node {1:X}. CAN error code: {2:X}", internError.Name, message.NodeId,
                                          message.ErrorCode);
              }
              internError.Source = Node;
              internError.Set();

              emergencyStopError = new CanError(internError, message);
              errorTracker.Add(emergencyStopError);
            }
          }
          else if (emergencyStopError != null)
          {
            // Turning it off drops the stop entry from the tracker; errors never held it.
            errorTracker.Remove(emergencyStopError);
            emergencyStopError = null;
          }
        }
      }
    }

    public bool HasSynchronousErrors
    {
      // True as soon as any tracked code is in synchronousErrors. For example, a tracked
      // CL_ER_MOVE_INHIBITED counts, while CL_ER_OVERVOLTAGE does not because it is also in the
      // emergency table.
      get
      {        
        foreach (var stat in errors)
        {
          if (synchronousErrors.Contains(stat.Key))
          {
            return true;
          }
        }

        return false;
      }
    }

    public DS402ResetHandler ResetHandler { get { return resetHandler; } set { resetHandler = value; } }

    public Collection<Error> ActiveCriticalErrors
    {
      get
      {
        // Builds a new collection on each call from the entries whose Fault flag is set. These are
        // the fault-register entries and the software drive-disabled entry.
        var criticalErrors = new Collection<Error>();
        foreach (WrappedCanError wrappedError in errors.Values)
        {
          if (wrappedError.Fault)
          {
            criticalErrors.Add(wrappedError.Error);
          }
        }

        return criticalErrors;
      }
    }

    #endregion

    #region Public methods

    public void AddDriveDisabledError()
    {
      // The entry is stored with Fault set, so it counts as critical. No code table contains this
      // code, so register processing never clears it; only RemoveDriveDisabledError does.
      if (driveDisabledError == null)
      {
        if (log.IsInfoEnabled)
        {
          log.InfoFormat("Adding \"Drive Disabled\" error for node 0x{0:X}", Node.NodeId);
        }

        const ErrorCode code = ErrorCode.CL_ER_DRIVE_DISABLED_BY_SOFTWARE;

        var error = new Error(Severity.Warning, code, RecoveryOption.None);
        error.FormatMessage("{0} on node {1:X}.", error.Name, Node.NodeId);
        error.Source = Node;
        error.Set();

        driveDisabledError = new CanError(error, null);
        errors.Add(code, new WrappedCanError(error, driveDisabledError, false, true));
        errorTracker.Add(driveDisabledError);
      }
    }

    public void RemoveDriveDisabledError(RecoveryOption recoveryOption)
    {
      // Removes the entry from both collections before clearing the Error with the caller's
      // option, and does nothing when no such entry exists.
      if (driveDisabledError != null)
      {
        WrappedCanError wrappedError = errors[ErrorCode.CL_ER_DRIVE_DISABLED_BY_SOFTWARE];
        errors.Remove(wrappedError.Error.Code);
        errorTracker.Remove(driveDisabledError);
        driveDisabledError = null;

        wrappedError.Error.Clear(recoveryOption);

        if (log.IsInfoEnabled)
        {
          log.InfoFormat("Removed \"Drive Disabled\" error for node 0x{0:X}", Node.NodeId);
        }
      }
    }

    #endregion

    #region Implementation of IDS402ErrorHandler

    public CopleyErrorHandler(CanNode node, ConfigurationSection nodeSection)
    {
      canNode = node;

      errorTracker = new CanErrorTracker();

      errors = new Dictionary<ErrorCode, WrappedCanError>();
      // Polls that run before the mask reads succeed let every bit through.
      readLimitStatusMask = true;
      limitStatusMask = uint.MaxValue;

      readFaultStatusMask = true;
      faultStatusMask = uint.MaxValue;

      errorRemap = new Dictionary<ErrorCode, ErrorCode>();

      // parse the optional mapping section here
      if (nodeSection != null)
      {
        var remapSection = nodeSection.GetSection("ErrorTrackerMapping");
        if (remapSection != null)
        {
          foreach (ConfigurationSection section in remapSection.Sections)
          {
            // first convert the section name to a error code
            ErrorCode origError;
            try
            {
              origError = (ErrorCode)Enum.Parse(typeof(ErrorCode), section.Name, true);
            }
            catch (Exception ex)
            {
              if (log.IsWarnEnabled)
              {
                string message = string.Format("Error converting \"{0}\" to an ErrorCode", section.Name);
                log.Warn(message, ex);
              }

              continue;
            }

            // read the special "RemapValue" key
            string remapErrorString = section["RemapValue"];
            if (string.IsNullOrEmpty(remapErrorString))
            {
              if (log.IsWarnEnabled)
              {
                log.WarnFormat("Missing \"RemapValue\" for section \"{0}\"", section.Name);
              }

              continue;
            }

            ErrorCode remapError;
            try
            {
              remapError = (ErrorCode)Enum.Parse(typeof(ErrorCode), remapErrorString, true);
            }
            catch (Exception ex)
            {
              if (log.IsWarnEnabled)
              {
                string message = string.Format("Error converting \"{0}\" to an ErrorCode", remapErrorString);
                log.Warn(message, ex);
              }

              continue;
            }

            // check if the error is already remapped
            if (errorRemap.ContainsKey(origError))
            {
              if (log.IsWarnEnabled)
              {
                log.WarnFormat("Error \"{0}\" is already mapped to \"{1}\", ignore mapping to \"{2}\"",
                               origError, errorRemap[origError], remapError);
              }

              continue;
            }
            
            // all checks passed, so create a mapping
            errorRemap.Add(origError, remapError);
          }
        }
      }

      // build a complete list of synchronous errors tracked by this error handler
      synchronousErrors = new List<ErrorCode>();

      // synchronousErrors receives each status or fault code that is absent from the emergency
      // table, with no duplicates. The fault table adds CL_ER_DRIVE_DISABLED,
      // CL_ER_SERVO_DISABLED, CL_ER_MOTOR_PHASING_FAULT and CL_ER_ENCODER_FEEDBACK_FAULT.
      for (int i = 0; i < ManufacturerStatusErrors.Length; ++i)
      {
        ErrorCode code = ManufacturerStatusErrors[i];

        bool found = false;
        for (int j = 0; j < EmergencyMessageErrors.Length && !found; ++j)
        {
          found = (code == EmergencyMessageErrors[j]);
        }
        
        if (!found)
        {
          synchronousErrors.Add(code);
        }
      }        

      for (int i = 0; i < FaultErrors.Length; ++i)
      {
        ErrorCode code = FaultErrors[i];

        if (!synchronousErrors.Contains(code))
        {
          bool found = false;
          for (int j = 0; j < EmergencyMessageErrors.Length && !found; ++j)
          {
            found = (code == EmergencyMessageErrors[j]);
          }
          
          if (!found)
          {
            synchronousErrors.Add(code);
          }
        }
      }        
    }

    private readonly Ellalin.Metrology.Can.DS301.CanNode canNode;
    public CanNode Node { get { return canNode; } }

    #region Internal methods

    /// <summary>
    /// Pairs an Error with its tracker entry and records which registers currently report the code.
    /// The entry is removed once both flags are false.
    /// </summary>
    private class WrappedCanError
    {
      public bool ManufacturerStatus;
      public bool Fault;

      public readonly Error Error;
      public readonly CanError CanError;
     
      // state variables just used for error clearing
      public RecoveryOption RecoveryOption;
      /// <summary>
      /// RecoverFault sets this on the first Retry so that a repeated Retry does not reset the node
      /// again. The stored RecoveryOption is later passed to Error.Clear when the entry is removed.
      /// </summary>
      public bool Clearing;

      public WrappedCanError(Error error, CanError canError, bool manufacturerStatus, bool fault)
      {
        Error = error;
        CanError = canError;
        ManufacturerStatus = manufacturerStatus;
        Fault = fault;
      }

      /// <summary>
      /// True when no register reports the code, as for entries created from emergency messages.
      /// </summary>
      public bool ForceClear { get { return !ManufacturerStatus && !Fault; } }
    }

    /// <summary>
    /// Returns the display code for a given CAN code.
    /// </summary>
    /// <param name="faultCode">CAN error code within the error mapping array.</param>
    /// <returns>Display code for the fault.</returns>
    private ErrorCode GetDisplayCode(ErrorCode faultCode)
    {
      // A code without a configured mapping is displayed as itself.
      if (errorRemap.ContainsKey(faultCode))
      {
        return errorRemap[faultCode];
      }

      return faultCode;
    }

    // for an error bit mask, handle all errors that correspond to the mask
    private void ProcessErrorRegister(uint register, ErrorCode[] codes, CanEmergencyMsg message,
      TryErrorRecoveryHandler tryHandler)
    {
      // For callers without texts, which leaves the new errors with RecoveryOption.None.
      ProcessErrorRegister(register, codes, message, tryHandler, string.Empty, string.Empty);
    }

    private void ProcessErrorRegister(uint register, ErrorCode[] codes, CanEmergencyMsg message,
      TryErrorRecoveryHandler tryHandler, string retryText, string continueText)
    {
      // The table is identified by reference, so only the static status and fault arrays set these
      // flags; the emergency table sets neither.
      bool isManufacturerStatus = (ReferenceEquals(codes, ManufacturerStatusErrors));
      bool isFaultErrors = (ReferenceEquals(codes, FaultErrors));

      // mask runs 1, 2, 4 and so on, one bit per table entry. Bits above the table length are
      // ignored; for example, bit 15 of an emergency register has no entry in the 15-entry
      // emergency table.
      int mask = 1;
      for (int i = 0; i < codes.Length; ++i)
      {
        ErrorCode code = codes[i];
        if ((register & mask) != 0)
        {
          if (!errors.ContainsKey(code))
          {
            // initial severity is warning
            Severity severity;

            switch (code)
            {
              case ErrorCode.CL_ER_HOMING_ERROR:
              case ErrorCode.CL_ER_INDEXING_ERROR:
                severity = (homeSearchActive ? Severity.Informational : Severity.Warning);
                break;

              default:
                severity = Severity.Warning;
                break;
            }

            // Each non-empty text adds one option, so passing both texts gives Retry | Continue.
            RecoveryOption recoveryOption = RecoveryOption.None;
            if (!string.IsNullOrEmpty(retryText))
            {
              recoveryOption |= RecoveryOption.Retry;
            }
            if (!string.IsNullOrEmpty(continueText))
            {
              recoveryOption |= RecoveryOption.Continue;
            }

            // The Error keeps the raw code for lookups and the remapped code for display;
            // remapping affects only errors created after configuration.
            ErrorCode displayCode = this.GetDisplayCode(code);
            
            var error = new Error(severity, code, displayCode, recoveryOption);
            if (message == null)
            {
              error.FormatMessage("{0} on node {1:X}.", error.Name, Node.NodeId);
            }
            else
            {
              error.FormatMessage("{0} on node {1:X}. CAN error code: {2:X}", error.Name, message.NodeId, message.ErrorCode);
            }
            error.Source = Node;
            error.TryRecoveryHandler = tryHandler;
            if (!string.IsNullOrEmpty(retryText))
            {
              error.RetryText = retryText;
            }
            if (!string.IsNullOrEmpty(continueText))
            {
              error.ContinueText = continueText;
            }

            error.Set();

            var canError = new CanError(error, message);

            // The dictionary and the tracker are updated together, and the dictionary key is the
            // raw code.
            errors.Add(code, new WrappedCanError(error, canError, isManufacturerStatus, isFaultErrors));
            errorTracker.Add(canError);

            // Mirrors the InferEStop setter: a newly tracked overtemperature error raises the
            // emergency-stop entry.
            if (inferEStop)
            {
              if (code == ErrorCode.CL_ER_OVERTEMP)
              {
                const ErrorCode stopCode = ErrorCode.CL_ER_CAN_EMERGENCY_STOP;

                error = new Error(Severity.Warning, stopCode, RecoveryOption.None);
                if (message == null)
                {
                  error.FormatMessage("{0} on node {1:X}.", error.Name, Node.NodeId);
                }
                else
                {
                  error.FormatMessage("{0} on node {1:X}. CAN error code: {2:X}", error.Name, message.NodeId,
                                      message.ErrorCode);
                }
                error.Source = Node;
                error.Set();

                emergencyStopError = new CanError(error, message);
                errorTracker.Add(emergencyStopError);
              }
            }
          }
          else
          {
            // process recurring bits set after being cleared
            var wrappedError = errors[code];
            // A code already tracked from another table only gains this table's flag; no second
            // Error is created.
            if (isManufacturerStatus && !wrappedError.ManufacturerStatus)
            {
              // manufacturer status bit was previously cleared
              wrappedError.ManufacturerStatus = true;
            }
            if (isFaultErrors && !wrappedError.Fault)
            {
              // fault bit was previously cleared
              wrappedError.Fault = true;
            }
          }
        }
        else if (errors.ContainsKey(code))
        {
          var error = errors[code];

          // A clear bit drops this table's flag, and the entry survives while the other table
          // still reports the code.
          if (isManufacturerStatus && error.ManufacturerStatus)
          {
            error.ManufacturerStatus = false;
          }
          if (isFaultErrors)
          {
            error.Fault = false;
          }

          // check if the error is completely clear
          if (!error.ManufacturerStatus && !error.Fault)
          {
            // remove the error from our list
            IErrorHandlingEntry entry = error.CanError;
            if (entry != null)
            {
              // Clears with the option that RecoverFault stored, or the field's default if no
              // retry ran.
              entry.Error.Clear(error.RecoveryOption);
            }
            errorTracker.Remove(error.CanError);
            errors.Remove(code);

            // Removing the overtemperature entry also drops the inferred emergency-stop entry.
            if (inferEStop)
            {
              if (code == ErrorCode.CL_ER_OVERTEMP)
              {
                errorTracker.Remove(emergencyStopError);
                emergencyStopError = null;
              }
            }
          }
        }

        mask = mask * 2;
      }
    }

    private bool RecoverFault(Error error, RecoveryOption recoveryOption)
    {
      // An entry with both flags clear is accepted without a reset. Any option other than Retry
      // also returns true without touching the device.
      bool success = false;
      
      WrappedCanError wrappedError = null;
      if (errors.ContainsKey(error.Code))
      {
        wrappedError = errors[error.Code];
      }
      
      if (wrappedError != null && wrappedError.ForceClear)
      {
        // kind of edge case - don't clear twice (just accept the error again)
        success = true;
      }
      else if (recoveryOption == RecoveryOption.Retry)
      {
        // Retry resets the node at most once per tracked entry. A repeated Retry while the entry
        // is clearing returns false and does nothing. After the reset, UpdateErrorStatus polls
        // again right away, so bits that the reset cleared remove their entries with the stored
        // option.
        if (wrappedError == null || !wrappedError.Clearing)
        {
          if (wrappedError != null)
          {
            wrappedError.Clearing = true;
            wrappedError.RecoveryOption = recoveryOption;
          }

          if (resetHandler != null)
          {
            success = resetHandler();
          }
          else
          {
            try
            {
              // Looks up a public parameterless Reset on the node's runtime type. An
              // AmbiguousMatchException is swallowed, which leaves success false.
              MethodInfo resetMethod = Node.GetType().GetMethod("Reset", new Type[0]);
              resetMethod.Invoke(Node, null);
              success = true;
            }
            catch (AmbiguousMatchException)
            { }
          }

          // update our error status using the primary node
          UpdateErrorStatus();
        }
      }
      else
      {
        success = true;
      }      
      
      return success;
    }
    #endregion

    #endregion
  }
}
