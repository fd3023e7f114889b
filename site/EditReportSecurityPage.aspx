<%@ Page Language="C#" Inherits="EvvaTia.EditReportSecurityPage" ClassName="EditReportSecurityPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Seguridad de reportes</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Seguridad de reportes</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Reporte">
          <ItemTemplate><asp:Literal ID="Literal1" runat="server" Text='<%# Eval("report_name") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="Literal1" runat="server" Text='<%# Eval("report_name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Nivel de seguridad">
          <ItemTemplate><%# wmxGetReportSecurityLevel(Eval("report_security").ToString()) %></ItemTemplate>
          <EditItemTemplate><asp:DropDownList ID="ddNS" runat="server" DataSource='<%# wmxGetReportSecurityLevels() %>' DataTextField="dd_text" DataValueField="dd_value" SelectedValue='<%# Eval("report_security") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Reporte</td><td><asp:TextBox ID="Textbox3" runat="server" /></td></tr>
      <tr><td>Nivel de seguridad</td><td><asp:DropDownList ID="dd_tb4" runat="server" DataTextField="dd_text" DataValueField="dd_value" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="Textbox3" ErrorMessage="Ingrese el reporte" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="dd_tb4" ErrorMessage="Elija el nivel de seguridad" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="Regularexpressionvalidator1" runat="server" ControlToValidate="Textbox3" ValidationExpression="[\w\.]{1,100}" ErrorMessage="Reporte: letras, números, '.' o '_' (ej. ASP.EditStationsPage)" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
