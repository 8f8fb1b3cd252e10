/*
 * Checks how RecycleRecord classifies the models it is built from, and how its static list
 * comparison matches records by identifier alone.
 */
using System.Collections.Generic;
using Business.BusinessModel;
using Business.Enum;
using Xunit;

public class RecycleRecordTests
{
    [Fact]
    public void RecordsOfAFolderAMapAndAWorkspace()
    {
        // A folder map becomes a Group record and keeps the map's name, while an item map becomes
        // a File record.
        RecycleRecord group = new RecycleRecord(new MapModel { Name = "folder", FileType = MMMapType.Folder });
        RecycleRecord file = new RecycleRecord(new MapModel { Name = "map", FileType = MMMapType.Item });
        // A workspace becomes a Project record, and its identifier is copied across.
        RecycleRecord project = new RecycleRecord(new WorkSpaceModel { identifier = "ws", name = "space" });

        Assert.Equal(RecycleRecordType.Group, group.type);
        Assert.Equal("folder", group.name);
        Assert.Equal(RecycleRecordType.File, file.type);
        Assert.Equal(RecycleRecordType.Project, project.type);
        Assert.Equal("ws", project.identifier);
    }

    [Fact]
    public void CompairRecordListMatchesByIdentifier()
    {
        RecycleRecord a = new RecycleRecord { identifier = "a" };
        RecycleRecord b = new RecycleRecord { identifier = "b" };
        RecycleRecord c = new RecycleRecord { identifier = "c" };

        // Order and instance do not matter: a fresh record with identifier "a" still matches a.
        Assert.True(RecycleRecord.CompairRecordList(new List<RecycleRecord> { a, b }, new List<RecycleRecord> { b, new RecycleRecord { identifier = "a" } }));
        Assert.False(RecycleRecord.CompairRecordList(new List<RecycleRecord> { a, b }, new List<RecycleRecord> { a, c }));
        // Lists of different lengths fail, and a null first list yields false rather than
        // throwing.
        Assert.False(RecycleRecord.CompairRecordList(new List<RecycleRecord> { a }, new List<RecycleRecord> { a, b }));
        Assert.False(RecycleRecord.CompairRecordList(null, new List<RecycleRecord>()));
    }
}
