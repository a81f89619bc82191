<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pnotecategory" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblNoteTypeLabel" runat="server" /> <asp:Button ID="btnNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><asp:Label ID="lblNoteCount" runat="server" /></div>
        <div><rt:pListControl ID="lstNotes" runat="server" /></div>
        <div><asp:Button ID="btnOK" runat="server" OnClick="btnOK_OnClick" /></div>
    </form>
</body>
</html>
