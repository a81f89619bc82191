<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pTimeCardSummaryPreview" %>
