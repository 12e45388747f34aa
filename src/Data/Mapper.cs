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
    private static volatile ISqlMapper _mapper;
    private static object _lockObject = new object();

    internal Mapper() { }

    protected static void Configure(object obj)
    {
      _mapper = null;
    }

    protected static void InitMapper()
    {
      AssemblySettings a = new AssemblySettings();
      ConfigureHandler h = new ConfigureHandler(Configure);
      DomSqlMapBuilder d = new DomSqlMapBuilder();
      _mapper = d.ConfigureAndWatch(a["SqlMap.config.dir"], h);
    }

    internal static ISqlMapper Instance()
    {
      if (_mapper == null)
      {
        lock (_lockObject)
        {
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
