/*
 * Builds and stores what the order tests share: a uniquely named customer or factory, a paper
 * material, and a two-part Processing whose children fill every kind of child row. Saved and the
 * ID-returning helpers rely on the Add methods writing the new ID, and for jobs the code, back
 * onto the object passed in, which the tests then read.
 */
using System;
using System.Linq;
using Bll;
using Printery.Bll;
using Printery.Model;

namespace Printery.Tests.Orders
{
    /// <summary>Builds what the order tests save: a customer or factory, a material, a two-part quote.</summary>
    static class Orders
    {
        public static T Bll<T>() where T : class => BllFactory.GetBll<T>();

        public static int Comrade(ComradeType type = ComradeType.Customer)
        {
            // An eight-character slice of a fresh Guid keeps names distinct in a store shared
            // across tests and runs.
            var c = new Comrade { Name = "单位" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = type };
            Bll<ComradeBll>().AddComrade(c);
            return c.ComradeID;
        }

        public static int Material()
        {
            var m = new Material { Name = "纸" + Guid.NewGuid().ToString("N").Substring(0, 8), Unit = "张", Type = MaterialType.Paper, Spec = OpenSizeSpec.Normal };
            Bll<MaterialBll>().AddMaterial(m);
            return m.MaterialID;
        }

        /// <summary>Two parts, each with front and back colours, arts, a plate job and manuscripts; two post-processes.</summary>
        public static Processing Quote(int customer, ProcessingType type = ProcessingType.Order, int material = 0, int factory = 0)
        {
            var p = new Processing { Type = type, Customer = customer, Name = "画册", Amount = 1000, FinalFee = 100m, BargainFee = 90m };
            for (int i = 1; i <= 2; i++)
            {
                // Values scale with i so the two parts read back distinctly: part 2 has Amount
                // 200, JustAmount 180, print fee 25, and is the only one marked customer material
                // and borrowed.
                var part = new Part { Name = "部件" + i, Material = material, Amount = 100 * i, JustAmount = 90 * i, IsCustomerMaterial = i == 2, IsBorrow = i == 2, PrintFee = 12.5m * i };
                part.Manuscripts.AddRange(new[] { i, 4 });
                part.PartColor = new PartColor { C = true, K = true };
                part.BackPartColor = new PartColor { K = true, HasSpecial = true, Special = "专金" + i };
                part.PrintArts.Add(new PartArt { Art = i, Fee = 10m * i, HasError = true, Data = "<d/>" });
                part.BackPrintArts.Add(new PartArt { Art = 3 });
                // Part 1 gets 4 films and part 2 gets 8, the latter marked as the customer's; the
                // factory is 0 when none is given.
                part.Templets.Add(new Templet { TempletType = TempletType.Film, ObverseAmount = 4 * i, Factory = factory, IsCustomer = i == 2 });
                p.Parts.Add(part);
            }
            p.PostProcesses.Add(new PostProcess { PostProcessType = 1, Fee = 5m, Data = "<z/>" });
            // The second post-process has no fee, so it reads back as 0 with HasError set.
            p.PostProcesses.Add(new PostProcess { PostProcessType = 2, HasError = true });
            return p;
        }

        public static Processing Saved(int customer, ProcessingType type = ProcessingType.Order, int material = 0, int factory = 0)
        {
            var p = Quote(customer, type, material, factory);
            Bll<ProcessingBll>().AddProcessing(p);
            return p;
        }

        /// <summary>The parts as stored, children loaded, in the order they were added.</summary>
        public static Part[] Parts(int processingID) =>
            Bll<PartBll>().GetPartByProcessing(processingID).OrderBy(x => x.PartID).ToArray();
    }
}
