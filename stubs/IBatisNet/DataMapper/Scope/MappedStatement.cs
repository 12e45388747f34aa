// Stand-in for iBATIS.NET (which no registry serves): one mapped statement, run through Dapper with parameters from an object's properties as @Name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Dapper;

namespace IBatisNet.DataMapper.Scope
{
  /// <summary>
  /// The SQL of one statement of a map file.
  /// </summary>
  public class MappedStatement
  {
    private string	sql;

    /// <summary>
    /// Creates a statement from its SQL.
    /// </summary>
    public MappedStatement(string sql)
    {
      // The SQL goes to Dapper as written, so parameters must be written @Name, whereas iBATIS.NET
      // rewrites #Name# markers itself.
      this.sql	= sql;
    }

    /// <summary>
    /// Gets the first row as a T, or default(T) when there is none.
    /// </summary>
    public T QueryForObject<T>(IDbConnection connection, object param)
    {
      return connection.QueryFirstOrDefault<T>(sql, param);
    }

    /// <summary>
    /// Sets the properties of resultObject that the first row has columns for; with no row it stays as it is.
    /// </summary>
    public T QueryForObject<T>(IDbConnection connection, object param, T resultObject)
    {
      IDictionary<string, object>	row	= connection.QueryFirstOrDefault<object>(sql, param) as IDictionary<string, object>;

      if (row != null)
	foreach (KeyValuePair<string, object> column in row)
	{
	  PropertyInfo	property	= resultObject.GetType().GetProperty(column.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
	  if (property != null && property.CanWrite)
	    property.SetValue(resultObject, column.Value == null ? null : Convert.ChangeType(column.Value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
	}
      return resultObject;
    }

    /// <summary>
    /// Gets every row as a T.
    /// </summary>
    public IList<T> QueryForList<T>(IDbConnection connection, object param)
    {
      return connection.Query<T>(sql, param).AsList();
    }

    /// <summary>
    /// Runs the statement and gets what it selects, such as a new key, else null.
    /// </summary>
    public object ExecuteScalar(IDbConnection connection, IDbTransaction transaction, object param)
    {
      return connection.ExecuteScalar(sql, param, transaction);
    }

    /// <summary>
    /// Runs the statement and gets the number of rows affected.
    /// </summary>
    public int Execute(IDbConnection connection, IDbTransaction transaction, object param)
    {
      return connection.Execute(sql, param, transaction);
    }
  }
}
