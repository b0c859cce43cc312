/*
 * Tests XMLdata's filtering, sorting, insert and update against a private copy of the shipped
 * test.xml. xUnit creates a new class instance for each test, so the constructor gives every test
 * a fresh directory and copy, and Dispose removes them. The tests open test.xml by a relative path
 * and rely on the current directory being set first. Parallel runs are turned off for the whole
 * assembly because the current directory is shared process state.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

// The page test changes the shipped test.xml while it runs, and these tests copy it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XML测试.Tests
{
    // Each test works on a copy of the shipped test.xml in a temporary current directory.
    public class XMLdataTests : IDisposable
    {
        /// <summary>
        /// A new random folder name per instance, so tests never touch each other's copy.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public XMLdataTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(PageTests.TestXml, Path.Combine(dir, "test.xml"));
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            // Moves out of the folder before deleting it, since it is still the current directory.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds an XMLdata for the test table; a null Where selects all rows, as in the update
        /// test.
        /// </summary>
        private static XMLdata Table(string where, string[] fields = null, string[] datas = null)
        {
            XMLdata xd = new XMLdata();
            xd.TableName = "test";
            xd.Where = where;
            xd.Fields = fields;
            xd.Datas = datas;
            return xd;
        }

        private static object[] Column(DataTable table, string name)
        {
            // Returns one column's values in the order the result table holds its rows.
            return table.Rows.Cast<DataRow>().Select(r => r[name]).ToArray();
        }

        [Fact]
        public void ResultFiltersByWhereAndOrdersBySort()
        {
            XMLdata xd = Table("id>1");
            xd.Sort = "id desc";
            // The ids compare as boxed ints, so the id column is read as a number, not text.
            Assert.Equal(new object[] { 3, 2 }, Column(xd.Result(), "id"));
            // The page's Button2 shows all rows with an empty Where.
            Assert.Equal(new object[] { 1, 2, 3 }, Column(Table("").Result(), "id"));
        }

        [Fact]
        public void InsertSavesARowThatANewXMLdataReadsBack()
        {
            Assert.True(Table(null, new[] { "id", "userName", "userPass" }, new[] { "7", "user7", "test" }).Insert());
            Assert.Equal(new object[] { "user7" }, Column(Table("id=7").Result(), "userName"));
        }

        [Fact]
        public void UpdateChangesOnlyTheRowsThatWhereSelectsAndSaves()
        {
            Assert.True(Table("id=2", new[] { "userName" }, new[] { "user9" }).Update());
            Assert.Equal(new object[] { "admin", "user9", "李四" }, Column(Table(null).Result(), "userName"));
        }

        [Fact]
        public void SelectRowsReturnsTheRowsThatWhereSelects()
        {
            Assert.Equal(new object[] { 2, 3 }, Table("id>=2").SelectRows().Select(r => r["id"]).ToArray());
        }

        [Fact]
        public void InsertAndUpdateThatFailReturnFalse()
        {
            byte[] before = File.ReadAllBytes("test.xml");
            // An unknown column name makes both calls return false, and the file bytes must stay
            // as they were.
            Assert.False(Table(null, new[] { "id", "nope" }, new[] { "8", "x" }).Insert());
            Assert.False(Table("id=2", new[] { "nope" }, new[] { "x" }).Update());
            Assert.Equal(before, File.ReadAllBytes("test.xml"));
            // A file that can't be written is a failure too.
            using (new FileStream("test.xml", FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.False(Table(null, new[] { "id" }, new[] { "8" }).Insert());
        }
    }
}
