<%@ Page Language="C#" Inherits="EvvaTia.EditCallCostPage" ClassName="EditCallCostPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Tarifa simple</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Tarifa simple</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Código de área">
          <ItemTemplate><asp:Literal ID="tcCode" runat="server" Text='<%# Eval("area_code_pattern") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="tcCode" runat="server" Text='<%# Eval("area_code_pattern") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tramo">
          <ItemTemplate><%# Eval("tier") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tcTier" runat="server" ReadOnly="true" Text='<%# Eval("tier") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo">
          <ItemTemplate><%# Eval("cost") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tcCost" runat="server" Text='<%# Eval("cost") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Segundos">
          <ItemTemplate><%# Eval("seconds") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tcTime" runat="server" Text='<%# Eval("seconds") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Descripción">
          <ItemTemplate><%# Eval("description") %></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="tcDesc" runat="server" Text='<%# Eval("description") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Código de área</td><td><asp:TextBox ID="tbCode" runat="server" /></td></tr>
      <tr><td>Tramo</td><td><asp:TextBox ID="tbTier" runat="server" Text="1" /></td></tr>
      <tr><td>Costo</td><td><asp:TextBox ID="tbCost" runat="server" /></td></tr>
      <tr><td>Segundos</td><td><asp:TextBox ID="tbTime" runat="server" Text="60" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="tbDesc" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval1" runat="server" ControlToValidate="tbCode" ErrorMessage="Ingrese el código de área" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval2" runat="server" ControlToValidate="tbCost" ErrorMessage="Ingrese el costo" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tbTime" ErrorMessage="Ingrese los segundos" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tbCode" ValidationExpression="\d{1,20}" ErrorMessage="El código de área debe ser numérico" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval2" runat="server" ControlToValidate="tbTier" ValidationExpression="[12]" ErrorMessage="El tramo debe ser 1 o 2" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval3" runat="server" ControlToValidate="tbCost" ValidationExpression="\d+(,\d+)?" ErrorMessage="Costo: número con coma decimal (ej. 0,25)" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval4" runat="server" ControlToValidate="tbTime" ValidationExpression="\d{1,4}" ErrorMessage="Los segundos deben ser numéricos" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
