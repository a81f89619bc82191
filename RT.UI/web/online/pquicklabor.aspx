<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pquicklabor" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblStartLabel" runat="server" /> <asp:Label ID="lblStart" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:DropDownList ID="ddlActivityCode" runat="server" /></div>
        <div><asp:Label ID="lblRemarks" runat="server" /> <asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblNotes" runat="server" /> <asp:TextBox ID="txtNotes" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
