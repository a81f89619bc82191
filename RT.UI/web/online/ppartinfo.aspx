<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ppartinfo" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" /> <asp:Label ID="lblItem" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:Label ID="lblDescription" runat="server" /></div>
        <div><asp:Label ID="lblCategoryLabel" runat="server" /> <asp:Label ID="lblCategory" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <asp:Label ID="lblAvailable" runat="server" /></div>
        <div><asp:Label ID="lblPriceLabel" runat="server" /> <asp:Label ID="lblPrice" runat="server" /></div>
        <div><rt:pListControl ID="lstLocations" runat="server" /></div>
        <div><asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
