<%@ Page Language="C#" Inherits="EvvaTia.EditFeriadosPage" ClassName="EditFeriadosPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Feriados</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Feriados</h3>
    <asp:Label ID="label_result_info" runat="server" />
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Día">
          <ItemTemplate><asp:Literal ID="lc2" runat="server" Text='<%# Eval("dd") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc2" runat="server" ReadOnly="true" Text='<%# Eval("dd") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Mes">
          <ItemTemplate><asp:Literal ID="lc3" runat="server" Text='<%# Eval("mm") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc3" runat="server" ReadOnly="true" Text='<%# Eval("mm") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Activo">
          <ItemTemplate><%# Eval("activo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc6" runat="server" Text='<%# Eval("activo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Descripción">
          <ItemTemplate><%# Eval("dscr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc8" runat="server" Text='<%# Eval("dscr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Día (dd)</td><td><asp:TextBox ID="tb2" runat="server" /></td></tr>
      <tr><td>Mes (mm)</td><td><asp:TextBox ID="tb3" runat="server" /></td></tr>
      <tr><td>Activo</td><td><asp:TextBox ID="tb6" runat="server" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="tb8" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" ErrorMessage="Ingrese el día" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb3" ErrorMessage="Ingrese el mes" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb6" ErrorMessage="Ingrese activo (1 o 0)" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb2" ValidationExpression="\d{2}" ErrorMessage="Día de dos cifras (ej. 05)" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
