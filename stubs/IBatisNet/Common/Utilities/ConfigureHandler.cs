// Stand-in for iBATIS.NET (which no registry serves): the handler called when a watched mapping file changes.
namespace IBatisNet.Common.Utilities
{
  /// <summary>
  /// Called when a file of the mapping changes.
  /// </summary>
  /// <param name="obj">What the watcher passes on; the stand-in passes null.</param>
  public delegate void ConfigureHandler(object obj);
}
