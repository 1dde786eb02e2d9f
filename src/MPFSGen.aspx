<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MPFSGen.aspx.cs" Inherits="DP_JSON.MPFSGen" %>
<form id="form1" runat="server"></form>
