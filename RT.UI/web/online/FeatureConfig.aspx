<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.FeatureConfig" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RemoteTech</title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="pTitlebar1" runat="server" />
        <p>
            <asp:Label ID="lblTechnician" runat="server" AssociatedControlID="ddlTechnicians" />
            <asp:DropDownList ID="ddlTechnicians" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTechnicians_SelectedIndexChanged" />
            <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
        </p>
        <table>
            <tr>
                <td valign="top">
                    <asp:TreeView ID="trvFeatures" runat="server" OnSelectedNodeChanged="trvFeatures_SelectedNodeChanged" />
                </td>
                <td valign="top">
                    <asp:Panel ID="pnlFeatureInfo" runat="server" Visible="false">
                        <p><asp:Label ID="lblDescription" runat="server" /></p>
                        <p><asp:CheckBox ID="chkEnabled" runat="server" AutoPostBack="true" OnCheckedChanged="chkEnabled_CheckedChanged" /></p>
                        <asp:Panel ID="pnlAdvancedOptions" runat="server" Visible="false">
                            <p><asp:CheckBox ID="chkOverrideGlobalSettings" runat="server" AutoPostBack="true" OnCheckedChanged="chkOverrideGlobalSettings_CheckedChanged" /></p>

                            <asp:Panel ID="pnlAdvancedLaborOptions" runat="server" Visible="false">
                                <asp:CheckBox ID="chkUndispatchPreArrival" runat="server" AutoPostBack="true" OnCheckedChanged="chkUndispatchPreArrival_CheckedChanged" /><br />
                                <asp:RadioButton ID="optRemovePartialLabors" runat="server" GroupName="PartialLabors" AutoPostBack="true" OnCheckedChanged="optPartialLaborOptions_CheckedChanged" /><br />
                                <asp:RadioButton ID="optCompletePartialLabors" runat="server" GroupName="PartialLabors" AutoPostBack="true" OnCheckedChanged="optPartialLaborOptions_CheckedChanged" /><br />
                                <asp:RadioButton ID="optReplacePartialLabors" runat="server" GroupName="PartialLabors" AutoPostBack="true" OnCheckedChanged="optPartialLaborOptions_CheckedChanged" />
                                <asp:DropDownList ID="ddlReplacementActivityCode" runat="server" /><br />
                                <asp:CheckBox ID="chkUndispatchPostCompletion" runat="server" /><br />
                                <asp:CheckBox ID="chkReDispatch" runat="server" /><br />
                                <asp:CheckBox ID="chkReArrivalAndDeparture" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowAssists" runat="server" Visible="false">
                                <asp:CheckBox ID="chkEditAssistants" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowAttachments" runat="server" Visible="false">
                                <asp:CheckBox ID="chkAttachments_CanAdd" runat="server" /><br />
                                <asp:Label ID="chkAttachmentes_Label" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_ServiceCalls" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_Equipments" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_Contracts" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_Customers" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_Models" runat="server" /><br />
                                <asp:CheckBox ID="chkAttachments_Items" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowCallReassignment" runat="server" Visible="false">
                                <asp:Panel ID="pnlReassignmentSettings" runat="server">
                                    <asp:CheckBox ID="chkAllowOnHoldReassignment" runat="server" /><br />
                                    <asp:CheckBox ID="chkAllowGroupReassignment" runat="server" />
                                    <asp:Literal ID="litAllowGroupReassignment" runat="server" /><br />
                                    <asp:Label ID="lblReassignmentTechnicians" runat="server" /><br />
                                    <asp:RadioButton ID="optReassignmentNone" runat="server" GroupName="Reassignment" /><br />
                                    <asp:RadioButton ID="optReassignmentUnassigned" runat="server" GroupName="Reassignment" /><br />
                                    <asp:RadioButton ID="optReassignmentManagementTeam" runat="server" GroupName="Reassignment" /><br />
                                    <asp:RadioButton ID="optReassignmentAllTechnicians" runat="server" GroupName="Reassignment" /><br />
                                    <asp:RadioButton ID="optReassignmentCustom" runat="server" GroupName="Reassignment" />
                                    <asp:Button ID="btnReassignmentCustomFilter" runat="server" OnClick="btnReassignmentCustomFilter_Click" />
                                    <asp:HiddenField ID="hReassignmentCustomFilter" runat="server" />
                                </asp:Panel>
                                <asp:Panel ID="pnlReassignmentCustomFilter" runat="server" Visible="false">
                                    <asp:DataList ID="lstReassignmentTechFilter" runat="server" OnItemDataBound="lstReassignmentTechFilter_ItemDataBound" OnItemCommand="lstReassignmentTechFilter_ItemCommand">
                                        <HeaderTemplate>
                                            <asp:Label ID="lblName" runat="server" /> | <asp:Label ID="lblAction" runat="server" />
                                        </HeaderTemplate>
                                        <ItemTemplate>
                                            <%# Eval("Number") %> <%# Eval("Name") %>
                                            <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("ID") %>' />
                                        </ItemTemplate>
                                    </asp:DataList>
                                    <asp:Button ID="btnReassignmentBack" runat="server" OnClick="btnReassignmentBack_Click" />
                                </asp:Panel>
                            </asp:Panel>

                            <asp:Panel ID="pnlGroupView" runat="server" Visible="false">
                                <asp:Label ID="lblGroupView_GroupTechnician" runat="server" AssociatedControlID="ddlGroupView_GroupTechnician" />
                                <asp:DropDownList ID="ddlGroupView_GroupTechnician" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowLaborEdit" runat="server" Visible="false">
                                <asp:CheckBox ID="chkOwnLaborOnly" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlQuickLabor" runat="server" Visible="false">
                                <asp:DataList ID="lstQL_ActivityCodeCategories" runat="server" OnItemDataBound="lstQL_ActivityCodeCategories_ItemDataBound" OnItemCommand="lstQL_ActivityCodeCategories_ItemCommand">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblActivityCodeCategory" runat="server" /> | <asp:Label ID="lblActivityCodeDescription" runat="server" /> | <asp:Label ID="lblActivityCodeAction" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <%# Eval("Code") %> | <%# Eval("Description") %>
                                        <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("ID") %>' />
                                    </ItemTemplate>
                                </asp:DataList>
                            </asp:Panel>

                            <asp:Panel ID="pnlReceivedTimeEdit" runat="server" Visible="false">
                                <asp:CheckBox ID="chkAllowForwardDating" runat="server" /><br />
                                <asp:CheckBox ID="chkMaxHours" runat="server" AutoPostBack="true" OnCheckedChanged="chkMaxHours_CheckedChanged" />
                                <asp:TextBox ID="txtMaxHours" runat="server" Columns="4" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowTimeEntry" runat="server" Visible="false">
                                <asp:Label ID="lblAutoFillHeader" runat="server" /><br />
                                <asp:CheckBox ID="chkTE_AssistanceFillingGaps" runat="server" AutoPostBack="true" OnCheckedChanged="chkAutoFillGaps_CheckedChanged" /><br />
                                <asp:CheckBox ID="chkTE_RequireFilledGaps" runat="server" /><br />
                                <asp:Label ID="lblTE_FillMaxGapLength" runat="server" AssociatedControlID="txtTE_FillMaxGapLength" />
                                <asp:TextBox ID="txtTE_FillMaxGapLength" runat="server" Columns="4" />
                                <asp:Label ID="lblTE_GapLengthMinutes" runat="server" /><br />
                                <asp:Label ID="lblTE_FillActivityCode" runat="server" AssociatedControlID="ddlTE_FillActivityCode" />
                                <asp:DropDownList ID="ddlTE_FillActivityCode" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlAllowWHTransfers" runat="server" Visible="false">
                                <asp:Panel ID="pnlAllowWHTransfers_Warehouses" runat="server">
                                    <asp:DataList ID="lstWarehouses" runat="server" OnItemDataBound="lstWarehouses_ItemDataBound" OnItemCommand="lstWarehouses_ItemCommand">
                                        <HeaderTemplate>
                                            <asp:Label ID="lblWarehouse" runat="server" /> | <asp:Label ID="lblBinCount" runat="server" /> | <asp:Label ID="lblEdit" runat="server" /> | <asp:Label ID="lblRemove" runat="server" />
                                        </HeaderTemplate>
                                        <ItemTemplate>
                                            <%# Eval("WarehouseName") %> | <%# Eval("BinCount") %>
                                            <asp:Button ID="btnEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("WarehouseID") %>' />
                                            <asp:Button ID="btnRemove" runat="server" CommandName="Remove" CommandArgument='<%# Eval("WarehouseID") %>' />
                                        </ItemTemplate>
                                    </asp:DataList>
                                    <asp:Button ID="btnAddWarehouse" runat="server" OnClick="btnAddWarehouse_Click" />
                                </asp:Panel>
                                <asp:Panel ID="pnlAllowWHTransfers_Bins" runat="server" Visible="false">
                                    <asp:Label ID="Label6" runat="server" AssociatedControlID="ddlWarehouse" />
                                    <asp:DropDownList ID="ddlWarehouse" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWarehouse_SelectedIndexChanged" /><br />
                                    <asp:CheckBox ID="chkAllBins" runat="server" AutoPostBack="true" OnCheckedChanged="chkAllBins_CheckedChanged" />
                                    <asp:DataList ID="lstBins" runat="server" OnItemDataBound="lstBins_ItemDataBound" OnItemCommand="lstBins_ItemCommand">
                                        <HeaderTemplate>
                                            <asp:Label ID="lblBin" runat="server" /> | <asp:Label ID="lblStockType" runat="server" /> | <asp:Label ID="lblAction" runat="server" />
                                        </HeaderTemplate>
                                        <ItemTemplate>
                                            <%# Eval("BinName") %> | <%# Eval("StockType") %>
                                            <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("BinID") %>' />
                                        </ItemTemplate>
                                    </asp:DataList>
                                    <asp:Button ID="btnBackWH" runat="server" OnClick="btnBackWH_Click" />
                                </asp:Panel>
                            </asp:Panel>

                            <asp:Panel ID="pnlBarcodingSupport" runat="server" Visible="false">
                                <asp:Panel ID="pnlBarcodingSupport_Settings" runat="server">
                                    <asp:CheckBox ID="chkBarcodingSupport_ArrDepScan" runat="server" /><br />
                                    <asp:CheckBox ID="chkBarcodingSupport_PartScan" runat="server" /><br />
                                    <asp:Label ID="lblBarcodeFormatColumn" runat="server" />
                                    <asp:CheckBoxList ID="lstBarcodeFormatsSelect" runat="server" />
                                </asp:Panel>
                            </asp:Panel>

                            <asp:Panel ID="pnlCompletionOptions" runat="server" Visible="false">
                                <asp:Label ID="lblAttachmentTemplate" runat="server" AssociatedControlID="txtAttachmentTemplate" />
                                <asp:TextBox ID="txtAttachmentTemplate" runat="server" /><br />
                                <asp:Label ID="lblSQLProcedure" runat="server" AssociatedControlID="txtSQLProcedure" />
                                <asp:TextBox ID="txtSQLProcedure" runat="server" /><br />
                                <asp:CheckBox ID="chkIncludePrices" runat="server" /><br />
                                <asp:Label ID="lblCustomerSignatureOnClose" runat="server" /><br />
                                <asp:RadioButton ID="optRequestSignatureAlways" runat="server" GroupName="RequestSignature" />
                                <asp:RadioButton ID="optRequestSignatureOptional" runat="server" GroupName="RequestSignature" />
                                <asp:RadioButton ID="optRequestSignatureNever" runat="server" GroupName="RequestSignature" /><br />
                                <asp:Label ID="lblUponCompletionOfCall" runat="server" /><br />
                                <asp:CheckBox ID="chkSaveSummaryAsAttachment" runat="server" /><br />
                                <asp:CheckBox ID="chkSendSummaryToCustomer" runat="server" AutoPostBack="true" OnCheckedChanged="chkSendSummaryToCustomer_CheckedChanged" /><br />
                                <asp:Label ID="lblSummaryBccAddresses" runat="server" AssociatedControlID="txtSummaryBccAddresses" />
                                <asp:TextBox ID="txtSummaryBccAddresses" runat="server" /><br />
                                <asp:Label ID="lblEmailSubject" runat="server" AssociatedControlID="txtEmailSubject" />
                                <asp:TextBox ID="txtEmailSubject" runat="server" /><br />
                                <asp:Label ID="lblEmailBody" runat="server" AssociatedControlID="txtEmailBody" /><br />
                                <asp:TextBox ID="txtEmailBody" runat="server" TextMode="MultiLine" Rows="5" Columns="50" />
                            </asp:Panel>

                            <asp:Panel ID="pnlExtendedInventorySupport" runat="server" Visible="false">
                                <asp:CheckBox ID="chkAllowExpenseItems" runat="server" /><br />
                                <asp:CheckBox ID="chkAllowNonInventoryItems" runat="server" /><br />
                                <asp:CheckBox ID="chkAllowPreOrder" runat="server" /><br />
                                <asp:Label ID="lblOverAllocation" runat="server" /><br />
                                <asp:RadioButton ID="optOverAllocationDontWarn" runat="server" GroupName="OverAllocation" /><br />
                                <asp:RadioButton ID="optOverAllocationWarn" runat="server" GroupName="OverAllocation" /><br />
                                <asp:RadioButton ID="optOverAllocationDontAllow" runat="server" GroupName="OverAllocation" /><br />
                                <asp:Label ID="lblCategoryColumn" runat="server" /><br />
                                <asp:RadioButton ID="optServiceCategory" runat="server" GroupName="Category" /><br />
                                <asp:RadioButton ID="optItemCategory" runat="server" GroupName="Category" />
                            </asp:Panel>

                            <asp:Panel ID="pnlExtendedWarehouseSupport" runat="server" Visible="false">
                                <asp:CheckBox ID="chkAllowCustOnSite" runat="server" /><br />
                                <asp:Label ID="lblAllowUseSpecificWarehouses" runat="server" />
                                <asp:DataList ID="lstTechnicianWarehouses" runat="server" OnItemDataBound="lstTechnicianWarehouses_ItemDataBound">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblWarehouse" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <asp:CheckBox ID="chkWarehouseEnabled" runat="server" Checked='<%# Eval("Enabled") %>' Text='<%# Eval("WarehouseName") + " - " + Eval("WarehouseDescription") %>' />
                                        <asp:TextBox ID="txtWarehouseID" runat="server" Text='<%# Eval("WarehouseID") %>' style="display:none" />
                                    </ItemTemplate>
                                </asp:DataList>
                            </asp:Panel>

                            <asp:Panel ID="pnlLC_CallType" runat="server" Visible="false">
                                <asp:DataList ID="lstLC_CallTypes" runat="server" OnItemDataBound="lstLC_CallTypes_ItemDataBound">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblCallType" runat="server" /> | <asp:Label ID="lblCategory" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <asp:CheckBox ID="chkLC_CallType_Enabled" runat="server" Checked='<%# Eval("Enabled") %>' Text='<%# Eval("CallType") + " - " + Eval("Description") %>' />
                                        | <%# Eval("CategoryDescription") %>
                                        <asp:TextBox ID="txtLC_CallType_ID" runat="server" Text='<%# Eval("ID") %>' style="display:none" />
                                    </ItemTemplate>
                                </asp:DataList>
                            </asp:Panel>

                            <asp:Panel ID="pnlLC_OHC" runat="server" Visible="false">
                                <asp:Panel ID="pnlLC_OHCSettings" runat="server">
                                    <asp:Label ID="lblLC_OHCSettableCodes" runat="server" />
                                    <asp:Button ID="btnLC_OHCSettableCodes" runat="server" OnClick="btnLC_OHCSettableCodes_Click" />
                                    <asp:HiddenField ID="hLC_OHCSettableCodes" runat="server" /><br />
                                    <asp:RadioButton ID="optLC_OHCExtendSettable" runat="server" GroupName="OHCSettable" />
                                    <asp:RadioButton ID="optLC_OHCReplaceSettable" runat="server" GroupName="OHCSettable" /><br />
                                    <asp:Label ID="lblLC_OHCReleasableCodes" runat="server" />
                                    <asp:Button ID="btnLC_OHCReleasableCodes" runat="server" OnClick="btnLC_OHCReleasableCodes_Click" />
                                    <asp:HiddenField ID="hLC_OHCReleasableCodes" runat="server" /><br />
                                    <asp:RadioButton ID="optLC_OHCExtendReleasable" runat="server" GroupName="OHCReleasable" />
                                    <asp:RadioButton ID="optLC_OHCReplaceReleasable" runat="server" GroupName="OHCReleasable" />
                                </asp:Panel>
                                <asp:Panel ID="pnlLC_OHCSettableCodes" runat="server" Visible="false">
                                    <asp:DataList ID="lstLC_OHCSettableCodes" runat="server" OnItemDataBound="lstLC_OHCSettableCodes_ItemDataBound" OnItemCommand="lstLC_OHCSettableCodes_ItemCommand">
                                        <HeaderTemplate>
                                            <asp:Label ID="lblOnHoldCode" runat="server" /> | <asp:Label ID="lblDescription" runat="server" /> | <asp:Label ID="lblAction" runat="server" />
                                        </HeaderTemplate>
                                        <ItemTemplate>
                                            <%# Eval("Code") %> | <%# Eval("Description") %>
                                            <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("ID") %>' />
                                        </ItemTemplate>
                                    </asp:DataList>
                                    <asp:Button ID="btnLC_OHCSettableBack" runat="server" OnClick="btnLC_OHCBack_Click" />
                                </asp:Panel>
                                <asp:Panel ID="pnlLC_OHCReleasableCodes" runat="server" Visible="false">
                                    <asp:DataList ID="lstLC_OHCReleasableCodes" runat="server" OnItemDataBound="lstLC_OHCReleasableCodes_ItemDataBound" OnItemCommand="lstLC_OHCReleasableCodes_ItemCommand">
                                        <HeaderTemplate>
                                            <asp:Label ID="lblOnHoldCode" runat="server" /> | <asp:Label ID="lblDescription" runat="server" /> | <asp:Label ID="lblAction" runat="server" />
                                        </HeaderTemplate>
                                        <ItemTemplate>
                                            <%# Eval("Code") %> | <%# Eval("Description") %>
                                            <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("ID") %>' />
                                        </ItemTemplate>
                                    </asp:DataList>
                                    <asp:Button ID="btnLC_OHCReleasableBack" runat="server" OnClick="btnLC_OHCBack_Click" />
                                </asp:Panel>
                            </asp:Panel>

                            <asp:Panel ID="pnlSendTextMessages" runat="server" Visible="false">
                                <asp:CheckBox ID="chkSendEmailIfNoMessagingDevice" runat="server" /><br />
                                <asp:CheckBox ID="chkMessageTechTriggeringEvent" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlShowCallNotes" runat="server" Visible="false">
                                <asp:DropDownList ID="ddlNoteEntity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNoteEntity_OnSelectedIndexChanged" /><br />
                                <asp:CheckBox ID="chkShowEntityNotes" runat="server" AutoPostBack="true" OnCheckedChanged="chkShowEntityNotes_OnCheckedChanged" /><br />
                                <asp:CheckBox ID="chkEditPrimaryNote" runat="server" /><br />
                                <asp:CheckBox ID="chkAddNotes" runat="server" /><br />
                                <asp:CheckBox ID="chkEditNotes" runat="server" /><br />
                                <asp:CheckBox ID="chkInitialNotesToShow" runat="server" AutoPostBack="true" OnCheckedChanged="chkInitialNotesToShow_OnCheckedChanged" />
                                <asp:TextBox ID="txtInitialNotesToShow" runat="server" Columns="4" /><br />
                                <asp:CheckBox ID="chkAllTypes" runat="server" AutoPostBack="true" OnCheckedChanged="chkAllTypes_OnCheckedChanged" />
                                <asp:DataList ID="lstNoteTypes" runat="server" OnItemDataBound="lstNoteTypes_ItemDataBound" OnItemCommand="lstNoteTypes_ItemCommand">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblNoteTypeType" runat="server" /> | <asp:Label ID="lblNoteTypeDescription" runat="server" /> | <asp:Label ID="lblNoteTypeAction" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <%# Eval("NoteType") %> | <%# Eval("Description") %>
                                        <asp:Button ID="btnAction" runat="server" Text='<%# Eval("EnableText") %>' CommandName='<%# Eval("EnableText") %>' CommandArgument='<%# Eval("NoteTypeID") %>' />
                                    </ItemTemplate>
                                </asp:DataList>
                            </asp:Panel>

                            <asp:Panel ID="pnlShowItemPrices" runat="server" Visible="false">
                                <asp:Label ID="lblOptionsNotAvailable" runat="server" /><br />
                                <asp:CheckBox ID="chkEditPrice" runat="server" /><br />
                                <asp:CheckBox ID="chkEditDiscount" runat="server" AutoPostBack="true" OnCheckedChanged="chkEditDiscount_CheckedChanged" />
                                <asp:Label ID="lblMaxDiscount" runat="server" AssociatedControlID="txtMaxDiscount" />
                                <asp:TextBox ID="txtMaxDiscount" runat="server" Columns="4" /><br />
                                <asp:CheckBox ID="chkEditBill" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlSortCallsByCallOrder" runat="server" Visible="false">
                                <asp:CheckBox ID="chkVisibleCallsLimit" runat="server" AutoPostBack="true" OnCheckedChanged="chkVisibleCallsLimit_CheckedChanged" />
                                <asp:TextBox ID="txtVisibleCallsLimit" runat="server" Columns="4" /><br />
                                <asp:CheckBox ID="chkEditableCallsLimit" runat="server" AutoPostBack="true" OnCheckedChanged="chkEditableCallsLimit_CheckedChanged" />
                                <asp:TextBox ID="txtEditableCallsLimit" runat="server" Columns="4" /><br />
                                <asp:CheckBox ID="chkShowScheduledSeparately" runat="server" /><br />
                                <asp:CheckBox ID="chkShowOnHoldCalls" runat="server" AutoPostBack="true" OnCheckedChanged="chkShowOnHoldCalls_CheckedChanged" /><br />
                                <asp:CheckBox ID="chkShowOnlyReleasableOnHold" runat="server" />
                            </asp:Panel>

                            <asp:Panel ID="pnlUseCustomListConfig" runat="server" Visible="false">
                                <asp:Label ID="lblFilename" runat="server" AssociatedControlID="txtFilename" />
                                <asp:TextBox ID="txtFilename" runat="server" /><br />
                                <asp:CheckBox ID="chkUseColors" runat="server" /><br />
                                <asp:Label ID="lblBillCode" runat="server" AssociatedControlID="ddlBillCode" />
                                <asp:DropDownList ID="ddlBillCode" runat="server" />
                                <asp:Label ID="lblRed" runat="server" AssociatedControlID="txtRed" />
                                <asp:TextBox ID="txtRed" runat="server" Columns="3" />
                                <asp:Label ID="lblGreen" runat="server" AssociatedControlID="txtGreen" />
                                <asp:TextBox ID="txtGreen" runat="server" Columns="3" />
                                <asp:Label ID="lblBlue" runat="server" AssociatedControlID="txtBlue" />
                                <asp:TextBox ID="txtBlue" runat="server" Columns="3" />
                                <asp:Button ID="btnAddBillCodeColor" runat="server" OnClick="btnAddBillCodeColor_Click" />
                                <asp:DataList ID="lstBillCodeColors" runat="server" OnItemDataBound="lstBillCodeColors_ItemDataBound" OnItemCommand="lstBillCodeColors_ItemCommand">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblBillCode" runat="server" /> | <asp:Label ID="lblColor" runat="server" /> | <asp:Label ID="lblAction" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <%# Eval("Code") %> | <asp:Label ID="lblColor" runat="server" Text='<%# Eval("Color") %>' />
                                        <asp:Button ID="btnDelete" runat="server" CommandName="Delete" CommandArgument='<%# "bc" + Eval("Code") %>' />
                                    </ItemTemplate>
                                </asp:DataList>
                                <asp:DataList ID="lstPriorityColors" runat="server" OnItemDataBound="lstPriorityColors_ItemDataBound">
                                    <HeaderTemplate>
                                        <asp:Label ID="lblPriority" runat="server" /> | <asp:Label ID="lblColor" runat="server" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <%# Eval("Code") %> | <asp:Label ID="lblColor" runat="server" Text='<%# Eval("Color") %>' />
                                    </ItemTemplate>
                                </asp:DataList>
                            </asp:Panel>
                        </asp:Panel>

                        <asp:Panel ID="pnlEmailSettings" runat="server" Visible="false">
                            <asp:Label ID="lblEmailSettingsFromWebConfig" runat="server" /><br />
                            <asp:Label ID="lblSmtpServer" runat="server" AssociatedControlID="txtSmtpServer" />
                            <asp:TextBox ID="txtSmtpServer" runat="server" /><br />
                            <asp:Label ID="lblSmtpPort" runat="server" AssociatedControlID="txtSmtpPort" />
                            <asp:TextBox ID="txtSmtpPort" runat="server" Columns="5" /><br />
                            <asp:CheckBox ID="chkEnableSSL" runat="server" /><br />
                            <asp:Label ID="lblFromAddress" runat="server" AssociatedControlID="txtFromAddress" />
                            <asp:TextBox ID="txtFromAddress" runat="server" /><br />
                            <asp:Label ID="lblSmtpUser" runat="server" AssociatedControlID="txtSmtpUser" />
                            <asp:TextBox ID="txtSmtpUser" runat="server" /><br />
                            <asp:Label ID="lblSmtpPassword" runat="server" AssociatedControlID="txtSmtpPassword" />
                            <asp:TextBox ID="txtSmtpPassword" runat="server" TextMode="Password" /><br />
                            <asp:Label ID="lblSmtpDomain" runat="server" AssociatedControlID="txtSmtpDomain" />
                            <asp:TextBox ID="txtSmtpDomain" runat="server" /><br />
                            <asp:Button ID="btnSaveEmailSettings" runat="server" OnClick="btnSaveEmailSettings_Click" /><br />
                            <asp:Label ID="lblToAddress" runat="server" AssociatedControlID="txtToAddress" />
                            <asp:TextBox ID="txtToAddress" runat="server" />
                            <asp:Button ID="btnTestSettings" runat="server" OnClick="btnTestSettings_Click" />
                        </asp:Panel>
                    </asp:Panel>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
