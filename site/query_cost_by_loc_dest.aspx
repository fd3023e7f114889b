<%@ Page Language="C#" Inherits="RenneBexFrontEnd.QueryCostByDestLocPage" ClassName="QueryCostByDestLocPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Costo por destino local</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Costo por destino local</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Ciudad</td><td><asp:DropDownList ID="ciudad" runat="server" DataValueField="ciudad" DataTextField="ciudad" OnSelectedIndexChanged="OnChangedCiudad" /></td></tr>
      <tr><td>Celular</td><td><asp:CheckBox ID="celular" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Consultar" OnClick="Button1_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
