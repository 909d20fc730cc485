/*
 * Base for post-process calculators: each subclass turns a Processing, its parts and one
 * PostProcess into a CalculateResult.
 */
using System.Collections.Generic;
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 后加工产品计算器
    /// </summary>
    public abstract class PostProcessCalculator:Calculator
    {
        public abstract CalculateResult Calculate(Processing p, ICollection<Part> parts, PostProcess postProcess);

    }
}
