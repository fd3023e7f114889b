<%@ Page Language="C#" Inherits="MiroVo.InterfaceServicePage" ClassName="InterfaceServicePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Interfaces</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Interfaces</h3>
    <table id="HtmlTable1" runat="server">
      <tr><td><asp:Button ID="Button1" runat="server" Text="Actualizador" OnClick="Button1_Click" /></td><td><asp:Label ID="Status1" runat="server" /></td></tr>
      <tr><td><asp:Button ID="Button2" runat="server" Text="Interfase TCPIP" OnClick="Button2_Click" /></td><td><asp:Label ID="Status2" runat="server" /></td></tr>
      <tr><td><asp:Button ID="Button3" runat="server" Text="Interfase serie" OnClick="Button3_Click" /></td><td><asp:Label ID="Status3" runat="server" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server" visible="false">
      <tr><td><asp:Label ID="reval5" runat="server" /></td></tr>
    </table>
  </form>
</body>
</html>
