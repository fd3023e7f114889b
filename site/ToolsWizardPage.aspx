<%@ Page Language="C#" Inherits="EvvaTia.ToolsWizardPage" ClassName="ToolsWizardPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Herramientas</title>
</head>
<body>
  <form id="form1" runat="server">
  <h3>Herramientas</h3>
  <p>
    <asp:Button ID="submit_button" runat="server" Text="Auto-diagnóstico" OnClick="submit_Click" />
    <asp:Button ID="activity_button" runat="server" Text="Registro de actividad" OnClick="view_Activity" />
    <asp:Button ID="tsh_button" runat="server" Text="Ayuda: códigos de error" OnClick="view_TSHinfo" />
  </p>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <table id="HtmlTable1" runat="server">
    <tr><td colspan="2"><b>Asistente de cargos</b></td></tr>
    <tr><td>Tiempo de fracción (seg)</td><td><asp:TextBox ID="wiz_tbTF" runat="server" Text="60" /></td></tr>
    <tr><td>Tiempo mínimo (seg)</td><td><asp:TextBox ID="wiz_tbTM" runat="server" Text="0" /></td></tr>
    <tr><td>Costo LOC_C1</td><td><asp:TextBox ID="wiz_tbC1" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo NAC_C2</td><td><asp:TextBox ID="wiz_tbC2" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo NAC_C3</td><td><asp:TextBox ID="wiz_tbC3" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo NAC_C4</td><td><asp:TextBox ID="wiz_tbC4" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo NAC_C5</td><td><asp:TextBox ID="wiz_tbC5" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo NAC_C6 a NAC_C12</td><td><asp:TextBox ID="wiz_tbC6" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo CE_C1 a CE_C12</td><td><asp:TextBox ID="wiz_tbCE" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G1</td><td><asp:TextBox ID="wiz_tbI1" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G2</td><td><asp:TextBox ID="wiz_tbI2" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G3</td><td><asp:TextBox ID="wiz_tbI3" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G4</td><td><asp:TextBox ID="wiz_tbI4" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G5</td><td><asp:TextBox ID="wiz_tbI5" runat="server" Text="0,0000" /></td></tr>
    <tr><td>Costo INT_G6 a INT_G12</td><td><asp:TextBox ID="wiz_tbI6" runat="server" Text="0,0000" /></td></tr>
    <tr><td colspan="2">
        <asp:TextBox ID="tb0" runat="server" Visible="false" />
        <asp:TextBox ID="tb1" runat="server" Visible="false" />
        <asp:TextBox ID="tb2" runat="server" Visible="false" />
        <asp:TextBox ID="tb3" runat="server" Visible="false" />
        <asp:TextBox ID="tb4" runat="server" Visible="false" />
        <asp:TextBox ID="tb5" runat="server" Visible="false" />
        <asp:TextBox ID="tb6" runat="server" Visible="false" />
        <asp:TextBox ID="tb7" runat="server" Visible="false" />
        <asp:TextBox ID="tb8" runat="server" Visible="false" />
        <asp:TextBox ID="tb9" runat="server" Visible="false" />
        <asp:TextBox ID="tb10" runat="server" Visible="false" />
        <asp:TextBox ID="tb11" runat="server" Visible="false" />
        <asp:TextBox ID="tb12" runat="server" Visible="false" />
        <asp:TextBox ID="tb13" runat="server" Visible="false" />
        <asp:TextBox ID="tb14" runat="server" Visible="false" />
        <asp:TextBox ID="tb15" runat="server" Visible="false" />
        <asp:TextBox ID="tb16" runat="server" Visible="false" />
        <asp:TextBox ID="tb17" runat="server" Visible="false" />
        <asp:Button ID="wizard_button" runat="server" Text="Procesar" OnClick="DoAddDataRow" />
    </td></tr>
  </table>
  <table id="HtmlTable2" runat="server" visible="false">
    <tr><td>
      <asp:Label ID="reval5" runat="server" />
      <asp:RequiredFieldValidator ID="rfval1" runat="server" ControlToValidate="tb0" EnableClientScript="false" Display="Dynamic" ErrorMessage="Falta el cargo.<br/>" />
      <asp:RequiredFieldValidator ID="rfval2" runat="server" ControlToValidate="tb1" EnableClientScript="false" Display="Dynamic" ErrorMessage="Falta el costo.<br/>" />
      <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" EnableClientScript="false" Display="Dynamic" ErrorMessage="Falta el tiempo de fracción.<br/>" />
      <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb14" EnableClientScript="false" Display="Dynamic" ErrorMessage="Falta el tiempo mínimo.<br/>" />
      <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb16" EnableClientScript="false" Display="Dynamic" ErrorMessage="Falta el tipo.<br/>" />
      <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb1" ValidationExpression="\d+([,.]\d+)?" EnableClientScript="false" Display="Dynamic" ErrorMessage="El costo debe ser un número (por ejemplo 0,1500).<br/>" />
    </td></tr>
  </table>
  </form>
</body>
</html>
