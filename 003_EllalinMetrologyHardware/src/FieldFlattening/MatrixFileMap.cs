/*
 * Maps flattening conditions to the three matrix files used for field flattening, and keeps that
 * map as XML at DictionaryFilePath. Every setter, Add and RemoveEntry changes the in-memory
 * dictionary and then rewrites the whole file. SyncDictionaryToFile does the reverse and replaces
 * the in-memory state with what is on disk. DictionaryFilePath must be set before saving or
 * syncing, because both use it as the file location. File errors are logged rather than thrown, so
 * callers get no failure signal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    public class MatrixFileMap
    {
        #region Data Members

        /// <summary>
        /// Name of the folder next to the dictionary file. For a dictionary at C:\Cfg\map.xml,
        /// MatrixSubFolderPath gives C:\Cfg\FieldFlattening.
        /// </summary>
        private const String SubFolderName = "FieldFlattening";

        /// <summary>
        /// Serialized through the StoredMatrices property, so whatever is assigned there is what
        /// SaveDictionaryToFile writes.
        /// </summary>
        private SerializableDictionary<FlatteningConditions, MatrixFiles> storedMatrices;

        private String dictionaryFileLocation;

        private static readonly ILog log = LogManager.GetLogger( typeof( MatrixFileMap ) );

        #endregion

        #region Constructor

        public MatrixFileMap()
        {
            storedMatrices = new SerializableDictionary<FlatteningConditions, MatrixFiles>();
        }

        #endregion

        #region Properties

        public SerializableDictionary<FlatteningConditions, MatrixFiles> StoredMatrices
        {
            get { return storedMatrices; }
            set { storedMatrices = value; }
        }

        /// <summary>
        /// The setter stores a full path and resolves a relative value against the current
        /// directory. The serializer also goes through this setter when reading, so a loaded path
        /// is made absolute as well.
        /// </summary>
        public String DictionaryFilePath
        {
            get { return dictionaryFileLocation; }
            set { dictionaryFileLocation = Path.GetFullPath( value ); }
        }

        public String MatrixSubFolderPath
        {
            get { return Path.GetDirectoryName( dictionaryFileLocation ) + Path.DirectorySeparatorChar + SubFolderName; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns String.Empty for null conditions, for conditions that have no entry, and for an
        /// entry that has no such location.
        /// </summary>
        public String GetIdrFilePath(FlatteningConditions conditions)
        {
            if (conditions != null && storedMatrices.ContainsKey(conditions))
            {
                return String.IsNullOrEmpty(storedMatrices[conditions].IdrFileLocation) ? String.Empty : Path.GetFullPath(storedMatrices[conditions].IdrFileLocation);
            }
            else
            {
                return String.Empty;
            }
        }

        public String GetIseFilePath(FlatteningConditions conditions)
        {
            if (conditions != null && storedMatrices.ContainsKey(conditions))
            {
                return String.IsNullOrEmpty(storedMatrices[conditions].IseFileLocation) ? String.Empty : Path.GetFullPath(storedMatrices[conditions].IseFileLocation);
            }
            else
            {
                return String.Empty;
            }
        }

        public String GetScalarFilePath(FlatteningConditions conditions)
        {
            if (conditions != null && storedMatrices.ContainsKey(conditions))
            {
                return String.IsNullOrEmpty(storedMatrices[conditions].ScalarFileLocation) ? String.Empty : Path.GetFullPath(storedMatrices[conditions].ScalarFileLocation);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Does nothing, and saves nothing, unless conditions is non-null and the file exists at
        /// the time of the call. An existing entry gets only its Idr location replaced. A new entry
        /// carries this path in the second constructor argument and empty strings for the other two
        /// locations.
        /// </summary>
        public void SetIdrMatrixLocation(FlatteningConditions conditions, String path)
        {
            if (conditions != null && File.Exists(path))
            {
                if (storedMatrices.ContainsKey(conditions))
                {
                    MatrixFiles files = storedMatrices[conditions];
                    files.IdrFileLocation = Path.GetFullPath(path);
                    storedMatrices[conditions] = files;
                }
                else
                {
                    MatrixFiles files = new MatrixFiles(String.Empty, Path.GetFullPath(path), String.Empty);
                    StoredMatrices.Add(conditions, files);
                }

                SaveDictionaryToFile();
            }
        }

        /// <summary>
        /// Follows the same rules as SetIdrMatrixLocation for the Ise location. A new entry passes
        /// the path as the first constructor argument.
        /// </summary>
        public void SetIseMatrixLocation(FlatteningConditions conditions, String path)
        {
            if (conditions != null && File.Exists(path))
            {
                if (storedMatrices.ContainsKey(conditions))
                {
                    MatrixFiles files = storedMatrices[conditions];
                    files.IseFileLocation = Path.GetFullPath(path);
                    storedMatrices[conditions] = files;
                }
                else
                {
                    MatrixFiles files = new MatrixFiles(Path.GetFullPath(path), String.Empty, String.Empty);
                    StoredMatrices.Add(conditions, files);
                }

                SaveDictionaryToFile();
            }
        }

        /// <summary>
        /// Follows the same rules for the Scalar location. A new entry passes the path as the third
        /// constructor argument.
        /// </summary>
        public void SetScalarMatrixLocation(FlatteningConditions conditions, String path)
        {
            if (conditions != null && File.Exists(path))
            {
                if (storedMatrices.ContainsKey(conditions))
                {
                    MatrixFiles files = storedMatrices[conditions];
                    files.ScalarFileLocation = Path.GetFullPath(path);
                    storedMatrices[conditions] = files;
                }
                else
                {
                    MatrixFiles files = new MatrixFiles(String.Empty, String.Empty, Path.GetFullPath(path));
                    StoredMatrices.Add(conditions, files);
                }

                SaveDictionaryToFile();
            }
        }

        /// <summary>
        /// Rewrites the file for every non-null request, whether or not an entry was actually
        /// removed.
        /// </summary>
        public void RemoveEntry(FlatteningConditions conditions)
        {
            if (conditions != null)
            {
                storedMatrices.Remove(conditions);

                SaveDictionaryToFile();
            }
        }

        /// <summary>
        /// Accepts the entry only when all three files exist. Each location is stored as a full
        /// path, and an existing entry for the same conditions is replaced whole rather than
        /// merged. A rejected entry is dropped without any message.
        /// </summary>
        public void Add(FlatteningConditions conditions, MatrixFiles filePaths)
        {
            //Only add if this is a valid file.
            if (conditions != null && File.Exists(filePaths.IdrFileLocation)
                && File.Exists(filePaths.IseFileLocation)
                && File.Exists(filePaths.ScalarFileLocation))
            {
                filePaths.IdrFileLocation = Path.GetFullPath(filePaths.IdrFileLocation);
                filePaths.IseFileLocation = Path.GetFullPath(filePaths.IseFileLocation);
                filePaths.ScalarFileLocation = Path.GetFullPath(filePaths.ScalarFileLocation);

                if (storedMatrices.ContainsKey(conditions))
                {
                    storedMatrices[conditions] = filePaths;
                }
                else
                {
                    storedMatrices.Add(conditions, filePaths);
                }

                SaveDictionaryToFile();
            }
        }

        /// <summary>
        /// Overwrites the file with the current map and DictionaryFilePath. Any exception,
        /// including one from a null or unwritable path, is logged and swallowed, and the writer is
        /// closed in finally.
        /// </summary>
        public void SaveDictionaryToFile()
        {
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(MatrixFileMap));
        
            StreamWriter myWriter = null;
            
            try
            {
                myWriter = new StreamWriter(dictionaryFileLocation, false);
                mySerializer.Serialize(myWriter, this);
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("Error serializing matrix dictionary to disk. Error: {0}.", ex.Message);
            }
            finally
            {
                if (myWriter != null)
                {
                    myWriter.Close();
                }
            }
        }
        
        /// <summary>
        /// Loads the file into a temporary MatrixFileMap and takes over both its matrices and its
        /// stored DictionaryFilePath, so later saves go to the path recorded in the file. If the
        /// file is missing, the in-memory map is cleared but nothing is written. If reading fails,
        /// the error is logged and the current state is kept.
        /// </summary>
        public void SyncDictionaryToFile()
        {
            if(File.Exists(dictionaryFileLocation))
            {       
                System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(MatrixFileMap));

                FileStream fs = null;                
                
                try
                {
                    fs = new FileStream(dictionaryFileLocation, FileMode.Open);
                    MatrixFileMap dictionary = (MatrixFileMap)mySerializer.Deserialize(fs);
 
                    dictionaryFileLocation = dictionary.DictionaryFilePath;
                    storedMatrices = dictionary.StoredMatrices;
                }
                catch(System.Exception ex)
                {
                    log.ErrorFormat("Error deserializing matrix dictionary file. Error: {0}.", ex.Message);
                }
                finally
                {                   
                    if(fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
            else
            {
                storedMatrices.Clear();
            }
        }

        #endregion
    }
}
