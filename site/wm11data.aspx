<%@ Page Language="C#" Inherits="MiroVo.ImportInfoPage" ClassName="ImportInfoPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Última importación</title>
</head>
<body>
  <form id="form1" runat="server" enctype="multipart/form-data">
    <h3>Última importación</h3>
    <p><asp:Label ID="import_session_info" runat="server" /></p>
    <div id="divisor1" runat="server"><hr /></div>
    <table id="HtmlTable1" runat="server">
      <tr><td>Archivo:</td><td><input type="file" id="filMyFile" runat="server" /></td></tr>
      <tr><td></td><td>
        <asp:Button ID="view_button" runat="server" Text="Ver datos" OnClick="view_data" />
        <asp:Button ID="back_button" runat="server" Text="Volver" OnClick="back_page" />
      </td></tr>
    </table>
    <table id="HtmlTable3" runat="server" visible="false">
      <tr><td><%= read_data_from_file() %></td></tr>
    </table>
  </form>
</body>
</html>
