namespace Ellalin.Metrology.Can.Dcf
{
	using Ellalin.Metrology.Can.Configuration;
	using Ellalin.Metrology.Can.DS301;
	using Ellalin.Metrology.Common;
	using Ellalin.Metrology.Common.Logging;
	using System;


    /// <summary>   The DCF file and device configuration via iniparser. </summary>
	public sealed class IniFileDeviceConfigurationAdapter
	{
		// Logger
		private static readonly ILog log = LogManager.GetLogger( typeof( IniFileDeviceConfigurationAdapter ) );

		#region Methods

        public void Fill(IniFile iniFile, DeviceConfiguration deviceConfiguration)
		{
			IniFileCommentHandler commentHandler = new IniFileCommentHandler();
			IniFileFileInfoHandler fileInfoHandler = new IniFileFileInfoHandler();
			IniFileDeviceInfoHandler deviceInfoHandler = new IniFileDeviceInfoHandler();
			IniFileDeviceCommissioningHandler devCommHandler = new IniFileDeviceCommissioningHandler();
			IniFileObjectDictionaryHandler dictionaryHandler = new IniFileObjectDictionaryHandler();

			// Hook up event handling.
			commentHandler.ValidationEvent += new EventHandler<DcfValidationEventArgs>( ValidationEventHandler );
			fileInfoHandler.ValidationEvent += new EventHandler<DcfValidationEventArgs>( ValidationEventHandler );
			deviceInfoHandler.ValidationEvent += new EventHandler<DcfValidationEventArgs>( ValidationEventHandler );
			devCommHandler.ValidationEvent += new EventHandler<DcfValidationEventArgs>( ValidationEventHandler );
			dictionaryHandler.ValidationEvent += new EventHandler<DcfValidationEventArgs>( ValidationEventHandler );

			deviceConfiguration.SetCommentLines( commentHandler.GetComment( iniFile ) );
			deviceConfiguration.FileInformation = fileInfoHandler.GetFileInfo( iniFile );
			deviceConfiguration.DeviceInformation = deviceInfoHandler.GetDeviceInfo( iniFile );
			deviceConfiguration.DevCommissioning = devCommHandler.GetDeviceCommissioning( iniFile );
            deviceConfiguration.Dictionary = dictionaryHandler.GetObjectDictionary(iniFile);
            deviceConfiguration.FileName = iniFile.FileName;
		}

		/// <summary>
		/// Handle all validation events with a single handler.
		/// </summary>
		private void ValidationEventHandler( object sender, DcfValidationEventArgs e )
		{
			OnDcfValidationEvent( e );
		}

		#endregion

		#region Event Handling

		public event EventHandler<DcfValidationEventArgs> ValidationEvent;

        /// <summary>
        /// Raise the Validation event.  The host application can ignore or handle the event.
        /// If the host application handles the event without ignoring it, the event's exception
        /// is thrown.  If no handler is attached, the exception is thrown for errors and
        /// logged otherwise.
        /// </summary>
        /// <param name="e">The validation event data.</param>
        private void OnDcfValidationEvent( DcfValidationEventArgs e )
        {
            if ( ValidationEvent != null )
            {
                ValidationEvent( this, e );

                // the client did not choose to ignore the event
                if ( e.IgnoreEvent == false )
                {
                    throw e.Exception;
                }
            }
            else
            {
                // if the client doesn't handle the exception, throw an exception
                if ( e.Severity == DcfValidationSeverity.Error )
                {
                    throw e.Exception;
                }
                else if ( log.IsDebugEnabled )
                {
                    log.Debug( e.Exception.Message );
                }
            }
        }
        #endregion
	}
}
