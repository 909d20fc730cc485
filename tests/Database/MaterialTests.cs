/*
 * Covers the material BLL: adding, pricing, filtering and deleting a material, the rule that
 * non-paper materials lose their prices, and customer stock totals computed from MaterialInOut
 * rows. The customer test writes those rows straight into the embedded Firebird file, using the
 * connection settings the program uses. It then reads the totals back through
 * GetCustomerMaterialList.
 */
using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Printery.Configuration;
using Torravio.Common.Data;
using Bll;
using Printery.Bll;
using Printery.Model;
using Xunit;

namespace Printery.Tests.Database
{
    public class MaterialTests
    {
        [Fact]
        public void MaterialIsAddedPricedListedAndDeleted()
        {
            var bll = BllFactory.GetBll<MaterialBll>();
            // A fresh GUID name makes the name filters below match only this material, even when
            // rows are left over from earlier runs.
            string name = Guid.NewGuid().ToString("N");
            var m = new Material { Name = name, Type = MaterialType.Paper, Spec = OpenSizeSpec.Big, TPrice = 5, Stock = 100, GM = 157 };
            bll.AddMaterial(m);
            m.ProcessPrice = 7;
            bll.UpdateMaterialWithPrice(m);
            Material got = bll.GetMaterial(m.MaterialID);
            // The Big spec fills in 1194 by 889, the Stock of 100 given on add is not kept (it
            // reads back as 0), and ProcessPrice 7 survives UpdateMaterialWithPrice for paper.
            Assert.Equal(new object[] { 1194, 889, 0L, 7m, 5m, 157.0 }, new object[] { got.Width, got.Height, got.Stock, got.ProcessPrice, got.TPrice, got.GM });
            Assert.Single(bll.GetMaterialList(name, false, MaterialType.Paper));
            Assert.Empty(bll.GetMaterialList(name, true, null));
            Assert.Empty(bll.GetMaterialList(name, null, MaterialType.PS));
            // A material with no MaterialInOut rows does not appear in any customer's list.
            Assert.Empty(bll.GetCustomerMaterialList(name, 1));
            bll.DeleteMaterial(m.MaterialID);
            Assert.Null(bll.GetMaterial(m.MaterialID));
        }

        [Fact]
        public void OnlyPaperKeepsItsPrices()
        {
            var bll = BllFactory.GetBll<MaterialBll>();
            var m = new Material { Name = "版材", Type = MaterialType.PS, TPrice = 5, ProcessPrice = 3, Width = 10 };
            bll.AddMaterial(m);
            m.ProcessPrice = 4;
            bll.UpdateMaterialWithPrice(m);
            Material got = bll.GetMaterial(m.MaterialID);
            // For a PS plate both prices read back as 0, although 5 and then 4 were given, while
            // Width keeps its 10.
            Assert.Equal(new object[] { 0m, 0m, 10 }, new object[] { got.TPrice, got.ProcessPrice, got.Width });
        }

        [Fact]
        public void CustomerStockIsInMinusUsedOutAndLockedIsLockedOut()
        {
            var bll = BllFactory.GetBll<MaterialBll>();
            string name = Guid.NewGuid().ToString("N");
            var m = new Material { Name = name, Type = MaterialType.Paper, Spec = OpenSizeSpec.Normal };
            bll.AddMaterial(m);
            // MaterialInOut has no write path in the code: its rows go in directly (Type 0 in, 1 out; Status 1 locked, 2 used)
            var db = new FirebirdDalTemplate(new FbConnectionStringBuilder
            {
                Database = Path.Combine(Config.AppPath, "PRINTERY.FDB"), ServerType = FbServerType.Embedded, UserID = "sysdba",
                Password = "masterkey", Charset = "utf8", ClientLibrary = Path.Combine(Config.AppPath, "fbembed.dll")
            }.ToString());
            // Row IDs are based on ten times the new material's ID, so this run's three rows get
            // IDs tied to that material.
            int id = m.MaterialID * 10;
            // Each row is {Type, Status, Amount} for customer 77: 500 in, 200 out and used, 50 out
            // and locked. That gives stock 500 - 200 = 300, and the locked 50 counts only toward
            // LockedStock.
            foreach (var r in new[] { new[] { 0, 0, 500 }, new[] { 1, 2, 200 }, new[] { 1, 1, 50 } })
                db.ExecuteNonQuery("insert into \"MaterialInOut\" values (@ID, @M, 77, @T, @S, @A)", new FbParameter("@ID", ++id),
                    new FbParameter("@M", m.MaterialID), new FbParameter("@T", r[0]), new FbParameter("@S", r[1]), new FbParameter("@A", r[2]));
            Material got = bll.GetCustomerMaterialList(name, 77)[0];
            Assert.Equal(new object[] { m.MaterialID, 300L, 50L }, new object[] { got.MaterialID, got.Stock, got.LockedStock });
            Assert.Empty(bll.GetCustomerMaterialList(name + "x", 77));
            // Both the name and the customer must match: a changed name or customer 78 finds
            // nothing.
            Assert.Empty(bll.GetCustomerMaterialList(name, 78));
        }
    }
}
