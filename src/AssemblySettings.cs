/*
 * Loads key/value settings for an assembly from an XML file named after its code base plus
 * ".config", turning the first assemblySettings element into a dictionary with
 * DictionarySectionHandler. The indexer returns an empty string for an absent key or when nothing
 * loaded, since GetConfig swallows every error and returns null.
 */
using System.Xml;
using System.Reflection;
using System.Configuration;
using System.Collections;
using System.Runtime.CompilerServices;

public class AssemblySettings
{
  private IDictionary	settings;

  /// <summary>
  /// NoInlining keeps GetCallingAssembly pointing at this constructor's real caller.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public AssemblySettings()
   : this(Assembly.GetCallingAssembly())
  { }

  public AssemblySettings(Assembly asm)
  {
    settings = GetConfig(asm);
  }

  public string this[string key]
  {
    get
    {
      string	rv = null;

      if (settings != null)
	rv = settings[key] as string;

      return (rv == null) ? "" : rv;
    }
  }

  public static IDictionary GetConfig()
  {
    return GetConfig(Assembly.GetCallingAssembly());
  }

  public static IDictionary GetConfig(Assembly asm)
  {
    try
      {
	string		file	= asm.CodeBase + ".config";
	XmlDocument	doc	= new XmlDocument();
	XmlTextReader	reader	= new XmlTextReader(file);

	reader.XmlResolver	= null;
	doc.Load(reader);

	XmlNodeList	nodes	= doc.GetElementsByTagName("assemblySettings");

	foreach (XmlNode node in nodes)
	  if (node.LocalName == "assemblySettings")
	    return new DictionarySectionHandler().Create(null, null, node) as IDictionary;
      }
    catch
      { }

    return null;
  }
}
