// Stand-in for iBATIS.NET (which no registry serves): the mapper that runs mapped statements.
using System.Collections.Generic;

namespace IBatisNet.DataMapper
{
  /// <summary>
  /// Runs the statements of the map files by id, with one session a thread.
  /// </summary>
  public interface ISqlMapper
  {
    /// <summary>
    /// Gets whether this thread has an open session.
    /// </summary>
    bool IsSessionStarted { get; }

    /// <summary>
    /// Starts a transaction, opening this thread's session when none is open. Writes go through it until it is committed or rolled back.
    /// </summary>
    void BeginTransaction();

    /// <summary>
    /// Commits the transaction; the session stays open.
    /// </summary>
    void CommitTransaction();

    /// <summary>
    /// Rolls back the transaction; the session stays open.
    /// </summary>
    void RollBackTransaction();

    /// <summary>
    /// Gets the first row of a select as a T, or default(T); it sees committed data only.
    /// </summary>
    T QueryForObject<T>(string statementName, object parameterObject);

    /// <summary>
    /// Fills resultObject from the first row of a select and returns it.
    /// </summary>
    T QueryForObject<T>(string statementName, object parameterObject, T resultObject);

    /// <summary>
    /// Gets every row of a select as a T; it sees committed data only.
    /// </summary>
    IList<T> QueryForList<T>(string statementName, object parameterObject);

    /// <summary>
    /// Runs an insert and gets what it selects, such as the new key, else null.
    /// </summary>
    object Insert(string statementName, object parameterObject);

    /// <summary>
    /// Runs an update and gets the number of rows affected.
    /// </summary>
    int Update(string statementName, object parameterObject);

    /// <summary>
    /// Runs a delete and gets the number of rows affected.
    /// </summary>
    int Delete(string statementName, object parameterObject);
  }
}
