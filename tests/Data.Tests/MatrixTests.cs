/*
 * Writes small matrix files and reads them back through MatrixWriter and Matrix, including the
 * current-matrix rule for zone-only indexers. It checks that bad names, missing rows and unusable
 * paths are reported, and that the row cache and sparse matrix keep values as expected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using Xunit;

namespace Data.Tests
{
  /// <summary>
  /// Matrix files written and read through Data.MatrixWriter and Data.Matrix, the row cache, and sparse matrices.
  /// </summary>
  public class MatrixTests
  {
    [Fact]
    public void WrittenRowsReadBack()
    {
      string	file	= Path.GetTempFileName();

      using (MatrixWriter writer = new MatrixWriter(file, 3, 2, new[] { "Time", "Cost" }))
      {
	// Naming a matrix makes it current. Writer[3] below therefore writes zone 3 of Time, the
	// matrix last named.
	writer["Time", 1]	= new double[] { 1, 2, 3 };
	writer["Cost", 1]	= new double[] { 7, 8, 9 };
	writer["Time", 2]	= new double[] { 4, 5, 6 };
	writer[3]		= new double[] { 0.5, 0, -1 };
      }

      using (Matrix matrix = new Matrix(file))
      {
	Assert.Equal(2, matrix.NumMats);
	Assert.Equal(3, matrix.NumZones);
	Assert.Equal(new[] { "Time", "Cost" }, matrix.MatrixNames);
	Assert.Equal(new double[] { 4, 5, 6 }, matrix["Time", 2]);
	// The read of Time 2 made Time current, so matrix[3] reads Time's zone 3.
	Assert.Equal(new double[] { 0.5, 0, -1 }, matrix[3]);
	Assert.Equal(new double[] { 1, 2, 3 }, matrix[1]);
	Assert.Equal(new double[] { 7, 8, 9 }, matrix["Cost", 1]);
	// The last named read was Cost 1, so Cost is current.
	Assert.Equal("Cost", matrix.CurrentMatrixName);
      }
    }

    [Fact]
    public void BadNamesRowsAndFilesAreReported()
    {
      string	file	= Path.GetTempFileName();

      using (MatrixWriter writer = new MatrixWriter(file, 2, 1, new[] { "Time" }))
      {
	// No matrix is named yet, so a zone-only write has no current matrix.
	Assert.Throws<InvalidOperationException>(() => writer[1] = new double[2]);
	Assert.Throws<KeyNotFoundException>(() => writer["Cost", 1] = new double[2]);
	writer["Time", 1]	= new double[] { 1, 2 };
      }

      using (Matrix matrix = new Matrix(file))
      {
	Assert.Null(matrix.CurrentMatrixName);
	Assert.Throws<InvalidOperationException>(() => matrix[1]);
	Assert.Throws<KeyNotFoundException>(() => matrix["Cost", 1]);
	// Zone 2 of Time was never written and reads back as zeros.
	Assert.Equal(new double[2], matrix["Time", 2]);
      }

      // The path lies under a regular file, so creation fails. The failure is reported through
      // IsValid and ErrorMsg, not thrown.
      MatrixWriter	unwritable	= new MatrixWriter(Path.Combine(file, "under a file.mat"), 2, 1, new[] { "Time" });
      Assert.False(unwritable.IsValid);
      Assert.NotEmpty(unwritable.ErrorMsg);

      Matrix	missing	= new Matrix(file + ".missing");
      Assert.False(missing.IsValid);
      Assert.NotEmpty(missing.ErrorMsg);
    }

    [Fact]
    public void RowCacheEvictsTheLeastRecentlyUsedKey()
    {
      // Capacity 2, and a missing key reads as null. After 1 and 2 are stored, reading 1 makes 2
      // the least recently used, so storing 3 evicts 2.
      SimpleLRUCache<int, string>	cache	= new SimpleLRUCache<int, string>(2);

      Assert.Null(cache[1]);
      cache[1]	= "one";
      cache[2]	= "two";
      Assert.Equal("one", cache[1]);
      cache[3]	= "three";
      Assert.Null(cache[2]);
      Assert.Equal("one", cache[1]);
      Assert.Equal("three", cache[3]);
    }

    [Fact]
    public void SparseMatrixKeepsCellsByRowAndColumn()
    {
      SparseMatrix<double>	matrix	= new SparseMatrix<double>(3, 4);
      double[]			row	= new double[3];

      Assert.True(matrix.IsCellEmpty(1, 0));
      matrix[1, 0]	= 2;
      matrix[0, 2]	= 5;
      Assert.False(matrix.IsCellEmpty(1, 0));
      Assert.True(matrix.IsCellEmpty(0, 1));
      Assert.Equal(2, matrix[1, 0]);
      Assert.Equal(5, matrix[0, 2]);

      // Copies the cells at first index 1 into row by second index, with zeros elsewhere: [1,0]=2
      // gives {2,0,0}.
      Assert.True(matrix.FillArray(1, row));
      Assert.Equal(new double[] { 2, 0, 0 }, row);
      // Index 3 holds no cells, so FillArray is expected to return false.
      Assert.False(matrix.FillArray(3, row));
      // An array of 4 is rejected where the array of 3 above was accepted.
      Assert.Throws<ArgumentException>(() => matrix.FillArray(0, new double[4]));
    }
  }
}
