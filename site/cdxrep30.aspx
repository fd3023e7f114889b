<%@ Page Language="C#" Inherits="RenneBexFrontEnd.CallDetailPage" ClassName="CallDetailPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Detalle de llamadas</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Detalle de llamadas</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Período</td><td><asp:DropDownList ID="date_opt" runat="server" DataValueField="dateopt_value" DataTextField="dateopt_text" /></td></tr>
      <tr><td>Desde (dd/mm/aaaa)</td><td><asp:TextBox ID="start_date" runat="server" /></td></tr>
      <tr><td>Hasta (dd/mm/aaaa)</td><td><asp:TextBox ID="end_date" runat="server" /></td></tr>
      <tr><td>Número marcado</td><td><asp:TextBox ID="number_dialed" runat="server" /></td></tr>
      <tr><td>Estación</td><td><asp:DropDownList ID="station" runat="server" DataValueField="station" DataTextField="station" /></td></tr>
      <tr><td>Tipo de llamada</td><td><asp:DropDownList ID="smdr_call_type" runat="server" DataValueField="call_type_value" DataTextField="call_type_text" /></td></tr>
      <tr><td>Ordenar por</td><td><asp:DropDownList ID="sb" runat="server" DataValueField="sortby_value" DataTextField="sortby_text" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Buscar" OnClick="submit_Click" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="error_session_info" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
