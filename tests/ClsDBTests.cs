/*
 * Checks three ClsDB queries against the sample databases: the next question id, a repository path
 * lookup, and the grid update that copies a repository question's title and properties into
 * GridTbl. Each test builds its own Sample and disposes it at the end. Results are read back
 * through Sample.Sql, whose rows, as the expected strings show, come as lines of '|'-joined
 * columns.
 */
using UpdateData.MyClass;
using Xunit;

namespace UpdateData.Tests
{
    [Collection(nameof(Sample))]
    public class ClsDBTests
    {
        [Fact]
        public void GetMondaiID_GivesMaxPlusOne_AndTheFirstIdOnAnEmptyTable()
        {
            using (Sample sample = new Sample())
            {
                string saki = Sample.Conn(sample.Installed);
                // The installed questions run up to 100002, so the next id is 100003; with no rows
                // left it falls back to 100001.
                Assert.Equal("100003", ClsDB.GetMondaiID(saki));
                Sample.Sql(sample.Installed, "DELETE FROM questions");
                Assert.Equal("100001", ClsDB.GetMondaiID(saki));
            }
        }

        [Fact]
        public void GetPathName_ReplacesRoot_AndGivesNullForNoSuchRepository()
        {
            using (Sample sample = new Sample())
            {
                string config = Sample.Conn(sample.SysRoot + "/Configure.sdf");
                Assert.Equal(@"/usr/share\SysavelHS\Math\Math_プリント", ClsDB.GetPathName(config, "Math", "print"));
                Assert.Null(ClsDB.GetPathName(config, "Science", "question"));
            }
        }

        [Fact]
        public void UppdateGridTbl_WritesTheKColumnsGridTblHas_AndClearsUppdate()
        {
            using (Sample sample = new Sample())
            {
                Sample.Sql(sample.Installed, "UPDATE questions SET uppdate = 1 WHERE id = 100001");
                // The bundled question 101005 has properties 1 (K1 exists) and 7 (no K7 column).
                int result = ClsDB.UppdateGridTbl("Math", "100001", 2, Sample.Conn(Sample.Folder + "/Repository.sdf"), Sample.Conn(sample.Installed), "101005");

                Assert.Equal(0, result);
                Assert.Equal("二次関数（改）|新|1", Sample.Sql(sample.Installed, "SELECT title, K1, K2 IS NULL FROM GridTbl WHERE id = 100001"));
                // IS NULL gives 1, so the uppdate flag set above was cleared.
                Assert.Equal("1", Sample.Sql(sample.Installed, "SELECT uppdate IS NULL FROM questions WHERE id = 100001"));
            }
        }
    }
}
