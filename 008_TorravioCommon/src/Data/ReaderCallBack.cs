using System.Data;

namespace Torravio.Common.Data
{
    /// <summary>
    /// 与IDataReader的参数类型相同
    /// </summary>
    /// <param name="reader"></param>
    public delegate void ReaderCallBack(IDataReader reader);
}
