/*
 * A List holding one page of items, together with the page index, page size and total record count
 * that a pager needs.
 */
using System.Collections.Generic;

namespace Torravio.Common
{
    /// <summary>
    /// 分页列表：当前页的数据及分页信息
    /// </summary>
    public class PageList<T> : List<T>, IPageList
    {
        public PageList(int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
        }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// The total across all pages, not the number of items in this list.
        /// </summary>
        public int RecordCount { get; set; }
    }
}
