/*
 * Runs the web pager outside a server by setting HttpContext.Current to a hand-built request whose
 * query string is count=45. RequestValidator reads that value, the pager follows a postback to
 * page 3, and its rendered HTML shows the page and record totals.
 */
using System.IO;
using System.Web;
using System.Web.UI;
using Torravio.Common.Web;
using Torravio.Common.Web.Controls;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class PageNavigationTests
    {
        [Fact]
        public void PagerFollowsAPageLinkAndRequestValidatorReadsTheRequest()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/Default.aspx", "count=45"), new HttpResponse(TextWriter.Null));
            var pager = new PageNavigation { ID = "pager", Method = "get", PageSize = 10 };
            pager.RecordCount = int.Parse(new RequestValidator().GetValue("count"));
            int raised = 0;
            pager.PageIndexChange += (s, e) => raised = pager.PageIndex;

            pager.RaisePostBackEvent("3");
            var html = new StringWriter();
            pager.RenderControl(new HtmlTextWriter(html));

            Assert.Equal(3, raised);
            // 45 records at 10 per page round up to 5 pages.
            Assert.Contains("页次：<b>3</b>/<b>5</b>页", html.ToString());
            Assert.Contains("共<b>45</b>项", html.ToString());
            pager.PageIndexChange += (s, e) => throw new System.InvalidOperationException();
            // An exception thrown by a PageIndexChange handler reaches the caller of
            // RaisePostBackEvent.
            Assert.Throws<System.InvalidOperationException>(() => pager.RaisePostBackEvent("4"));
            // This runs only when nothing above throws, so a failed assertion leaves the context
            // set.
            HttpContext.Current = null;
        }
    }
}
