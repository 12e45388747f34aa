// Stand-in for iBATIS.NET (which no registry serves): a session's connection and its transaction.
using System.Data;

namespace IBatisNet.Common.Transaction
{
  /// <summary>
  /// An open connection and the transaction running on it, if any.
  /// </summary>
  public class Session
  {
    /// <summary>
    /// Gets the session's connection, open until the session ends.
    /// </summary>
    public IDbConnection	Connection	{ get; private set; }
    /// <summary>
    /// Gets the running transaction, or null.
    /// </summary>
    public IDbTransaction	Transaction	{ get; private set; }

    /// <summary>
    /// Opens a connection to the data source.
    /// </summary>
    public Session(DataSource dataSource)
    {
      Connection	= dataSource.OpenConnection();
    }

    /// <summary>
    /// Starts a transaction on the session's connection.
    /// </summary>
    public void BeginTransaction()
    {
      Transaction	= Connection.BeginTransaction();
    }

    /// <summary>
    /// Commits the running transaction; the connection stays open.
    /// </summary>
    public void CommitTransaction()
    {
      Transaction.Commit();
      Transaction	= null;
    }

    /// <summary>
    /// Rolls back the running transaction; the connection stays open.
    /// </summary>
    public void RollBackTransaction()
    {
      Transaction.Rollback();
      Transaction	= null;
    }
  }
}
