/*
 * Drives DataMod end to end. Connect opens a connection and fails the test if OpenDBServer shows
 * any dialog. Each test then reads rows into dtResult with OpenMySqlQuery, changes or adds rows
 * there, and sends them back with UpdateMySqlTable. Found reads through a second DataMod, so it
 * counts what the server holds rather than DM's table.
 */
using System.Data;
using CalroNia;
using MySql.Data.MySqlClient;
using Xunit;

// Runs against the update server that tests/run.sh starts (stubs/update-server.sh). Values go as
// parameters or through dtResult, not in the SQL; new keys come from NextPK.
public class DataModTests
{
    // App's queries, as App writes them
    private const string sClientQuery = "SELECT PK FROM CLIENT WHERE CLIENT_ID=@clientId AND WINTAX='Y' AND ACCOUNT_STATUS='Y'";
    private const string sFilesQuery = "SELECT * FROM program_version_update_files_2016 WHERE file_version > @fileVersion AND program_version_pk = @programVersionPk";

    private static DataMod Connect()
    {
        DataMod DM = new DataMod();
        bool bOpen = false;
        // Answer returns the text of every dialog the call showed, so an empty list means the
        // connection opened without any message.
        Assert.Empty(Dialogs.Answer(() => bOpen = DM.OpenDBServer(), "OK"));
        Assert.True(bOpen);
        return DM;
    }

    // adds a client with an id of its own, wintax and active; DM stays on its row
    private static string NewClient(DataMod DM)
    {
        int iPK = DataMod.NextPK("CLIENT");
        // The key was only just handed out by NextPK, so this select finds no row but gives
        // dtResult the CLIENT columns; the row added next is positional and must follow their
        // order.
        DM.OpenMySqlQuery("SELECT * FROM CLIENT WHERE PK=@pk", new MySqlParameter("@pk", iPK));
        DM.dtResult.Rows.Add(iPK, "CLIENT-" + iPK, "Y", "Y");
        DM.UpdateMySqlTable();
        return "CLIENT-" + iPK;
    }

    // how many clients App's query finds for the id
    private static int Found(string sClientID)
    {
        DataMod DM = Connect();
        DM.OpenMySqlQuery(sClientQuery, new MySqlParameter("@clientId", sClientID));
        return DM.dtResult.Rows.Count;
    }

    // adds files to the version, a file_version and a download_folder each
    private static void AddFiles(DataMod DM, int iVersionPK, params object[] oFiles)
    {
        DM.OpenMySqlQuery("SELECT * FROM program_version_update_files_2016");
        for (int i = 0; i < oFiles.Length; i += 2)
            DM.dtResult.Rows.Add(DataMod.NextPK("program_version_update_files_2016"), iVersionPK, oFiles[i], "Wintax.exe", oFiles[i + 1], "");
        DM.UpdateMySqlTable();
    }

    [Fact]
    public void ClientIsFoundByItsId()
    {
        Assert.Equal(1, Found(NewClient(Connect())));
        Assert.Equal(0, Found("OTHER-CLIENT"));
    }

    [Fact]
    public void EditedRowsAreWrittenBack()
    {
        DataMod DM = Connect();
        string sClientID = NewClient(DM);
        DataTable DT = DM.dtResult;
        DT.Rows[0]["ACCOUNT_STATUS"] = "N";
        // Setting ACCOUNT_STATUS to N makes App's query, which requires 'Y', miss the client.
        // Writing back again without an argument shows that dtResult still holds the same row.
        DM.UpdateMySqlTable(DT);
        Assert.Equal(0, Found(sClientID));

        DM.dtResult.Rows[0]["ACCOUNT_STATUS"] = "Y";
        DM.UpdateMySqlTable();
        Assert.Equal(1, Found(sClientID));
    }

    [Fact]
    public void NextPKCountsEachTableOnItsOwn()
    {
        DataMod DM = Connect();
        // This clears any counter row for NEW_TABLE so that the check below sees a table with no
        // count yet.
        DM.OpenMySqlQuery("SELECT * FROM PK_COUNTER WHERE TABLE_NAME=@tableName", new MySqlParameter("@tableName", "NEW_TABLE"));
        foreach (DataRow row in DM.dtResult.Rows)
            row.Delete();
        DM.UpdateMySqlTable(DM.dtResult);

        int iFirst = DataMod.NextPK("CLIENT");
        Assert.Equal(iFirst + 1, DataMod.NextPK("CLIENT"));
        // A table with no counter row starts at 1, while CLIENT's count goes up by one per call.
        Assert.Equal(1, DataMod.NextPK("NEW_TABLE"));
    }

    [Fact]
    public void PatchFilesNewerThanTheVersionAreListed()
    {
        DataMod DM = Connect();
        // The key is drawn only so that no other test's files share this version.
        int iVersionPK = DataMod.NextPK("program_version_update_2016");
        AddFiles(DM, iVersionPK, 1.0, "", 1.5, "", 2.0, "Forms");

        // Files 1.0, 1.5 and 2.0 are stored. Being newer than 1.0 selects 1.5 and 2.0, and being
        // newer than 1.5 leaves only 2.0, whose folder is Forms.
        DM.OpenMySqlQuery(sFilesQuery, new MySqlParameter("@fileVersion", 1.0), new MySqlParameter("@programVersionPk", iVersionPK.ToString()));
        Assert.Equal(2, DM.dtResult.Rows.Count);
        DM.OpenMySqlQuery(sFilesQuery, new MySqlParameter("@fileVersion", 1.5), new MySqlParameter("@programVersionPk", iVersionPK.ToString()));
        Assert.Equal(1, DM.dtResult.Rows.Count);
        Assert.Equal("Forms", DM.dtResult.Rows[0]["download_folder"]);
    }

    [Fact]
    public void StatementIsRun()
    {
        DataMod DM = Connect();
        // This adds a row first, so the DELETE has something to remove.
        AddFiles(DM, 0, 1.0, "");
        DM.ExecuteMySqlNonQuery("DELETE FROM program_version_update_files_2016");
        DM.OpenMySqlQuery("SELECT COUNT(*) FROM program_version_update_files_2016");
        // MySQL returns COUNT(*) as a 64-bit integer, so the expected value must be the long 0L; a
        // boxed int 0 would not be equal.
        Assert.Equal(0L, DM.dtResult.Rows[0][0]);
    }
}
