<%@ Page Language="C#" Inherits="MiroVo.UserActionTest3" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Prueba: hardlock</title>
</head>
<body>
  <form id="form1" runat="server">
    <p><asp:Button ID="Button1" runat="server" Text="Información de licencia" OnClick="Button1_Click" /></p>
    <p>Categoría:
      <asp:Button ID="Button2" runat="server" Text="2" OnClick="Button2_Click" />
      <asp:Button ID="Button3" runat="server" Text="3" OnClick="Button3_Click" />
      <asp:Button ID="Button4" runat="server" Text="4" OnClick="Button4_Click" />
      <asp:Button ID="Button11" runat="server" Text="11" OnClick="Button11_Click" />
      <asp:Button ID="Button99" runat="server" Text="99" OnClick="Button99_Click" />
    </p>
  </form>
</body>
</html>
