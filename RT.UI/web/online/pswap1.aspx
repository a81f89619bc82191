<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pswap1" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" /></div>
        <div><rt:pListControl ID="lstTechs" runat="server" /></div>
        <table id="tblError" runat="server">
            <tr><td><asp:Label ID="lblError" runat="server" /></td></tr>
        </table>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" /></div>
    </form>
</body>
</html>
