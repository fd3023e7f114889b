<%@ Page Language="C#" Inherits="RenneBexFrontEnd.FrontEndLogin" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Identificación</title>
</head>
<body>
  <form id="form1" runat="server">
    <p><asp:Label ID="secAccessValidation" runat="server" /></p>
    <p>Usuario: <asp:TextBox ID="tbxUsername" runat="server" /></p>
    <p>Contraseña: <asp:TextBox ID="tbxPassword" runat="server" TextMode="Password" /></p>
    <p>
      <asp:Button ID="btnIdentificarse" runat="server" Text="Identificarse" OnClick="btnIdentificarse_Click" />
      <asp:Button ID="btnIdentificarseOnTbx" runat="server" Text="Ingresar" OnClick="btnIdentificarseOnTbx_Click" />
    </p>
  </form>
</body>
</html>
