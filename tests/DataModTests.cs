using System.Data;
using CalroNia;
using MySql.Data.MySqlClient;
using Xunit;

// Runs against the update server that tests/run.sh starts (stubs/update-server.sh).
public class DataModTests
{
    private const string sClientQuery = "SELECT PK FROM CLIENT WHERE CLIENT_ID=@clientId AND WINTAX='Y' AND ACCOUNT_STATUS='Y'";

    private static DataMod Connect()
    {
        DataMod DM = new DataMod();
        bool bOpen = false;
        Assert.Empty(Dialogs.Answer(() => bOpen = DM.OpenDBServer(), "OK"));
        Assert.True(bOpen);
        return DM;
    }

    [Fact]
    public void ClientIsFoundByItsId()
    {
        DataMod DM = Connect();
        DM.ExecuteMySqlNonQuery("DELETE FROM CLIENT WHERE CLIENT_ID='FOUND-CLIENT'");
        DM.ExecuteMySqlNonQuery("INSERT INTO CLIENT (PK, CLIENT_ID, WINTAX, ACCOUNT_STATUS) VALUES (NEXTVALUE('CLIENT'), 'FOUND-CLIENT', 'Y', 'Y')");

        DM.OpenMySqlQuery(sClientQuery, new MySqlParameter("@clientId", "FOUND-CLIENT"));
        Assert.Equal(1, DM.dtResult.Rows.Count);
        DM.OpenMySqlQuery(sClientQuery, new MySqlParameter("@clientId", "OTHER-CLIENT"));
        Assert.Equal(0, DM.dtResult.Rows.Count);
        DM.OpenMySqlQuery("SELECT CLIENT_ID FROM CLIENT WHERE CLIENT_ID='FOUND-CLIENT'");
        Assert.Equal("FOUND-CLIENT", DM.dtResult.Rows[0]["CLIENT_ID"]);
    }

    [Fact]
    public void EditedRowsAreWrittenBack()
    {
        DataMod DM = Connect();
        DM.ExecuteMySqlNonQuery("DELETE FROM CLIENT WHERE CLIENT_ID='EDITED-CLIENT'");
        DM.ExecuteMySqlNonQuery("INSERT INTO CLIENT (PK, CLIENT_ID, WINTAX, ACCOUNT_STATUS) VALUES (NEXTVALUE('CLIENT'), 'EDITED-CLIENT', 'Y', 'Y')");

        DM.OpenMySqlQuery("SELECT * FROM CLIENT WHERE CLIENT_ID=@clientId", new MySqlParameter("@clientId", "EDITED-CLIENT"));
        DM.dtResult.Rows[0]["ACCOUNT_STATUS"] = "N";
        DM.UpdateMySqlTable();
        DM.OpenMySqlQuery(sClientQuery, new MySqlParameter("@clientId", "EDITED-CLIENT"));
        Assert.Equal(0, DM.dtResult.Rows.Count);

        DM.OpenMySqlQuery("SELECT * FROM CLIENT WHERE CLIENT_ID=@clientId", new MySqlParameter("@clientId", "EDITED-CLIENT"));
        DataTable DT = DM.dtResult;
        DT.Rows[0]["ACCOUNT_STATUS"] = "Y";
        DM.UpdateMySqlTable(DT);
        DM.OpenMySqlQuery(sClientQuery, new MySqlParameter("@clientId", "EDITED-CLIENT"));
        Assert.Equal(1, DM.dtResult.Rows.Count);
    }

    [Fact]
    public void NextPKCountsEachTableOnItsOwn()
    {
        Connect().ExecuteMySqlNonQuery("DELETE FROM PK_COUNTER WHERE TABLE_NAME='NEW_TABLE'");
        int iFirst = DataMod.NextPK("CLIENT");
        Assert.Equal(iFirst + 1, DataMod.NextPK("CLIENT"));
        Assert.Equal(1, DataMod.NextPK("NEW_TABLE"));
    }

    [Fact]
    public void PatchFilesNewerThanTheVersionAreListed()
    {
        // the queries that App and MainWindow run for the files of a newer version
        DataMod DM = Connect();
        DM.ExecuteMySqlNonQuery("DELETE FROM program_version_update_files_2016 WHERE program_version_pk=9001");
        DM.ExecuteMySqlNonQuery("INSERT INTO program_version_update_files_2016 (PK, program_version_pk, file_version, file_name, download_folder, link_url) VALUES " +
            "(NEXTVALUE('program_version_update_files_2016'), 9001, 1.0, 'Wintax.exe', '', 'http://localhost/1.0/Wintax.exe'), " +
            "(NEXTVALUE('program_version_update_files_2016'), 9001, 1.5, 'Wintax.exe', '', 'http://localhost/1.5/Wintax.exe'), " +
            "(NEXTVALUE('program_version_update_files_2016'), 9001, 2.0, 'Forms.dll', 'Forms', 'http://localhost/2.0/Forms.dll')");

        DM.OpenMySqlQuery("SELECT * FROM program_version_update_files_2016 WHERE file_version > @fileVersion AND program_version_pk = @programVersionPk",
            new MySqlParameter("@fileVersion", 1.0), new MySqlParameter("@programVersionPk", "9001"));
        Assert.Equal(2, DM.dtResult.Rows.Count);
        DM.OpenMySqlQuery("SELECT * FROM program_version_update_files_2016 WHERE file_version > 1.5 AND program_version_pk = 9001");
        Assert.Equal(1, DM.dtResult.Rows.Count);
        Assert.Equal("Forms", DM.dtResult.Rows[0]["download_folder"].ToString());
    }
}
