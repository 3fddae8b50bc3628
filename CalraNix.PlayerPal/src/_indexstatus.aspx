<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.IndexStatus" %>
<html>
<head><title>PlayerPal - building the search index</title></head>
<body>
<form id="f" runat="server">
<h3>Building the search index of your music library</h3>
<p><asp:Label id="progressLabel" runat="server" /></p>
<p><asp:Label id="info" runat="server" /></p>
<p><asp:LinkButton id="updateProgress" runat="server" Text="Refresh" /></p>
<p><asp:Label id="tip" runat="server" Text="This can take a few minutes for a large library. Refresh to see how far it has got." /></p>
<asp:Panel id="finishedPanel" runat="server">
<p>The search index is built. <a href="default.aspx">Start using PlayerPal</a></p>
</asp:Panel>
</form>
</body>
</html>
