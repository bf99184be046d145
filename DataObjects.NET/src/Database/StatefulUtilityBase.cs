using System;
using System.Data;
using System.Data.SqlClient;
using DataObjects.NET;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Base class for schema-related operations
  /// such as <see cref="Extractor">schema extraction</see> or
  /// <see cref="JointPersister">syncronization with database</see>.
  /// </summary>
  public abstract class StatefulUtilityBase : MarshalByRefObject
  {
    // Fields

    Driver driver;
    Session session;

    IDbConnection connection;
    IDbTransaction transaction;


    // Properties

    /// <summary>
    /// Gets <see cref="Database.Driver"/> associated with this instance.
    /// </summary>
    public Driver Driver
    {
      get { return driver; }
    }

    /// <summary>
    /// Gets the database connection associated with this instance.
    /// </summary>
    public IDbConnection Connection
    {
      get { 
        // When a session is present, its current real connection always wins, and the stored
        // connection is ignored.
        if (session!=null)
          return session.InternalRealConnection;
        else
          return connection;
      }
    }

    /// <summary>
    /// Gets the transaction associated with this instance.
    /// </summary>
    public IDbTransaction Transaction
    {
      get { return transaction; }
    }

    /// <summary>
    /// Gets the session associated with this instance.
    /// </summary>
    public Session Session
    {
      get { return session; }
    }


    /// <summary>
    /// Creates a command bound to the connection and transaction of this instance.
    /// </summary>
    protected virtual IDbCommand CreateCommand()
    {
      var result = Connection.CreateCommand();
      // Only the transaction passed to the constructor is attached here, so for a session-bound
      // instance it is null. EnsureCommandValid attaches the session's real transaction instead.
      if (Transaction!=null)
        result.Transaction = Transaction;
      // Every command gets a fixed 60-second timeout. Subclasses that need another value override
      // CreateCommand.
      result.CommandTimeout = 60;
      return result;
    }

    /// <summary>
    /// Ensures the command is valid: its transaction and connection are set correctly.
    /// </summary>
    protected void EnsureCommandValid(IDbCommand command)
    {
      // The connection is reassigned only when it differs, so a command that is already bound is
      // left untouched.
      if (!ReferenceEquals(command.Connection, Connection))
        command.Connection = Connection;
      // This needs a session. Session is null for instances built from a connection, so calling
      // this there throws NullReferenceException.
      var sessionTransaction = Session.transaction;
      if (sessionTransaction != null && sessionTransaction.realTransaction != null && !ReferenceEquals(sessionTransaction.realTransaction, command.Transaction))
        command.Transaction = sessionTransaction.realTransaction;
    }

    // Constructors

    /// <summary>
    /// Initializes the instance of <see cref="StatefulUtilityBase"/> class.
    /// </summary>
    /// <param name="driver">The driver.</param>
    /// <param name="session">The session.</param>
    public StatefulUtilityBase(Driver driver, Session session)
    {
      // Only driver is checked, so session, connection and transaction may all be null.
      if (driver == null)
        throw new ArgumentNullException("driver");
      this.driver = driver;
      this.session = session;
    }

    /// <summary>
    /// Initializes the instance of <see cref="StatefulUtilityBase"/> class.
    /// </summary>
    /// <param name="driver">The driver.</param>
    /// <param name="connection">The connection.</param>
    public StatefulUtilityBase(Driver driver, IDbConnection connection)
    {
      if (driver == null)
        throw new ArgumentNullException("driver");
      this.driver = driver;
      this.connection = connection;
    }

    /// <summary>
    /// Initializes the instance of <see cref="StatefulUtilityBase"/> class.
    /// </summary>
    /// <param name="driver">The driver.</param>
    /// <param name="connection">The connection.</param>
    /// <param name="transaction">The transaction.</param>
    public StatefulUtilityBase(Driver driver, IDbConnection connection, IDbTransaction transaction)
    {
      if (driver == null)
        throw new ArgumentNullException("driver");
      this.driver = driver;
      this.connection = connection;
      this.transaction = transaction;
    }
  }
}
