// Stand-in for Cube's matrix classes (Citilabs Cube, which no registry serves): writes a plain binary file of its own, read back by Cube.Matrix.
// Layout: zones, matrices, the count of names and each name; then one record a row: matrix, zone and the zone's values.
using System;
using System.IO;

namespace Cube
{
  /// <summary>
  /// Creates a matrix file and writes its rows sequentially.
  /// </summary>
  public class MatrixWriter : IDisposable
  {
    private BinaryWriter	writer;
    private int[]		rowsWritten;

    /// <summary>
    /// Gets whether the file could be created.
    /// </summary>
    public bool		IsValid		{ get; private set; }
    /// <summary>
    /// Gets why the file could not be created.
    /// </summary>
    public string	ErrorMsg	{ get; private set; }
    /// <summary>
    /// Gets the number of matrices in the file.
    /// </summary>
    public int		NumMats		{ get; private set; }
    /// <summary>
    /// Gets the number of zones (rows and columns) of each matrix.
    /// </summary>
    public int		NumZones	{ get; private set; }
    /// <summary>
    /// Gets the name of each matrix.
    /// </summary>
    public string[]	MatrixNames	{ get; private set; }

    /// <summary>
    /// Creates the file and writes its header.
    /// </summary>
    public MatrixWriter(string filename, int numZones, int numMats, string[] matrixNames)
    {
      NumZones		= numZones;
      NumMats		= numMats;
      MatrixNames	= matrixNames;
      rowsWritten	= new int[numMats];
      try
      {
	writer		= new BinaryWriter(File.Create(filename));
	writer.Write(numZones);
	writer.Write(numMats);
	writer.Write(matrixNames.Length);
	foreach (string name in matrixNames)
	  writer.Write(name);
	IsValid		= true;
      }
      catch (Exception e)
      {
	ErrorMsg	= e.Message;
      }
    }

    /// <summary>
    /// Writes the next row of matrix mat (1 to NumMats): the k-th row written is zone k, whatever row says.
    /// </summary>
    public void SetMatrixRow(int mat, int row, double[] values)
    {
      writer.Write(mat);
      writer.Write(++rowsWritten[mat - 1]);
      for (int i = 0; i < NumZones; i++)
	writer.Write(values[i]);
    }

    #region IDisposable implementation
    /// <summary>
    /// Finishes and closes the file.
    /// </summary>
    public void Dispose()
    {
      writer?.Dispose();
    }
    #endregion
  }
}
