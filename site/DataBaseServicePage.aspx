<%@ Page Language="C#" Inherits="EvvaTia.DataBaseServicePage" ClassName="DataBaseServicePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Base de datos</title>
</head>
<body>
  <form id="form1" runat="server" enctype="multipart/form-data">
  <h3>Base de datos</h3>
  <p><asp:Label ID="import_result" runat="server" /></p>
  <table id="HtmlTable1" runat="server">
    <tr><td>Backup (en data/backup)</td>
        <td><input type="file" id="inBackupFile" runat="server" /></td>
        <td><asp:Button ID="backup_button" runat="server" Text="Backup" OnClick="backup_Click" /></td></tr>
    <tr><td>Update (archivo de data/update)</td>
        <td><input type="file" onchange="document.getElementById('inUpdatePath').value = this.value;" />
            <asp:HiddenField ID="inUpdatePath" runat="server" /></td>
        <td><asp:Button ID="update_button" runat="server" Text="Update" OnClick="update_Click" /></td></tr>
  </table>
  <table id="HtmlTable3" runat="server">
    <tr><td>Restore (archivo de data/backup)</td>
        <td><input type="file" onchange="document.getElementById('inRestorePath').value = this.value;" />
            <asp:HiddenField ID="inRestorePath" runat="server" /></td>
        <td><asp:Button ID="restore_button" runat="server" Text="Restore" OnClick="restore_Click" /></td></tr>
  </table>
  <p><asp:Label ID="add_info1" runat="server" Text="El backup se guarda como mysql_backup_AAAAMMDDhhmmss.sql." /></p>
  </form>
</body>
</html>
