using System;
using Data;

namespace Example
{
  /// <summary>
  /// A zone row of the example's database.
  /// </summary>
  public class Zone
  {
    /// <summary>
    /// Gets or sets the zone's key.
    /// </summary>
    public long		Id	{ get; set; }
    /// <summary>
    /// Gets or sets the zone's name.
    /// </summary>
    public string	Name	{ get; set; }
  }

  /// <summary>
  /// Writes a small matrix file and reads it back, then stores zones through DBMapper and lists them.
  /// </summary>
  public class Program
  {
    /// <summary>
    /// Runs the example in the working directory.
    /// </summary>
    public static void Main()
    {
      string[]	names	= { "Time", "Cost" };

      using (MatrixWriter writer = new MatrixWriter("example.mat", 3, names.Length, names))
	for (int mat = 0; mat < names.Length; mat++)
	{
	  writer[names[mat], 1]	= new double[] { 1 + mat, 2 + mat, 3 + mat };
	  for (int zone = 2; zone <= 3; zone++)
	    writer[zone]	= new double[] { zone * 10 + mat, zone * 10 + 1 + mat, zone * 10 + 2 + mat };
	}

      using (Matrix matrix = new Matrix("example.mat"))
	foreach (string name in matrix.MatrixNames)
	{
	  Console.WriteLine("{0} zone 1: {1}", name, string.Join(" ", matrix[name, 1]));
	  for (int zone = 2; zone <= matrix.NumZones; zone++)
	    Console.WriteLine("{0} zone {1}: {2}", matrix.CurrentMatrixName, zone, string.Join(" ", matrix[zone]));
	}

      IDBPersist	db	= new DBMapper();
      db.Update("CreateZoneTable", null);
      db.Delete("DeleteZones", null);
      foreach (string name in new[] { "North", "South", "East" })
	db.Insert("InsertZone", new Zone { Name = name });

      foreach (Zone zone in db.SelectList<Zone>("SelectZones"))
	Console.WriteLine("Stored zone {0}: {1}", zone.Id, zone.Name);
    }
  }
}
