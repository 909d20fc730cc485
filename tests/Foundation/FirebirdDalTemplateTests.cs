/*
 * Runs the Firebird DAL template against the embedded database file. Rows inserted inside
 * TransactionScope blocks persist only when the scope completes. ExecutePager returns one page of
 * rows plus the total count. All rows use IDs above 100 and are removed in finally, leaving the
 * seeded manuscripts untouched.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;
using Printery.Configuration;
using Torravio.Common.Data;
using Torravio.Common.Data.Transaction;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class FirebirdDalTemplateTests
    {
        [Fact]
        public void ScopeCommitsOrRollsBackAndPagerReturnsThePageAndTotal()
        {
            // the embedded PRINTERY.FDB beside the tests, opened as BaseDal opens it
            var template = new FirebirdDalTemplate(new FbConnectionStringBuilder
            {
                Database = System.IO.Path.Combine(Config.AppPath, "PRINTERY.FDB"), ServerType = FbServerType.Embedded,
                UserID = "sysdba", Password = "masterkey", Charset = "utf8",
                ClientLibrary = System.IO.Path.Combine(Config.AppPath, "fbembed.dll")
            }.ToString());
            Func<int, int> insert = id => template.ExecuteNonQuery("insert into \"Manuscript\" values (@ID, @Name)",
                new FbParameter("@ID", id), new FbParameter("@Name", "稿" + id));
            try
            {
                using (var scope = new TransactionScope())
                {
                    for (int i = 101; i <= 105; i++) insert(i);
                    scope.Complete();
                }
                // This scope is never completed, so 106 is rolled back.
                using (new TransactionScope())
                {
                    insert(106);
                }
                // The inner scope runs its own transaction under the suppressing one and is not
                // completed, so 107 is rolled back as well.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (new TransactionScope())
                {
                    insert(107);
                }
                var names = new List<string>();
                int total = 0;
                // Rows 101 to 105 remain, so the total is 5, and page 2 at 2 rows per page holds
                // 103 and 104.
                template.ExecutePager(r => { while (r.Read()) names.Add(r.GetString("Name")); }, "\"Name\"",
                    "from \"Manuscript\" where \"ManuscriptID\">@Min", "order by \"ManuscriptID\"", ref total, 2, 2, new FbParameter("@Min", 100));
                Assert.Equal(5, total);
                Assert.Equal(new[] { "稿103", "稿104" }, names);
            }
            finally
            {
                template.ExecuteNonQuery("delete from \"Manuscript\" where \"ManuscriptID\">100");
            }
        }
    }
}
