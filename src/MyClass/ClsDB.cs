/*
 * Data-access helpers for SQL Server Compact (.sdf) databases. The databases are a shared
 * configuration database and per-ID repository databases, which sit either under a root derived
 * from the common application-data folder or as a Repository.sdf inside a given application
 * folder. Every query method opens its own connection for one task, and the using blocks close it
 * before returning; no state is kept between calls. Most database errors are caught as
 * SqlCeException, shown in a message box and turned into a fallback result: a null table, "0",
 * null, -1 or a default id. UppdateGridTbl reads a question and its property values from a source
 * database and writes one flattened row into the destination's GridTbl, keeping only the property
 * columns that IsKomokuExistGridtbl finds there.
 */
namespace UpdateData.MyClass
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Windows.Forms;

    /// <summary>
    /// All members are static and the class has no fields, so callers pass a connection string, an
    /// ID or a folder on every call.
    /// </summary>
    public sealed class ClsDB
    {
        /// <summary>
        /// Builds the data root from the common application-data folder by replacing the text
        /// "ProgramData" with "SysavelDB" wherever it appears in the path. If that text is not
        /// present, the folder is returned as it is. No folder is created or checked here.
        /// </summary>
        public static string GetSysavelRoot()
        {
            string strRet = "";
            string dataRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (dataRoot.Contains(@"ProgramData") == true)
            {
                strRet = dataRoot.Replace(@"ProgramData", @"SysavelDB");
            }
            else
            {
                strRet = dataRoot;
            }
            return strRet;
        }

        /// <summary>
        /// With a root of C:\SysavelDB this yields Data
        /// Source=C:\SysavelDB\keirinkan\Configure.sdf; CheckCodeInstalled is the method here that
        /// queries through it.
        /// </summary>
        public static string GetConnectString()
        {
            string strRet;
            string root = GetSysavelRoot();
            // Points at the shared configuration database under the root's sysavel folder. The
            // password is empty.
            strRet = @"Data Source=" + root + @"\keirinkan\Configure.sdf;Password=;Persist Security Info=False";
            return strRet;
        }

        /// <summary>
        /// Each kyokaID gets its own Repository.sdf in a subfolder named after it, beside the
        /// configuration database. For example, root C:\SysavelDB and kyokaID A1 give Data
        /// Source=C:\SysavelDB\keirinkan\A1\Repository.sdf. GetDataSetGrid, GetPIDFromFilename,
        /// GetPrintID and DeletePrintList reach their database through this string.
        /// </summary>
        public static string GetConnectStringKyoka(string kyokaID)
        {
            string strRet;
            string root = GetSysavelRoot();
            strRet = @"Data Source=" + root + @"\keirinkan\" + kyokaID + @"\Repository.sdf;Password=;Persist Security Info=False";
            return strRet;
        }

        /// <summary>
        /// Points at Repository.sdf directly inside AppPath, with no keirinkan or ID subfolder; the
        /// kyokaID argument does not enter the string. GetPrintUpdate and GetPrintListUpdate build
        /// their connection this way.
        /// </summary>
        public static string GetConnectStringKyoka2(string kyokaID, string AppPath)
        {
            string strRet = @"Data Source=" + AppPath + @"\Repository.sdf;Password=;Persist Security Info=False";
            return strRet;
        }

        /// <summary>
        /// Returns the code and title of every repositories row marked installed = 1, as a table
        /// named "Text" in a new DataSet. On a database error the message is shown and null is
        /// returned, so callers must handle null as well as an empty table.
        /// </summary>
        public static DataTable GetDataSetUpdate(string cnnString)
        {
            DataSet myData = new DataSet("Update");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            using (SqlCeConnection connection = new SqlCeConnection(cnnString))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT code, title FROM repositories Where installed = 1";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.Fill(myData, "Text");
                    table = myData.Tables["Text"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Looks the code up in the configuration database from GetConnectString and returns its
        /// installed column as text, for example "1". A missing row and a database error both give
        /// "0", so the result alone cannot tell them apart.
        /// </summary>
        public static string CheckCodeInstalled(string kyokaID)
        {
            string strRet = "0";
            string connectString = GetConnectString();
            object objValue = null;
            using (SqlCeConnection objConnection = new SqlCeConnection(connectString))
            {
                try
                {
                    objConnection.Open();
                    string strSQL = "SELECT installed FROM repositories Where code = @CODE";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, objConnection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@CODE", kyokaID));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    // ExecuteScalar gives null when no row matches; a row whose installed column
                    // is NULL gives DBNull instead, whose ToString is an empty string rather than
                    // "0".
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == null)
                    {
                        strRet = "0";
                    }
                    else
                    {
                        strRet = objValue.ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    strRet = "0";
                }
                finally
                {
                    if (objConnection != null)
                    {
                        objConnection.Close();
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Same lookup as CheckCodeInstalled, but against the caller's connection string, so any
        /// database with a repositories table can be queried.
        /// </summary>
        public static string CheckKyokaInstalled(string strCon, string kyokaID)
        {
            string strRet = "0";
            using (SqlCeConnection connection = new SqlCeConnection(strCon))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT installed FROM repositories Where code = @CODE";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@CODE", kyokaID));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == null)
                    {
                        strRet = "0";
                    }
                    else
                    {
                        strRet = objValue.ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    strRet = "0";
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Reads the instal flag of the series row with this keyid. SetSeriesBunrui sets that same
        /// column to 1, after which this returns "1" for an existing row. No row or a database
        /// error gives "0".
        /// </summary>
        public static string CheckSeriesInstalled(string strCon, string keyid)
        {
            string strRet = "0";
            using (SqlCeConnection connection = new SqlCeConnection(strCon))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT instal FROM series Where keyid = @CODE";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@CODE", keyid));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == null)
                    {
                        strRet = "0";
                    }
                    else
                    {
                        strRet = objValue.ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    strRet = "0";
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Loads every column of every questions row, ordered by id, into a table named "Text";
        /// null on a database error.
        /// </summary>
        public static DataTable GetQuestionUpdate(string strConn)
        {
            DataSet myData = new DataSet("Update");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT * FROM questions order by id";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.Fill(myData, "Text");
                    table = myData.Tables["Text"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Reads all prints rows, ordered by id, from the Repository.sdf inside AppPath built by
        /// GetConnectStringKyoka2; null on a database error.
        /// </summary>
        public static DataTable GetPrintUpdate(string strCode, string AppPath)
        {
            DataSet myData = new DataSet("Update");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            string strConn = GetConnectStringKyoka2(strCode, AppPath);
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT * FROM prints order by id";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.Fill(myData, "Text");
                    table = myData.Tables["Text"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Returns all property_values rows of one question. A null questionID is sent as DBNull,
        /// and since question_id = NULL is never true in SQL, the table then comes back empty
        /// rather than null.
        /// </summary>
        public static DataTable GetPropertyUpdate(string strConn, string questionID)
        {
            DataSet myData = new DataSet("Update");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT * FROM property_values Where question_id = @QID";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", (object)questionID ?? DBNull.Value));
                    myAdapter.Fill(myData, "Text");
                    table = myData.Tables["Text"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Maps a question filename to its id as text, so id 100005 gives "100005"; null when no
        /// row matches or the query fails. The cast expects an int id, and only SqlCeException is
        /// caught here, so any other exception reaches the caller.
        /// </summary>
        public static string GetQIDFromFilename(string strConn, string fileName)
        {
            string strRet = null;
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT id FROM questions Where filename = @FILENAME";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == null)
                    {
                        strRet = null;
                    }
                    else
                    {
                        strRet = ((int)objValue).ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    strRet = null;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Same filename lookup as GetQIDFromFilename, but in the prints table of the repository
        /// that GetConnectStringKyoka builds for kyokaID.
        /// </summary>
        public static string GetPIDFromFilename(string kyokaID, string fileName)
        {
            string strRet = null;
            string sqlConn = GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection connection = new SqlCeConnection(sqlConn))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT id FROM prints Where filename = @FILENAME";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == null)
                    {
                        strRet = null;
                    }
                    else
                    {
                        strRet = ((int)objValue).ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    strRet = null;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Rebuilds the GridTbl row for strQuestionID in the sakiConn database in four steps. It
        /// deletes the old row, reads the question and its property_values from the source
        /// database, inserts one flattened row and clears the question's uppdate column. Returns 0
        /// when every step succeeds and -1 at the first caught database error. If the source holds
        /// no question with the selected id, the delete still happens and 0 is returned.
        /// </summary>
        public static int UppdateGridTbl(string kyokaID, string strQuestionID, int sw, string motoConn, string sakiConn, string strMotoID)
        {
            int iRet = 0;
            string strConn = sakiConn;
            DataSet myData = new DataSet("Propatys");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            DataTable table2 = null;
            // The first phase runs only the delete, in its own transaction on the destination, and
            // commits it before any reading starts, removing an earlier row with that id before
            // the new one is inserted.
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                // Open sits outside the try, so a failure to open the destination is not caught
                // here and propagates to the caller.
                connection.Open();
                SqlCeTransaction sqlTran = connection.BeginTransaction();
                try
                {
                    try
                    {
                        string strSQL = "DELETE FROM GridTbl WHERE id = @ID";
                        SqlCeCommand myCommand = new SqlCeCommand(strSQL, connection);
                        // A null strQuestionID becomes DBNull, which matches no row, so nothing is
                        // deleted.
                        myCommand.Parameters.Add(new SqlCeParameter("@ID", (object)strQuestionID ?? DBNull.Value));
                        myCommand.ExecuteNonQuery();
                    }
                    catch (SqlCeException exception)
                    {
                        // The inner catch rolls back and returns; the outer catch handles a
                        // SqlCeException raised by Commit itself.
                        sqlTran.Rollback();
                        MessageBox.Show(exception.Message);
                        return -1;
                    }
                    sqlTran.Commit();
                }
                catch (SqlCeException exception)
                {
                    sqlTran.Rollback();
                    MessageBox.Show(exception.Message);
                    return -1;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            string strSQLQ = null;
            string strSelectID = null;
            // With sw == 2 the question and its property values come from motoConn under
            // strMotoID, while the grid row is still written under strQuestionID. Any other sw
            // value reads both from sakiConn under strQuestionID. From here on, strConn names the
            // source database, not the destination.
            if (sw == 2)
            {
                strSQLQ = "SELECT * FROM questions WHERE id = @ID";
                strSelectID = strMotoID;
                strConn = motoConn;
            }
            else
            {
                strSQLQ = "SELECT * FROM questions WHERE id = @ID";
                strSelectID = strQuestionID;
            }
            using (SqlCeConnection connection2 = new SqlCeConnection(strConn))
            {
                try
                {
                    connection2.Open();
                    myAdapter = new SqlCeDataAdapter(strSQLQ, connection2);
                    // With sw == 2 this is strMotoID; a null id becomes DBNull and matches no row,
                    // which leaves the copy loop below with nothing to do.
                    myAdapter.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", (object)strSelectID ?? DBNull.Value));
                    myAdapter.Fill(myData, "Question");
                    table = myData.Tables["Question"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    return -1;
                }
                finally
                {
                    if (connection2 != null)
                    {
                        connection2.Close();
                    }
                }
            }
            // Each question row found is copied into GridTbl under strQuestionID; with none found
            // the loop does not run and 0 is returned.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // strID is the source row's own id, so with sw == 2 the property values are read
                // for strMotoID's question, not for strQuestionID.
                string strID = table.Rows[i]["id"].ToString();
                using (SqlCeConnection connection3 = new SqlCeConnection(strConn))
                {
                    connection3.Open();
                    // objTran belongs to connection3, which here runs only the property_values
                    // read; the insert and the uppdate change open their own connections on
                    // sakiConn and are not part of it.
                    SqlCeTransaction objTran = connection3.BeginTransaction();
                    try
                    {
                        string strSelect = "SELECT * FROM property_values WHERE question_id = @QID";
                        SqlCeDataAdapter myAdapter3 = new SqlCeDataAdapter(strSelect, connection3);
                        myAdapter3.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strID));
                        DataSet myData2 = new DataSet();
                        myAdapter3.Fill(myData2, "Propertyv");
                        table2 = myData2.Tables["Propertyv"];
                        // The column list starts with the six fixed columns and then gets one "K"
                        // + type_id column per property row, but only where that column already
                        // exists in the destination GridTbl. For example, property rows with
                        // type_id 3 and 7 against a GridTbl that has K3 but not K7 add only ",
                        // K3".
                        string strSQL = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified";
                        int Count = table2.Rows.Count;
                        string komokuMei = "";
                        for (int a = 0; a < Count; a++)
                        {
                            komokuMei = "K" + table2.Rows[a]["type_id"].ToString();
                            // Each check opens its own connection and reads GridTbl through
                            // IsKomokuExistGridtbl, so the number of round trips grows with the
                            // number of property rows.
                            if (IsKomokuExistGridtbl(sakiConn, komokuMei))
                            {
                                strSQL = strSQL + ", " + komokuMei;
                            }
                        }
                        strSQL = strSQL + ") VALUES (";

                        List<SqlCeParameter> list = new List<SqlCeParameter>();
                        // The id value is strQuestionID, not the source id, so under sw == 2 the
                        // copy is stored under the destination's question id.
                        strSQL = strSQL + "@ID";
                        list.Add(new SqlCeParameter("@ID", (object)strQuestionID ?? DBNull.Value));
                        strSQL = strSQL + ",@TITLE";
                        // These values, created and modified included, are all passed as the
                        // ToString form of the source column.
                        list.Add(new SqlCeParameter("@TITLE", table.Rows[i]["title"].ToString()));
                        strSQL = strSQL + ",@CATEGORY";
                        list.Add(new SqlCeParameter("@CATEGORY", table.Rows[i]["category_code"].ToString()));
                        strSQL = strSQL + ",@MYFLG";
                        list.Add(new SqlCeParameter("@MYFLG", table.Rows[i]["my_flg"].ToString()));
                        strSQL = strSQL + ",@FILENAME";
                        list.Add(new SqlCeParameter("@FILENAME", table.Rows[i]["filename"].ToString()));
                        strSQL = strSQL + ",@CREATED";
                        list.Add(new SqlCeParameter("@CREATED", table.Rows[i]["created"].ToString()));
                        strSQL = strSQL + ",@MODIFIED";
                        list.Add(new SqlCeParameter("@MODIFIED", table.Rows[i]["modified"].ToString()));

                        // This loop must apply the same existence test to the same rows in the
                        // same order as the column loop above, so that the nth added column and
                        // the nth added value line up. Parameter names carry the row index b, so
                        // they stay unique but need not be contiguous: in the example the values
                        // end with ",@V0" and no @V1 is added.
                        for (int b = 0; b < Count; b++)
                        {
                            if (IsKomokuExistGridtbl(sakiConn, "K" + table2.Rows[b]["type_id"].ToString()))
                            {
                                strSQL = strSQL + ",@V" + b;
                                list.Add(new SqlCeParameter("@V" + b, table2.Rows[b]["value"].ToString()));
                            }
                        }
                        strSQL = strSQL + ")";
                        // The insert runs on a fresh connection to sakiConn; a failure shows the
                        // message and returns -1.
                        using (SqlCeConnection objConnection = new SqlCeConnection(sakiConn))
                        {
                            try
                            {
                                objConnection.Open();
                                SqlCeCommand objCommand = new SqlCeCommand(strSQL, objConnection);
                                foreach (SqlCeParameter parameter in list)
                                {
                                    objCommand.Parameters.Add(parameter);
                                }
                                objCommand.ExecuteNonQuery();
                            }
                            catch (SqlCeException exception)
                            {
                                MessageBox.Show(exception.Message);
                                return -1;
                            }
                            finally
                            {
                                if (objConnection != null)
                                {
                                    objConnection.Close();
                                }
                            }
                        }
                        // After the insert, the destination's questions row for strQuestionID gets
                        // its uppdate column set to NULL on another fresh connection.
                        using (SqlCeConnection objConnection2 = new SqlCeConnection(sakiConn))
                        {
                            try
                            {
                                objConnection2.Open();

                                strSQL = "UPDATE questions SET uppdate = Null WHERE id = @ID";
                                SqlCeCommand objCommand2 = new SqlCeCommand(strSQL, objConnection2);
                                objCommand2.Parameters.Add(new SqlCeParameter("@ID", (object)strQuestionID ?? DBNull.Value));
                                objCommand2.ExecuteNonQuery();
                            }
                            catch (SqlCeException exception)
                            {
                                MessageBox.Show(exception.Message);
                                return -1;
                            }
                            finally
                            {
                                if (objConnection2 != null)
                                {
                                    objConnection2.Close();
                                }
                            }
                        }
                        objTran.Commit();
                    }
                    catch (SqlCeException exception)
                    {
                        objTran.Rollback();
                        MessageBox.Show(exception.Message);
                        return -1;
                    }
                    finally
                    {
                        if (connection3 != null)
                        {
                            connection3.Close();
                        }
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// Returns the GridTbl rows with id mondaiID from the kyokaID repository, the same table
        /// UppdateGridTbl writes when sakiConn points at that repository; null on a database error.
        /// </summary>
        public static DataTable GetDataSetGrid(string kyokaID, string mondaiID)
        {
            string connect = GetConnectStringKyoka(kyokaID);
            DataSet myData = new DataSet("Grids");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            using (SqlCeConnection connection = new SqlCeConnection(connect))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT * FROM GridTbl ";
                    strSQL = strSQL + " WHERE id = @ID";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", (object)mondaiID ?? DBNull.Value));
                    myAdapter.Fill(myData, "Grid");
                    table = myData.Tables["Grid"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    return null;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }


        /// <summary>
        /// Answers whether GridTbl in sakiConn has a column named komokuMei by filling a table from
        /// it and comparing column names, not row values. The match is exact and case-sensitive, so
        /// "k3" does not match a column "K3". A database error is shown and gives false.
        /// </summary>
        public static bool IsKomokuExistGridtbl(string sakiConn, string komokuMei)
        {
            bool check = false;

            DataSet myData = new DataSet("gridtbls");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            using (SqlCeConnection connection = new SqlCeConnection(sakiConn))
            {
                try
                {
                    connection.Open();
                    // The id < 100000 filter limits which rows are read; the answer depends only
                    // on the columns of the result.
                    string strSQL = "Select * FROM GridTbl WHERE (id < 100000)";

                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.Fill(myData, "gridtbl");
                    table = myData.Tables["gridtbl"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    check = false;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }

            if (table != null)
            {
                foreach (DataColumn myColumn in table.Columns)
                {
                    if (komokuMei == myColumn.ColumnName)
                    {
                        return true;
                    }
                }
            }

            return check;
        }

        public static string GetPathName(string sakiConn, string kyokaID, string id)
        {
            string strPath = "";

            using (SqlCeConnection connection = new SqlCeConnection(sakiConn))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "Select ";

                    // Any other id, null included, leaves no column after Select, so the statement
                    // fails to run and the error path returns null.
                    switch (id)
                    {
                        case "question":
                            {
                                strSQL = strSQL + "question_path";
                                break;
                            }

                        case "my_question":
                            {
                                strSQL = strSQL + "my_question_path";
                                break;
                            }

                        case "print":
                            {
                                strSQL = strSQL + "print_path";
                                break;
                            }

                        case "my_print":
                            {
                                strSQL = strSQL + "my_print_path";
                                break;
                            }

                        case "image":
                            {
                                strSQL = strSQL + "image_path";
                                break;
                            }

                    }

                    strSQL = strSQL + " From repositories Where code = @KYOKA";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@KYOKA", kyokaID));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objValue = objCommand.ExecuteScalar();
                    // A NULL column gives DBNull and so null; a missing row makes ExecuteScalar
                    // return null, which the string cast below also leaves as null.
                    if (objValue == DBNull.Value)
                    {
                        strPath = null;
                    }
                    else
                    {
                        strPath = (string)objValue;
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    return null;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }

            // Stored paths can contain the marker {root}, which is replaced with GetSysavelRoot().
            // For example, {root}\keirinkan\A1 becomes C:\SysavelDB\keirinkan\A1 when the root is
            // C:\SysavelDB. Null or empty paths are returned unchanged.
            if (!string.IsNullOrEmpty(strPath))
            {
                string root = GetSysavelRoot();
                strPath = strPath.Replace("{root}", root);
            }

            return strPath;
        }

        /// <summary>
        /// Builds a folder path without touching any database: inFolder, then kyokaID, then kyokaID
        /// followed by a fixed suffix chosen by id. For example, inFolder D:\in, kyokaID A1 and id
        /// "print" give D:\in\A1\A1_プリント. "question" and "my_question" share one suffix.
        /// </summary>
        public static string GetPathName2(string kyokaID, string id, string inFolder)
        {
            string strPath = "";
            string folderName = null;

            switch (id)
            {
                case "question":
                    {
                        folderName = "_問題";
                        break;
                    }

                case "my_question":
                    {
                        folderName = "_問題";
                        break;
                    }

                case "print":
                    {
                        folderName = "_プリント";
                        break;
                    }

                case "my_print":
                    {
                        folderName = "_マイプリント";
                        break;
                    }

                case "image":
                    {
                        folderName = "_画像集";
                        break;
                    }
            }

            // An id that matches no case leaves folderName null, which concatenates as empty, so
            // the example would give D:\in\A1\A1.
            strPath = inFolder + "\\" + kyokaID + "\\" + kyokaID + folderName;
            return strPath;
        }


        /// <summary>
        /// Proposes the next question id as one more than the largest id below 200000 in questions,
        /// so a maximum of 100041 gives "100042". With no such row, Max returns NULL and "100001"
        /// is used; after a database error the message is shown and "100001" is returned as well.
        /// </summary>
        public static string GetMondaiID(string sakiConn)
        {
            string strID = "100001";

            using (SqlCeConnection connection = new SqlCeConnection(sakiConn))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT Max(id) FROM questions Where id < 200000";

                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == DBNull.Value)
                    {
                        strID = "100001";
                    }
                    else
                    {
                        strID = (((int)objValue) + 1).ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strID;
        }

         /// <summary>
         /// Same next-id rule for prints in the kyokaID repository, with "10001" as the default.
         /// Ids at or above 200000 are ignored, so if 10009 is the largest id below that bound, the
         /// result is "10010".
         /// </summary>
         public static string GetPrintID(string kyokaID)
        {
            string sqlConn = GetConnectStringKyoka(kyokaID);
            string strID = "10001";

            using (SqlCeConnection connection = new SqlCeConnection(sqlConn))
            {
                object objValue = null;
                try
                {
                    connection.Open();
                    string strSQL = "SELECT Max(id) FROM prints Where id < 200000";

                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    objValue = objCommand.ExecuteScalar();
                    if (objValue == DBNull.Value)
                    {
                        strID = "10001";
                    }
                    else
                    {
                        strID = (((int)objValue) + 1).ToString();
                    }
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return strID;
        }

        /// <summary>
        /// Deletes every print_list row for printID in the kyokaID repository. Returns 0 even when
        /// no row matched and -1 after a database error.
        /// </summary>
        public static int DeletePrintList(string kyokaID, string printID)
        {
            int iRet = 0;
            string sqlCon = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection objConnection = new SqlCeConnection(sqlCon))
            {
                try
                {
                    objConnection.Open();

                    string strSQL = @"DELETE FROM print_list  
                        WHERE print_id = @PID";

                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, objConnection);
                    List<SqlCeParameter> list = new List<SqlCeParameter>();
                    list.Add(new SqlCeParameter("@PID", printID));
                    foreach (SqlCeParameter parameter in list)
                    {
                        objCommand.Parameters.Add(parameter);
                    }
                    objCommand.ExecuteNonQuery();
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                    iRet = -1;
                }
                finally
                {
                    if (objConnection != null)
                    {
                        objConnection.Close();
                    }
                }
            }
            return iRet;
        }


        /// <summary>
        /// Reads the print_list rows of one print from the Repository.sdf inside AppPath; a null
        /// printID becomes DBNull and yields an empty table, and a database error yields null.
        /// </summary>
        public static DataTable GetPrintListUpdate(string strCode, string AppPath, string printID)
        {
            DataSet myData = new DataSet("Update");
            SqlCeDataAdapter myAdapter;
            DataTable table = null;
            string strConn = GetConnectStringKyoka2(strCode, AppPath);
            using (SqlCeConnection connection = new SqlCeConnection(strConn))
            {
                try
                {
                    connection.Open();
                    string strSQL = "SELECT * FROM print_list Where print_id = @PID";
                    myAdapter = new SqlCeDataAdapter(strSQL, connection);
                    myAdapter.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", (object)printID ?? DBNull.Value));
                    myAdapter.Fill(myData, "Text");
                    table = myData.Tables["Text"];
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Marks the series row whose keyid is strBunrui as installed by setting instal to 1. An
        /// empty string returns before any connection is opened; null passes that check and is sent
        /// as DBNull, which matches no row, so nothing changes.
        /// </summary>
        public static void SetSeriesBunrui(string cnnString, string strBunrui)
        {
            if (strBunrui == "")
            {
                return;
            }
            string strSQL = null;
            using (SqlCeConnection connection = new SqlCeConnection(cnnString))
            {
                try
                {
                    connection.Open();
                    strSQL = "UPDATE series SET instal = 1 Where keyid = @KEYID";
                    SqlCeCommand objCommand = new SqlCeCommand(strSQL, connection);
                    objCommand.Parameters.Add(new SqlCeParameter("@KEYID", (object)strBunrui ?? DBNull.Value));
                    objCommand.ExecuteNonQuery();
                }
                catch (SqlCeException exception)
                {
                    MessageBox.Show(exception.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
        }
    }
}
