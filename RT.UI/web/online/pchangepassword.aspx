<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pchangepassword" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblOldPassword" runat="server" /> <asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></div>
        <div><asp:Label ID="lblNewPassword" runat="server" /> <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></div>
        <div><asp:Label ID="lblConfirmPassword" runat="server" /> <asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
