using System;
using System.Collections.Generic;
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.FieldFlattening;


namespace Ellalin.Metrology.Hardware.FieldFlattening
{
  /// <summary>
  /// Traverses through a directory and flattens field by flattening each raw matrix in the given directory.
  /// Construction should specify where the master scalar file is located so the calibration 
  /// can take advantage of smoothing that occured offline.
  /// </summary>
  public class FieldFlattener
  {
    #region Member Variables
    private static readonly ILog log =
      LogManager.GetLogger(typeof(FieldFlattener));

    private FlatteningMatrix loadedIdr;
    private FlatteningMatrix loadedScalar;
    private readonly MatrixFileMap fileDictionary;

    private bool fieldFlatten;
    private bool smooth;
    #endregion

    #region Construction
    public FieldFlattener(MatrixFileMap dictionary)
    {
      fieldFlatten = true;
      fileDictionary = dictionary;
    }
    #endregion

    #region Properties
    public bool FieldFlatten
    {
      set { fieldFlatten = value; }
      get { return fieldFlatten; }
    }

    public bool FilterRatioArrays
    {
      set { smooth = value; }
      get { return smooth; }
    }

    public MatrixFileMap Dictionary
    {
      get { return fileDictionary; }
    }
    #endregion

    #region Methods
    public DoubleMatrix2D GetFlattenedDoubleMatrix(DoubleMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      Matrix matrix = GetFlattenedMatrix(originalM, conditions);
      if (matrix != null)
        return matrix.Data;
      return null;
    }

    public DoubleMatrix2D GetFlattenedDoubleMatrix(IntMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      Matrix matrix = GetFlattenedMatrix(originalM, conditions);
      if (matrix != null)
        return matrix.Data;
      return null;
    }

    public DoubleMatrix2D GetFlattenedDoubleMatrix(Matrix originalMatrix, FlatteningConditions conditions)
    {
      Matrix matrix = GetFlattenedMatrix(originalMatrix, conditions);
      if (matrix != null)
        return matrix.Data;
      return null;
    }

    public IntMatrix2D GetFlattenedIntMatrix(DoubleMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      return GetFlattenedIntMatrix(originalM, conditions);
    }

    public IntMatrix2D GetFlattenedIntMatrix(IntMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      return GetFlattenedIntMatrix(originalM, conditions);
    }

    public IntMatrix2D GetFlattenedIntMatrix(Matrix originalMatrix, FlatteningConditions conditions)
    {
      Matrix matrix = GetFlattenedMatrix(originalMatrix, conditions);
      if (matrix != null)
      {
        IntMatrix2D intMat = new IntMatrix2D(matrix.Data.RowStart, matrix.Data.ColStart, matrix.Width, matrix.Height);
        intMat.CopyAll(matrix.Data);
        return intMat;
      }
      return null;
    }

    public Matrix GetFlattenedMatrix(IntMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      return GetFlattenedMatrix(originalM, conditions);
    }

    public Matrix GetFlattenedMatrix(DoubleMatrix2D originalMatrix, FlatteningConditions conditions)
    {
      Matrix originalM = new Matrix(originalMatrix);
      return GetFlattenedMatrix(originalM, conditions);
    }

    public Matrix GetFlattenedMatrix(Matrix originalMatrix, FlatteningConditions conditions)
    {
      if (!fieldFlatten)
      {
        // Current settings say don't flatten, so we'll skip it and tell 
        // the caller we did so by returning null...
        log.Info("Can not flatten field. Field flattening is currently disabled.");
        return null;
      }

      if (originalMatrix == null)
      {
        log.Error("Can not flatten a null matrix.");
        return null;
      }

      if (originalMatrix.Data == null)
      {
        log.Error("Can not flatten a null matrix.");
        return null;
      }

      if (conditions == null)
      {
        log.Error("Can not flatten matrix with no flattening conditions.");
        return null;
      }

      // Start to do the math...
      try
      {
        if (!LoadIdrMatrix(conditions))
        {
          log.Error("Can not flatten field. Found no Intensity Dark Reference matrix that matches the current conditions.");
          return null;
        }

        if (!LoadScalarMatrix(conditions))
        {
          FlatteningMatrix ise = GetIseMatrix(conditions);
          if (ise == null)
          {
            log.Error("Can not flatten field. Found an Intesnity Dark Reference matrix that matches the current conditions, " +
              "but no Scalar matrix that does and no Intensity System Error matrix that matches the current conditions.");
            return null;
          }
          loadedScalar = new FlatteningMatrix(ise, loadedIdr, conditions, smooth);
          string filePath = fileDictionary.MatrixSubFolderPath + Path.DirectorySeparatorChar + loadedScalar.GetSerializedFileName();
          loadedScalar.SaveMatrixAsDataFile(filePath);
          fileDictionary.SetScalarMatrixLocation(conditions, filePath);
        }

        originalMatrix.SubtractMatrix(loadedIdr);
        originalMatrix.MultiplyMatrix(loadedScalar);
      }
      catch (Exception e)
      {
        log.Error("Error flattening matrix.", e);
        return null;
      }

      return originalMatrix;
    }

    public bool LoadIdrMatrix(FlatteningConditions conditions)
    {
      if (loadedIdr != null && loadedIdr.Conditions.Equals(conditions))
      {
        return true;
      }

      string filePath = fileDictionary.GetIdrFilePath(conditions);
      if (!string.IsNullOrEmpty(filePath))
      {
        try
        {
          FlatteningMatrix newMatrix =
            new FlatteningMatrix(filePath, conditions, FlatteningMatrixType.DarkReference);
          loadedIdr = newMatrix;
          return true;
        }
        catch (FileNotFoundException fileNotFound)
        {
          log.Error("There was no data file at the specified IDR matrix file path.", fileNotFound);
          // Remove the file from our serialized file reference dictionary since the file that was once there is now missing.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (InvalidDataException badDataFile)
        {
          log.Error("The data file located at the specified IDR matrix did not match the flattening conditions", 
            badDataFile);
          // Remove the file from our serialized file reference dictionary since the file is not one we actually want to 
          // use for an IDR. Any of the conditions parameters in the dictionary will CERTAINLY need to be changed.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (Exception e)
        {
          log.Error("Error loading IDR matrix.", e);
        }
      }
      return false;
    }

    public bool LoadScalarMatrix(FlatteningConditions conditions)
    {
      if (loadedScalar != null && loadedScalar.Conditions.Equals(conditions))
      {
        return true;
      }

      string filePath = fileDictionary.GetScalarFilePath(conditions);
      if (!string.IsNullOrEmpty(filePath))
      {
        try
        {
          FlatteningMatrix newMatrix =
            new FlatteningMatrix(filePath, conditions, FlatteningMatrixType.Scalar);
          loadedScalar = newMatrix;
          return true;
        }
        catch (FileNotFoundException fileNotFound)
        {
          log.Error("There was no data file at the specified scalar matrix file path.", fileNotFound);
          // Remove the file from our serialized file reference dictionary since the file that was once there is now missing.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (InvalidDataException badDataFile)
        {
          log.Error("The data file located at the specified scalar matrix did not match the flattening conditions", 
            badDataFile);
          // Remove the file from our serialized file reference dictionary since the file is not one we actually want to 
          // use for a scalar. Any of the conditions parameters in the dictionary will CERTAINLY need to be changed.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (Exception e)
        {
          log.Error("Error loading scalar matrix.", e);
        }
      }
      return false;
    }

    public FlatteningMatrix GetIseMatrix(FlatteningConditions conditions)
    {
      string filePath = fileDictionary.GetIseFilePath(conditions);
      if (!string.IsNullOrEmpty(filePath))
      {
        try
        {
          return new FlatteningMatrix(filePath, conditions, FlatteningMatrixType.SystemError);
        }
        catch (FileNotFoundException fileNotFound)
        {
          log.Error("There was no data file at the specified ISE matrix file path.", fileNotFound);
          // Remove the file from our serialized file reference dictionary since the file that was once there is now missing.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (InvalidDataException badDataFile)
        {
          log.Error("The data file located at the specified ISE matrix did not match the flattening conditions", 
            badDataFile);
          // Remove the file from our serialized file reference dictionary since the file is not one we actually want to 
          // use for an ISE. Any of the conditions parameters in the dictionary will CERTAINLY need to be changed.
          fileDictionary.RemoveEntry(conditions);
        }
        catch (Exception e)
        {
          log.Error("Error loading ISE matrix.", e);
        }
      }
      return null;
    }
    #endregion
  }
}
