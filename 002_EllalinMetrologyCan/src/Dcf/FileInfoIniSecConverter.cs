using Ellalin.Metrology.Common;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Dcf {
	/// <summary>
	/// Provides static methods to convert a FileInfo object to FileInfo (ini/cf) section.
	/// </summary>
	public sealed class FileInfoIniSecConverter 
	{
		/// <summary>
		/// Initializes a new instance of the FileInfoIniSecConverter class.
		/// </summary>
		private FileInfoIniSecConverter(){
		}

		/// <summary>
		/// Converts a FileInfo to a FileInfo (ini/cf) section.
		/// </summary>
		/// <param name="fileInfo">The FileInfo to convert.</param>
		/// <returns>A Ini/CF FileInfo section.</returns>
		public static IniSection FileInfoToIniSec(FileInfo fileInfo) {
			IniSection fileInfoSection = new IniSection( "FileInfo", string.Empty );
			fileInfoSection.AddKey("FileName",		fileInfo.FileName);
			fileInfoSection.AddKey("FileVersion",	fileInfo.FileVersion.ToString());
			fileInfoSection.AddKey("FileRevision",	fileInfo.FileRevision.ToString());
			fileInfoSection.AddKey("EDSVersion",		fileInfo.EdsVersion);
			fileInfoSection.AddKey("Description",	fileInfo.Description);
			fileInfoSection.AddKey("CreationTime",	fileInfo.CreationTime);
			fileInfoSection.AddKey("CreationDate",	fileInfo.CreationDate);
			fileInfoSection.AddKey("CreatedBy"	,	fileInfo.CreatedBy);
			fileInfoSection.AddKey("ModificationTime",	fileInfo.ModificationTime);
			fileInfoSection.AddKey("ModificationDate",	fileInfo.ModificationDate);
			fileInfoSection.AddKey("ModifiedBy",		fileInfo.ModifiedBy);
			fileInfoSection.AddKey("LastEDS",		fileInfo.LastEds);
			return fileInfoSection;
		}
	}
}
