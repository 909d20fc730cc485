<%@ Page Language="C#" %>
<%@ Register Assembly="Torravio.Common" Namespace="Torravio.Common.Web.Controls" TagPrefix="tc" %>
<%-- Example of Torravio.Common's PageNavigation with RequestValidator: a pager over a record count.
     ?count=N sets the record count, read through RequestValidator. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        string count = new Torravio.Common.Web.RequestValidator().GetValue("count");
        pager.RecordCount = string.IsNullOrEmpty(count) ? 95 : int.Parse(count);
        pager.PageSize = 10;
        if (!IsPostBack) lblPage.Text = "第1页";
    }

    protected void PageChanged(object sender, EventArgs e)
    {
        lblPage.Text = "第" + pager.PageIndex + "页（PageIndexChange）";
    }
</script>
<html>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblPage" runat="server" />
        <tc:PageNavigation ID="pager" runat="server" OnPageIndexChange="PageChanged" />
    </form>
</body>
</html>
