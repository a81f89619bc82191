<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pcreatepayperiod" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblPayPeriod" runat="server" /> <asp:DropDownList ID="ddlPayPeriod" runat="server" /></div>
        <div><asp:Label ID="lblNoneAvailable" runat="server" Visible="false" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
