/*
 * A pager that works by request and answer. The buttons change pageIndex and raise Paged with the
 * new index and the fixed page size. The owner loads that page and then sets RecordCount, which
 * recomputes the page count, refreshes the text and enables the buttons. LoadCurrentPage asks for
 * the current page without moving, for example for the first load.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// Sent with Paged to tell the owner which page to load.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        /// <summary>
        /// From 1.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }

    /// <summary>
    /// Previous and next buttons over a paged list. Paged asks the owner for a page; the owner
    /// answers by setting RecordCount, which sets the page count shown.
    /// </summary>
    public class Pager : StackPanel
    {
        public event EventHandler<PageEventArgs> Paged;

        /// <summary>
        /// Starts at 1 and is changed only by the two buttons.
        /// </summary>
        private int pageIndex = 1;
        private int pageSize = 20;
        private int recordCount;
        private readonly Button btnPrevious = new Button { Content = "上一页", Margin = new Thickness(4) };
        private readonly Button btnNext = new Button { Content = "下一页", Margin = new Thickness(4) };
        private readonly TextBlock txtInfo = new TextBlock { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };

        public Pager()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(btnPrevious);
            Children.Add(txtInfo);
            Children.Add(btnNext);
            // The index moves before the event is raised, and it is not moved back if the owner
            // does not answer.
            btnPrevious.Click += (s, e) => { pageIndex--; LoadCurrentPage(); };
            btnNext.Click += (s, e) => { pageIndex++; LoadCurrentPage(); };
        }

        public int RecordCount
        {
            get { return recordCount; }
            set
            {
                recordCount = value;
                // Ceiling division: 45 records at 20 per page gives (45 + 19) / 20 = 3 pages. Zero
                // records still shows 1 page.
                int pageCount = Math.Max(1, (recordCount + pageSize - 1) / pageSize);
                txtInfo.Text = string.Format("第{0}/{1}页，共{2}条", pageIndex, pageCount, recordCount);
                // Buttons are enabled only here, so they show the right state only after the owner
                // sets RecordCount.
                btnPrevious.IsEnabled = pageIndex > 1;
                btnNext.IsEnabled = pageIndex < pageCount;
            }
        }

        /// <summary>
        /// Without a subscriber nothing is loaded, so subscribe to Paged before calling this.
        /// </summary>
        public void LoadCurrentPage()
        {
            if (Paged != null)
                Paged(this, new PageEventArgs { PageIndex = pageIndex, PageSize = pageSize });
        }
    }
}
