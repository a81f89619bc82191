<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pinvoicerequestinfo" %>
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
        <div><rt:pListControl ID="lstPending" runat="server" /></div>
        <div><rt:pListControl ID="lstFailed" runat="server" /></div>
        <div><rt:pListControl ID="lstSuccessful" runat="server" /></div>
    </form>
</body>
</html>
