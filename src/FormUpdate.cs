/*
 * Copies updated question and print data from the Repository.sdf beside the executable into the
 * installed target databases, together with the matching Word files. On load, the form reads
 * info.txt to fill the school, subject and booklet fields, builds the source and target connection
 * strings, checks that Configure.sdf and the subject are installed, and lists how many question
 * and print rows are pending. The update button depends on the state the load leaves behind:
 * strAppFolder, KyokaID, ArrySashi, Tuika_F and the three connection strings. Each source row is
 * matched to a target row by filename and is then either updated in place or added under a newly
 * issued id, and each action is written to log.txt. Each helper opens its own connection and
 * transaction. When a checked step fails, the helper shows a message box and returns, and the loop
 * moves on to the next row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
//追加
using System.Data.SqlServerCe;
using UpdateData.MyClass;

namespace UpdateData
{
    public partial class FormUpdate : Form
    {
        /// <summary>
        /// このアプリが存在するカレントパス
        /// </summary>
        private string strAppFolder;

        /// <summary>
        /// 更新元"Data Source=" + strAppFolder + "\\Repository.sdf;Password=;Persist Security Info=False";
        /// </summary>
        private string cnnString;

        /// <summary>
        /// Set in FormUpdate_Load from the one-letter 教科 code in info.txt, e.g. "M" becomes "Math".
        /// It is null when the letter is unknown or empty. It names the subject folder under
        /// SysRoot, prefixes the source Word folders (KyokaID + "_問題" or "_プリント") and is passed as
        /// inCode to every helper.
        /// </summary>
        private string KyokaID;//教科ID(Com) 科学と人間生活 = Human
        /// <summary>
        /// Rootpath plus a school-specific folder name: one name for school "J", another for every
        /// other value. The target Repository.sdf and Configure.sdf are both located under it.
        /// </summary>
        private string SysRoot;//SysRoot = Rootpath\Sysavel

        private string CdPath;
        /// <summary>
        /// Prefix for the info.txt path. It is concatenated with no separator, so it needs to end
        /// in a backslash. When it is null, the concatenation yields just "info.txt", which
        /// resolves against the current working directory.
        /// </summary>
        private string RootPath;
        /// <summary>
        /// Value of the 学校 line. "J" selects the junior-high path; any other value, null included,
        /// selects the high-school path with booklet handling.
        /// </summary>
        private string SchoolID;
        /// <summary>
        /// Filled from the 種類 line; null when that line has no value after the separator.
        /// </summary>
        private string Shurui; //J=教科書,S=指導書,D=ワークブック

        /// <summary>
        /// 新規冊子追加T/F
        /// </summary>
        private bool Tuika_F = false;
        /// <summary>
        /// さしこみの情報ハンドル の情報
        /// </summary>
        private Dictionary<string, string> ArrySashi = null;

        /// <summary>
        ///　啓林館にDB(Configure.sdf)の情報　教科がインストールされているか
        /// </summary>
        private bool IsKyokaInstaled = false;

        /// <summary>
        /// メッセージ表示して終了する場合
        /// </summary>
        private bool IsAboat = false;

        /// <summary>
        /// DB取り込みエラー
        /// </summary>
        private bool bolInstErr_F = false;

        /// <summary>
        /// 元ファイル （更新元）
        /// </summary>
        string strMotoConn;

        /// <summary>
        /// 更新先ファイル⇒Repository（中学校・高校で違う）
        /// </summary>
        string strSakiConn;

        /// <summary>
        /// 更新先ファイル⇒Configure
        /// </summary>
        string strSakiConfigConn;

        /// <summary>
        /// Only builds the controls; all data setup happens in FormUpdate_Load.
        /// </summary>
        public FormUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the form. After an update, this same button is relabelled 閉じる but still only
        /// closes.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the whole update on the UI thread after a Yes/No confirmation: questions first,
        /// then prints, then booklet registration for high schools. The per-row helpers are void
        /// and report errors only by message box. As a result, the log line for a row is written
        /// whether or not the helper succeeded.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            string inCode; //教科CD
            string inKyoka;//教科名
            string Title;
            string strQID;
            string Ans;

            // k is the 1-based row currently being processed. j1 and j2 hold the question and
            // print totals used in the "k/total" progress text.
            int k=0; //ループカウント用
            int j1=0;
            int j2=0;

            //確認画面を出す
            if (MessageBox.Show("更新を開始しますか？", "確認", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                //[いいえ]が選択された時の処理
                return;
            }

            #region ログファイル作成
            //ログファイルをつくる
            strAppFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            // Ans is reused throughout the handler: first as the log path, later as a looked-up
            // target id, and then as log and status text.
            Ans = strAppFolder + "\\log.txt";
            // Passing false overwrites any log.txt left by an earlier run. Entries are written in
            // shift_jis.
            StreamWriter sw = new StreamWriter(Ans ,false,Encoding.GetEncoding("shift_jis"));//ログファイルパス
            #endregion

            #region ハンドル取得・DB文索定義
            // Both values come from FormUpdate_Load: the subject id derived from info.txt and the
            // display name shown in textBoxKyoka.
            inCode = this.KyokaID;
            inKyoka = textBoxKyoka.Text;

            //教科がインストールされている場合のみ更新
            if (ClsDB.CheckKyokaInstalled(strSakiConfigConn, KyokaID) == "1")
            {
                //問題データ更新
                DataTable dt1 = ClsDB.GetQuestionUpdate(strMotoConn);
                // A null table skips the whole question loop; an empty table simply runs it zero
                // times.
                if (dt1 != null)
                {
                    k = 0;
                    j1 = dt1.Rows.Count;
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        k += 1;
                        // Example: the third of 40 rows shows "数学 問題データ更新中： 3/40 件".
                        Ans = inKyoka + " 問題データ更新中： " + k.ToString() + "/" + j1.ToString() + " 件";
                        // Refresh forces a repaint because this loop blocks the UI thread. Without
                        // it, no progress would appear until the handler returns.
                        toolStripStatusLabel1.Text = Ans; this.Refresh();

                        // strQID is the id in the source database. The target may hold the same
                        // filename under a different id.
                        strQID = dr1["id"].ToString();
                        Title = dr1["title"].ToString();
                        //QIDが取得できればアップデート、取得できなければ新規登録
                        Ans = ClsDB.GetQIDFromFilename(strSakiConn, dr1["filename"].ToString());
                        // A non-null result is the target question id that already holds this
                        // filename, so the row is updated under that id. Null means the filename
                        // is new to the target.
                        if (Ans != null)
                        {
                            //DBデータの更新
                            DataUpdate(inCode, strQID, Ans, dr1);
                            // The target id is saved before Ans is overwritten with log text,
                            // because the comparison below still needs it.
                            string strNewQID = Ans;
                            Ans = inKyoka + " 問題データ更新： " + Title;
                            sw.WriteLine(Ans);
                            //QIDが変わった場合は印刷リストの更新
                            if (strQID != strNewQID)
                            {
                                // Rewrites every print_list row that refers to the source id so
                                // that it refers to the target id instead, in the database chosen
                                // by GetConnectStringKyoka2.
                                ChangePrintListQid(inCode, strQID, strNewQID);
                            }
                        }
                        else
                        {
                            //DBデータの挿入
                            DataAdd(inCode, strQID, dr1);
                            // DataAdd issues its own new id and remaps print_list after its
                            // commit, so no id comparison is made here.
                            Ans = inKyoka + " 問題データ追加： " + Title;
                            sw.WriteLine(Ans);
                        }
                    }
                }

                //プリントの更新
                DataTable dt2 = ClsDB.GetPrintUpdate(inCode, strAppFolder);
                // Prints are handled only after all questions, so every question-id remapping from
                // the loop above has already been issued before any print row is processed.
                if (dt2 != null)
                {
                    k = 0;
                    j2 = dt2.Rows.Count;
                    foreach (DataRow dr1 in dt2.Rows)
                    {
                        k += 1;
                        Ans = inKyoka + " プリントデータ更新中： " + k.ToString() + "/" + j2.ToString() + " 件";
                        toolStripStatusLabel1.Text = Ans; this.Refresh();

                        // Despite its name, strQID holds the source print id in this loop.
                        strQID = dr1["id"].ToString();
                        Title = dr1["title"].ToString();
                        //PIDが取得できればアップデート、取得できなければ新規登録
                        Ans = ClsDB.GetPIDFromFilename(inCode, dr1["filename"].ToString());
                        // The print lookup takes the subject code rather than a connection string.
                        // A non-null result is the existing target print id for this filename;
                        // null leads to an insert.
                        if (Ans != null)
                        {
                            DataUpdatePrint(inCode, strQID, Ans, dr1);
                            Ans = inKyoka + " プリントデータ更新： " + Title;
                            sw.WriteLine(Ans);
                        }
                        else
                        {
                            DataAddPrint(inCode, strQID, dr1);
                            Ans = inKyoka + " プリントデータ追加： " + Title;
                            sw.WriteLine(Ans);
                        }
                    }
                }
                // Clears the progress text and relabels the cancel button once both loops have
                // run.
                toolStripStatusLabel1.Text = "";
                buttonCancel.Text = "閉じる";
            }
            #endregion

            #region さしこみ情報の更新
            //科目追加
            if (SchoolID != "J")
            {
                // Runs for every school value except "J". A booklet code from info.txt that the
                // target reports as "0" is registered only when the 新規 line was set. Otherwise, it
                // stays unregistered, as already warned at load.
                foreach (KeyValuePair<string, string> item in ArrySashi)
                {
                    //科目が登録されているかチェック
                    Ans = ClsDB.CheckSeriesInstalled(strSakiConn, item.Key);
                    // Any result other than "0" is treated as already installed and left alone.
                    if (Ans == "0" && Tuika_F)
                    {
                        ClsDB.SetSeriesBunrui(strSakiConn, item.Key);
                    }
                }
            }
            #endregion

            //終了
            sw.Close();//ログファイルクローズ

            // Repaints so that the cleared status label and the relabelled button are visible
            // behind the modal completion message.
            this.Refresh();
            // The message points the user to log.txt, which is already closed and complete at this
            // point.
            Ans = "更新が完了しました。" + Environment.NewLine;
            Ans += "更新明細は「log.txt」をご覧ください。" + Environment.NewLine;
            Ans += "解凍して出来たこのフォルダは削除しても問題ありません。";
            MessageBox.Show(Ans);
        }

        /// <summary>
        /// データ変換&文字入力(Update)
        /// </summary>
        /// <param name="inCode">教科Code</param>
        /// <param name="inId1">更新元ID</param>
        /// <param name="inId2">更新先ID</param>
        /// <param name="row1">更新元データ</param>
        private void DataUpdate(string inCode, string inId1, string inId2,DataRow row1)
        {
            // Works on the target questions database. The question row, its property values, the
            // grid rows and the Word files are all handled inside one transaction. Each failing
            // step rolls back, shows the error and returns without throwing to the caller.
            using (SqlCeConnection cnn = new SqlCeConnection(strSakiConn))
            {
                try
                {
                    cnn.Open();
                    // Every command below is created with this transaction, so Rollback in any
                    // failure branch undoes the question update and the property rewrite together.
                    SqlCeTransaction tran = cnn.BeginTransaction();
                    
                    #region 問題テーブル挿入SQL文
                    // The row is addressed by the target id. created and modified are copied from
                    // the source row, and uppdate is set to 1 on every updated row.
                    string strQry = @"UPDATE questions  
                    SET title = @TITLE, category_code = @CATEGORYCODE, my_flg = @MYFLG, created = @CREATED, modified = @MODIFIED,
                    filename = @FILENAME, uppdate = @UPPDATE
                    Where id = @QID";

                    SqlCeCommand cmd = new SqlCeCommand(strQry, cnn, tran); //SQLコマンド作成

                    List<SqlCeParameter> paramaterList = new List<SqlCeParameter>(); //
                    // @QID carries inId2, the target id, not the source id.
                    paramaterList.Add(new SqlCeParameter("@QID", inId2));
                    paramaterList.Add(new SqlCeParameter("@TITLE", row1["title"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CATEGORYCODE", row1["category_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@MYFLG", row1["my_flg"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CREATED", row1["created"]));
                    paramaterList.Add(new SqlCeParameter("@MODIFIED", row1["modified"]));
                    paramaterList.Add(new SqlCeParameter("@FILENAME", row1["filename"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@UPPDATE", 1));
                    
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList)
                    { cmd.Parameters.Add(param); }

                    // When this first statement fails, nothing else has been written yet, and the
                    // return skips all remaining steps.
                    try{cmd.ExecuteNonQuery();}
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    #endregion

                    #region プロパティ値の更新
                    //Deleteクエリ作成(既存データの削除)
                    string strQry2 = @"DELETE FROM property_values  
                    Where question_id = @QID2";

                    // Property values are replaced rather than merged: every existing row for the
                    // target id is deleted, and then the source rows are inserted under that id.
                    SqlCeCommand cmd2 = new SqlCeCommand(strQry2, cnn, tran); 
                    List<SqlCeParameter> paramaterList2 = new List<SqlCeParameter>(); 
                    paramaterList2.Add(new SqlCeParameter("@QID2", inId2));
                    foreach (SqlCeParameter param in paramaterList2){cmd2.Parameters.Add(param);}//クエリに値を渡す　更新

                    try { cmd2.ExecuteNonQuery(); }
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    //新規データの挿入
                    DataTable dt2 = ClsDB.GetPropertyUpdate(strMotoConn, inId1);
                    // Source properties are read by the source id inId1 over strMotoConn. A null
                    // or empty table leaves the target with no property rows after the delete.
                    if (dt2 != null)
                    {
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            //Insertクエリの挿入
                            string strQry3 = @"INSERT INTO property_values (question_id, type_id, value, created, modified) 
                            VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";
                            SqlCeCommand cmd3 = new SqlCeCommand(strQry3, cnn, tran); //SQLコマンド作成
                            List<SqlCeParameter> paramaterList3 = new List<SqlCeParameter>(); //
                            // Each inserted property is re-keyed from the source id to the target
                            // id inId2.
                            paramaterList3.Add(new SqlCeParameter("@QID", inId2));
                            paramaterList3.Add(new SqlCeParameter("@TYPEID", dr2["type_id"].ToString()));
                            paramaterList3.Add(new SqlCeParameter("@VALUE", dr2["value"].ToString()));
                            paramaterList3.Add(new SqlCeParameter("@CREATED", dr2["created"]));
                            paramaterList3.Add(new SqlCeParameter("@MODIFIED", dr2["modified"]));
                            //クエリに値を渡す  
                            foreach (SqlCeParameter param in paramaterList3) { cmd3.Parameters.Add(param); }
                            try { cmd3.ExecuteNonQuery(); }
                            catch (SqlCeException ex)
                            {
                                tran.Rollback();
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                    #endregion

                    #region グリッド追加
                    int intRet;
                    // ClsDB.UppdateGridTbl receives mode 1 here (DataAdd passes 2), both ids and
                    // both connection strings. Only a return of -1 is treated as failure.
                    intRet = ClsDB.UppdateGridTbl(inCode, inId2, 1, strMotoConn, strSakiConn, inId1);
                    if (intRet == -1)
                    {
                        tran.Rollback();
                        MessageBox.Show("グリッドデータ作成エラー");
                        return;
                    }
                    #endregion

                    #region Wordファイルコピー　
                    // Any exception in this block lands in the bare catch and rolls back the
                    // database steps. Examples are a missing folder or an id shorter than three
                    // characters, which makes Substring throw.
                    try
                    {
                        string Ans;
                        //既存ファイルの削除
                        string PushPath1 = ClsDB.GetPathName(strSakiConfigConn, inCode, "question");
                        // Files are grouped into thousand-folders keyed by the third character of
                        // the id. For example, id "XY7012" gives Substring(2, 1) = "7" and folder
                        // "7000".
                        string PushPath11 = inId2.Substring(2, 1) + "000";
                        PushPath1 = PushPath1 + "\\" + PushPath11;
                        // Only files named as the target id followed by a hyphen are removed, e.g.
                        // "XY7012-1.doc". Here GetFiles throws if the target thousand-folder does
                        // not exist yet, which ends in the catch below.
                        foreach (string fileName in System.IO.Directory.GetFiles(PushPath1 + "\\", inId2 + "-*"))
                        {
                            System.IO.File.Delete(fileName);
                        }

                        //新ファイルのコピー
                        string PullPath1 = strAppFolder + "\\" + KyokaID + "_問題";
                        // Source files sit beside the executable in KyokaID + "_問題", split into
                        // thousand-folders by the source id's third character.
                        string PullPath11 = inId1.Substring(2, 1) + "000";
                        PullPath1 = PullPath1 + "\\" + PullPath11;
                        foreach (string fileName in System.IO.Directory.GetFiles(PullPath1 + "\\", inId1 + "-*"))
                        {
                            // The folder is created inside the loop, so it is made only when at
                            // least one source file exists.
                            if (!System.IO.Directory.Exists(PushPath1))
                            { System.IO.Directory.CreateDirectory(PushPath1); }
                            // The destination swaps the folder prefix, then replaces every
                            // occurrence of the source id with the target id. For example,
                            // "...\7000\XY7012-1.doc" with target "ZZ9012" becomes "<question
                            // path>\9000\ZZ9012-1.doc".
                            Ans = fileName.Replace(PullPath1,PushPath1);
                            Ans = Ans.Replace(inId1, inId2);
                            // true overwrites an existing file of the same name.
                            System.IO.File.Copy(fileName, Ans, true);
                        }
                    }
                    catch
                    {
                        tran.Rollback();
                        MessageBox.Show("Wordファイルコピーエラー");
                        return;
                    }
                    #endregion

                    // Commit comes last, so a failure in the file step can still roll back the
                    // writes enlisted above; the grid step's writes commit on their own.
                    tran.Commit();//トランザクションをコミット
                }
                catch (SqlCeException ex) { MessageBox.Show(ex.Message); }
                finally { if (cnn != null) { cnn.Close(); } }
            }
        }

        /// <summary>
        /// データ更新追加(Insert)
        /// </summary>
        /// <param name="inCode">教科Code</param>
        /// <param name="inId1">更新元ID</param>
        /// <param name="row1">更新元データ</param>
        private void DataAdd(string inCode, string inId1, DataRow row1)
        {
            // The new target id comes from strSakiConn before this method's own connection is
            // opened.
            string inId2;
            //新規QID取得
            inId2 = ClsDB.GetMondaiID(strSakiConn);

            // Follows the same transaction pattern as DataUpdate, but inserts a fresh question
            // row, so no database rows are deleted first.
            using (SqlCeConnection cnn = new SqlCeConnection(strSakiConn))
            {
                try
                {
                    cnn.Open();
                    SqlCeTransaction tran = cnn.BeginTransaction();
                    #region 問題テーブル挿入SQL文
                    // Inserted under the newly issued id, with uppdate set to 1 as in DataUpdate.
                    string strQry = @"INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename,uppdate) 
                    VALUES (@ID, @TITLE, @CATEGORY, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @UPPDATE)";

                    SqlCeCommand cmd = new SqlCeCommand(strQry, cnn, tran); //SQLコマンド作成

                    List<SqlCeParameter> paramaterList = new List<SqlCeParameter>(); //
                    paramaterList.Add(new SqlCeParameter("@ID", inId2));
                    paramaterList.Add(new SqlCeParameter("@TITLE", row1["title"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CATEGORY", row1["category_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@MYFLG", row1["my_flg"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CREATED", row1["created"]));
                    paramaterList.Add(new SqlCeParameter("@MODIFIED", row1["modified"]));
                    paramaterList.Add(new SqlCeParameter("@FILENAME", row1["filename"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@UPPDATE", 1));
                    
                    
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList)
                    { cmd.Parameters.Add(param); }

                    try { cmd.ExecuteNonQuery(); }
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    #endregion
                    #region プロパティ値挿入
                    //プロパティ値挿入
                    DataTable dt1 = ClsDB.GetPropertyUpdate(strMotoConn, inId1);
                    // Source property rows, read by the source id, are inserted under the new id.
                    // A null or empty table adds none.
                    if (dt1 != null)
                    {
                        foreach (DataRow dr2 in dt1.Rows)
                        {
                            //Insertクエリの挿入
                            string strQry2 = @"INSERT INTO property_values (question_id, type_id, value, created, modified) 
                            VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";
                            SqlCeCommand cmd2 = new SqlCeCommand(strQry2, cnn, tran);
                            List<SqlCeParameter> paramaterList2 = new List<SqlCeParameter>();
                            paramaterList2.Add(new SqlCeParameter("@QID", inId2));
                            paramaterList2.Add(new SqlCeParameter("@TYPEID", dr2["type_id"].ToString()));
                            paramaterList2.Add(new SqlCeParameter("@VALUE", dr2["value"].ToString()));
                            paramaterList2.Add(new SqlCeParameter("@CREATED", dr2["created"]));
                            paramaterList2.Add(new SqlCeParameter("@MODIFIED", dr2["modified"]));
                            
                            //クエリに値を渡す  
                            foreach (SqlCeParameter param in paramaterList2){cmd2.Parameters.Add(param);}
                            try{cmd2.ExecuteNonQuery();}
                            catch (SqlCeException ex)
                            {
                                tran.Rollback();
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                    #endregion
                    #region グリッド追加
                    int intRet;
                    // Mode 2 marks the insert case for the grid step. A return of -1 rolls back as
                    // in the other steps.
                    intRet = ClsDB.UppdateGridTbl(inCode, inId2, 2, strMotoConn, strSakiConn,inId1);
                    if (intRet == -1)
                    {
                        tran.Rollback();
                        MessageBox.Show("グリッドデータ作成エラー");
                        return;
                    }
                    #endregion
                    #region Wordファイルコピー　
                    try
                    {
                        string Ans;
                        //既存ファイルの削除
                        string PushPath1 = ClsDB.GetPathName(strSakiConfigConn, inCode, "question");
                        // Applies the same thousand-folder rule as DataUpdate, this time to the
                        // new id.
                        string PushPath11 = inId2.Substring(2, 1) + "000";
                        PushPath1 = PushPath1 + "\\" + PushPath11;
                        // A new id may fall in a thousand-folder that does not exist yet: nothing to delete then.
                        if (System.IO.Directory.Exists(PushPath1))
                        {
                            foreach (string fileName in System.IO.Directory.GetFiles(PushPath1 + "\\", inId2 + "-*"))
                            {
                                System.IO.File.Delete(fileName);
                            }
                        }

                        //新ファイルのコピー
                        string PullPath1 = strAppFolder + "\\" + KyokaID + "_問題";
                        // The source folder uses the source id's third character, which can differ
                        // from the new id's.
                        string PullPath11 = inId1.Substring(2, 1) + "000";
                        PullPath1 = PullPath1 + "\\" + PullPath11;
                        foreach (string fileName in System.IO.Directory.GetFiles(PullPath1 + "\\", inId1 + "-*"))
                        {
                            if (!System.IO.Directory.Exists(PushPath1))
                            { System.IO.Directory.CreateDirectory(PushPath1); }
                            Ans = fileName.Replace(PullPath1, PushPath1);
                            // Renames each copied file from the source id to the new id.
                            Ans = Ans.Replace(inId1, inId2);
                            System.IO.File.Copy(fileName, Ans, true);
                        }
                    }
                    catch
                    {
                        tran.Rollback();
                        MessageBox.Show("Wordファイルコピーエラー");
                        return;
                    }
                    #endregion
                    tran.Commit();//トランザクションをコミット
                    // Runs only after a successful commit: every failure path returns earlier, and
                    // a commit exception jumps to the catch. It repoints print_list entries from
                    // the source id to the new id on a separate connection, with no transaction.
                    ChangePrintListQid(inCode, inId1, inId2);
                }
                catch (SqlCeException ex)
                { MessageBox.Show(ex.Message); }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
        }

        /// <summary>
        /// データ変更＆文字情報更新(Update)
        /// この中でWordファイルのコピーも行います
        /// </summary>
        /// <param name="inCode">教科Code</param>
        /// <param name="inId1">更新元ID</param>
        /// <param name="inId2">更新先ID</param>
        /// <param name="row1">更新元データ</param>
        private void DataUpdatePrint(string inCode, string inId1, string inId2, DataRow row1)
        {
            // Prints live in the database that GetConnectStringKyoka returns for the subject code,
            // not in strSakiConn, which only the question helpers use.
            string cnnString2;
            cnnString2 = ClsDB.GetConnectStringKyoka(inCode);

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString2))
            {
                try
                {
                    cnn.Open();//DBコネクト
                    SqlCeTransaction tran = cnn.BeginTransaction();

                    #region printsテーブル更新SQL文
                    // Every column except id and created is overwritten from the source row, so
                    // the target print keeps its original creation time.
                    string strQry = @"UPDATE prints  
                        SET title = @TITLE, directory_code = @DIRECTORY, category_code = @CATEGORY,
                            template_id = @TEMPLATEID, name_id = @NAMEID,
                            my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME,
                            name_col_id = @NAMECOLID, name_ans_id = @NAMEANSID
                        Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(strQry, cnn, tran); //SQLコマンド作成

                    List<SqlCeParameter> paramaterList = new List<SqlCeParameter>(); //
                    paramaterList.Add(new SqlCeParameter("@ID", inId2));
                    paramaterList.Add(new SqlCeParameter("@TITLE", row1["title"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@DIRECTORY", row1["directory_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CATEGORY", row1["category_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@TEMPLATEID", row1["template_id"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@NAMEID", row1["name_id"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@MYFLG", row1["my_flg"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@MODIFIED", row1["modified"]));
                    paramaterList.Add(new SqlCeParameter("@FILENAME", row1["filename"].ToString()));
                    // name_col_id and name_ans_id are passed as the raw column values, not
                    // converted to strings.
                    paramaterList.Add(new SqlCeParameter("@NAMECOLID", row1["name_col_id"]));
                    paramaterList.Add(new SqlCeParameter("@NAMEANSID", row1["name_ans_id"]));
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList)
                    { cmd.Parameters.Add(param); }

                    try { cmd.ExecuteNonQuery(); }
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    #endregion

                    #region print_listテーブルの更新
                    //既存データの削除
                    string strQry2 = @"DELETE FROM print_list  
                        WHERE print_id = @PID";
                    // The print's question list is replaced: all rows for the target print id are
                    // deleted, and then the source list for inId1 is inserted under inId2.
                    SqlCeCommand cmd2 = new SqlCeCommand(strQry2, cnn, tran);
                    List<SqlCeParameter> paramaterList2 = new List<SqlCeParameter>();
                    paramaterList2.Add(new SqlCeParameter("@PID", inId2));
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList2) { cmd2.Parameters.Add(param); }
                    try { cmd2.ExecuteNonQuery(); }
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    //新規データの挿入
                    DataTable dt = ClsDB.GetPrintListUpdate(inCode, strAppFolder, inId1);
                    // GetPrintListUpdate reads the list by subject code, app folder and source
                    // print id. sort and question_id are copied as returned, with no translation
                    // here.
                    if (dt != null)
                    {
                        foreach (DataRow dr1 in dt.Rows)
                        {
                            //Insertクエリの挿入
                            string strQry3 = @"INSERT INTO print_list (print_id, sort, question_id, created, modified) 
                            VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";
                            SqlCeCommand cmd3 = new SqlCeCommand(strQry3, cnn, tran); //SQLコマンド作成
                            List<SqlCeParameter> paramaterList3 = new List<SqlCeParameter>(); //
                            paramaterList3.Add(new SqlCeParameter("@PID", inId2));
                            paramaterList3.Add(new SqlCeParameter("@SORT", dr1["sort"]));
                            paramaterList3.Add(new SqlCeParameter("@QID", dr1["question_id"]));
                            paramaterList3.Add(new SqlCeParameter("@CREATED", dr1["created"]));
                            paramaterList3.Add(new SqlCeParameter("@MODIFIED", dr1["modified"]));
                            //クエリに値を渡す  
                            foreach (SqlCeParameter param in paramaterList3)
                            { cmd3.Parameters.Add(param); }
                            try{cmd3.ExecuteNonQuery();}
                            catch (SqlCeException ex)
                            {
                                tran.Rollback();
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                    #endregion

                    #region Wordファイルコピー　
                    // Prints have no grid step; only the Word files follow the table writes.
                    try
                    {
                        string Ans;
                        //既存ファイルの削除
                        string PushPath1 = ClsDB.GetPathName(strSakiConfigConn, inCode, "print");
                        // Print files use the "print" path from Configure and the same
                        // thousand-folder rule as questions.
                        string PushPath11 = inId2.Substring(2, 1) + "000";
                        PushPath1 = PushPath1 + "\\" + PushPath11;
                        // This pattern has no hyphen, so it matches every file whose name starts
                        // with the target id. For example, id "P0012" matches both "P0012.doc" and
                        // "P00123.doc".
                        foreach (string fileName in System.IO.Directory.GetFiles(PushPath1 + "\\", inId2 + "*"))
                        {
                            System.IO.File.Delete(fileName);
                        }

                        //新ファイルのコピー
                        string PullPath1 = strAppFolder + "\\" + KyokaID + "_プリント";
                        // Source print files come from KyokaID + "_プリント" beside the executable.
                        string PullPath11 = inId1.Substring(2, 1) + "000";
                        PullPath1 = PullPath1 + "\\" + PullPath11;
                        foreach (string fileName in System.IO.Directory.GetFiles(PullPath1 + "\\", inId1 + "*"))
                        {
                            if (!System.IO.Directory.Exists(PushPath1))
                            { System.IO.Directory.CreateDirectory(PushPath1); }
                            // Uses the same path rewrite as for questions: the folder prefix
                            // first, then every occurrence of the source id.
                            Ans = fileName.Replace(PullPath1, PushPath1);
                            Ans = Ans.Replace(inId1, inId2);
                            System.IO.File.Copy(fileName, Ans, true);
                        }
                    }
                    catch
                    {
                        tran.Rollback();
                        MessageBox.Show("Wordファイルコピーエラー");
                        return;
                    }
                    #endregion

                    // Commit is the last step, after the Word files are already in place.
                    tran.Commit();//トランザクションをコミット
                }
                catch (SqlCeException ex) { MessageBox.Show(ex.Message); }
                finally { if (cnn != null) { cnn.Close(); } }
            }
        }

        /// <summary>
        /// データ挿入(Insert)
        /// この中でWordファイルのコピーも行います
        /// </summary>
        /// <param name="inCode">教科Code</param>
        /// <param name="inId1">更新元ID</param>
        /// <param name="row1">更新元データ</param>
        private void DataAddPrint(string inCode, string inId1, DataRow row1)
        {
            //newIDの取得
            string inId2 = ClsDB.GetPrintID(inCode);
            // As in DataUpdatePrint, the print database is chosen from the subject code. The new
            // print id above is also issued from the subject code.
            string cnnString2;
            cnnString2 = ClsDB.GetConnectStringKyoka(inCode);
            using (SqlCeConnection cnn = new SqlCeConnection(cnnString2))
            {
                try
                {
                    cnn.Open();//DBコネクト
                    SqlCeTransaction tran = cnn.BeginTransaction();
                    #region printsテーブル挿入SQL文
                    // All columns, including created, come from the source row; only id is
                    // replaced by the new one.
                    string strQry = @"INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, my_flg, created, modified, filename,name_col_id, name_ans_id) 
                        VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @NAMECOLID, @NAMEANSID)";
                    SqlCeCommand cmd = new SqlCeCommand(strQry, cnn, tran); //SQLコマンド作成
                    List<SqlCeParameter> paramaterList = new List<SqlCeParameter>(); //
                    paramaterList.Add(new SqlCeParameter("@ID", inId2));
                    paramaterList.Add(new SqlCeParameter("@TITLE", row1["title"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@DIRECTORY", row1["directory_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CATEGORY", row1["category_code"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@TEMPLATEID", row1["template_id"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@NAMEID", row1["name_id"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@MYFLG", row1["my_flg"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@CREATED", row1["created"]));
                    paramaterList.Add(new SqlCeParameter("@MODIFIED", row1["modified"]));
                    paramaterList.Add(new SqlCeParameter("@FILENAME", row1["filename"].ToString()));
                    paramaterList.Add(new SqlCeParameter("@NAMECOLID", row1["name_col_id"]));
                    paramaterList.Add(new SqlCeParameter("@NAMEANSID", row1["name_ans_id"]));
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList){cmd.Parameters.Add(param);}
                    try{cmd.ExecuteNonQuery();}
                    catch (SqlCeException ex)
                    {
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    #endregion
                    #region print_listテーブルの挿入
                    DataTable dt = ClsDB.GetPrintListUpdate(inCode, strAppFolder, inId1);
                    if (dt != null)
                    {
                        foreach (DataRow dr1 in dt.Rows)
                        {
                            //Insertクエリの挿入
                            string strQry2 = @"INSERT INTO print_list (print_id, sort, question_id, created, modified) 
                            VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";
                            SqlCeCommand cmd2 = new SqlCeCommand(strQry2, cnn, tran); //SQLコマンド作成
                            List<SqlCeParameter> paramaterList2 = new List<SqlCeParameter>(); //
                            paramaterList2.Add(new SqlCeParameter("@PID", inId2));
                            // Here sort and question_id are passed as strings, while
                            // DataUpdatePrint passes the raw values.
                            paramaterList2.Add(new SqlCeParameter("@SORT", dr1["sort"].ToString()));
                            paramaterList2.Add(new SqlCeParameter("@QID", dr1["question_id"].ToString()));
                            paramaterList2.Add(new SqlCeParameter("@CREATED", dr1["created"]));
                            paramaterList2.Add(new SqlCeParameter("@MODIFIED", dr1["modified"]));
                            //クエリに値を渡す  
                            foreach (SqlCeParameter param in paramaterList2) { cmd2.Parameters.Add(param); }
                            try
                            {
                                cmd2.ExecuteNonQuery();
                            }
                            catch (SqlCeException ex)
                            {
                                tran.Rollback();
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                    #endregion
                    #region Wordファイルコピー　

                    try
                    {
                        string Ans;
                        //既存ファイルの削除
                        string PushPath1 = ClsDB.GetPathName(strSakiConfigConn, inCode, "print");
                        // The new id decides the target thousand-folder.
                        string PushPath11 = inId2.Substring(2, 1) + "000";
                        PushPath1 = PushPath1 + "\\" + PushPath11;
                        // A new id may fall in a thousand-folder that does not exist yet: nothing to delete then.
                        if (System.IO.Directory.Exists(PushPath1))
                        {
                            foreach (string fileName in System.IO.Directory.GetFiles(PushPath1 + "\\", inId2 + "*"))
                            {
                                System.IO.File.Delete(fileName);
                            }
                        }

                        //新ファイルのコピー
                        string PullPath1 = strAppFolder + "\\" + KyokaID + "_プリント";
                        string PullPath11 = inId1.Substring(2, 1) + "000";
                        PullPath1 = PullPath1 + "\\" + PullPath11;
                        foreach (string fileName in System.IO.Directory.GetFiles(PullPath1 + "\\", inId1 + "*"))
                        {
                            if (!System.IO.Directory.Exists(PushPath1))
                            { System.IO.Directory.CreateDirectory(PushPath1); }
                            Ans = fileName.Replace(PullPath1, PushPath1);
                            Ans = Ans.Replace(inId1, inId2);
                            System.IO.File.Copy(fileName, Ans, true);
                        }
                    }
                    catch
                    {
                        tran.Rollback();
                        MessageBox.Show("Wordファイルコピーエラー");
                        return;
                    }
                    #endregion
                    // After an added print, no print_list remap follows, unlike the question path
                    // in DataAdd.
                    tran.Commit();//トランザクションをコミット
                }
                catch (SqlCeException ex) { MessageBox.Show(ex.Message); }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
        }

        /// <summary>
        /// QIDが変更時のみ呼ばれる　　printのリスト専用
        /// </summary>
        /// <param name="strCode"></param>
        private void ChangePrintListQid(string strCode, string strId, string strId2)
        {
            // Uses GetConnectStringKyoka2 with the app folder, a different lookup from the
            // GetConnectStringKyoka used by the print helpers.
            string cnnString2, strQry;
            cnnString2 = ClsDB.GetConnectStringKyoka2(strCode, strAppFolder);
            using (SqlCeConnection cnn = new SqlCeConnection(cnnString2))
            {
                try
                {
                    cnn.Open();
                    // Every print_list row with the old question id is changed, across all prints.
                    // When the old and new ids are equal, the statement changes nothing.
                    strQry = @"UPDATE print_list SET question_id = @NEWID WHERE question_id = @OLDID";
                    // No transaction is used: this update stands on its own and is not undone if a
                    // later step fails.
                    SqlCeCommand cmd = new SqlCeCommand(strQry, cnn); //SQLコマンド作成
                    List<SqlCeParameter> paramaterList = new List<SqlCeParameter>(); //
                    paramaterList.Add(new SqlCeParameter("@NEWID", strId2));
                    paramaterList.Add(new SqlCeParameter("@OLDID", strId));
                    //クエリに値を渡す  
                    foreach (SqlCeParameter param in paramaterList){cmd.Parameters.Add(param);}
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex) 
                {
                    // Errors are only shown; the caller goes on with its next row.
                    MessageBox.Show(ex.Message);
                }
                finally { if (cnn != null) { cnn.Close(); } }
            }
        }

        /// <summary>
        /// Prepares all state the update button needs: it reads info.txt, derives the target
        /// folders and connection strings, checks installation, warns about missing booklets and
        /// lists the pending change counts. Each abort path sets IsAboat and disables the update
        /// button, so only cancel stays usable.
        /// </summary>
        private void FormUpdate_Load(object sender, EventArgs e)
        {
            string inCode, inKyoka; //教科コード　追加のみ
            string strSubject = "";//科目リスト
            string strLine;
            string strPath;
            // intCnt is reused: first as the bracket position when parsing 冊子 lines, later as the
            // question count.
            int intCnt,intCnt2 = 0;
            
            #region 変数定義
            //さしこみハンドルの定義
            ArrySashi = new Dictionary<string, string>();
            #endregion

            #region 情報定義
            //起動パスを定義
            strAppFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            
            //情報を定義
            //Infoファイルを読み込む
            strPath = RootPath + "info.txt";

            System.IO.StreamReader sr = null;
            try
            {
                // The file is read with the system default encoding.
                sr = new System.IO.StreamReader(strPath, System.Text.Encoding.Default);
                // Peek returns -1 at end of file, which ends the loop.
                while (sr.Peek() >= 0)
                {
                    strLine = sr.ReadLine();
                    // An empty line ends the read, so any lines after a blank line are ignored.
                    if (strLine.Length < 1) { break; }
                    // Each line holds a two-character key, one separator character, then the
                    // value, so "教科:M" gives key "教科" and value "M". A line of one or two
                    // characters makes Substring throw, which drops into the catch and aborts the
                    // load.
                    strPath = strLine.Substring(0, 2);
                    strLine = strLine.Substring(3);
                    // Unknown keys are ignored. A repeated key overwrites its earlier value,
                    // except 冊子, which accumulates.
                    switch (strPath)
                    {
                        case "学校":
                            if (strLine.Length > 0) { SchoolID = strLine; }
                            else { SchoolID = null; }
                            break;
                        case "教科":
                            if (strLine.Length > 0)
                            {
                                // The letter sets both KyokaID and the display name that later
                                // becomes inKyoka in log and status text.
                                switch (strLine)
                                {
                                    case "M":
                                        KyokaID = "Math";
                                        textBoxKyoka.Text = "数学";
                                        break;
                                    case "S":
                                        KyokaID = "Science";
                                        textBoxKyoka.Text = "理科";
                                        break;
                                    case "P":
                                        KyokaID = "Physical";
                                        textBoxKyoka.Text = "物理";
                                        break;
                                    case "C":
                                        KyokaID = "Chemistry";
                                        textBoxKyoka.Text = "化学";
                                        break;
                                    case "B":
                                        KyokaID = "Biology";
                                        textBoxKyoka.Text = "生物";
                                        break;
                                    case "E":
                                        KyokaID = "Earth";
                                        textBoxKyoka.Text = "地学";
                                        break;
                                    case "H":
                                        KyokaID = "Human";
                                        textBoxKyoka.Text = "科学と人間生活";
                                        break;
                                    default :
                                        KyokaID = null;
                                        textBoxKyoka.Text = "";
                                        break;
                                }
                            } 
                            else { KyokaID = null; }
                            break;
                        case "種類":
                            if (strLine.Length > 0) { Shurui = strLine; }
                            else { Shurui = null; }
                            break;
                        case "冊子":
                            //情報の取得
                            if (strLine.Length > 0)
                            {
                                intCnt = strLine.IndexOf("（");
                                // Example: "化学基礎（CB）" gives IndexOf = 4, name "化学基礎" and code "CB"
                                // once the closing bracket is removed. A line without the
                                // full-width bracket, or starting with it (index 0), is skipped.
                                if (intCnt > 0)
                                {
                                    inKyoka = strLine.Substring(0, intCnt); //教科名を取得
                                    inCode = strLine.Substring(intCnt + 1); //教科コードを取得
                                    // Codes must be unique across 冊子 lines. Dictionary.Add below
                                    // throws on a duplicate, and the catch then aborts the load.
                                    inCode = inCode.Replace("）", "");

                                    //subject dictionary 登録 科目CD　と　科目名
                                    ArrySashi.Add(inCode, inKyoka);
                                    // strSubject joins the full booklet lines with "／" and is
                                    // shown as the 科目 text for high schools.
                                    if (strSubject == "") { strSubject = strLine; }
                                    else { strSubject = strSubject + "／" + strLine; }
                                }
                            }
                            break;
                        case "新規":
                            // Any non-empty value turns on new-booklet mode; the content of the
                            // value is not inspected.
                            if (strLine.Length > 0) { Tuika_F = true; }
                            else { Tuika_F = false; }
                            break;
                    }
                }
                sr.Close();
            }
            catch
            {
                // Closes the reader on the failure path too. Any exception in reading or parsing
                // ends here with the same message.
                if (sr != null) { sr.Close(); }
                MessageBox.Show("info.Txtを読み込みできません！");
                IsAboat = true;
                buttonUpdate.Enabled = false;
                return;
            }
            #endregion

            // Base folder for the installed data; the school value decides which subfolder under
            // it is used.
            string Rootpath = ClsDB.GetSysavelRoot(); //例　c:\mydocumsent
            // Only "J" selects the Sysavel folder. Any other value, including a missing 学校 line,
            // is treated as a high school and uses SysavelHS.
            if (SchoolID == "J")
            {
                SysRoot = Rootpath + "\\Sysavel";  
                textBoxSchool.Text = "中学校";
                // Junior high shows fixed 科目 text instead of booklet names.
                textBoxKamoku.Text = "教科書・指導書";
                // The target questions database is SysRoot\KyokaID\Repository.sdf, and both
                // branches build it the same way.
                strSakiConn = @"Data Source=" + SysRoot + "\\" + KyokaID + @"\Repository.sdf;Password=;Persist Security Info=False";
            }
            else
            {
                SysRoot = Rootpath + "\\SysavelHS";
                textBoxSchool.Text = "高校";
                textBoxKamoku.Text = strSubject;
                strSakiConn = @"Data Source=" + SysRoot + "\\" + KyokaID + @"\Repository.sdf;Password=;Persist Security Info=False";
            }

            #region 更新元Repositotyの情報
            // The source is the Repository.sdf located beside the executable.
            strMotoConn = @"Data Source=" + strAppFolder + @"\Repository.sdf;Password=;Persist Security Info=False";
            #endregion

            #region 更新先Configureの情報
            string strConfigPath = SysRoot + "\\Configure.sdf";
            // Without Configure.sdf, the load stops here before any subject check, and the update
            // button stays disabled.
            if (!File.Exists(strConfigPath)) { MessageBox.Show("啓林館DBがインストールされていません！"); IsAboat = true; buttonUpdate.Enabled = false; return; }
            strSakiConfigConn = @"Data Source=" + SysRoot + @"\Configure.sdf;Password=;Persist Security Info=False";

            //教科がインストールされているかチェック
            if (ClsDB.CheckKyokaInstalled(strSakiConfigConn, KyokaID) == "0")
            {
                // Only "0" aborts the load. Any other result lets it continue, but the change
                // counts below are listed only for "1".
                strPath = textBoxKyoka.Text + " がインストールされていません！"; 
                MessageBox.Show(strPath);
                IsAboat = true;
                buttonUpdate.Enabled = false;
                return;
            }
            #endregion

            #region さしこみ

            //中学校以外の場合さしこみがインストールされているか
            if (SchoolID != "J")
            {
                //さしこみハンドル情報の取得
                
                foreach (KeyValuePair<string, string> item in ArrySashi)
                {
                    //科目が登録されているかチェック
                    strPath = ClsDB.CheckSeriesInstalled(strSakiConn, item.Key);
                    // A missing booklet triggers a warning only when new-booklet mode is off; in
                    // that mode it is registered during the update instead. The status label keeps
                    // only the last warning.
                    if (strPath == "0" && Tuika_F == false)
                    {
                        //新規でなければメッセージを表示する
                        strSubject = item.Value + "（" + item.Key + "） がインストールされていませんので、" + System.Environment.NewLine;
                        strSubject = strSubject + item.Value + "（" + item.Key + "） のデータはインストールできません！";
                        MessageBox.Show(strSubject);
                        toolStripStatusLabel1.Text = strSubject;
                    }
                }
            }
            #endregion

            // The update handler reads these same two values again at click time.
            inCode = this.KyokaID;
            inKyoka = textBoxKyoka.Text;

            // Repeats the installation check. With any result other than "1", no counts are
            // listed.
            if (ClsDB.CheckKyokaInstalled(strSakiConfigConn, KyokaID) == "1")
            {
                //問題データの更新チェック用
                DataTable dt1 = ClsDB.GetQuestionUpdate(strMotoConn);
                if (dt1 != null)
                {
                    intCnt = dt1.Rows.Count;
                    // A zero or null result adds no line, so an empty list box means neither table
                    // reported changes.
                    if (intCnt > 0)
                    {
                        strSubject = inKyoka + " 問題データ変更件数：" + intCnt.ToString() + " 件";
                        listBox1.Items.Add(strSubject);
                        this.Refresh();
                    }
                }

                //プリントデータの更新チェック用
                DataTable dt2 = ClsDB.GetPrintUpdate(inCode, strAppFolder);
                if (dt2 != null)
                {
                    // The print count comes from the subject code and app folder rather than from
                    // strMotoConn.
                    intCnt2 = dt2.Rows.Count;
                    if (intCnt2 > 0)
                    {
                        strSubject = inKyoka + " プリントデータ変更件数：" + intCnt2.ToString() + " 件";
                        listBox1.Items.Add(strSubject);
                        this.Refresh();
                    }
                }
            }
        }
    }
}
