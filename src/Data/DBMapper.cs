using System;
using System.Collections.Generic;

using IBatisNet.Common;
using IBatisNet.DataMapper;
using IBatisNet.DataMapper.Configuration;

namespace Data
{
  using IBatisNet.Common.Transaction;
  using IBatisNet.DataMapper.Scope;
  using IBatisNet.DataMapper.SessionStore;
  using log4net;

  /// <summary>
  /// Provides an interface to a rational database.
  /// </summary>
  public class DBMapper : IDBPersist
  {
    #region IDBPersist implementation

    /// <summary>
    /// Checks if a database connection is open.
    /// </summary>
    /// <returns>True if the database connection is already open, false otherwise.</returns>
    public bool IsSessionStarted()
    {
      // Every member goes through the static Mapper.Instance(), so separate DBMapper objects share
      // one mapper.
      return Mapper.Instance().IsSessionStarted;
    }

    /// <summary>
    /// Starts a database transaction.
    /// </summary>
    /// <remarks>
    /// DML Writes (Insert, Update, Delete's) made after BeginTransaction is called (and until CommitTransaction is called) will not be committed to the database until CommitTransaction is called.
    /// If a database connection doesn't exist prior to a call to BeginTransaction, this call will open a database connection on your behalf.
    /// This call will not close the connection - there is a matching call to CloseSession() to close the database connection.
    /// </remarks>
    public void BeginTransaction()
    {
      Mapper.Instance().BeginTransaction();
    }

    /// <summary>
    /// Commits all database transactions made since the last call to BeginTransaction, without closing the database connection.
    /// </summary>
    public void CommitTransaction()
    {
      Mapper.Instance().CommitTransaction();
    }

    /// <summary>
    /// Rolls back all database transactions made since the last call to BeginTransaction, without closing the database connection.
    /// </summary>
    public void RollbackTransaction()
    {
      Mapper.Instance().RollBackTransaction();
    }

    /// <summary>
    /// Explicitly forces creation of the internal Mapper object.
    /// </summary>
    /// <remarks>
    /// Must be called before any other calls to this interface if any other QUERY statements are made with this abstraction before the first call to a DML command.
    /// Can improve performance on first access if calls are followed by a CommitTransaction.
    /// </remarks>
    public void LoadOnly()
    {
      // Calling Instance() calls InitMapper(), which is called only if the _mapper instance doesn't exist (and therefore doesn't waste any time if _mapper already exists).
      Mapper.Instance();
    }

    /// <summary>
    /// Refreshes the passed reference object with all values from the database.
    /// </summary>
    /// <remarks>
    /// Not available for .Net value types (primitives).
    /// </remarks>
    /// <typeparam name="R">The reference object type passed in refreshObject.</typeparam>
    /// <param name="selectStatement">The mapping name for the sql select statement used to query for the refreshObject values.
    /// This will normally be an object selection by key identifier.</param>
    /// <param name="refreshObject">The existingreference object to be refreshed. Note that a new instance of R is not created, rather all values in the existing refreshObject will be updated.</param>
    public void Refresh<R>(string selectStatement, R refreshObject)
    {
      // A null refreshObject throws here through GetType(). Value types are skipped silently. The
      // same object is passed as both parameter and result, so the query fills the existing
      // instance in place.
      if (refreshObject.GetType().IsValueType == false)
        Mapper.Instance().QueryForObject<R>(selectStatement, refreshObject, refreshObject);
    }

    /// <summary>
    /// Query the database for a single instance of a reference object using the passed selectStatement and parameterObject. If no instance is found in the database, null is returned.
    /// <para/>
    /// The values of parameterObject must correspond to the mapping parameters of the selectStatement, and the result should be a single instance of the reference type R.
    /// </summary>
    /// <remarks>
    /// Available changes to the database after BeginTransaction will NOT be reflected by this query until CommitTransaction is called.
    /// <para/>
    /// selectStatement must be mapped by a database mapping file to a select SQL query in the database.
    /// </remarks>
    /// <typeparam name="P">The type of the parameer object passed in parameterObject.</typeparam>
    /// <typeparam name="R">The return type of the query.</typeparam>
    /// <param name="selectStatement">The mapping name for the sql select statement to be queried.</param>
    /// <param name="parameterObject">The values in parameterObject will act on the query conditions established in selectStatement.</param>
    /// <returns>an instance of R, or null if no instance could be found in the database.</returns>
    public R Select<P, R>(string selectStatement, P parameterObject)
    {
      // parameterObject is handed to the mapper unchanged. P only types the argument.
      return Mapper.Instance().QueryForObject<R>(selectStatement, parameterObject);
    }

    /// <summary>
    /// Query the database for a single instance of a reference object using the passed selectStatement and parameterObject. If no instance is found in the database, null is returned.
    /// <para/>
    /// The values of parameterObject must correspond to the mapping parameters of the selectStatement, and the result should be a single instance of the reference type R.
    /// </summary>
    /// <remarks>
    /// Available changes to the database after BeginTransaction will NOT be reflected by this query until CommitTransaction is called.
    /// <para/>
    /// selectStatement must be mapped by a database mapping file to a select SQL query in the database.
    /// </remarks>
    /// <typeparam name="R">The return type of the query.</typeparam>
    /// <param name="selectStatement">The mapping name for the sql select statement to be queried.</param>
    /// <returns>an instance of R, or null if no instance could be found in the database.</returns>
    public R Select<R>(string selectStatement)
    {
      // A null parameter object is passed, so the mapped statement must need no parameters.
      return Mapper.Instance().QueryForObject<R>(selectStatement, null);
    }
    
    /// <summary>
    /// Query the database for a list of reference object instances, using the passed selectStatement and parameterObject.
    /// <para/>
    /// The values of parameterObject must correspond to the mapping parameters of the selectStatement, and the results will be a list of objects of reference type R.
    /// </summary>
    /// <remarks>
    /// Note also: Available changes to the database after BeginTransaction will NOT be reflected by this query until CommitTransaction is called.
    /// <para/>
    /// selectStatement must be mapped by a database mapping file to a select SQL query in the database.
    /// </remarks>
    /// <typeparam name="P">The type of the parameer object passed in parameterObject.</typeparam>
    /// <typeparam name="R">The return type of the query.</typeparam>
    /// <param name="selectStatement">The mapping name for the sql select statement to be queried.</param>
    /// <param name="parameterObject">The values in parameterObject will act on the query conditions established in selectStatement.</param>
    /// <returns>a list of zero or more instances of R, depending on the query condition specified.</returns>
    public List<R> SelectList<P, R>(string selectStatement, P parameterObject)
    {
      // The mapper's result is copied into a new List<R>, so the caller owns the returned list.
      return new List<R>(Mapper.Instance().QueryForList<R>(selectStatement, parameterObject));
    }

    /// <summary>
    /// Query the database for a list of all reference object instances of the type R, using the passed selectStatement with no additional parameters.
    /// </summary>
    /// <remarks>
    /// Note also: Available changes to the database after BeginTransaction will NOT be reflected by this query until CommitTransaction is called.
    /// <para/>
    /// selectStatement must be mapped by a database mapping file to a select SQL query in the database.
    /// </remarks>
    /// <typeparam name="R">The return type of the query.</typeparam>
    /// <param name="selectStatement">The mapping name for the sql select statement to be queried.</param>
    /// <returns>a list of zero or more instances of R, depending on the query condition specified.</returns>
    public List<R> SelectList<R>(string selectStatement)
    {
      // The mapped statement receives no parameter object.
      return new List<R>(Mapper.Instance().QueryForList<R>(selectStatement, null));
    }

    /// <summary>
    /// Determines if an object with the specified parameters exists in the database.
    /// </summary>
    /// <remarks>
    /// This method only makes sense for mapping parameters that are primary keys in the database.
    /// </remarks>
    /// <param name="existsStatement">The database mapping for the SQL exists statement (a SELECT statement with a WHERE clause only retrieving primary key values, returning 1 if it matches).</param>
    /// <param name="existsObject">The complete parameter object that will be passed on for the ExistsStatement query - the values passed in the object must correspond to the parameters for the exists statement query.</param>
    /// <returns>True if an object exists in the database with the parameters specified.</returns>
    public bool Exists(string existsStatement, object existsObject)
    {
      // The mapped statement must return an integer. Any value above zero counts as existing, not
      // only exactly 1.
      return Mapper.Instance().QueryForObject<int>(existsStatement, existsObject) > 0;
    }

    /// <summary>
    /// Performs a mapped SQL Delete statement using the specified deleteObject.
    /// </summary>
    /// <param name="deleteStatement">The database mapping for the SQL delete statement (a DELETE statement with a WHERE clause only retrieving primary key values, returning 1 if it matches).</param>
    /// <param name="deleteObject">The values in deleteObject must correspond to the parameters for the delete statement mapping.</param>
    /// <returns>The number of rows affected by the delete - ideally should be 1, unless multiple matching rows are found.</returns>
    public int Delete(string deleteStatement, object deleteObject)
    {
      // Returns the affected-row count as reported by the mapper.
      return Mapper.Instance().Delete(deleteStatement, deleteObject);
    }

    /// <summary>
    /// Performs a mapped SQL Update statement.
    /// </summary>
    /// <param name="updateStatement">The mapping name for the sql update statement.</param>
    /// <param name="updateObject">The values in updateObject will act on the update mapping conditions.</param>
    /// <returns>The result of a call to SqlMapper.Instance().Update() - see the iBatisNet source code for more information.</returns>
    public int Update(string updateStatement, object updateObject)
    {
      // Returns the mapper's update result unchanged.
      return Mapper.Instance().Update(updateStatement, updateObject);
    }

    /// <summary>
    /// Performs a mapped SQL Insert statement.
    /// </summary>
    /// <param name="insertStatement">The mapping name for the sql insert statement.</param>
    /// <param name="insertObject">The values in insertObject will be used to populate the insertStatement fields.</param>
    /// <returns>Returns the primary key of the newly inserted statement, if defined. Otherwise returns System.Object.</returns>
    public object Insert(string insertStatement, object insertObject)
    {
      // The result type depends on the mapping, so callers must cast it themselves.
      return Mapper.Instance().Insert(insertStatement, insertObject);
    }
 
    #endregion

    private readonly ILog log = LogManager.GetLogger(typeof(DBMapper));
  }
}
