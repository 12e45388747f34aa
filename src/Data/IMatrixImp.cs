using System;
using System.Collections.Generic;

namespace Data
{
  /// <summary>
  /// Interface for mocking the Cube.Matrix class.
  /// </summary>
  public interface IMatrixImp : IDisposable
  {
    /// <summary>
    /// Gets whether the matrix file specified in the constructor is valid and can be read from.
    /// </summary>
    bool IsValid { get; }
    /// <summary>
    /// If the matrix is invalid, gets the error message.
    /// </summary>
    string ErrorMsg { get; }
    /// <summary>
    /// Gets the number of matrices in the matrix file. Each matrix has the same number of rows and columns and contains one or more core attributes.
    /// </summary>
    int NumMats { get; }
    /// <summary>
    /// Gets the number of zones in the matrix file (equal to the number of rows and columns for each matrix).
    /// </summary>
    int NumZones { get; }
    /// <summary>
    /// Gets the string names of each core attribute of the matrix file. The number of MatrixNames matches the value of NumMats.
    /// </summary>
    List<string> MatrixNames { get; }

    /// <summary>
    /// Gets the specified matrix row from the currently openned matrix file.
    /// </summary>
    /// <param name="mat">The matrix index, between 1 and the number of matrices available (NumMats value).</param>
    /// <param name="row">The row index, which can be any integer (0 to max int value).</param>
    /// <returns>An array of the specified row (length == number of zones).</returns>
    double[] GetMatrixRow(int mat, int row);
  }
}
