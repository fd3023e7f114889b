<%@ Page Language="C#" Inherits="RenneBexFrontEnd.QueryCostByNumberPage" ClassName="QueryCostByNumberPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Costo por número</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Costo por número</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Período</td><td><asp:DropDownList ID="date_opt" runat="server" DataValueField="dateopt_value" DataTextField="dateopt_text" /></td></tr>
      <tr><td>Número marcado</td><td><asp:TextBox ID="number_dialed" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Consultar" OnClick="submit_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
