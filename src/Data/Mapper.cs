using IBatisNet.DataMapper;
using IBatisNet.DataMapper.Configuration;
using IBatisNet.Common;
using IBatisNet.Common.Utilities;

namespace Data
{
  /// <summary>
  /// Class to conceal the iBatisNet source code so that we can replace iBatisNet with another tool later, if we want to.
  /// </summary>
  class Mapper
  {
    /// <summary>
    /// volatile, so that the unlocked null check in Instance reads the latest reference, including
    /// the null that Configure writes from the watcher's thread.
    /// </summary>
    private static volatile ISqlMapper _mapper;
    private static object _lockObject = new object();

    internal Mapper() { }

    protected static void Configure(object obj)
    {
      // Dropping the mapper makes the next Instance call build a new one from the changed files.
      _mapper = null;
    }

    protected static void InitMapper()
    {
      AssemblySettings settings = new AssemblySettings();
      ConfigureHandler handler = new ConfigureHandler(Configure);
      DomSqlMapBuilder builder = new DomSqlMapBuilder();
      _mapper = builder.ConfigureAndWatch(settings["SqlMap.config.dir"], handler);
    }

    internal static ISqlMapper Instance()
    {
      if (_mapper == null)
      {
        lock (_lockObject)
        {
          // Checked again under the lock, so that two threads that both saw null build only one
          // mapper.
          if (_mapper == null)
          {
            InitMapper();
          }
        }
      }
      return _mapper;
    }
  }
}
