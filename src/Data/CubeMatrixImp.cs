using System;
using System.Collections.Generic;

namespace Data
{
  /// <summary>
  /// Internal class wrapping Cube.Matrix to support mocking of the Cube object.
  /// </summary>
  public class CubeMatrixImp : IMatrixImp
  {
    private Cube.Matrix		matrix;
    /// <summary>
    /// Stays null until MatrixNames is first read, then holds a copy of the Cube names.
    /// </summary>
    private List<string>	matrixNames;
    private double[]		emptyRow;

    public CubeMatrixImp(string filename)
    {
      matrix		= new Cube.Matrix(filename);
      // One zero row, sized from NumZones, is shared by every failed read. A caller that writes
      // into it changes what all later failed reads return.
      emptyRow		= new double[matrix.NumZones];
    }

    #region IMatrixImp implementation

    public bool IsValid
    {
      get { return matrix.IsValid; }
    }

    public string ErrorMsg
    {
      get { return matrix.ErrorMsg; }
    }

    public int NumMats
    {
      get { return matrix.NumMats; }
    }

    public int NumZones
    {
      get { return matrix.NumZones; }
    }

    public List<string> MatrixNames
    {
      get
      {
	if (matrixNames == null)
	{
	  // The same list instance is returned on every later call, so edits made by callers persist.
	  matrixNames = new List<string>(matrix.MatrixNames);
	}
	return matrixNames;
      }
    }

    public double[] GetMatrixRow(int mat, int row)
    {
      // Note that Cube classes are NOT thread safe. So although we check for thread safety at the Data.Matrix class, the Cube.Matrix calls still need to be synchronized as static calls.
      lock (typeof(Cube.Matrix))
      {
	try
	{
	  return matrix.GetMatrixRow(mat, row);
	}
	catch (ApplicationException)
	{
	  // Return a row of zeroes if the matrix has missing zone IDs.
	  return emptyRow;
	}
      }
    }

    #endregion

    #region IDisposable implementation
    public void Dispose()
    {
      matrix.Dispose();
    }
    #endregion

  }
}
