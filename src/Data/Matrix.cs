using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Data
{
  /// <summary>
  /// Provides an interface for working with Cube matrices.
  /// </summary>
  /// <remarks>
  /// This class does NOT use Cube itself, and therefore does not require Cube to be instantiated in order to work with matrices.<para/>
  /// A cache of the last rows accessed is maintained, so random access to the matrix rows is not as fast as might be otherwise expected (each row caches about 120KB).
  /// </remarks>
  public class Matrix : IDisposable
  {
    private IMatrixImp	imp;
    /// <summary>
    /// One row cache per matrix name, indexed by matrixIndex - 1.
    /// </summary>
    private SimpleLRUCache<int, double[]>[] caches;
    /// <summary>
    /// 1-based index of the current matrix name. 0 means no name has been chosen yet.
    /// </summary>
    private int		matrixIndex = 0;

    /// <summary>
    /// Gets whether the opened matrix file is valid and can be read from.
    /// </summary>
    public bool			IsValid		{ get; protected set; }
    /// <summary>
    /// If the matrix is invalid, gets the error message.
    /// </summary>
    public string		ErrorMsg	{ get; protected set; }
    /// <summary>
    /// Gets the number of matrices in the matrix file. Each matrix has the same number of rows and columns and contains one or more core attributes.
    /// </summary>
    public int			NumMats		{ get; protected set; }
    /// <summary>
    /// Gets the number of zones in the matrix file (equal to the number of rows and columns for each matrix).
    /// </summary>
    public int			NumZones	{ get; protected set; }
    /// <summary>
    /// Gets the string names of each core attribute of the matrix file. The number of MatrixNames matches the value of NumMats.
    /// </summary>
    public List<string>		MatrixNames	{ get; protected set; }

    /// <summary>
    /// Constructor - Opens the filename specified for reading.
    /// </summary>
    /// <param name="filename">The name of the matrix file to be openned.</param>
    public Matrix(string filename)
    {
      imp	= new CubeMatrixImp(filename);

      IsValid	= imp.IsValid;

      // When the file is invalid, MatrixNames and caches stay null. Callers must check IsValid
      // before using the indexers.
      if (IsValid)
      {
	NumMats		= imp.NumMats;
	NumZones	= imp.NumZones;
	MatrixNames	= imp.MatrixNames;

	// Sized from MatrixNames.Count, which the interface states equals NumMats.
	caches		= new SimpleLRUCache<int, double[]>[MatrixNames.Count];

	for (int i = 0; i < caches.Length; i++)
	  caches[i] = new SimpleLRUCache<int, double[]>();
      }
      else
	ErrorMsg	= imp.ErrorMsg;
    }

    /// <summary>
    /// Indexer to access the variable passed in Name for the zone passed in row.
    /// <para/>
    /// Once this value is accessed, the Row indexer can be used to refer to a different row within the same Name variable.
    /// </summary>
    /// <param name="name">The variable of interest. The square matrix for this variable will now be referenced.</param>
    /// <param name="row">The zone of interest (for the variable id passed in Name).</param>
    /// <returns>The specified row.</returns>
    [IndexerName("Row")]
    public double[] this[string name, int row]
    {
      get
      {
	lock (this)
	{
	  // IndexOf gives -1 for an unknown name, so adding 1 yields 0 for "not found" and a 1-based
	  // index otherwise (second name gives 2). It is assigned before the check, so an unknown name
	  // also clears the current name for the Row indexer.
	  matrixIndex		= MatrixNames.IndexOf(name) + 1;
	  if (matrixIndex == 0)
	    throw new KeyNotFoundException(string.Concat(name, " is not a valid Name for this Matrix."));

	  return GetMatrixRow(matrixIndex, row);
	}
      }
    }

    /// <summary>
    /// Indexer to access the row within the same variable accessed by the Name indexer.
    /// <para/>
    /// Once the name indexer is used, this indexer can reference other rows without having to specify the variable (Name).
    /// </summary>
    /// <param name="row">The zone of interest (within the same variable as passed by the Name indexer).</param>
    /// <returns>The matrix row.</returns>
    [IndexerName("Row")]
    public double[] this[int row]
    {
      get
      {
	// Requires an earlier successful name lookup to set matrixIndex.
	if (matrixIndex == 0)
	  throw new InvalidOperationException("Matrix name indexer must be used before this indexer can be referenced.");

	return GetMatrixRow(matrixIndex, row);
      }
    }

    /// <summary>
    /// Gets the name of the variable which the last Name indexer accessed was set to. If name indexer has not yet been used, a null value is returned.
    /// </summary>
    public string	CurrentMatrixName
    {
      get
      {
	if (matrixIndex == 0)
	  return null;

	// Convert the 1-based index back to a list position.
	return MatrixNames[matrixIndex - 1];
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

    private double[] GetMatrixRow(int matrixIndex, int rowNum)
    {
      lock (this)
      {
	// A cache miss returns null. Cached arrays are handed out as they are, so a caller that
	// modifies a row changes what later reads of that row return.
	double[] rowValues = caches[matrixIndex - 1][rowNum];
	if (rowValues == null)
	{
	  // This may be the shared zero row that the implementation returns for missing zone IDs.
	  rowValues = imp.GetMatrixRow(matrixIndex, rowNum);
	  caches[matrixIndex - 1][rowNum] = rowValues;
	}

	return rowValues;
      }
    }
  }

  /// <summary>
  /// A do-it-yourself least recently used cache.
  /// </summary>
  /// <typeparam name="TKey">The cache key type.</typeparam>
  /// <typeparam name="TValue">The cache value type.</typeparam>
  public class SimpleLRUCache<TKey, TValue>
  {
    /// <summary>
    /// Most recently used keys sit at the front of keys and the least recently used at the end.
    /// </summary>
    private readonly int	Capacity;
    private Dictionary<TKey, TValue> cache;
    private List<TKey>		keys;

    /// <summary>
    /// Create a new cache with a maximum capacity.
    /// </summary>
    /// <param name="capacity">The maximum number of items in the cache.</param>
    public SimpleLRUCache(int capacity)
    {
      Capacity	= capacity;
      cache	= new Dictionary<TKey, TValue>(Capacity);
      keys	= new List<TKey>(Capacity);
    }

    /// <summary>
    /// Create a new cache with a maximum capacity of 10 items.
    /// </summary>
    public SimpleLRUCache()
     : this(10)
    { }

    /// <summary>
    /// Gets or sets the item from the cache, specified by the key.
    /// </summary>
    /// <param name="key">The key for the item to be accessed or modified.</param>
    /// <returns>The cached item.</returns>
    [IndexerName("Key")]
    public TValue this[TKey key]
    {
      get
      {
	if (cache.ContainsKey(key))
	{
	  // IndexOf is a linear scan, which stays cheap only because the capacity is small.
	  var idx = keys.IndexOf(key);
	  if (idx > 0)
	  {
	    keys.RemoveAt(idx);
	    keys.Insert(0, key);
	  }
	  return cache[key];
	}

	// Not in the cache.
	return default(TValue);
      }
      set
      {
	// Once the count reaches Capacity, the key at the end is evicted. With the default of 10, the
	// 11th insert drops the least recently used row.
	if (keys.Count >= Capacity)
	{
	  var lru = keys.Last();
	  cache.Remove(lru);
	  keys.RemoveAt(keys.Count-1);
	}
	cache[key] = value;
	keys.Insert(0, key);
      }
    }
  }
}
