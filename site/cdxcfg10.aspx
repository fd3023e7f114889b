<%@ Page Language="C#" Inherits="MiroVo.ImportDataPage" ClassName="ImportDataPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Importar datos SMDR</title>
</head>
<body>
  <form id="form1" runat="server" enctype="multipart/form-data">
    <h3>Importar datos SMDR</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td>Año:</td><td><asp:DropDownList ID="bytime" runat="server" DataTextField="bytime_text" DataValueField="bytime_value" /></td></tr>
      <tr><td>Archivo:</td><td><input type="file" id="filMyFile" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="submit_button" runat="server" Text="Importar" OnClick="submit_Click" /></td></tr>
    </table>
    <div id="divisor1" runat="server"><hr /></div>
    <p><asp:Label ID="import_result" runat="server" /></p>
    <p><asp:Label ID="add_info1" runat="server" Text="El archivo se lee de la carpeta data/velnovex/ del sitio. &lt;a href=&quot;wm11data.aspx&quot;&gt;Última importación&lt;/a&gt;" /></p>
  </form>
</body>
</html>
