<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.plogin" %>
<!DOCTYPE html>
<html>
<head>
    <title>RemoteTech</title>
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <script type="text/javascript">
        // Minutes the browser's clock is ahead of UTC, posted with the sign-in as _TZ.
        function initTZ() {
            var field = document.getElementById('_TZ');
            if (field) {
                field.value = -new Date().getTimezoneOffset();
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" TitlebarMode="nolink" />
        <table>
            <tr>
                <td><asp:Label ID="Label1" runat="server" AssociatedControlID="txtUserName" /></td>
                <td><asp:TextBox ID="txtUserName" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label2" runat="server" AssociatedControlID="txtPassword" /></td>
                <td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" AssociatedControlID="txtCompany" /></td>
                <td><asp:TextBox ID="txtCompany" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnLogin" runat="server" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
