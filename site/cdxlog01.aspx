<%@ Page Language="C#" Inherits="MiroVo.ActivityLogViewer" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Registro de actividad</title>
</head>
<body>
  <asp:Label ID="Label1" runat="server" />
</body>
</html>
