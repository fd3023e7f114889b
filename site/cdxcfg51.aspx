<%@ Page Language="C#" Inherits="EvvaTia.CreateDestinosLocPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Destinos locales</title>
</head>
<body>
  <h3><asp:Label ID="label_header_info" runat="server" /></h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="DataGrid1" runat="server" />
</body>
</html>
