namespace Ellalin.Metrology.Can.Configuration
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Text;

	/// <summary>
	///    Contains a complete XDD configuration.
	/// </summary>
	public class DeviceConfiguration
	{
		private ObjectDictionary od;
		private FileInfo fileInfo;
		private DeviceInfo deviceInfo;
		private DeviceCommissioning deviceCommissioning;
		private string[] comment;
		private string fileName;

		/// <summary>
		///    Initializes a new DCF configuration.
		/// </summary>
		public DeviceConfiguration()
		{
			fileName = String.Empty;
			comment = new string[0];
		}

		[Category("Dictionary")]
		public ObjectDictionary Dictionary
		{
			get { return od; }
			set { od = value; }
		}

		[Category("File Information")]
		public FileInfo FileInformation
		{
			get { return fileInfo; }
			set { fileInfo = value; }
		}

		[Category("Device Information")]
		public DeviceInfo DeviceInformation
		{
			get { return deviceInfo; }
			set { deviceInfo = value; }
		}

		[Category("Device Comissioning")]
		public DeviceCommissioning DevCommissioning
		{
			get { return deviceCommissioning; }
			set { deviceCommissioning = value; }
		}

		public string CommentsAsString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (string str in comment)
				{
					sb.Append(str);
					sb.Append("\r\n");
				}
				return sb.ToString();
			}
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		/// <summary>
		///   Gets the last file write time of the current file based on
		///   the actual file on disk.
		/// </summary>
		/// <value>The last file write time utc.</value>
		public DateTime LastFileWriteTimeUtc
		{
			get
			{
				System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
				return fileInfo.LastWriteTimeUtc;
			}
		}

		/// <summary>
		/// Gets the comment lines.
		/// </summary>
		/// <returns>Comment lines.</returns>
		public string[] GetCommentLines()
		{
			string[] lines = new string[comment.Length];
			comment.CopyTo(lines, 0);
			return lines;
		}

		public void SetCommentLines(string[] lines)
		{
			comment = lines;
		}

		/// <summary>
		///   Determines if the specified time is equal to the
		///   last file write for the DeviceConfiguration.
		/// </summary>
		/// <remarks>
		///   Due to a round-off error when saving Ellalin Metrology DCFs
		///   this method allows for a difference of up to 1 minute.
		///
		///   Time should be specified in UTC format or as a ticks value.
		/// </remarks>
		/// <param name="time">Time in UTC format.</param>
		/// <returns>True if equal, otherwise false.</returns>
		public bool EqualsLastFileWriteTimeUtc(DateTime time)
		{
			bool areEqual = false;

			long ticks = time.ToFileTimeUtc();
			long cachedTicks = LastFileWriteTimeUtc.ToFileTimeUtc();

			long diff = Math.Abs(ticks - cachedTicks);

			// Files written by Ellalin Metrology software may have been
			// truncated in the XML file, so we must generously allow for a
			// difference of 1 minute.
			if (diff < TimeSpan.TicksPerMinute)
			{
				areEqual = true;
			}
			return areEqual;
		}
	}
}
