<%@ Page Language="C#" Inherits="Episerver.Marketing.Connector.Delivra.Views.Admin.Settings" %>
<%@ Register TagPrefix="delivra" TagName="Settings" Src="Settings.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Delivra Connector</title></head>
<body>
    <form runat="server">
        <delivra:Settings ID="settings" runat="server" />
    </form>
</body>
</html>
