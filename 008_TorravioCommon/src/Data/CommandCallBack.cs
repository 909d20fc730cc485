using System.Data.Common;

namespace Torravio.Common.Data
{
   /// <summary>
   /// 该委托的形参与DbCommand参数相同 
   /// </summary>
   /// <param name="command"></param>
    public delegate void CommandCallBack(DbCommand command);
}
