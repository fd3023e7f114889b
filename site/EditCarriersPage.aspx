<%@ Page Language="C#" Inherits="EvvaTia.EditCarriersPage" ClassName="EditCarriersPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Carriers</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Carriers</h3>
    <asp:Label ID="label_result_info" runat="server" />
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Carrier">
          <ItemTemplate><asp:Literal ID="lc2" runat="server" Text='<%# Eval("carrier") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc2" runat="server" ReadOnly="true" Text='<%# Eval("carrier") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tipo">
          <ItemTemplate><%# Eval("tipo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc3" runat="server" Text='<%# Eval("tipo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Selector">
          <ItemTemplate><%# Eval("selector") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc4" runat="server" Text='<%# Eval("selector") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Base">
          <ItemTemplate><%# Eval("base") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc6" runat="server" Text='<%# Eval("base") %>' /></EditItemTemplate>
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
      <tr><td>Carrier</td><td><asp:TextBox ID="tb2" runat="server" /></td></tr>
      <tr><td>Tipo</td><td><asp:TextBox ID="tb3" runat="server" /></td></tr>
      <tr><td>Selector</td><td><asp:TextBox ID="tb4" runat="server" /></td></tr>
      <tr><td>Base</td><td><asp:TextBox ID="tb6" runat="server" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="tb8" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" ErrorMessage="Ingrese carrier" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb3" ErrorMessage="Ingrese tipo" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb4" ErrorMessage="Ingrese selector" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb2" ValidationExpression="\w{1,20}" ErrorMessage="Carrier: letras, números o _, hasta 20" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
