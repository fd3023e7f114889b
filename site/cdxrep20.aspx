<%@ Page Language="C#" Inherits="RenneBexFrontEnd.QuickSearchPage" ClassName="QuickSearchPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Consulta rápida</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Consulta rápida</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Desde (dd/mm/aaaa)</td><td><asp:TextBox ID="start_date" runat="server" /></td></tr>
      <tr><td>Hasta (dd/mm/aaaa)</td><td><asp:TextBox ID="end_date" runat="server" /></td></tr>
      <tr><td></td><td><asp:Calendar ID="fecha" runat="server" OnPreRender="preRenderAction" /></td></tr>
      <tr><td>Número marcado</td><td><asp:TextBox ID="number_dialed" runat="server" /></td></tr>
      <tr><td>Estación</td><td><asp:DropDownList ID="station" runat="server" DataValueField="station" DataTextField="station" /></td></tr>
      <tr><td>Ordenar por</td><td><asp:DropDownList ID="sb" runat="server" DataValueField="sortby_value" DataTextField="sortby_text" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Buscar" OnClick="submit_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
