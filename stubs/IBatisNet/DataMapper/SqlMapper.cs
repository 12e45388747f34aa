// Stand-in for iBATIS.NET (which no registry serves): queries run on a connection of their own, writes on this thread's session when one is open.
using System;
using System.Collections.Generic;
using System.Data;
using IBatisNet.Common;
using IBatisNet.Common.Transaction;
using IBatisNet.DataMapper.Scope;
using IBatisNet.DataMapper.SessionStore;

namespace IBatisNet.DataMapper
{
  /// <summary>
  /// The mapper that DomSqlMapBuilder builds from SqlMap.config.
  /// </summary>
  public class SqlMapper : ISqlMapper
  {
    private DataSource				dataSource;
    private Dictionary<string, MappedStatement>	statements;
    private ThreadSessionStore			sessionStore	= new ThreadSessionStore();

    /// <summary>
    /// Creates a mapper for the data source and the statements by id.
    /// </summary>
    public SqlMapper(DataSource dataSource, Dictionary<string, MappedStatement> statements)
    {
      this.dataSource	= dataSource;
      this.statements	= statements;
    }

    #region ISqlMapper implementation

    /// <summary>
    /// Gets whether this thread has an open session.
    /// </summary>
    public bool IsSessionStarted
    {
      get { return sessionStore.CurrentSession != null; }
    }

    /// <summary>
    /// Starts a transaction, opening this thread's session when none is open.
    /// </summary>
    public void BeginTransaction()
    {
      sessionStore.OpenSession(dataSource).BeginTransaction();
    }

    /// <summary>
    /// Commits the transaction; the session stays open.
    /// </summary>
    public void CommitTransaction()
    {
      sessionStore.CurrentSession.CommitTransaction();
    }

    /// <summary>
    /// Rolls back the transaction; the session stays open.
    /// </summary>
    public void RollBackTransaction()
    {
      sessionStore.CurrentSession.RollBackTransaction();
    }

    /// <summary>
    /// Gets the first row of a select as a T, or default(T).
    /// </summary>
    public T QueryForObject<T>(string statementName, object parameterObject)
    {
      return Query(statementName, (statement, connection) => statement.QueryForObject<T>(connection, parameterObject));
    }

    /// <summary>
    /// Fills resultObject from the first row of a select and returns it.
    /// </summary>
    public T QueryForObject<T>(string statementName, object parameterObject, T resultObject)
    {
      return Query(statementName, (statement, connection) => statement.QueryForObject(connection, parameterObject, resultObject));
    }

    /// <summary>
    /// Gets every row of a select as a T.
    /// </summary>
    public IList<T> QueryForList<T>(string statementName, object parameterObject)
    {
      return Query(statementName, (statement, connection) => statement.QueryForList<T>(connection, parameterObject));
    }

    /// <summary>
    /// Runs an insert and gets what it selects, such as the new key, else null.
    /// </summary>
    public object Insert(string statementName, object parameterObject)
    {
      return Write(statementName, (statement, connection, transaction) => statement.ExecuteScalar(connection, transaction, parameterObject));
    }

    /// <summary>
    /// Runs an update and gets the number of rows affected.
    /// </summary>
    public int Update(string statementName, object parameterObject)
    {
      return Write(statementName, (statement, connection, transaction) => statement.Execute(connection, transaction, parameterObject));
    }

    /// <summary>
    /// Runs a delete and gets the number of rows affected.
    /// </summary>
    public int Delete(string statementName, object parameterObject)
    {
      return Update(statementName, parameterObject);
    }

    #endregion

    private T Query<T>(string statementName, Func<MappedStatement, IDbConnection, T> run)
    {
      using (IDbConnection connection = dataSource.OpenConnection())
	return run(statements[statementName], connection);
    }

    private T Write<T>(string statementName, Func<MappedStatement, IDbConnection, IDbTransaction, T> run)
    {
      Session	session	= sessionStore.CurrentSession;

      if (session != null)
	return run(statements[statementName], session.Connection, session.Transaction);

      using (IDbConnection connection = dataSource.OpenConnection())
	return run(statements[statementName], connection, null);
    }
  }
}
