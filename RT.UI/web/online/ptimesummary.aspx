<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptimesummary" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Button ID="Button1" runat="server" OnClick="btnCreate_Click" /> <asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /></div>
        <div><rt:pListControl ID="lstTimeCards" runat="server" /></div>
    </form>
</body>
</html>
