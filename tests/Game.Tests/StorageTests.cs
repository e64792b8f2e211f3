/*
 * Exercises the static save helpers of StorageManagerImplementation in a unique temporary
 * directory, writing numbered copies of a save along with info that holds a hash and a count.
 * Reads return the copies ordered by count, highest first. A copy whose check file is damaged
 * comes back unloaded, and copying or deleting a save works on all of its copies.
 */
using System.IO;
using Xunit;
using Zenmetor.StorageManagerInternals;

public class StorageTests
{
    /// <summary>
    /// A new GUID for each test class instance keeps repeated or parallel runs from sharing files.
    /// </summary>
    readonly string mDir = Path.Combine(Path.GetTempPath(), "storage-" + System.Guid.NewGuid().ToString("N"));

    // The layout StorageManagerImplementation keeps: "<dir>/game.sav" has its copies in "<dir>/game.sav.dir".
    string Copy(string save, int index)
    {
        return Path.Combine(mDir, save + ".sav.dir", save + index + ".sav");
    }

    /// <summary>
    /// Writes two bytes of fill as copy number index and records its info with a 32-byte hash whose
    /// first byte is fill, so later reads can tell copies apart by hash[0].
    /// </summary>
    void Write(string save, int index, byte fill, int count)
    {
        StorageManagerImplementation.WriteFile(Copy(save, index), new byte[] { fill, fill });
        var hash = new byte[32];
        hash[0] = fill;
        Assert.True(StorageManagerImplementation.WriteSaveFileInfo(new StorageManagerImplementation.SaveFileInfo(Copy(save, index), hash, count)));
    }

    [Fact]
    public void SavesAreWrittenReadInCountOrderCopiedAndDeleted()
    {
        string game = Path.Combine(mDir, "game.sav");
        Write("game", 0, 7, 3);
        Write("game", 1, 9, 4);

        // Copy 1 has the higher count, 4, so it comes ahead of copy 0 with count 3.
        var infos = StorageManagerImplementation.ReadSaveFileInfo(game);
        Assert.Equal(new[] { 4, 3 }, new[] { infos[0].count, infos[1].count });
        Assert.Equal(Copy("game", 1), infos[0].filepath);
        Assert.Equal(9, infos[0].hash[0]);

        string other = Path.Combine(mDir, "other.sav");
        // CopySave names the copies after the target save and keeps their contents and counts.
        StorageManagerImplementation.CopySave(game, other);
        Assert.Equal(new byte[] { 9, 9 }, StorageManagerImplementation.ReadFile(Copy("other", 1)));
        Assert.Equal(4, StorageManagerImplementation.ReadSaveFileInfo(other)[0].count);
        Assert.Equal(Copy("other", 1), StorageManagerImplementation.ReadSaveFileInfo(other)[0].filepath);

        // Deleting removes the copies directory, after which every info entry read for that save
        // is unloaded.
        StorageManagerImplementation.DeleteSave(game);
        Assert.False(Directory.Exists(Path.Combine(mDir, "game.sav.dir")));
        Assert.All(StorageManagerImplementation.ReadSaveFileInfo(game), info => Assert.False(info.loaded));
        Directory.Delete(mDir, true);
    }

    [Fact]
    public void DamagedCheckFileIsNotLoadedAndAShortHashIsNotWritten()
    {
        Write("game", 0, 7, 5);
        // A three-byte check file for copy 1 is not valid info: copy 0 loads, while copy 1 reads
        // as unloaded with count 0. A 4-byte hash, shorter than the 32 used above, is refused on
        // write.
        File.WriteAllBytes(Copy("game", 1) + ".check", new byte[] { 1, 2, 3 });

        var infos = StorageManagerImplementation.ReadSaveFileInfo(Path.Combine(mDir, "game.sav"));
        Assert.True(infos[0].loaded);
        Assert.False(infos[1].loaded);
        Assert.Equal(0, infos[1].count);
        Assert.False(StorageManagerImplementation.WriteSaveFileInfo(new StorageManagerImplementation.SaveFileInfo(Copy("game", 0), new byte[4], 1)));
        Directory.Delete(mDir, true);
    }
}
