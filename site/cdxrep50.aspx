<%@ Page Language="C#" Inherits="RenneBexFrontEnd.CostByStationGroupPage" ClassName="CostByStationGroupPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Costo por grupo</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Costo por grupo</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Período</td><td><asp:DropDownList ID="date_opt" runat="server" DataValueField="dateopt_value" DataTextField="dateopt_text" /></td></tr>
      <tr><td>Desde (dd/mm/aaaa)</td><td><asp:TextBox ID="start_date" runat="server" /></td></tr>
      <tr><td>Hasta (dd/mm/aaaa)</td><td><asp:TextBox ID="end_date" runat="server" /></td></tr>
      <tr><td>Grupo</td><td><asp:DropDownList ID="group_id" runat="server" DataValueField="group_id" DataTextField="group_text" /></td></tr>
      <tr><td>Ordenar por</td><td><asp:DropDownList ID="sb" runat="server" DataValueField="sortby_value" DataTextField="sortby_text" /></td></tr>
      <tr><td>Imprimir</td><td><asp:CheckBox ID="printf" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Consultar" OnClick="submit_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
