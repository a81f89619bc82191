<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pswapinfo" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:HyperLink ID="lnkBack" runat="server" /></div>
        <div><rt:pListControl ID="lstTransfersOut" runat="server" /></div>
        <div><rt:pListControl ID="lstTransfersIn" runat="server" /></div>
    </form>
</body>
</html>
