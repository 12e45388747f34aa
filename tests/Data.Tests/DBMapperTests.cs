/*
 * Runs DBMapper against the mapped statements beside the tests. xUnit builds a new instance for
 * each test, so the constructor recreates and empties the zone table first and every test starts
 * with no rows. The tests check settings lookup, mapping objects to rows, reads that see committed
 * data only, and a changed map file being picked up while the program runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Data;
using Xunit;

namespace Data.Tests
{
  /// <summary>
  /// A zone row of the tests' database.
  /// </summary>
  public class Zone
  {
    public long		Id	{ get; set; }
    public string	Name	{ get; set; }
  }

  /// <summary>
  /// Settings and mapped statements through DBMapper, with the SqlMap.config and Tests.xml beside the tests. One class, so they run one at a time.
  /// </summary>
  public class DBMapperTests
  {
    private IDBPersist	db	= new DBMapper();

    /// <summary>
    /// Runs before every test; tests rely on the empty table, such as Assert.Single and
    /// Assert.Empty below.
    /// </summary>
    public DBMapperTests()
    {
      db.Update("CreateZoneTable", null);
      db.Delete("DeleteZones", null);
    }

    [Fact]
    public void SettingsComeFromDataDllConfig()
    {
      AssemblySettings	settings	= new AssemblySettings(typeof(DBMapper).Assembly);

      Assert.Equal("SqlMap.config", settings["SqlMap.config.dir"]);
      // A missing key is expected to give an empty string, not to throw.
      Assert.Equal("", settings["No.such.key"]);
    }

    [Fact]
    public void StatementsMapObjectsToRows()
    {
      db.LoadOnly();
      // The insert returns the new key as an object, unboxed here as a long.
      long	north	= (long)db.Insert("InsertZone", new Zone { Name = "North" });
      db.Insert("InsertZone", new Zone { Name = "South" });

      Assert.Equal("North", db.Select<Zone, Zone>("SelectZone", new Zone { Id = north }).Name);
      // Id -1 matches no row, so Select is expected to give null instead of throwing.
      Assert.Null(db.Select<Zone, Zone>("SelectZone", new Zone { Id = -1 }));
      Assert.Equal(north, db.Select<Zone>("SelectFirstZone").Id);
      Assert.Equal(new[] { "North", "South" }, db.SelectList<Zone>("SelectZones").Select(zone => zone.Name));
      Assert.Equal("South", Assert.Single(db.SelectList<Zone, Zone>("SelectZonesNamed", new Zone { Name = "South" })).Name);
      Assert.True(db.Exists("ZoneExists", new Zone { Id = north }));
      Assert.False(db.Exists("ZoneExists", new Zone { Id = -1 }));

      Assert.Equal(1, db.Update("UpdateZone", new Zone { Id = north, Name = "Upper North" }));
      // Holds the old name so the next steps can show that Refresh overwrites it in place with the
      // stored row.
      Zone	stale	= new Zone { Id = north, Name = "North" };
      db.Refresh("SelectZone", stale);
      Assert.Equal("Upper North", stale.Name);
      Assert.Equal(1, db.Delete("DeleteZone", stale));
      // The row is already gone, so a second delete affects 0 rows.
      Assert.Equal(0, db.Delete("DeleteZone", stale));
    }

    [Fact]
    public void TransactionsCommitOrRollBack()
    {
      db.BeginTransaction();
      Assert.True(db.IsSessionStarted());
      db.Insert("InsertZone", new Zone { Name = "Dropped" });
      // The uncommitted insert is not listed, because selects see committed data only.
      Assert.Empty(db.SelectList<Zone>("SelectZones"));
      db.RollbackTransaction();
      Assert.Empty(db.SelectList<Zone>("SelectZones"));

      db.BeginTransaction();
      db.Insert("InsertZone", new Zone { Name = "Kept" });
      db.CommitTransaction();
      Assert.Equal("Kept", Assert.Single(db.SelectList<Zone>("SelectZones")).Name);
    }

    [Fact]
    public void ChangedMapFileIsReloaded()
    {
      string	map		= Path.Combine(AppContext.BaseDirectory, "Tests.xml");
      string	original	= File.ReadAllText(map);

      Assert.Equal("first map", db.Select<string>("MapVersion"));
      try
      {
	// Writing the map triggers its watcher, and the mapper reloads with the new text.
	Replace(map, original.Replace("first map", "changed map"));
	Assert.Equal("changed map", WaitForMapVersion("changed map"));
      }
      finally
      {
	// Restores the map and waits for it, so later tests see "first map" again.
	Replace(map, original);
	WaitForMapVersion("first map");
      }
    }

    private static void Replace(string file, string text)
    {
      // Writes a sibling file and renames it over the map, so the watcher never sees a
      // half-written map.
      File.WriteAllText(file + ".new", text);
      File.Move(file + ".new", file, true);
    }

    private string WaitForMapVersion(string version)
    {
      // Polls at most 100 times at 100 ms, about 10 seconds. It returns the last value read even
      // on timeout, so the caller's assert shows what was found.
      for (int i = 0; i < 100 && db.Select<string>("MapVersion") != version; i++)
	Thread.Sleep(100);
      return db.Select<string>("MapVersion");
    }
  }
}
