using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Data
{
  /// <summary>
  /// Provides an interface for writing to Cube matrices.
  /// </summary>
  public class MatrixWriter : IDisposable
  {
    private IMatrixWriterImp	imp;
    /// <summary>
    /// 1-based index of the current matrix name. 0 means no name has been chosen yet.
    /// </summary>
    private int			matrixIndex	= 0;

    /// <summary>
    /// Gets whether the matrix file specified in the constructor is valid and can be written to.
    /// </summary>
    public bool			IsValid		{ get { return imp != null && imp.IsValid; } }
    /// <summary>
    /// If the matrix is invalid, gets the error message.
    /// </summary>
    public string		ErrorMsg	{ get; protected set; }
    /// <summary>
    /// Gets the number of matrices in the new matrix file. Each matrix has the same number of rows and columns and contains one or more core attributes.
    /// </summary>
    public int			NumMats		{ get; protected set; }
    /// <summary>
    /// Gets the number of zones in new matrix files (equal to the number of rows and columns for each matrix).
    /// </summary>
    public int			NumZones	{ get; protected set; }
    /// <summary>
    /// Gets the string names of each core attribute of the matrix file. The number of MatrixNames matches the value of NumMats.
    /// </summary>
    public List<string>		MatrixNames	{ get; protected set; }

    /// <summary>
    /// Constructor - Opens the filename specified for writing.
    /// </summary>
    /// <param name="filename">The name of the matrix file to be created and written to.</param>
    /// <param name="nZones">The number of zones for the new matrix file.</param>
    /// <param name="nMatrices">The number of matrices for the new matrix file.</param>
    /// <param name="matrixNames">A string array containing each matrix name for the new file.</param>
    public MatrixWriter(string filename, int nZones, int nMatrices, string[] matrixNames)
    {
      imp		= new CubeMatrixWriterImp(filename, nZones, nMatrices, matrixNames);
      // IsValid reads imp live, so it is only meaningful after imp is assigned above.
      if (IsValid)
      {
	// These are set only for a valid file. Otherwise MatrixNames stays null and only ErrorMsg is
	// filled.
	NumMats		= imp.NumMats;
	NumZones	= imp.NumZones;
	MatrixNames	= imp.MatrixNames;
      }
      else
	ErrorMsg	= imp.ErrorMsg;
    }

    /// <summary>
    /// Indexer to available to set a single row in a matrix core.
    /// <para/>
    /// Once this value is accessed, the Row indexer can be used to refer to a different row within the same Name variable.
    /// <para/>
    /// Note that rows should be written sequentially. Random row access is NOT allowed and there is currently no check performed to ensure that there are no missed or repeatedly written rows.
    /// </summary>
    /// <param name="name">The variable of interest. The square matrix for this variable will now be written to.</param>
    /// <param name="row">The zone of interest (for the variable id passed in Name). Note that this value is ignored. Rows are written sequentially</param>
    [IndexerName("Row")]
    public double[] this[string name, int row]
    {
      set
      {
	lock (this)
	{
	  // IndexOf gives -1 for an unknown name, so adding 1 yields 0 for "not found" and a 1-based
	  // index otherwise. Because it is assigned before the check, an unknown name also clears the
	  // current name for the Row indexer.
	  matrixIndex		= MatrixNames.IndexOf(name) + 1;
	  if (matrixIndex == 0)
	    throw new KeyNotFoundException(string.Concat(name, " is not a valid Name for this Matrix."));

	  // The row number is passed on unchanged. Callers still have to supply rows in order, per the
	  // remarks above.
	  SetMatrixRow(matrixIndex, row, value);
	}
      }
    }

    /// <summary>
    /// Indexer to write a matrix row to the matrix file specified in the constructor. Requires the Name indexer to be used first to specify the matrix variable to write to.
    /// <para/>
    /// Note that rows should be written sequentially. Random row access is NOT allowed and there is currently no check performed to ensure that there are no missed or repeatedly written rows.
    /// </summary>
    /// <param name="row">The zone of interest (within the same variable as passed by the Name indexer). Note that this value is ignored. Rows are written sequentially</param>
    [IndexerName("Row")]
    public double[] this[int row]
    {
      set
      {
	// Requires an earlier successful name assignment to set matrixIndex.
	if (matrixIndex == 0)
	  throw new InvalidOperationException("Matrix name indexer must be used before this indexer can be referenced.");

	SetMatrixRow(matrixIndex, row, value);
      }
    }

    #region IDisposable implementation
    /// <summary>
    /// Closes the matrix file and releases all resources used by this instance.
    /// </summary>
    public void Dispose()
    {
      imp.Dispose();
    }
    #endregion

    private void SetMatrixRow(int matrixIndex, int rowNum, double[] rowValues)
    {
      // rowValues is expected to hold NumZones values, and its length is not checked here.
      imp.WriteMatrixRow(matrixIndex, rowNum, rowValues);
    }
  }
}
