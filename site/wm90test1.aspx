<%@ Page Language="C#" Inherits="MiroVo.UserActionTest1" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Prueba: insertar línea SMDR</title>
</head>
<body>
  <form id="form1" runat="server">
    <asp:Button ID="Button1" runat="server" Text="Insertar línea SMDR" OnClick="Button1_Click" />
  </form>
</body>
</html>
