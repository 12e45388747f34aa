// Stand-in for iBATIS.NET (which no registry serves): keeps each thread's session.
using System.Threading;
using IBatisNet.Common;
using IBatisNet.Common.Transaction;

namespace IBatisNet.DataMapper.SessionStore
{
  /// <summary>
  /// Holds one session a thread.
  /// </summary>
  public class ThreadSessionStore
  {
    private ThreadLocal<Session>	sessions	= new ThreadLocal<Session>();

    /// <summary>
    /// Gets this thread's session, or null when none is started.
    /// </summary>
    public Session	CurrentSession	{ get { return sessions.Value; } }

    /// <summary>
    /// Gets this thread's session, starting one on the data source when none is.
    /// </summary>
    public Session OpenSession(DataSource dataSource)
    {
      if (sessions.Value == null)
	sessions.Value	= new Session(dataSource);
      return sessions.Value;
    }
  }
}
