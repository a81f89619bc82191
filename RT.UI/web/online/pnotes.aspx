<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pnotes" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><rt:pMenu ID="PMenu1" runat="server" OnMenuClick="PMenu1_MenuClick" /></div>
        <asp:Panel ID="pnlCallNotes" runat="server">
        <div><asp:Label ID="lblCallNotes" runat="server" /></div>
        <div><asp:Label ID="lblCallPrimaryNote" runat="server" /></div>
        <div><asp:TextBox ID="txtCallPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblCallNoteCount" runat="server" /> <asp:HyperLink ID="lnkCallNoteShowTop" runat="server" /> <asp:Label ID="lblCallNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkCallNoteShowAll" runat="server" /> <asp:Button ID="btnCallNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstCallNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlWorkOrderNotes" runat="server">
        <div><asp:Label ID="Label1" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" /></div>
        <div><asp:TextBox ID="txtWorkOrderRemarks" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblWorkOrderPrimaryNote" runat="server" /></div>
        <div><asp:TextBox ID="txtWorkOrderPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblWorkOrderNoteCount" runat="server" /> <asp:HyperLink ID="lnkWorkOrderNoteShowTop" runat="server" /> <asp:Label ID="lblWorkOrderNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkWorkOrderNoteShowAll" runat="server" /> <asp:Button ID="btnWorkOrderNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstWorkOrderNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlEquipmentNotes" runat="server">
        <div><asp:Label ID="Label3" runat="server" /></div>
        <div><asp:Label ID="Label4" runat="server" /></div>
        <div><asp:TextBox ID="txtEquipmentPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblEquipmentNoteCount" runat="server" /> <asp:HyperLink ID="lnkEquipmentNoteShowTop" runat="server" /> <asp:Label ID="lblEquipmentNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkEquipmentNoteShowAll" runat="server" /> <asp:Button ID="btnEquipmentNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstEquipmentNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlModelNotes" runat="server">
        <div><asp:Label ID="Label13" runat="server" /></div>
        <div><asp:Label ID="Label14" runat="server" /></div>
        <div><asp:TextBox ID="txtModelPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblModelNoteCount" runat="server" /> <asp:HyperLink ID="lnkModelNoteShowTop" runat="server" /> <asp:Label ID="lblModelNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkModelNoteShowAll" runat="server" /> <asp:Button ID="btnModelNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstModelNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlMakeNotes" runat="server">
        <div><asp:Label ID="Label15" runat="server" /></div>
        <div><asp:Label ID="Label16" runat="server" /></div>
        <div><asp:TextBox ID="txtMakePrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblMakeNoteCount" runat="server" /> <asp:HyperLink ID="lnkMakeNoteShowTop" runat="server" /> <asp:Label ID="lblMakeNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkMakeNoteShowAll" runat="server" /> <asp:Button ID="btnMakeNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstMakeNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlCustomerNotes" runat="server">
        <div><asp:Label ID="Label5" runat="server" /></div>
        <div><asp:Label ID="Label6" runat="server" /></div>
        <div><asp:TextBox ID="txtCustomerPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblCustomerNoteCount" runat="server" /> <asp:HyperLink ID="lnkCustomerNoteShowTop" runat="server" /> <asp:Label ID="lblCustomerNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkCustomerNoteShowAll" runat="server" /> <asp:Button ID="btnCustomerNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstCustomerNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlCallerContactNotes" runat="server">
        <div><asp:Label ID="Label7" runat="server" /></div>
        <div><asp:Label ID="Label8" runat="server" /></div>
        <div><asp:TextBox ID="txtCallerContactPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblCallerContactNoteCount" runat="server" /> <asp:HyperLink ID="lnkCallerContactNoteShowTop" runat="server" /> <asp:Label ID="lblCallerContactNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkCallerContactNoteShowAll" runat="server" /> <asp:Button ID="btnCallerContactNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstCallerContactNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlContractNotes" runat="server">
        <div><asp:Label ID="Label9" runat="server" /></div>
        <div><asp:Label ID="Label10" runat="server" /></div>
        <div><asp:TextBox ID="txtContractPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblContractNoteCount" runat="server" /> <asp:HyperLink ID="lnkContractNoteShowTop" runat="server" /> <asp:Label ID="lblContractNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkContractNoteShowAll" runat="server" /> <asp:Button ID="btnContractNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstContractNotes" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlTechnicianNotes" runat="server">
        <div><asp:Label ID="Label11" runat="server" /></div>
        <div><asp:Label ID="Label12" runat="server" /></div>
        <div><asp:TextBox ID="txtTechnicianPrimaryNote" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblTechnicianNoteCount" runat="server" /> <asp:HyperLink ID="lnkTechnicianNoteShowTop" runat="server" /> <asp:Label ID="lblTechnicianNoteLinkDivider" runat="server" /> <asp:HyperLink ID="lnkTechnicianNoteShowAll" runat="server" /> <asp:Button ID="btnTechnicianNoteAdd" runat="server" OnClick="btnNoteAdd_OnClick" /></div>
        <div><rt:pListControl ID="lstTechnicianNotes" runat="server" /></div>
        </asp:Panel>
    </form>
</body>
</html>
