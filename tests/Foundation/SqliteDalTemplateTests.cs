/*
 * Tests the SQLite DAL template on a throwaway database file per test, covering transaction
 * scopes, paging and the reader wrapper's typed getters. NewTemplate creates the file and the Item
 * table. Insert writes one row, whose Name is null for ID 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Torravio.Common;
using Torravio.Common.Data;
using Torravio.Common.Data.Transaction;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class SqliteDalTemplateTests
    {
        public enum Colour { Red = 1, Blue = 2 }

        [Flags]
        public enum Side { [Enum("正面")] Front = 1, [Enum("背面")] Back = 2 }

        private static SqliteDalTemplate NewTemplate()
        {
            // A new GUID file name gives each test an empty database of its own.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var template = new SqliteDalTemplate("Data Source=" + file);
            template.ExecuteNonQuery("create table Item (ID integer primary key, Name text, Colour integer, Side integer)");
            return template;
        }

        private static int Insert(DalTemplate template, int id, int colour, int side)
        {
            return template.ExecuteNonQuery("insert into Item (ID, Name, Colour, Side) values (@ID, @Name, @Colour, @Side)",
                new SQLiteParameter("@ID", id), new SQLiteParameter("@Name", id == 1 ? null : "item" + id),
                new SQLiteParameter("@Colour", colour), new SQLiteParameter("@Side", side));
        }

        [Fact]
        public void ScopeCommitsOrRollsBackAndPagerCountsAll()
        {
            SqliteDalTemplate template = NewTemplate();
            using (var scope = new TransactionScope())
            {
                for (int i = 1; i <= 5; i++) Insert(template, i, 1, 3);
                scope.Complete();
            }
            using (new TransactionScope())
            {
                Insert(template, 6, 2, 1);
            }
            // Rows 1 to 5 were committed and row 6 rolled back, so the count is 5; ExecuteScalar
            // returns it as a long.
            Assert.Equal(5L, template.ExecuteScalar("select count(*) from Item"));

            var ids = new List<int>();
            int total = 0;
            // IDs above 1 are 2 to 5, a total of 4, and page 2 at 2 rows per page holds 4 and 5.
            template.ExecutePager(r => { while (r.Read()) ids.Add(r.GetInt("ID")); }, "ID", "from Item where ID>@Min", "order by ID",
                ref total, 2, 2, new SQLiteParameter("@Min", 1));
            Assert.Equal(4, total);
            Assert.Equal(new[] { 4, 5 }, ids);
        }

        [Fact]
        public void ReaderWrapperReadsTypedValuesAndRefusesUndefinedEnums()
        {
            SqliteDalTemplate template = NewTemplate();
            Insert(template, 1, 2, 3);
            Insert(template, 2, 9, 1);
            template.ExecuteReader(r =>
            {
                Assert.True(r.Read());
                // A null Name reads back as an empty string.
                Assert.Equal("", r.GetString("Name"));
                Assert.Equal(Colour.Blue, r.Get<Colour>("Colour"));
                Side side = r.Get<Side>("Side");
                // Side 3 holds both flags, and GetValues splits it into Front and Back in declared
                // order.
                Assert.Equal(new[] { Side.Front, Side.Back }, side.GetValues<Side>());
                // GetName returns the text from the Enum attribute.
                Assert.Equal("背面", EnumUtils.GetName(Side.Back));
                Assert.True(r.Read());
                Assert.Equal("item2", r.GetString("Name"));
                // Colour 9 matches no Colour member, so Get throws; Assert.Throws passes only for
                // exactly Exception, not a subclass.
                Assert.Throws<Exception>(() => r.Get<Colour>("Colour"));
            }, "select * from Item order by ID");
        }
    }
}
