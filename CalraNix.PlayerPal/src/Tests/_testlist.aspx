<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.Tests.__testlist" %>
<html>
<head><title>PlayerPal - tests</title></head>
<body>
<asp:Repeater id="filesList" runat="server">
<ItemTemplate><a href="<%# Container.DataItem %>"><%# Container.DataItem %></a><br /></ItemTemplate>
</asp:Repeater>
</body>
</html>
