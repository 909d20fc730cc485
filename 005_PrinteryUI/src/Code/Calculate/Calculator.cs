/*
 * Defines the base for pluggable fee calculators. Each subclass supplies input and config editors,
 * a text description of its stored data, and optionally its own conversion between that data
 * string and a model object. Calculators are created by namespace-qualified type name through
 * reflection over the assembly that holds Calculator, and all of them share one log4net logger.
 * PartArtCalculator adds the Calculate step. GetConfigSourceDescribe gives subclasses a log line
 * naming which customer or machine rule set was used.
 */
using System.Reflection;
using log4net;
using Printery.Bll;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 计算器
    /// </summary>
    public abstract class Calculator
    {
        /// <summary>
        /// Set once by the static constructor, so CreateCalculator can only resolve types defined
        /// in this same assembly.
        /// </summary>
        private static Assembly thisAssembly = null;

        /// <summary>
        /// Shared by every subclass, so errors from all calculators go to the one logger named
        /// Printery.Calculator.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger("Printery.Calculator");

        static Calculator()
        {
            thisAssembly = typeof(Calculator).Assembly;
        }

        /// <summary>
        /// 创建工序输入UI
        /// </summary>
        /// <returns></returns>
        public abstract BaseCalculateInputControl CreateInputControl();

        /// <summary>
        /// 创建工序设置UI
        /// </summary>
        /// <returns></returns>
        public abstract BaseCalculateConfigControl CreateConfigControl();

        /// <summary>
        /// 获取描述
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract string GetDescribe(string data);

        /// <summary>
        /// 根据数据解析数据模型
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual object ParseData(string data)
        {
            // Base default: a calculator that does not override this yields no data model.
            return null;
        }

        /// <summary>
        /// 序列化数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string SerializeData(object data)
        {
            return null;
        }

        /// <summary>
        /// 取得配置来源的描述
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="machine"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected string GetConfigSourceDescribe(int customer, int machine, string name)
        {
            // Builds the log text for a rule set lookup. With customer 5 and machine 0, only the
            // customer prefix is filled, giving 客户(name)的{name}计算规则. With both above zero the two
            // prefixes are joined, and with neither it falls back to the 默认 form. A lookup that
            // returns no record leaves empty parentheses rather than failing.
            string describe = null;

            string customerDescribe = null;
            string machineDescribe = null;

            if (customer > 0)
            {
                global::Bll.ComradeBll comradeBll = BllFactory.GetBll<global::Bll.ComradeBll>();
                Model.Comrade customerModel = comradeBll.GetComrade(customer);

                customerDescribe = string.Format("客户({0})", customerModel != null ? customerModel.Name : "");
            }

            if (machine > 0)
            {
                global::Bll.PrintMachineBll machineBll = BllFactory.GetBll<global::Bll.PrintMachineBll>();
                Model.PrintMachine machineModel = machineBll.GetPrintMachine(machine);

                machineDescribe = string.Format("机台({0})", machineModel != null ? machineModel.Name : "");
            }

            if (customer > 0 || machine > 0)
            {
                describe = string.Format("{0}{1}的{2}计算规则", customerDescribe, machineDescribe, name);
            }
            else
            {
                describe = string.Format("默认的{0}计算规则", name);
            }

            return describe;
        }

        /// <summary>
        /// 根据类型字符串取得计算器
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static Calculator CreateCalculator(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            // Assembly.CreateInstance needs the namespace-qualified name and a public
            // parameterless constructor, and returns null for an unknown name. The cast throws if
            // the type found is not a Calculator.
            return (Calculator)thisAssembly.CreateInstance(typeName);
        }
    }

    /// <summary>
    /// 印刷工艺计算器
    /// </summary>
    public abstract class PartArtCalculator: Calculator
    {
        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="p"></param>
        /// <param name="part"></param>
        /// <param name="partArt"></param>
        /// <returns></returns>
        public abstract CalculateResult Calculate(Model.Processing p, Model.Part part, Model.PartArt partArt);
    }
}
