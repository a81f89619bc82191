<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pnoteedit" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblNoteType" runat="server" /> <asp:DropDownList ID="ddlNoteType" runat="server" /></div>
        <div><asp:Label ID="lblCreatorIDLabel" runat="server" /> <asp:Label ID="lblCreatorID" runat="server" /></div>
        <div><asp:Label ID="lblCreateDateLabel" runat="server" /> <asp:Label ID="lblCreateDate" runat="server" /></div>
        <div><asp:Label ID="lblUpdaterIDLabel" runat="server" /> <asp:Label ID="lblUpdaterID" runat="server" /></div>
        <div><asp:Label ID="lblLastUpdateLabel" runat="server" /> <asp:Label ID="lblLastUpdate" runat="server" /></div>
        <div><asp:Label ID="lblNote" runat="server" /></div>
        <div><asp:TextBox ID="txtNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:CheckBox ID="chkDeleteNote" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
