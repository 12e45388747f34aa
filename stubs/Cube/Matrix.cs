// Stand-in for Cube's matrix classes (Citilabs Cube, which no registry serves): reads the files that Cube.MatrixWriter makes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Cube
{
  /// <summary>
  /// Opens a matrix file and reads its rows by matrix and zone.
  /// </summary>
  public class Matrix : IDisposable
  {
    private BinaryReader		reader;
    private Dictionary<(int, int), long>	rowOffsets	= new Dictionary<(int, int), long>();

    /// <summary>
    /// Gets whether the file could be opened and read.
    /// </summary>
    public bool		IsValid		{ get; private set; }
    /// <summary>
    /// Gets why the file could not be opened or read.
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
    /// Opens the file, reads its header and finds where each row stands.
    /// </summary>
    public Matrix(string filename)
    {
      try
      {
	reader		= new BinaryReader(File.OpenRead(filename));
	int zones	= reader.ReadInt32();
	NumMats		= reader.ReadInt32();
	MatrixNames	= new string[reader.ReadInt32()];
	for (int i = 0; i < MatrixNames.Length; i++)
	  MatrixNames[i] = reader.ReadString();

	Stream stream	= reader.BaseStream;
	while (stream.Position < stream.Length)
	{
	  (int, int) key	= (reader.ReadInt32(), reader.ReadInt32());
	  rowOffsets[key]	= stream.Position;
	  stream.Seek((long)zones * sizeof(double), SeekOrigin.Current);
	}
	if (stream.Position != stream.Length)
	  throw new EndOfStreamException(filename + " ends inside a row.");

	NumZones	= zones;
	IsValid		= true;
      }
      catch (Exception e)
      {
	ErrorMsg	= e.Message;
      }
    }

    /// <summary>
    /// Reads the values of zone row (1 to NumZones) of matrix mat (1 to NumMats).
    /// </summary>
    /// <exception cref="ApplicationException">The file has no row for that zone.</exception>
    public double[] GetMatrixRow(int mat, int row)
    {
      long	offset;
      if (!rowOffsets.TryGetValue((mat, row), out offset))
	throw new ApplicationException(string.Concat("Matrix ", mat, " has no row for zone ", row, "."));

      double[]	values	= new double[NumZones];
      reader.BaseStream.Position	= offset;
      for (int i = 0; i < values.Length; i++)
	values[i] = reader.ReadDouble();
      return values;
    }

    #region IDisposable implementation
    /// <summary>
    /// Closes the file.
    /// </summary>
    public void Dispose()
    {
      reader?.Dispose();
    }
    #endregion
  }
}
