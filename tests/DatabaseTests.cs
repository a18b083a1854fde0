using System;
using System.Collections;
using System.Data;
using System.IO;
using ObdaRa.Utils;
using Xunit;

/// <summary>
/// DBConnection on a database file that does not exist yet: it is created with the schema (hstorage.sql)
/// on first open, as on a first start.
/// </summary>
public class DatabaseTests
{
    /// <summary>
    /// One database file is shared by every test in this class, so each test uses its own partner
    /// and user names.
    /// </summary>
    static readonly DBConnection db;

    static DatabaseTests()
    {
        TestEnvironment.ConfigureDatabase();
        db = DBConnection.Instance;
    }

    /// <summary>
    /// The texts are sorted so that the comparisons do not depend on the order the rows come back
    /// in.
    /// </summary>
    static string[] Texts(DataTable dt)
    {
        string[] texts = new string[dt.Rows.Count];
        for (int i = 0; i < texts.Length; i++)
            texts[i] = (string)dt.Rows[i]["Messages"];
        Array.Sort(texts);
        return texts;
    }

    [Fact]
    public void ChatHistoryIsStoredReadAndDeletedPerPartner()
    {
        // The timestamps are a minute apart, so removing by the text of one date matches a single
        // row for a partner.
        DateTime t1 = new DateTime(2024, 5, 1, 10, 0, 1), t2 = t1.AddMinutes(1), t3 = t1.AddMinutes(2);
        db.AddMessage("alice", "bob", "hi bob", t1, false);
        db.AddMessage("alice", "bob", "hello alice", t2, true);
        db.AddMessage("alice", "bob", "how are you", t3, false);
        db.AddMessage("alice", "carol", "hi carol", t1, false);

        Assert.Equal(new[] { "hello alice", "hi bob", "how are you" }, Texts(db.GetAllMessages("alice", "bob")));
        DataTable inMsgs = db.GetInMessages("alice", "bob");
        Assert.Equal(new[] { "hello alice" }, Texts(inMsgs));
        Assert.True((bool)inMsgs.Rows[0]["IsIncomming"]);
        // The date is kept as text in DateTime.ToString() form, so it follows the current culture.
        Assert.Equal(t2.ToString(), inMsgs.Rows[0]["Date"]);
        Assert.Equal(new[] { "hi bob", "how are you" }, Texts(db.GetOutMessages("alice", "bob")));

        // Only the removed message's partner is affected: the other partner's row has the same
        // time t1 and is still there below.
        db.RemoveMessage("alice", "bob", t1.ToString());
        Assert.Equal(new[] { "hello alice", "how are you" }, Texts(db.GetAllMessages("alice", "bob")));
        // With true, only the incoming row goes and the outgoing rows stay.
        db.RemoveAllMessages("alice", "bob", true);
        Assert.Equal(new[] { "how are you" }, Texts(db.GetAllMessages("alice", "bob")));
        db.RemoveAllMessages("alice", "bob");
        Assert.Empty(Texts(db.GetAllMessages("alice", "bob")));
        Assert.Equal(new[] { "hi carol" }, Texts(db.GetAllMessages("alice", "carol")));
    }

    [Fact]
    public void HistoryFlagIsSetChangedAndReadPerPartner()
    {
        // A partner with no row reads as false.
        Assert.False(db.GetHistoryFlag("dave"));
        db.SetHistoryFlag("dave", true);
        Assert.True(db.GetHistoryFlag("dave"));
        // The second set finds the row already there and updates it.
        db.SetHistoryFlag("dave", false);
        Assert.False(db.GetHistoryFlag("dave"));
        db.SetHistoryFlag("erin", true);
        Assert.True(db.GetHistoryFlag("erin"));
        Assert.False(db.GetHistoryFlag("dave"));
    }

    [Fact]
    public void RememberedUsersAreSavedUpdatedAndRemoved()
    {
        db.SetUser("frank", new PackPswd("one"));
        db.SetUser("grace", new PackPswd("two"));
        // Saving a remembered user again replaces the password rather than adding a second row.
        db.SetUser("frank", new PackPswd("three"));
        Hashtable users = db.GetUsers();
        Assert.Equal("three", ((PackPswd)users["frank"]).Pswd);
        Assert.Equal("two", ((PackPswd)users["grace"]).Pswd);

        db.RemoveUser("frank");
        users = db.GetUsers();
        Assert.False(users.ContainsKey("frank"));
        Assert.True(users.ContainsKey("grace"));
    }
}
