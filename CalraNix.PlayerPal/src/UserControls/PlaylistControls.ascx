<%@ Control Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.UserControls.PlaylistControls" %>
<asp:ImageButton id="clearPlaylist" runat="server" AlternateText="Clear playlist" />
