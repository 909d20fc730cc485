/*
 * Delegate type for callbacks that are handed a DataReaderWrapper instance.
 */
namespace Torravio.Common.Data
{
    public delegate void ReaderWrapperCallBack(DataReaderWrapper reader);
}
