/*
 * Enumerable result that also carries page index, page size and record count.
 */
namespace Torravio.Common
{
    using System.Collections;

    public interface IPageList : IEnumerable
    {
        int PageIndex { get; set; }

        int PageSize { get; set; }

        int RecordCount { get; set; }
    }
}
