<%@ Control Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.Skinning.View" %>
<%@ Register TagPrefix="pp" Namespace="CalraNix.PlayerPal.Skinning.Widgets" Assembly="CalraNixPlayerPal" %>
<%@ Register TagPrefix="uc" TagName="SearchBar" Src="~/UserControls/SearchBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="PlaylistControls" Src="~/UserControls/PlaylistControls.ascx" %>
<script runat="server">
// A result chosen with Select shows its selected template once its list binds again.
void Rebind(object sender, EventArgs e) { ((Control)sender).DataBind(); }
</script>
<pp:ErrorDisplay id="errors" runat="server" />
<pp:IndexingStatus id="indexStatus" runat="server" Text="The search index is ready." />
<pp:BuildSearchIndexLinkButton id="rebuildIndex" runat="server" Text="Rebuild the search index" />
<a href="help.aspx">Help</a>

<div class="transport">
<pp:PreviousButton id="previous" runat="server" SkinImageUrl="Images/previous.gif" AlternateText="Previous" />
<pp:PlayButton id="play" runat="server" PlayImageUrl="Images/play.gif" PauseImageUrl="Images/pause.gif" AlternateText="Play or pause" />
<pp:NextButton id="next" runat="server" SkinImageUrl="Images/next.gif" AlternateText="Next" />
<img src="Skins/PDAClassic/Images/map.gif" usemap="#transportmap" alt="" />
<pp:ImageMap id="transportMap" runat="server" Name="transportmap">
<pp:ImageMapArea id="randomArea" runat="server" Shape="rect" Coords="0,0,16,16" Title="A random album" CommandName="Search.DoRandomSearch" CommandArgument="album|1" />
</pp:ImageMap>
</div>

<div class="nowplaying">
<pp:CoverArt id="nowArt" runat="server" Size="Large" TrackSourceUrl="current" NoArtImageUrl="Images/noart.gif" ThumbnailXy="100" DaysToCache="1" AltAlbumTitle="false" />
<pp:CurrentTrack id="now" runat="server">
<ItemTemplate><span class="title"><%# ((PlayerPalPlugin.ITrack)Container.DataItem).Title %></span> - <%# ((PlayerPalPlugin.ITrack)Container.DataItem).Artist %> (<%# ((PlayerPalPlugin.ITrack)Container.DataItem).AlbumTitle %>)</ItemTemplate>
</pp:CurrentTrack>
<pp:TrackRating id="rating" runat="server" GoodStarPath="Images/goodstar.gif" BadStarPath="Images/badstar.gif" />
</div>

<div class="modes">
<pp:ShuffleToggleButton id="shuffleToggle" runat="server" OnImageUrl="Images/shuffleon.gif" OffImageUrl="Images/shuffleoff.gif" AlternateText="Shuffle" />
<pp:RepeatToggleButton id="repeatToggle" runat="server" OnImageUrl="Images/repeaton.gif" OffImageUrl="Images/repeatoff.gif" AlternateText="Repeat" />
<pp:MuteToggleButton id="muteToggle" runat="server" OnImageUrl="Images/muteon.gif" OffImageUrl="Images/muteoff.gif" AlternateText="Mute" />
<pp:ShuffleLinkButton id="shuffleLink" runat="server" />
<pp:LoopingLinkButton id="repeatLink" runat="server" />
<pp:MuteLinkButton id="muteLink" runat="server" />
<br />Volume <pp:VolumeDropDownList id="volume" runat="server" />
<pp:VolumeImageButtons id="volumeButtons" runat="server" LowerImageUrl="Images/volumelower.gif" HigherImageUrl="Images/volumehigher.gif" SelectedImageUrl="Images/volumeselected.gif" />
<br />Stop after <pp:PlayMoreDropDownList id="playMore" runat="server">
<asp:ListItem Value="0" Text="no limit" />
<asp:ListItem Value="1" Text="1 track" />
<asp:ListItem Value="2" Text="2 tracks" />
<asp:ListItem Value="3" Text="3 tracks" />
<asp:ListItem Value="4" Text="4 tracks" />
<asp:ListItem Value="5" Text="5 tracks" />
</pp:PlayMoreDropDownList>
</div>

<div class="playlists">
<pp:PlaylistSummaryLinkButton id="playlistSummary" runat="server" Format="Playlist ({0})" />
<pp:ShowHideToggle id="playlistToggle" runat="server" ControlIDToToggle="playlistPanel" OnImageUrl="Images/hide.gif" OffImageUrl="Images/show.gif" AlternateText="Show or hide the playlist" />
<asp:Panel id="playlistPanel" runat="server">
<pp:Playlist id="playlist" runat="server" PlaylistName="current" ItemsPerPage="10" RepeatLayout="flow">
<ItemTemplate><%# ((PlayerPalPlugin.ITrack)Container.DataItem).Title %><br /></ItemTemplate>
<SelectedItemTemplate><span class="playing"><%# ((PlayerPalPlugin.ITrack)Container.DataItem).Title %></span><br /></SelectedItemTemplate>
<NothingTemplate>The playlist is empty.</NothingTemplate>
</pp:Playlist>
<uc:PlaylistControls id="playlistControls" runat="server" OnClearPlaylistRedirect="default.aspx" />
</asp:Panel>
<pp:PlaylistDropDownList id="playlistChoice" runat="server" NoSelectionText="Choose a playlist" AutoPlay="true" />
<pp:PlaylistListBox id="playlistBox" runat="server" Rows="4" />
<pp:PlaylistList id="playlists" runat="server" ItemsPerPage="10" RepeatLayout="flow">
<ItemTemplate><%# ((PlayerPalPlugin.IPlaylist)Container.DataItem).Name %><br /></ItemTemplate>
<NothingTemplate>There are no playlists.</NothingTemplate>
</pp:PlaylistList>
</div>

<div class="search">
<pp:SearchBar id="searchBar" runat="server" SearchTypeChoices="Albums,album:Tracks,track" TextBoxSize="20" RandomResultsToDisplay="1" />
<uc:SearchBar id="quickSearch" runat="server" />
<pp:A2Z id="a2z" runat="server" BrowseOptions="Album,albumtitlekey|Artist,albumartistkey" />
<pp:Browser id="browser" runat="server" BrowseOptions="Artist,albumartistkey|Genre,genrekey" Mode="dropdownlist" MaxTextLength="30" />
<pp:SearchResults id="albums" runat="server" SearchTypesToShow="album" ItemsPerPage="5" AutoSelectSingleItem="true" RepeatLayout="flow" OnSelectedIndexChanged="Rebind">
<ItemTemplate>
<pp:CoverArt id="art" runat="server" Size="Small" AlbumTitle='<%# Eval("albumtitle") %>' NoArtImageUrl="Images/noart.gif" ThumbnailXy="40" DaysToCache="7" CommandName="Select" />
<asp:LinkButton id="choose" runat="server" CommandName="Select" Text='<%# Eval("albumtitle") %>' /> - <%# Eval("albumartist") %><br />
</ItemTemplate>
<SelectedItemTemplate>
<pp:Album id="album" runat="server" OnItemCommand="DoCommand" Title='<%# Eval("albumtitle") %>' DataSource='<%# new object[] { Container.DataItem } %>'>
<HeaderTemplate><h3><%# ((CalraNix.PlayerPal.Skinning.Widgets.Album)Container.Parent).Title %></h3></HeaderTemplate>
<ItemTemplate>
<pp:CoverArt id="albumArt" runat="server" Size="Large" AlbumTitle='<%# Eval("albumtitle") %>' NoArtImageUrl="Images/noart.gif" ThumbnailXy="150" DaysToCache="7" />
<%# Eval("albumartist") %>
<asp:LinkButton id="playAlbum" runat="server" CommandName="Play" CommandArgument='<%# "track|albumtitlekey|" + Eval("albumtitlekey") %>' Text="Play" />
<asp:LinkButton id="addAlbum" runat="server" CommandName="Add" CommandArgument='<%# "track|albumtitlekey|" + Eval("albumtitlekey") %>' Text="Add" />
<pp:TrackList id="tracks" runat="server" AlbumTitle='<%# Eval("albumtitlekey") %>' ItemsPerPage="30" RepeatLayout="flow">
<ItemTemplate><%# Eval("tracknumber") %>. <%# Eval("title") %><br /></ItemTemplate>
</pp:TrackList>
</ItemTemplate>
</pp:Album>
</SelectedItemTemplate>
<NothingTemplate>No albums found.</NothingTemplate>
</pp:SearchResults>
<pp:SearchResults id="tracksFound" runat="server" SearchTypesToShow="track" ItemsPerPage="10" RepeatLayout="flow">
<ItemTemplate><%# Eval("title") %> - <%# Eval("albumartist") %>
<asp:LinkButton id="playTrack" runat="server" CommandName="Play" CommandArgument='<%# "track|sourceurl|" + Eval("sourceurl") %>' Text="Play" />
<asp:LinkButton id="addTrack" runat="server" CommandName="Add" CommandArgument='<%# "track|sourceurl|" + Eval("sourceurl") %>' Text="Add" /><br />
</ItemTemplate>
<NothingTemplate>No tracks found.</NothingTemplate>
</pp:SearchResults>
<pp:ContextBoundRepeater id="commandResults" runat="server" KeyName="commandresults">
<ItemTemplate><%# Container.DataItem %><br /></ItemTemplate>
</pp:ContextBoundRepeater>
</div>

<div class="browse">
<pp:LibraryBrowserGroup id="library" runat="server">
<pp:LibraryBrowser id="byArtist" runat="server" NameToDisplay="Artist" FieldToBrowseBy="albumartistkey" PlayCommand="Play" AddCommand="Add" ItemsPerPage="10" RepeatLayout="flow">
<ItemTemplate><%# Eval("value") %> (<%# Eval("count") %>)
<asp:LinkButton id="playAll" runat="server" CommandName='<%# ((CalraNix.PlayerPal.Skinning.Widgets.LibraryBrowser)Container.NamingContainer.NamingContainer).PlayCommand %>' CommandArgument='<%# "track|albumartistkey|" + Eval("value") %>' Text="Play" />
<asp:LinkButton id="addAll" runat="server" CommandName='<%# ((CalraNix.PlayerPal.Skinning.Widgets.LibraryBrowser)Container.NamingContainer.NamingContainer).AddCommand %>' CommandArgument='<%# "track|albumartistkey|" + Eval("value") %>' Text="Add" /><br />
<pp:LibraryItemsList id="albumsBy" runat="server" MediaType="album" KeywordField="albumartistkey" KeywordValue='<%# Eval("value") %>' SortField="albumtitlekey" ItemsPerPage="5" RepeatLayout="flow">
<ItemTemplate>&nbsp;&nbsp;<%# Eval("albumtitle") %><br /></ItemTemplate>
</pp:LibraryItemsList>
</ItemTemplate>
</pp:LibraryBrowser>
<pp:LibraryBrowser id="byGenre" runat="server" NameToDisplay="Genre" FieldToBrowseBy="genrekey" PlayCommand="Play" AddCommand="Add" ItemsPerPage="10" RepeatLayout="flow">
<ItemTemplate><%# Eval("value") %> (<%# Eval("count") %>)
<asp:LinkButton id="playAll" runat="server" CommandName='<%# ((CalraNix.PlayerPal.Skinning.Widgets.LibraryBrowser)Container.NamingContainer.NamingContainer).PlayCommand %>' CommandArgument='<%# "track|genrekey|" + Eval("value") %>' Text="Play" />
<asp:LinkButton id="addAll" runat="server" CommandName='<%# ((CalraNix.PlayerPal.Skinning.Widgets.LibraryBrowser)Container.NamingContainer.NamingContainer).AddCommand %>' CommandArgument='<%# "track|genrekey|" + Eval("value") %>' Text="Add" /><br />
</ItemTemplate>
</pp:LibraryBrowser>
</pp:LibraryBrowserGroup>
</div>

<div class="skins">Skin <pp:SkinList id="skins" runat="server" /></div>
