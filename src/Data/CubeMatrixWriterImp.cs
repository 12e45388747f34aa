/*
 * Adapts Cube.MatrixWriter to IMatrixWriterImp: the constructor creates the writer, the properties
 * pass its state through, and row writes lock on the Cube.MatrixWriter type, so every instance in
 * the process shares one lock. MatrixNames copies the writer's names into a list on first access
 * and returns that same list afterward.
 */
using System;
using System.Collections.Generic;

namespace Data
{
  /// <summary>
  /// Internal class wrapping Cube.MatrixWriter to support mocking of the Cube object.
  /// </summary>
  public class CubeMatrixWriterImp : IMatrixWriterImp
  {
    private Cube.MatrixWriter		writer;
    /// <summary>
    /// Stays null until MatrixNames is first read.
    /// </summary>
    private List<string>		matrixNames;

    public CubeMatrixWriterImp(string filename, int numZones, int numMats, string[] matrixNames)
    {
      writer		= new Cube.MatrixWriter(filename, numZones, numMats, matrixNames);
    }

    #region IMatrixWriterImp implementation
    public bool IsValid
    {
      get { return writer.IsValid; }
    }

    public string ErrorMsg
    {
      get { return writer.ErrorMsg; }
    }

    public int NumMats
    {
      get { return writer.NumMats; }
    }

    public int NumZones
    {
      get { return writer.NumZones; }
    }

    public List<string> MatrixNames
    {
      get
      {
	if (matrixNames == null)
	{
	  matrixNames = new List<string>(writer.MatrixNames);
	}
	return matrixNames;
      }
    }

    public void WriteMatrixRow(int mat, int row, double[] rowValues)
    {
      lock (typeof(Cube.MatrixWriter))
      {
	writer.SetMatrixRow(mat, row, rowValues);
      }
    }

    #endregion

    #region IDisposable implementation
    public void Dispose()
    {
      writer.Dispose();
    }
    #endregion
  }
}
