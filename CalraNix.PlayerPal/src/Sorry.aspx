<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.Sorry" %>
<html>
<head><title>PlayerPal - sorry</title></head>
<body>
<h3><asp:Label id="pageTitle" runat="server" Text="Sorry, something went wrong" /></h3>
<asp:Label id="errorText" runat="server" /><asp:Label id="errorMsg" runat="server" />
<h4>What happened?</h4>
<p><asp:Label id="what" runat="server" /></p>
<h4>How will this affect you?</h4>
<p><asp:Label id="affect" runat="server" /></p>
<h4>What can I do?</h4>
<p><asp:Label id="done" runat="server" /></p>
<p><asp:PlaceHolder id="links" runat="server" /></p>
<asp:HyperLink id="errSpecificLink" runat="server" /><asp:HyperLink id="faqLink" runat="server" /><asp:HyperLink id="mailto" runat="server" />
<h4><asp:Label id="moreDetails" runat="server" Text="Further details" /></h4>
<p><asp:Label id="furtherDetails" runat="server" /></p>
</body>
</html>
