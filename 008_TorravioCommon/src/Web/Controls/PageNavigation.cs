/*
 * Renders a page-number bar showing the current page, totals and a window of numbered links, and
 * reports a page change either by posting back or by reloading the URL with new query parameters.
 * Render derives the page count from RecordCount and PageSize, clamps the page to show, and hands
 * both to RenderPost or RenderGet by Method. In post mode each link posts back a page number that
 * RaisePostBackEvent parses into PageIndex before raising PageIndexChange. PageIndex survives
 * postbacks in ViewState, while PageSize and RecordCount are plain fields that start at 20 and 0
 * on each request.
 */
using System;
using System.Text;
using System.Web;
using System.Drawing;
using System.Collections.Specialized;
using System.Web.UI;
namespace Torravio.Common.Web.Controls
{
    [ToolboxData("<{0}:PageNavigation runat=server></{0}:PageNavigation>")]
    [ToolboxBitmap(typeof(PageNavigation), "PageNavigation.bmp")]
    public class PageNavigation : Control, IPostBackDataHandler, IPostBackEventHandler
    {
        #region 事件定义
        /// <summary>
        /// Raised only from RaisePostBackEvent, after PageIndex already holds the chosen page; GET
        /// mode never raises it.
        /// </summary>
        public event EventHandler PageIndexChange;
        #endregion

        #region 内部成员
        private int _pageSize = 20;
        private int _pageIndex = 1;
        /// <summary>
        /// Not kept in ViewState, so it is zero after each postback until assigned again, and
        /// Render then shows no page links.
        /// </summary>
        private int _recordCount;
        /// <summary>
        /// Next row number handed out by IncrementIndex; reset to the page's first record whenever
        /// PageIndex, PageSize or loaded ViewState changes the position.
        /// </summary>
        private int _incrementIndex = 1;
        private string _method = "post";
        #endregion

        #region 公共属性
        /// <summary>
        /// 每页显示记录数量
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                // Keeps the row counter on the first record of the current page, which moves when
                // the size changes.
                _incrementIndex = RecordIndex;
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            // ViewState wins over the field, so a value restored on postback takes effect; until
            // something is stored, the field's default of 1 is used.
            get { return ViewState["PageIndex"] == null ? _pageIndex : (int)ViewState["PageIndex"]; }
            set
            {
                _pageIndex = value;
                ViewState["PageIndex"] = value;
                _incrementIndex = RecordIndex;
            }
        }
        /// <summary>
        /// 总共记录数量
        /// </summary>
        public int RecordCount
        {
            get { return _recordCount; }
            set { _recordCount = value; }
        }

        /// <summary>
        /// 当前记录序号
        /// </summary>
        public int RecordIndex
        {
            get
            {
                // First record number of the current page, counted from 1: page 3 at 20 per page
                // gives (3-1)*20+1 = 41.
                return (PageIndex - 1) * PageSize + 1;
            }
        }
        /// <summary>
        /// 记录序号(主要用于GRID的行号)
        /// </summary>
        public int IncrementIndex
        {
            get
            {
                // Post-increment: each read returns the current number and advances it, so reading
                // it once per grid row numbers rows 41, 42, 43 on page 3 of 20. Any other read
                // also consumes a number.
                return _incrementIndex++;
            }
        }
        /// <summary>
        /// 提交方式，默认是post
        /// </summary>
        public string Method
        {
            // A null assignment falls back to post; Render compares case-insensitively and treats
            // any value other than get as post.
            get { return _method == null ? "post" : _method; }
            set { _method = value; }
        }
        #endregion

        #region IPostBackEventHandler Members

        /// <summary>
        /// The argument is the page number passed to GetPostBackEventReference. A non-numeric
        /// argument makes int.Parse throw to the page before PageIndex changes, so no event
        /// fires. Exceptions from PageIndexChange handlers reach the page too.
        /// </summary>
        public void RaisePostBackEvent(string e)
        {
            // Setting PageIndex also stores it in ViewState and resets the row counter; the number
            // is not range-checked here, and Render only clamps what it displays.
            PageIndex = int.Parse(e.ToString());
            this.OnPageIndexChange(EventArgs.Empty);
        }
        #endregion

        #region IPostBackDataHandler Members

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            // Returning false tells the framework nothing changed, so it never calls
            // RaisePostDataChangedEvent below.
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        #endregion

        protected void OnPageIndexChange(EventArgs e)
        {
            if (PageIndexChange != null)
            {
                PageIndexChange(this, e);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void LoadViewState(object savedState)
        {
            // A page restored from ViewState restarts the row counter on its first record.
            base.LoadViewState(savedState);
            // Must follow the base call, because PageIndex reads ViewState, which
            // base.LoadViewState fills in.
            _incrementIndex = RecordIndex;
        }

        protected override void Render(HtmlTextWriter output)
        {
            //计算当前页码
            //和总页数
            int totalPage;

            // Ceiling division: 45 records at 20 per page leave remainder 5, so 2 + 1 = 3 pages;
            // 40 records give exactly 2, and 0 records give 0 pages. A PageSize of 0 throws
            // DivideByZeroException here.
            if (_recordCount % _pageSize > 0)
            {
                totalPage = (_recordCount / _pageSize) + 1;
            }
            else { totalPage = _recordCount / _pageSize; }

            int currentPage;

            // PageIndex is an int, so this calls the Object overload on its text; a negative value
            // contains '-' and fails, giving page 1.
            if ((IsNumeric(PageIndex)) == true)
            {
                currentPage = PageIndex;
            }
            else
            {
                currentPage = 1;
            }
            // Out-of-range pages display as page 1 without changing PageIndex; with 0 pages every
            // index is out of range, so the bar reads page 1 of 0.
            if (currentPage < 1 || currentPage > totalPage)
            {
                currentPage = 1;
            }

            if (Method.ToLower() == "get")
            {
                RenderGet(output, totalPage, currentPage);
            }
            else
            {
                RenderPost(output, totalPage, currentPage);
            }
        }

        /// <summary>
        /// GET mode: the emitted pagechangeto function checks the page number in the browser, then
        /// navigates to the same path with pageIndex and an optional pageSize in the query string.
        /// Nothing in this class reads those parameters back into PageIndex or PageSize.
        /// </summary>
        private void RenderGet(HtmlTextWriter output, int totalPage, int currentPage)
        {
            StringBuilder sRes = new StringBuilder();
            sRes.Append(@"<script language=Javascript>");
            sRes.Append(@"function pagechangeto" + ID + "(str,pageSize) ");
            sRes.Append(@"{");
            sRes.Append(@"   var i; ");
            // Only unsigned digit strings pass, so signs, spaces and decimal points trigger the
            // alert before the range checks.
            sRes.Append(@"   if(!(/^([0-9]){1,}$/.test(str))) ");
            sRes.Append(@"   {");
            sRes.Append(@"       alert(""页号只能是1到" + totalPage + @"的整数，请重新输入！"");");
            sRes.Append(@"       return; ");
            sRes.Append(@"   }");
            sRes.Append(@"   i = parseInt(str);");
            sRes.Append(@"   if(i<1) {alert(""页号不能小于1！"");return;}");
            sRes.Append(@"   if(i>" + totalPage + @") {alert(""页号不能大于" + totalPage + @"""); return;}");
            // The page number is copied out of i before the loops below reuse i as their counter;
            // a JavaScript var is function-scoped, so those loops overwrite it.
            sRes.Append("\tvar pageIndex=i;");
            sRes.Append("\tvar olds = window.location.search;");
            sRes.Append("\tvar news='';");
            sRes.Append("\ttry{");
            sRes.Append("\t\tif(olds.length > 1) ");
            sRes.Append("\t\t{");
            sRes.Append("\t\t\tolds = olds.substring(1,olds.length);");
            sRes.Append("\t\t\tvar arrays = olds.split('&');");
            sRes.Append("\t\t\tfor (var i = 0; i < arrays.length ; i++)");
            sRes.Append("\t\t\t{");
            // Drops every parameter whose text contains pageIndex= and pieces shorter than two
            // characters, then appends the new pageIndex last. Example: ?a=1&pageIndex=4 sent to
            // page 2 becomes ?a=1&pageIndex=2.
            sRes.Append("\t\t\t\tif(arrays[i].indexOf('pageIndex=') < 0 && arrays[i].length > 1) {");
            sRes.Append("\t\t\t\t\tnews += '&' + arrays[i];");
            sRes.Append("\t\t\t\t}");
            sRes.Append("\t\t\t}");
            sRes.Append("\t\t\tif(news.length > 1) ");
            sRes.Append("\t\t\t{");
            sRes.Append("\t\t\t\tnews = news.substring(1,news.length) + '&pageIndex=' + pageIndex;");
            sRes.Append("\t\t\t}");
            sRes.Append("\t\t\telse ");
            sRes.Append("\t\t\t{");
            sRes.Append("\t\t\t\tnews = 'pageIndex=' + pageIndex;");
            sRes.Append("\t\t\t}");
            // When a size is passed, pageSize= entries are filtered the same way and the new size
            // appended after pageIndex.
            sRes.Append("\t\t\tif(pageSize)");
            sRes.Append("\t\t\t{");
            sRes.Append("\t\t    \tarrays = news.split('&');");
            sRes.Append("\t\t    \tnews = '';");
            sRes.Append("\t\t    \tfor (var i = 0; i < arrays.length ; i++)");
            sRes.Append("\t\t    \t{");
            sRes.Append("\t\t    \t\tif(arrays[i].indexOf('pageSize=') < 0 && arrays[i].length > 1) {");
            sRes.Append("\t\t    \t\t\tnews += '&' + arrays[i];");
            sRes.Append("\t\t    \t\t}");
            sRes.Append("\t\t    \t}");
            sRes.Append("\t\t    \tif(news.length > 1) ");
            sRes.Append("\t\t    \t{");
            sRes.Append("\t\t    \t\tnews = news.substring(1,news.length) + '&pageSize=' + pageSize;");
            sRes.Append("\t\t    \t}");
            sRes.Append("\t\t    \telse ");
            sRes.Append("\t\t    \t{");
            sRes.Append("\t\t\t    \tnews = 'pageSize=' + pageSize;");
            sRes.Append("\t\t\t    }");
            sRes.Append("\t\t\t}");
            sRes.Append("\t\t\tnews='?'+news;");
            sRes.Append("\t\t}else");
            sRes.Append("\t\t{");
            sRes.Append("\t\t\tnews = '?pageIndex=' + pageIndex;");
            sRes.Append("\t\t\tif(pageSize)news+='&pageSize='+pageSize;");
            sRes.Append("\t\t}");
            sRes.Append("\t\twindow.location = window.location.pathname + news;");
            sRes.Append("\t}catch(e)");
            // Any script error is shown and the current URL reloaded unchanged.
            sRes.Append("\t{alert(e);");
            sRes.Append("\t\twindow.location = window.location.pathname + window.location.search;");
            sRes.Append("\t}");
            sRes.Append("}");
            sRes.Append("</script>");
            sRes.Append(@"<table width=""100%"" border=0 align=center cellpadding=0 cellspacing=0 >");

            sRes.Append("<tr> ");
            sRes.Append("<td valign=middle>页次：<b>" + currentPage + "</b>/<b>" + totalPage + "</b>页 ");
            // Enter in the size box calls pagechangeto with page 1 and the typed size, so a new
            // size starts from the first page; the size itself is not checked, and an empty box
            // leaves pageSize out of the URL.
            sRes.Append("每页<input type='text' name='pageSize" + ID + "' value='" + PageSize + "' onkeydown='{var i=event.keyCode;if(i==13){pagechangeto" + ID + "(1,this.value);return false;}}' size='2' maxlength='10'>项");
            sRes.Append("共<b>" + _recordCount + "</b>项</td>");
            sRes.Append("<td valign=middle>");

            // With zero pages only the summary cell is rendered, with no navigation links or jump
            // box.
            if (totalPage > 0)
            {
                sRes.Append("<div align=right >分页：");

                // The four Webdings glyphs act as first, previous, next and last buttons, as their
                // link targets 1, currentPage-1, currentPage+1 and totalPage show; on the first
                // page the first two render as plain red text instead of links.
                if (currentPage == 1)
                {
                    sRes.Append("<font face=webdings color=\"FF0000\">9</font>   ");
                    sRes.Append("<font face=webdings color=\"FF0000\">7</font>  ");
                }
                else
                {
                    sRes.Append("<a href = \"javascript:pagechangeto" + ID + "(1)\" title=\"首页\"><font face=webdings>9</font></a>   ");
                    sRes.Append("<a href = \"javascript:pagechangeto" + ID + "(" + (currentPage - 1) + ")\"><font face=webdings>7</font></a>   ");
                }

                int numpage;

                // numpage is the half-width of the window of numbered links, keeping about ten
                // numbers visible: current 3 gives numpage 8 and window 1..10; mid-list numpage 5
                // shows current-4..current+4; near the end, 30 pages with current 28 gives numpage
                // 8 and window 21..30.
                if (currentPage < 6)
                {
                    numpage = 11 - currentPage;
                }
                else
                {
                    if ((totalPage - currentPage) < 6)
                    {
                        numpage = 10 - (totalPage - currentPage);
                    }
                    else
                    {
                        numpage = 5;
                    }
                }

                int i;

                for (i = 1; i <= totalPage; i++)
                {
                    // Page 1 and the last page are listed in addition to the window, with no
                    // separator: 30 pages with current 15 lists 1, 11..19, 30.
                    if ((i < (currentPage + numpage) && i > (currentPage - numpage)) || i == 1 || i == totalPage)
                    {
                        if (currentPage == i)
                        {
                            sRes.Append("<font color=\"#FF0000\">" + i + "</font> ");
                        }
                        else
                        {
                            sRes.Append("<a href = \"javascript:pagechangeto" + ID + "(" + i + ")\">" + i + "</a>&nbsp;");
                        }

                    }
                }

                // On the last page, next and last render as plain red text instead of links.
                if (currentPage == totalPage)
                {
                    sRes.Append("<font face=webdings color=\"#FF0000\">8</font>   ");
                    sRes.Append("<font face=webdings color=\"#FF0000\">:</font>   ");
                }
                else
                {
                    sRes.Append("<a href = \"javascript:pagechangeto" + ID + "(" + (currentPage + 1) + ")\"><font face=webdings>8</font></a>   ");
                    sRes.Append("<a href = \"javascript:pagechangeto" + ID + "(" + totalPage + ")\" title=\"尾页\"><font face=webdings>:</font></a>   ");
                }
                // The jump box starts at the current page; Enter or the Go button passes its text
                // to pagechangeto, which does the checking.
                sRes.Append("转到:<input type=text name=\"pageToChange" + ID + "\" id=\"pageToChange" + ID + "\" size=3 maxlength=10  value='" + currentPage + "'");
                sRes.Append(" onkeydown=\"{var i=event.keyCode;if(i==13){pagechangeto" + ID + "(this.value);return false;}}\" ");
                sRes.Append(" style=\"border:1px solid #666666; font-size:9pt;\"> ");
                sRes.Append("<input type=button value=\"Go\" name=pageChangeGo" +
                             "    onClick=\"pagechangeto" + ID + "(document.getElementById('pageToChange" + ID + "').value)\" ");
                sRes.Append(" style=\"height:21px; width:26px; background:url(/images/button1.gif); border:0; padding:2px 0 0; font-size:9pt;\">");
                sRes.Append("</div>");
            }
            sRes.Append("</td></tr></table>");

            output.Write(sRes.ToString());
        }

        /// <summary>
        /// POST mode: links carry postback references whose argument is the target page, parsed on
        /// the server by RaisePostBackEvent. Any exception while building is swallowed, and because
        /// the markup is written only at the end, the control then renders nothing.
        /// </summary>
        private void RenderPost(HtmlTextWriter output, int totalPage, int currentPage)
        {
            try
            {
                StringBuilder sRes = new StringBuilder();
                sRes.Append(@"<script language=Javascript>");
                sRes.Append(@"function pagechangeto" + ID + "(str) ");
                sRes.Append(@"{");
                sRes.Append(@"   var i; ");
                sRes.Append(@"   if(!(/^([0-9]){1,}$/.test(str))) ");
                sRes.Append(@"   {");
                sRes.Append(@"       alert(""页号只能是1到" + totalPage + @"的整数，请重新输入！"");");
                sRes.Append(@"       return; ");
                sRes.Append(@"   }");
                sRes.Append(@"   i = parseInt(str);");
                // The reference is created once with the placeholder text inputPage, and the
                // script below replaces every occurrence of it with the typed page number before
                // running it through eval.
                sRes.Append(@"   var scr= """ + Page.ClientScript.GetPostBackEventReference(this,"inputPage") + @""";");
                sRes.Append(@"   if(i<1) {alert(""页号不能小于1！"");return;}");
                sRes.Append(@"   if(i>" + totalPage + @") {alert(""页号不能大于" + totalPage + @"""); return;}");
                sRes.Append(@"   scr = scr.replace(/inputPage/g,i);");
                sRes.Append(@"   eval(scr);");
                sRes.Append(@"}");
                sRes.Append(@"</script>");
                sRes.Append(@"<table width=""100%"" border=0 align=center cellpadding=0 cellspacing=0 >");

                sRes.Append("<tr> ");
                sRes.Append("<td valign=middle>页次：<b>" + currentPage + "</b>/<b>" + totalPage + "</b>页 ");
                // Post mode shows the page size as text only; it cannot be changed from the bar.
                sRes.Append("每页<b>" + _pageSize + "</b>项 共<b>" + _recordCount + "</b>项</td>");
                sRes.Append("<td valign=middle>");

                if (totalPage > 0)
                {
                    sRes.Append("<div align=right >分页：");

                    if (currentPage == 1)
                    {
                        sRes.Append("<font face=webdings color=\"FF0000\">9</font>   ");
                        sRes.Append("<font face=webdings color=\"FF0000\">7</font>  ");
                    }
                    else
                    {
                        sRes.Append("<a href = \"javascript:" + Page.ClientScript.GetPostBackEventReference(this, "1") + "\" title=\"首页\"><font face=webdings>9</font></a>   ");
                        sRes.Append("<a href = \"javascript:" + Page.ClientScript.GetPostBackEventReference(this, Convert.ToString(currentPage - 1)) + "\"><font face=webdings>7</font></a>   ");
                    }

                    int numpage;

                    if (currentPage < 6)
                    {
                        numpage = 11 - currentPage;
                    }
                    else
                    {
                        if ((totalPage - currentPage) < 6)
                        {
                            numpage = 10 - (totalPage - currentPage);
                        }
                        else
                        {
                            numpage = 5;
                        }
                    }

                    int i;

                    for (i = 1; i <= totalPage; i++)
                    {
                        if ((i < (currentPage + numpage) && i > (currentPage - numpage)) || i == 1 || i == totalPage)
                        {
                            if (currentPage == i)
                            {
                                sRes.Append("<font color=\"#FF0000\">" + i + "</font> ");
                            }
                            else
                            {
                                sRes.Append("<a href = \"javascript:" + Page.ClientScript.GetPostBackEventReference(this, i.ToString()) + "\">" + i + "</a>&nbsp;");
                            }

                        }
                    }

                    if (currentPage == totalPage)
                    {
                        sRes.Append("<font face=webdings color=\"#FF0000\">8</font>   ");
                        sRes.Append("<font face=webdings color=\"#FF0000\">:</font>   ");
                    }
                    else
                    {
                        sRes.Append("<a href = \"javascript:" + Page.ClientScript.GetPostBackEventReference(this, Convert.ToString(currentPage + 1)) + "\"><font face=webdings>8</font></a>   ");
                        sRes.Append("<a href = \"javascript:" + Page.ClientScript.GetPostBackEventReference(this, totalPage.ToString()) + "\" title=\"尾页\"><font face=webdings>:</font></a>   ");
                    }
                    sRes.Append("转到:<input type=text name=\"pageToChange" + ID + "\" id=\"pageToChange" + ID + "\" size=3 maxlength=10  value='" + currentPage + "'");
                    sRes.Append(" onkeydown=\"{var i=event.keyCode;if(i==13){pagechangeto" + ID + "(this.value);return false;}}\" ");
                    sRes.Append(" style=\"border:1px solid #666666; height:19px; font-size:9pt;\"> ");
                    sRes.Append("<input type=button value=\"Go\" name=pageChangeGo" +
                                 "    onClick=\"pagechangeto" + ID + "(document.getElementById('pageToChange" + ID + "').value)\" ");
                    sRes.Append(" style=\"height:21px; width:26px; background:url(/images/button1.gif); border:0; padding:2px 0 0; font-size:9pt;\">");
                    sRes.Append("</div>");
                }

                sRes.Append("</td></tr></table>");

                output.Write(sRes.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Char.IsNumber accepts any Unicode numeric character, not only 0 to 9, and length is
        /// unlimited, so true does not promise that int.Parse will succeed; a sign or decimal point
        /// gives false.
        /// </summary>
        public bool IsNumeric(String str)
        {
            if (str == null || str.Length == 0)		//验证这个参数是否为空
                return false;			//是，就返回False
            char[] ch = str.ToCharArray();		//将这个字符串转换为字符数组
            foreach (char ch1 in ch)				//遍历整个字符串
            {
                if (!Char.IsNumber(ch1))			//判断是否为数字
                    return false;			//不是，返加False
            }
            return true;						//是，返回TRUE。这个字符串可以转换为数字
        }

        public bool IsNumeric(Object obj)
        {
            // Concatenating with an empty string turns null into an empty string, which then fails
            // the check, and any other object into its ToString text.
            obj = obj + "";
            string str = obj.ToString();
            if (str == null || str.Length == 0)		//验证这个参数是否为空
                return false;			//是，就返回False
            char[] ch = str.ToCharArray();		//将这个字符串转换为字符数组
            foreach (char ch1 in ch)				//遍历整个字符串
            {
                if (!Char.IsNumber(ch1))			//判断是否为数字
                    return false;			//不是，返加False
            }
            return true;						//是，返回TRUE。这个字符串可以转换为数字
        }
    }
}
