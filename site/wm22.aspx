<%@ Page Language="C#" Inherits="MiroVo.ActivityLogWriter" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Escribir en el registro</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Escribir en el registro</h3>
    <p>Acción: <asp:TextBox ID="tbAction" runat="server" /></p>
    <p>Datos: <asp:TextBox ID="tbData" runat="server" /></p>
    <p><asp:Button ID="BtnLogging" runat="server" Text="Registrar" OnClick="BtnLogging_Click" /></p>
    <p><asp:Label ID="Msg" runat="server" Visible="false" /></p>
  </form>
</body>
</html>
