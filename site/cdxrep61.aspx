<%@ Page Language="C#" Inherits="RenneBexFrontEnd.StationSummaryPage" ClassName="StationSummaryPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Resúmenes</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Resúmenes</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Reporte</td><td><asp:TextBox ID="report_name" runat="server" ReadOnly="true" /></td></tr>
      <tr><td>Fechas</td><td><input type="radio" name="date_sel" value="date_opts" checked="checked" />Por período <asp:RadioButton ID="date_params" runat="server" GroupName="date_sel" Text="Desde / hasta" /></td></tr>
      <tr><td>Período</td><td><asp:DropDownList ID="date_opt" runat="server" DataValueField="dateopt_value" DataTextField="dateopt_text" /></td></tr>
      <tr><td>Desde (dd/mm/aaaa)</td><td><asp:TextBox ID="start_date" runat="server" /></td></tr>
      <tr><td>Hasta (dd/mm/aaaa)</td><td><asp:TextBox ID="end_date" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Ver" OnClick="submit_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
