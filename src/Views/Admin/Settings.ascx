<%@ Control Language="C#" Inherits="Episerver.Marketing.Connector.Delivra.Views.Admin.SettingsControl" %>
<h2 id="controlDescription" runat="server"></h2>
<p id="pErrorMessage" runat="server" visible="false"></p>
<p id="pStatusMessage" runat="server" visible="false"></p>
<p>
    <asp:Label ID="lblConnectorName" runat="server" />
    <asp:TextBox ID="uxConnectorName" runat="server" />
    <asp:Label ID="uxConnectorNameRequired" runat="server" Text="*" />
</p>
<p>
    <asp:Label ID="lblEmail" runat="server" />
    <asp:TextBox ID="uxEmail" runat="server" />
    <asp:Label ID="uxEmailRequired" runat="server" Text="*" />
</p>
<p>
    <asp:Label ID="lblPassword" runat="server" />
    <asp:TextBox ID="uxPassword" runat="server" />
    <asp:Label ID="uxPasswordRequired" runat="server" Text="*" />
</p>
<p>
    <asp:Label ID="lblAccountName" runat="server" />
    <asp:TextBox ID="uxAccountName" runat="server" />
    <asp:Label ID="uxAccountNameRequired" runat="server" Text="*" />
</p>
<asp:Button ID="uxSave" runat="server" Text="Save" OnClick="SaveClick" />
