<%@ Control Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.UserControls.SearchBar" %>
<asp:DropDownList id="searchRestrictionList" runat="server" AutoPostBack="true">
<asp:ListItem Value="album" Text="Albums" />
<asp:ListItem Value="track" Text="Tracks" />
</asp:DropDownList>
<asp:TextBox id="searchTextBox" runat="server" />
<asp:Button id="searchGoButton" runat="server" Text="Go" />
