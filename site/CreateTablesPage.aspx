<%@ Page Language="C#" Inherits="EvvaTia.CreateTablesPage" ClassName="CreateTablesPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Tablas de destinos</title>
</head>
<body>
  <form id="form1" runat="server">
  <h3>Tablas de destinos</h3>
  <table id="HtmlTable1" runat="server">
    <tr><td>Provincia</td><td><asp:DropDownList ID="provincia" runat="server" DataTextField="provincia" DataValueField="provincia" AutoPostBack="true" OnSelectedIndexChanged="OnChangedProvincia" /></td></tr>
    <tr><td>Ciudad</td><td><asp:DropDownList ID="ciudad" runat="server" DataTextField="ciudad" DataValueField="ciudad" /></td></tr>
    <tr><td colspan="2">
      <input type="hidden" id="func" runat="server" value="config_destinos" />
      <asp:Button ID="Button1" runat="server" Text="Locales" OnClick="Button1_Click" />
      <asp:Button ID="Button2" runat="server" Text="Nacionales" OnClick="Button2_Click" />
    </td></tr>
  </table>
  <table id="HtmlTable2" runat="server" visible="false">
    <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
  </table>
  </form>
</body>
</html>
