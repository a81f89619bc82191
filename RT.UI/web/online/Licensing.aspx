<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.Licensing" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>RemoteTech</title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="pTitlebar1" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblCustomerNumberLabel" runat="server" /></td>
                <td><asp:TextBox ID="txtCustomerNumber" runat="server" /></td>
                <td><asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblProductKeyLabel" runat="server" /></td>
                <td><asp:TextBox ID="txtProductKey" runat="server" Columns="33" /></td>
                <td></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblServerNameLabel" runat="server" /></td>
                <td><asp:Label ID="lblServerName" runat="server" /></td>
                <td><asp:Button ID="btnActivateServer" runat="server" OnClick="btnActivateServer_Click" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblProductVersionLabel" runat="server" /></td>
                <td><asp:Label ID="lblProductVersion" runat="server" /></td>
                <td></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblLastRefreshLabel" runat="server" /></td>
                <td><asp:Label ID="lblLastRefresh" runat="server" /></td>
                <td></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblUsersLabel" runat="server" /></td>
                <td><asp:Label ID="lblUsers" runat="server" /></td>
                <td></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblExpirationDateLabel" runat="server" /></td>
                <td><asp:Label ID="lblExpirationDate" runat="server" /></td>
                <td><asp:Button ID="btnRefreshLicenseKey" runat="server" OnClick="btnRefreshLicenseKey_Click" /></td>
            </tr>
        </table>
        <asp:Literal ID="litFeatureData" runat="server" />
    </form>
</body>
</html>
