/*
 * The arguments of BasePage.SearchRequest: the search that a widget asked for.
 */
using System;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal
{
	public class SearchedArgs : EventArgs
	{
		private SearchDefinition _SearchDefinition;

		public SearchedArgs(SearchDefinition definition)
		{
			this._SearchDefinition = definition;
		}

		public SearchDefinition SearchDefinition
		{
			get { return this._SearchDefinition; }
		}
	}
}
