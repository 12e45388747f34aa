using System;
using System.Collections.Generic;

using IBatisNet.Common;
using IBatisNet.DataMapper;
using IBatisNet.DataMapper.Configuration;

namespace Data
{
  /// <summary>
  /// A matrix implementation that is more efficient when there are large numbers of empty cells.
  /// </summary>
  /// <remarks>
  /// In cases were the number of empty cells is small, some efficiency is lost since the dictionary has to maintain key information that is unnecessary.
  /// But it should still work.
  /// </remarks>
  /// <typeparam name="T">The type of object to be stored in the matrix.</typeparam>
  public class SparseMatrix<T>
  {
    /// <summary>
    /// Cells are keyed by row * Width + col as a long, so large matrices do not overflow int. For
    /// example, row 50000 with Width 50000 gives 2,500,000,000.
    /// </summary>
    private Dictionary<long, T>	cells		= new Dictionary<long, T>();
    /// <summary>
    /// Marks rows that have had any cell set. Flags are only ever set, never cleared.
    /// </summary>
    private bool[]		rowHasValues;

    /// <summary>
    /// Gets the width (number of columns) of the matrix.
    /// </summary>
    public int		Width	{ get; private set; }
    /// <summary>
    /// Gets the height (number of rows) of the matrix.
    /// </summary>
    public int		Height	{ get; private set; }
    /// <summary>
    /// Gets the size (total number of cells) of the matrix.
    /// </summary>
    public long		Size	{ get; private set; }

    /// <summary>
    /// Creates a new SparseMatrix instance with the specified Width and Height.
    /// </summary>
    /// <param name="w">The width (number of columns) of the matrix.</param>
    /// <param name="h">The height (number of rows) of the matrix.</param>
    public SparseMatrix(int w, int h)
    {
      Width		= w;
      Height		= h;
      // The cast comes before the multiply, so the product is computed in long.
      Size		= (long)w * h;
      rowHasValues	= new bool[h];
    }

    /// <summary>
    /// Determines whether or not the specified cell is empty.
    /// </summary>
    /// <remarks>
    /// A cell is "empty" if it has not been previously set.
    /// Note that if a value of null or zero is set in a cell, that cell is no longer "empty", so IsCellEmpty() will return false.
    /// </remarks>
    /// <param name="row">The cell's row.</param>
    /// <param name="col">The cell's column.</param>
    public bool IsCellEmpty(int row, int col)
    {
      // col must stay within 0..Width-1. Otherwise the key aliases another row, for example Width
      // 10 maps (0,12) to the same key as (1,2).
      long	key	= (long)row * Width + col;

      return !cells.ContainsKey(key);
    }

    /// <summary>
    /// Indexer for accessing or setting the value stored at the specified row and column index.
    /// </summary>
    /// <param name="row">The row index.</param>
    /// <param name="col">The column index.</param>
    /// <returns>The stored value.</returns>
    public T this[int row, int col]
    {
      get
      {
	long	key	= (long)row * Width + col;
	T	value;

	// An unset cell returns default(T). Use IsCellEmpty to tell it apart from a stored default.
	cells.TryGetValue(key, out value);

	return value;
      }
      set
      {
	long	key	= (long)row * Width + col;

	cells[key]	= value;
	// This flag lets FillArray skip rows that were never written.
	rowHasValues[row] = true;
      }
    }

    /// <summary>
    /// Fills an array with all of the data in a row of the matrix.
    /// <para/>
    /// Note that this method is somewhat faster than accessing every cell individually. If only a few cells in a row are accessed, it will be slower.
    /// </summary>
    /// <param name="row">The row number.</param>
    /// <param name="array">The array to be filled.</param>
    /// <returns>False if the row has no set values, true if the specified row does have values</returns>
    public bool FillArray(int row, T[] array)
    {
      if (array.Length != Width)
	throw new ArgumentException("Length of array to be filled must match Width of matrix.");

      // On a false return the array is left untouched, so any earlier contents remain.
      if (rowHasValues[row] == false)
	return false;

      for (int col = 0; col < Width; col++)
      {
	long	key	= (long)row * Width + col;
	// Unset cells in a row that has values are written as default(T), overwriting what the array
	// held.
	cells.TryGetValue(key, out array[col]);
      }

      return true;
    }
  }
}
