/*
 * Drives FormUpdate end to end: each test prepares a fresh Sample, opens the form and clicks
 * buttonUpdate. It then checks the dialog messages, the installed question and prints databases,
 * the .doc files under SysRoot and the log. The cases are a confirmed update, a refused one, rows
 * whose file copy fails, and new ids whose target folder is missing.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace UpdateData.Tests
{
    /// <summary>
    /// Shares the Sample collection with ClsDBTests, so xUnit never runs them alongside each other.
    /// </summary>
    [Collection(nameof(Sample))]
    public class UpdateTests
    {
        /// <summary>
        /// Final message of every run that reaches the end, including one in which some rows
        /// failed.
        /// </summary>
        private const string Done = "更新が完了しました。\n更新明細は「log.txt」をご覧ください。\n解凍して出来たこのフォルダは削除しても問題ありません。";

        /// <summary>
        /// Only the 新規 line of the info file differs: series X2 ends with instal 1 when it reads
        /// 新規：1 and 0 when the value is empty.
        /// </summary>
        [Theory]
        [InlineData("新規：1", "1")]
        [InlineData("新規：", "0")]
        public void Yes_WritesQuestionsPrintsSeriesAndLog(string shinki, string instal)
        {
            using (Sample sample = new Sample())
            {
                sample.EditInfo("新規：1", shinki);
                sample.Open();
                // Cleared after Open so the check below sees only what the click shows.
                sample.Messages.Clear();

                sample.Click("buttonUpdate");

                // Answer is not set here, so the confirmation goes ahead; the No test sets it to
                // DialogResult.No.
                Assert.Equal(new[] { "更新を開始しますか？", Done }, sample.Messages);
                Assert.Equal("閉じる", sample.Control<Button>("buttonCancel").Text);
                string q = sample.Installed;
                // The matched question keeps its installed id 100001; the other one is added as 100003.
                Assert.Equal("100001|二次関数（改）|1|q100001.doc|1\n100002|三角比|0|q100002.doc|1\n100003|データの分析|0|q200006.doc|1",
                    Sample.Sql(q, "SELECT id, title, my_flg, filename, uppdate IS NULL FROM questions ORDER BY id"));
                // Both property values of 101005 are stored for 100001, including type 7, which
                // GridTbl has no column for.
                Assert.Equal("100001|1|新\n100001|7|無\n100003|2|新2", Sample.Sql(q, "SELECT question_id, type_id, value FROM property_values ORDER BY question_id, type_id"));
                Assert.Equal("100001|二次関数（改）|新|\n100003|データの分析||新2", Sample.Sql(q, "SELECT id, title, K1, K2 FROM GridTbl ORDER BY id"));
                Assert.Equal("X1|1\nX2|" + instal, Sample.Sql(q, "SELECT keyid, instal FROM series ORDER BY keyid"));
                // The matched print keeps id 10001 and the other print is added as 10002.
                Assert.Equal("10001|二次関数プリント（改）|p10001.doc\n10002|データの分析プリント|p20006.doc",
                    Sample.Sql(Sample.Prints, "SELECT id, title, filename FROM prints ORDER BY id"));
                // The print lists name the questions by their installed ids.
                Assert.Equal("10001|1|100001\n10001|2|100003\n10002|1|100003", Sample.Sql(Sample.Prints, "SELECT print_id, sort, question_id FROM print_list ORDER BY print_id, sort"));
                // Question files are named id-1.doc and print files id.doc, both under the 0000
                // folder for these ids.
                string math = sample.SysRoot + "/Math/Math_";
                Assert.Equal(new[] { math + "問題/0000/100001-1.doc", math + "問題/0000/100003-1.doc" }, Files(math + "問題"));
                // The content shows that the installed id's file is copied from the bundled
                // question 101005; Trim drops the line end.
                Assert.Equal("new 101005-1", File.ReadAllText(math + "問題/0000/100001-1.doc").Trim());
                Assert.Equal(new[] { math + "プリント/0000/10001.doc", math + "プリント/0000/10002.doc" }, Files(math + "プリント"));
                Assert.Equal("new 10206", File.ReadAllText(math + "プリント/0000/10002.doc").Trim());
                // The log is read as Shift_JIS, one line per question or print written.
                Assert.Equal(new[] { "数学 問題データ更新： 二次関数（改）", "数学 問題データ追加： データの分析", "数学 プリントデータ更新： 二次関数プリント（改）", "数学 プリントデータ追加： データの分析プリント" },
                    File.ReadAllLines(Path.Combine(Sample.Folder, "log.txt"), Encoding.GetEncoding("shift_jis")));
            }
        }

        [Fact]
        public void No_ChangesNothing()
        {
            using (Sample sample = new Sample())
            {
                string before = State(sample);
                sample.Answer = DialogResult.No;
                sample.Open();

                sample.Click("buttonUpdate");

                Assert.Equal(new[] { "更新を開始しますか？" }, sample.Messages);
                Assert.Equal(before, State(sample));
                Assert.False(File.Exists(Path.Combine(Sample.Folder, "log.txt")));
            }
        }

        [Fact]
        public void FailedRow_IsRolledBack_AndTheNextRowsAreWritten()
        {
            using (Sample sample = new Sample())
            {
                // The matched question's and the matched print's bundle folders are missing: their
                // file steps fail. The grid step commits on ClsDB's own connections, so only the
                // rows that the form writes are compared.
                Directory.Delete(Path.Combine(Sample.Folder, "Math_問題/1000"), true);
                Directory.Delete(Path.Combine(Sample.Folder, "Math_プリント/1000"), true);
                string q = sample.Installed;
                const string Row = "SELECT * FROM questions WHERE id = 100001; SELECT * FROM property_values WHERE question_id = 100001";
                const string Print = "SELECT * FROM prints WHERE id = 10001; SELECT * FROM print_list WHERE print_id = 10001";
                // Snapshot of the rows the form writes for the failing question and print, taken
                // before the click.
                string before = Sample.Sql(q, Row) + Sample.Sql(Sample.Prints, Print);
                sample.Open();

                sample.Click("buttonUpdate");

                // One copy error per failing row, and the run still ends with the completion
                // message.
                Assert.Equal(new[] { "更新を開始しますか？", "Wordファイルコピーエラー", "Wordファイルコピーエラー", Done }, sample.Messages);
                // Unchanged rows show that each failed row was rolled back.
                Assert.Equal(before, Sample.Sql(q, Row) + Sample.Sql(Sample.Prints, Print));
                // The rows after the failures are still written: question 100003 and print 10002.
                Assert.Equal("1", Sample.Sql(q, "SELECT count(*) FROM GridTbl WHERE id = 100003"));
                Assert.Equal("10002|データの分析プリント", Sample.Sql(Sample.Prints, "SELECT id, title FROM prints WHERE id = 10002"));
            }
        }

        [Fact]
        public void NewIdInAFolderNotYetMade_IsAddedWithItsFiles()
        {
            using (Sample sample = new Sample())
            {
                // The next ids, 101001 and 10101, fall in thousand-folders 1000 that the target lacks.
                Sample.Sql(sample.Installed, "INSERT INTO questions (id, title, filename) VALUES (101000, '他', 'q101000.doc')");
                Sample.Sql(Sample.Prints, "INSERT INTO prints (id, title, filename) VALUES (10100, '他', 'p10100.doc')");
                string math = sample.SysRoot + "/Math/Math_";
                // Directory.Delete without recursion requires the folders to be empty, and the
                // assertions below need the form to recreate them.
                Directory.Delete(math + "問題/1000");
                Directory.Delete(math + "プリント/1000");
                sample.Open();
                sample.Messages.Clear();

                sample.Click("buttonUpdate");

                Assert.Equal(new[] { "更新を開始しますか？", Done }, sample.Messages);
                Assert.Equal("データの分析", Sample.Sql(sample.Installed, "SELECT title FROM questions WHERE id = 101001"));
                Assert.Equal("new 102006-1", File.ReadAllText(math + "問題/1000/101001-1.doc").Trim());
                Assert.Equal("データの分析プリント", Sample.Sql(Sample.Prints, "SELECT title FROM prints WHERE id = 10101"));
                Assert.Equal("new 10206", File.ReadAllText(math + "プリント/1000/10101.doc").Trim());
            }
        }

        /// <summary>
        /// Ordinal sort gives a fixed order whatever the file system or culture returns.
        /// </summary>
        private static string[] Files(string folder)
        {
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            System.Array.Sort(files, System.StringComparer.Ordinal);
            return files;
        }

        /// <summary>
        /// Combines Sample.Sql's output for .dump on three databases with every file under SysRoot,
        /// so any change alters the result.
        /// </summary>
        private static string State(Sample sample)
        {
            return Sample.Sql(sample.Installed, ".dump") + Sample.Sql(Sample.Prints, ".dump") + Sample.Sql(Path.Combine(Sample.Folder, "Repository.sdf"), ".dump")
                + string.Join("\n", Files(sample.SysRoot));
        }
    }
}
