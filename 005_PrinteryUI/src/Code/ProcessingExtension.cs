using Bll;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Model;
using Printery.UI.Code.Calculate;

namespace Printery.UI.Code
{
    /// <summary>
    /// How ProcessingWindow opens and saves a quote, job sheet or template, kept apart from WPF.
    /// </summary>
    public static class ProcessingExtension
    {
        /// <summary>
        /// A saved processing gets its parts and post-processes from the database.
        /// </summary>
        public static void Load(this Processing p)
        {
            if (p.ProcessingID <= 0) return;
            p.Parts = BllFactory.GetBll<PartBll>().GetPartByProcessing(p.ProcessingID);
            p.PostProcesses = BllFactory.GetBll<PostProcessBll>().GetPostProcessByProcessing(p.ProcessingID);
        }

        /// <summary>
        /// Saves as the given type: a saved processing of that type is updated, a saved quote
        /// becomes a job sheet, anything else (or asNew) is added as a new one. A part that fails
        /// the open-size rule stops the save with its message.
        /// </summary>
        public static void Save(this Processing p, ProcessingType type, bool asNew)
        {
            string error = p.ValidateOpenSize();
            if (error != null) throw new BllException(error);

            ProcessingBll bll = BllFactory.GetBll<ProcessingBll>();
            if (!asNew && p.ProcessingID > 0 && p.Type == type)
            {
                bll.UpdateProcessing(p);
            }
            else if (!asNew && p.ProcessingID > 0 && p.Type == ProcessingType.Order && type == ProcessingType.Processing)
            {
                bll.OrderToProcessing(p);
                p.Type = type;
            }
            else
            {
                p.Type = type;
                bll.AddProcessing(p);
            }
        }
    }
}
