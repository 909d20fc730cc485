/*
 * Turns a part's hand counts into sheet counts by multiplying by the Papers value of its open
 * size, which is fetched through OpenSizeBll. GetPaperAmount uses Amount and GetJustPaperAmount
 * uses JustAmount. Both return 0 when OpenSize is 0, meaning no open size is set, and both throw
 * BllException when that id is not found.
 */
using Printery.Model;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Common;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 零件计算扩展方法
    /// </summary>
    public static class PartCalculateExtension
    {
        /// <summary>
        /// 计算零件印刷纸张数量
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public static int GetPaperAmount(this Part part)
        {
            if (part.OpenSize == 0) return 0;
            
            OpenSize os = null;

            var openSizeBll = BllFactory.GetBll<global::Bll.OpenSizeBll>();
            
            os = openSizeBll.GetOpenSize(part.OpenSize);
            
            if (os == null) throw new BllException("没找到指定的开度信息");
            
            // For example, Amount 45 with Papers 1000 gives 45000 sheets.
            return part.Amount * os.Papers;
        }

        /// <summary>
        /// 获取净数纸张数量
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public static int GetJustPaperAmount(this Part part)
        {
            if (part.OpenSize == 0) return 0;

            OpenSize os = null;

            var openSizeBll = BllFactory.GetBll<global::Bll.OpenSizeBll>();

            os = openSizeBll.GetOpenSize(part.OpenSize);

            if (os == null) throw new BllException("没找到指定的开度信息");

            // Same lookup as GetPaperAmount, applied to the net hand count: JustAmount 44 with
            // Papers 1000 gives 44000.
            return part.JustAmount * os.Papers;
        }
    }
}
