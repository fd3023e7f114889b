<%@ Page Language="C#" Inherits="EvvaTia.EditBandasTbxPage" ClassName="EditBandasTbxPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Bandas horarias TBX</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Bandas horarias TBX</h3>
    <asp:Label ID="label_result_info" runat="server" />
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Banda">
          <ItemTemplate><asp:Literal ID="lc2" runat="server" Text='<%# Eval("tbh") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc2" runat="server" ReadOnly="true" Text='<%# Eval("tbh") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Orden">
          <ItemTemplate><asp:Literal ID="lc3" runat="server" Text='<%# Eval("orden") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc3" runat="server" ReadOnly="true" Text='<%# Eval("orden") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Desde">
          <ItemTemplate><%# Eval("desde") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc4" runat="server" Text='<%# Eval("desde") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Hasta">
          <ItemTemplate><%# Eval("hasta") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc5" runat="server" Text='<%# Eval("hasta") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tipo">
          <ItemTemplate><%# Eval("tipo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc6" runat="server" Text='<%# Eval("tipo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Aplica">
          <ItemTemplate><%# Eval("aplica") %></ItemTemplate>
          <EditItemTemplate><%# Eval("aplica") %></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Referencia">
          <ItemTemplate><%# Eval("ref") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc8" runat="server" Text='<%# Eval("ref") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="CI">
          <ItemTemplate><%# Eval("ci") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc9" runat="server" Text='<%# Eval("ci") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="CP">
          <ItemTemplate><%# Eval("cp") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc10" runat="server" Text='<%# Eval("cp") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="XI">
          <ItemTemplate><%# Eval("xi") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc11" runat="server" Text='<%# Eval("xi") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="XP">
          <ItemTemplate><%# Eval("xp") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc12" runat="server" Text='<%# Eval("xp") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Banda</td><td><asp:TextBox ID="tb2" runat="server" /></td></tr>
      <tr><td>Desde (hh:mm)</td><td><asp:TextBox ID="tb4" runat="server" /></td></tr>
      <tr><td>Hasta (hh:mm)</td><td><asp:TextBox ID="tb5" runat="server" /></td></tr>
      <tr><td>Tipo</td><td><asp:DropDownList ID="dd_tb6" runat="server" DataTextField="dd_text" DataValueField="dd_value" /></td></tr>
      <tr><td>Aplica</td><td><asp:DropDownList ID="dd_tb7" runat="server" DataTextField="dd_text" DataValueField="dd_value" /></td></tr>
      <tr><td>Referencia</td><td><asp:TextBox ID="tb8" runat="server" /></td></tr>
      <tr><td>CI</td><td><asp:TextBox ID="tb9" runat="server" /></td></tr>
      <tr><td>CP</td><td><asp:TextBox ID="tb10" runat="server" /></td></tr>
      <tr><td>XI</td><td><asp:TextBox ID="tb11" runat="server" /></td></tr>
      <tr><td>XP</td><td><asp:TextBox ID="tb12" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" ErrorMessage="Ingrese la banda" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb4" ErrorMessage="Ingrese la hora desde" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb5" ErrorMessage="Ingrese la hora hasta" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb2" ValidationExpression="[\w@]{1,4}" ErrorMessage="Banda de hasta 4 caracteres" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
