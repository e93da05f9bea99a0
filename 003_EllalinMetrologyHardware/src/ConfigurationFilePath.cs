using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// ConfigurationFilePath provides the ability to lable configuration file types like XML by
	/// specifying which file is to be loaded and also define its directory or search path.  This
	/// object implimentation is designed to be subcladed in for various application specific
	/// configuration objects.
	/// </summary>
	/// <remarks cref="Ellalin.Metrology.Common.SafeApplicationSettings"> 
	///  SafeApplicationSettings provides the ability to loading configuration into class member variables.
	///  The class required to hold these variables is sub classed from ConfigurationFilePath providing
	///  the following member variables : FileName, ConfigurationPath, and SubDirectory.
	/// </remarks>
	public class ConfigurationFilePath
	{
		/// <summary>
		/// Defines the interpretation of ConfigurationPath as being an optional path within the scope
		/// of the currently executing code.  The intent of this  search is to locate files with 
		/// configuration data when the exection directory is to be used either to supplement other search
		/// paths or to avoid requiring absolute references to configuration data. 
		/// </summary>
		/// <remarks cref="GetConfigurationFileFullPath"> This property is used by GetConfigurationFileFullPath.
		/// </remarks>
		/// <value>A boolean set to false by default, set to true to enable a search in the executing assembly path(s).</value>
		public bool AllowExeSearchPath
		{
			set
			{
				allowExeSearchPath = value;
			}
			get
			{
				return allowExeSearchPath;
			}
		}

		/// <summary>
		/// Defines the subdirectory portion of the path to be used in locating a file containing configuration data.
		/// </summary>
		/// <remarks cref="GetConfigurationFileFullPath"> This property is used by GetConfigurationFileFullPath.
		/// </remarks>
		/// <value>A string set to null by default, set to a string to define a subdirectory a portion of a path.</value>
		public string SubDirectory
		{
			set
			{
				subDirectory = value;
			}
			get
			{
				return subDirectory;
			}
		}

		/// <summary>
		/// Defines a path to be used in locating a file containing configuration data.
		/// </summary>
		/// <remarks cref="GetConfigurationFileFullPath"> This property is used by GetConfigurationFileFullPath.
		/// </remarks>
		/// <value>A string set to the default of null, set to a string to define a path to be used when locating a file containing configuration data.</value>
		public string ConfigurationPath
		{
			get
			{
				return configurationPath;
			}
			set
			{
				configurationPath = value;
			}
		}

		/// <summary>
		/// This property defines the filename portion of the path to be identified as a file that contains configration data.
		/// </summary>
		/// <remarks cref="GetConfigurationFileFullPath"> This property is used by GetConfigurationFileFullPath.
		/// </remarks>
		/// <value>A string set to the default of null, set to a string that defines a file providing an application with configuration parameters.</value>
		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName=value;
			}
		}
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ConfigurationFilePath()
		{
			// intentionally left blank.
		}

		/// <summary>
		/// Override constructor.
		/// </summary>
		/// <param name="allowExeSearchPath">Identifies if search should be attempted in the path containing the current executing code.</param>
		/// <param name="subDirectory">Directory to be attached to configurationPath.</param>
		/// <param name="configurationPath">Path to be be used in locating a file containing configuration data.</param>
		/// <param name="fileName">File to be used to locate configurable application configuration data.</param>
		public ConfigurationFilePath(bool allowExeSearchPath, string subDirectory, string configurationPath, string fileName)
		{
			AllowExeSearchPath = allowExeSearchPath;
			this.subDirectory = subDirectory;
			this.configurationPath = configurationPath;
			this.fileName = fileName;
		}

		/// <summary>
		/// GetConfigurationFileFullPath summarizes the search for a specified filename providing an optional search directory and an 
		/// optional default path within the currently executing assembly.
		/// </summary>
		/// <remarks>
		/// The strategy is to generate a search path within an order of preference.  We first want to 
		/// search the path indicated by the operating system.  
		/// Next we want to look in the default path or the path specified in other constructor
		/// for the configuration files.  We also want to provide the ability to 
		/// look for the configuration files based upon their expected location proximity to the
		/// application.
		/// </remarks>
		/// 
		/// <returns>The path, and otherwise a relative file name.  A fully qualified path is returned if search is successful, there is no 
		/// verification if the file has a valid content.  An empty string is returned if FileName is null or empty.</returns>
		public string GetConfigurationFileFullPath()
		{
			if(FileName == null || FileName.Length == 0)
			{
				return string.Empty;
			}
			string path = fileName;
			bool found=false;
			// see if this is a fully qualified path to the file, if so do nothing else.
			if(Path.IsPathRooted(path))
			{
				found=true;
			}
			// Since the filename is not fully parameterized, see if we have other information to
			// look in a specifically configured path
			// then in the same directory as the running application.
			if(!found)
			{
				if(IsConfigurationPathSpecified())
				{
					// see if its in the configurationPath
					path = BuildPath(ConfigurationPath, true);

					if(File.Exists(path))
					{
						found = true;
					}
				}
			}

			// Also see if there was a subdirectory to look in combined with the configurationPath
			// if its not been found yet.
			if(!found && IsConfigurationPathSpecified() && IsSubDirectorySpecified())
			{
				// see if its in the configurationPath + subDirectory
				path = BuildPath(ConfigurationPath, false);

				if(File.Exists(path))
				{
					found = true;
				}		
			}


			// next look in the executing assembly directory and its parent.  This code will look in the parent of the
			// current executing assembly path and then the current executing assembly path.
			if (!found && AllowExeSearchPath)
			{
				// get the exe location
				string currentPath = GetExePath();

				// get the parent path
				DirectoryInfo currentDirectory = Directory.GetParent(currentPath);

				// now see if the configuration file is in this path
				path = BuildPath(currentDirectory.FullName, true);

				if(File.Exists(path))
				{
					found = true;
				}

				if(!found)
				{
					// now see if the configuration file is in this path
					path = BuildPath(currentPath, true);

					if(File.Exists(path))
					{
						found = true;
					}
				}

				if(!found)
				{
					path = BuildPath(currentPath, false);
					// now see if the configuration file is in this path
					if(File.Exists(path))
					{
						found = true;
					}
				}
			}


			if(!found && IsConfigurationPathSpecified() && ConfigurationPath.StartsWith(".."))
			{
				// get the exe location
				string currentPath = GetExePath();

				// get the parent path
				DirectoryInfo currentDirectory = Directory.GetParent(currentPath);

				// now see if the configuration file is in this path
				path = BuildPath(currentDirectory.FullName + Path.DirectorySeparatorChar + ConfigurationPath, true);

				if(File.Exists(path))
				{
					found = true;
				}
			}

			// Normalize the path since we may have constructed a relative filepath.
		    path = Path.GetFullPath(path);
			FileInfo fi = new FileInfo(path);
			if(!fi.Exists)
			{
				// return the name untouched
				path = fileName;
			}
			return path;
		}

		private string BuildPath(string directory, bool allowSubDirectory)
		{
			string path;
			if(IsSubDirectorySpecified() && allowSubDirectory != false)
			{
				path = directory + Path.DirectorySeparatorChar + SubDirectory + Path.DirectorySeparatorChar  + FileName;
			}
			else
			{
				path = directory + Path.DirectorySeparatorChar  + FileName;
			}
			return path;
		}

		private bool IsSubDirectorySpecified()
		{
			return !((subDirectory == null) || (subDirectory.Length == 0));
		}

		private bool IsConfigurationPathSpecified()
		{
			return (ConfigurationPath != null && ConfigurationPath.Length != 0);
		}

		/// <summary>
		/// Accessor to extract the path to the executing program.
		/// </summary>
		/// <returns>Path to the executable of the currently executing program.</returns>
		private static string GetExePath()
		{
			//Get the folder of the Executing File.
			return System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
		}

		private bool allowExeSearchPath;
		private string subDirectory;
		private string configurationPath;
		private string fileName;
	}
}
