using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;

using MySql.Data.MySqlClient;


namespace CalroNia
{
    /// <summary>
    /// Each instance holds one connection and the result of its last query. Every query replaces
    /// dsMySql and the adapter, so read the results before the next call.
    /// </summary>
    public class DataMod
    {
        static public string sServer;
        public MySqlConnection dbMySql;
        public MySqlDataAdapter dbMySqlAdapter;
        public DataSet dsMySql;

        #region MySQL
        /// <summary>
        /// Open the database: there are two options. This uses master, as this only wants to connect to the core database!
        /// </summary>
        /// <returns></returns>
        public bool OpenDBServer()
        {
            bool result = false;
            //Builds connectionstring
            MySqlConnectionStringBuilder StringBuilder = new MySqlConnectionStringBuilder();
            StringBuilder.Database = "selnerel-update";
            // Required makes the connection fail rather than fall back to an unencrypted link.
            StringBuilder.SslMode = MySqlSslMode.Required;

            StringBuilder.Server = "update-server.example";
            StringBuilder.UserID = "patchUser";
            StringBuilder.Password = "<DB_PASSWORD>";

            // The connection is opened and closed at once only to test that the server is
            // reachable. The object is kept, and later Fill calls open and close it themselves.
            dbMySql = new MySqlConnection(StringBuilder.ToString());
            try
            {
                dbMySql.Open();
                result = true;
            }
            catch
            {
                SelnerelUtils.ShowMessage("Unable to connect to database server.");
            }

            dbMySql.Close();
            return result;
        }
        /// <summary>
        /// Run any query.
        /// </summary>
        /// <param name="sSQL"></param>
        public void OpenMySqlQuery(string sSQL)
        {
            MySqlCommand SQLcommand = new MySqlCommand();
            SQLcommand.CommandText = sSQL;
            SQLcommand.Connection = dbMySql;

            dbMySqlAdapter = new MySqlDataAdapter();
            dbMySqlAdapter.SelectCommand = SQLcommand;

            dsMySql = new DataSet();
            dbMySqlAdapter.Fill(dsMySql);
        }
        /// <summary>
        /// Run a query with bound parameters.
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="parameters"></param>
        public void OpenMySqlQuery(string sSQL, params MySqlParameter[] parameters)
        {
            MySqlCommand SQLcommand = new MySqlCommand();
            SQLcommand.CommandText = sSQL;
            SQLcommand.Connection = dbMySql;
            // parameters is null only when a caller passes null explicitly; a call with no
            // parameters gets an empty array.
            if (parameters != null)
                SQLcommand.Parameters.AddRange(parameters);

            dbMySqlAdapter = new MySqlDataAdapter();
            dbMySqlAdapter.SelectCommand = SQLcommand;

            dsMySql = new DataSet();
            dbMySqlAdapter.Fill(dsMySql);
        }
        public void ExecuteMySqlNonQuery(string sSQL)
        {
            MySqlCommand SQLcommand = new MySqlCommand();
            SQLcommand.CommandText = sSQL;
            SQLcommand.Connection = dbMySql;

            // ExecuteNonQuery needs an open connection, unlike Fill, and finally closes it even
            // when the command fails. OpenDBServer must have run first so dbMySql exists.
            dbMySql.Open();
            try
            {
                SQLcommand.ExecuteNonQuery();
            }
            finally
            {
                dbMySql.Close();
            }
        }
        /// <summary>
        /// Update the data sets.
        /// </summary>
        public void UpdateMySqlTable()
        {
            // The command builder derives the UPDATE from the last SelectCommand, so the preceding
            // query must select from a single table with a primary key.
            dbMySqlAdapter.UpdateCommand = new MySqlCommandBuilder(dbMySqlAdapter).GetUpdateCommand();
            dbMySqlAdapter.Update(dsMySql);
        }
        /// <summary>
        /// Update the data table itself
        /// </summary>
        /// <param name="DT"></param>
        public void UpdateMySqlTable(DataTable DT)
        {
            dbMySqlAdapter.UpdateCommand = new MySqlCommandBuilder(dbMySqlAdapter).GetUpdateCommand();
            dbMySqlAdapter.Update(DT);
        }
        /// <summary>
        /// Access to primary key, so we can track return values.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static int NextPK(string tableName)
        {
            string sSQL = "SELECT NEXTVALUE(@tableName) as V_PK";

            DataMod DM = new DataMod();
            DM.OpenDBServer();
            DM.OpenMySqlQuery(sSQL, new MySqlParameter("@tableName", tableName));

            // Field<int> only unboxes an int, so a result of another numeric type throws
            // InvalidCastException.
            return DM.dtResult.Rows[0].Field<int>(0);
        }
        /// <summary>
        /// Easy access to the primary data table
        /// </summary>
        public DataTable dtResult
        {
            // Throws until a query has run on this instance, because dsMySql is still null.
            get { return dsMySql.Tables[0]; }
        }

        #endregion
    }
}
