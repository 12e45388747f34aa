// Stand-in for iBATIS.NET (which no registry serves): the database named in SqlMap.config, a SQLite file opened through Microsoft.Data.Sqlite.
using System.Data;
using Microsoft.Data.Sqlite;

namespace IBatisNet.Common
{
  /// <summary>
  /// The database that the connection string of SqlMap.config names.
  /// </summary>
  public class DataSource
  {
    private string	connectionString;

    /// <summary>
    /// Creates the data source for a connection string such as "Data Source=file.db".
    /// </summary>
    public DataSource(string connectionString)
    {
      this.connectionString	= connectionString;
    }

    /// <summary>
    /// Opens a new connection to the database.
    /// </summary>
    public IDbConnection OpenConnection()
    {
      SqliteConnection	connection	= new SqliteConnection(connectionString);
      connection.Open();
      return connection;
    }
  }
}
