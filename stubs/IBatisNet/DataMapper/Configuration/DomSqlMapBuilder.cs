// Stand-in for iBATIS.NET (which no registry serves): reads SqlMap.config and its map files, and watches them for changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using IBatisNet.Common;
using IBatisNet.Common.Utilities;
using IBatisNet.DataMapper.Scope;

namespace IBatisNet.DataMapper.Configuration
{
  /// <summary>
  /// Builds the mapper from SqlMap.config: &lt;dataSource connectionString="..."/&gt; and one &lt;sqlMap resource="..."/&gt; a map file,
  /// each statement of which is a &lt;select&gt;, &lt;insert&gt;, &lt;update&gt; or &lt;delete&gt; with an id and its SQL.
  /// </summary>
  public class DomSqlMapBuilder
  {
    /// <summary>
    /// Only these four element names become statements in this stub, whereas iBATIS.NET also maps
    /// statement and procedure elements.
    /// </summary>
    private static readonly string[]		kinds		= { "select", "insert", "update", "delete" };
    private static readonly List<FileSystemWatcher>	watchers	= new List<FileSystemWatcher>();

    /// <summary>
    /// Builds the mapper from the SqlMap.config at resource (relative to the base directory) and calls configureDelegate when it or a map file changes.
    /// </summary>
    public ISqlMapper ConfigureAndWatch(string resource, ConfigureHandler configureDelegate)
    {
      List<string>				files		= new List<string> { Path.Combine(AppContext.BaseDirectory, resource) };
      Dictionary<string, MappedStatement>	statements	= new Dictionary<string, MappedStatement>();
      XmlDocument				config		= Load(files[0]);

      foreach (XmlElement sqlMap in config.GetElementsByTagName("sqlMap"))
      {
	files.Add(Path.Combine(AppContext.BaseDirectory, sqlMap.GetAttribute("resource")));
	foreach (XmlElement element in Load(files[files.Count - 1]).GetElementsByTagName("*"))
	  if (Array.IndexOf(kinds, element.LocalName) >= 0)
	    statements[element.GetAttribute("id")] = new MappedStatement(element.InnerText);
      }
      Watch(files, configureDelegate);

      XmlElement	dataSource	= (XmlElement)config.GetElementsByTagName("dataSource")[0];
      return new SqlMapper(new DataSource(dataSource.GetAttribute("connectionString")), statements);
    }

    private static XmlDocument Load(string file)
    {
      XmlDocument	doc	= new XmlDocument();
      doc.Load(file);
      return doc;
    }

    private static void Watch(List<string> files, ConfigureHandler configureDelegate)
    {
      lock (watchers)
      {
	foreach (FileSystemWatcher old in watchers)
	  old.Dispose();
	watchers.Clear();

	foreach (string file in files)
	{
	  FileSystemWatcher	watcher	= new FileSystemWatcher(Path.GetDirectoryName(file), Path.GetFileName(file));
	  watcher.Changed	+= (sender, e) => configureDelegate(null);
	  watcher.Created	+= (sender, e) => configureDelegate(null);
	  watcher.Renamed	+= (sender, e) => configureDelegate(null);
	  watcher.EnableRaisingEvents	= true;
	  watchers.Add(watcher);
	}
      }
    }
  }
}
