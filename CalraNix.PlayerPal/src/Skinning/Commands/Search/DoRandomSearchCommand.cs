/*
 * The SearchBar's random link: shows N documents of one type, picked at random with the
 * application's shared Random. The argument is "type|N", as "album|1". The search it raises asks
 * for the type, as the SearchBar's own search does, so the results list of that type shows it.
 */
using System;
using Lucene.Net.Index;
using Lucene.Net.Search;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal.Skinning.Commands.Search
{
	public class DoRandomSearchCommand : BaseCommand
	{
		public override void Execute(CommandContext context)
		{
			string[] args = context.Arguments.CommandArgument.ToString().Split(new string[] { ArgSplitter }, StringSplitOptions.None);
			string type = args[0];
			TermQuery typeQuery = new TermQuery(new Term("type", type));

			// Every document of the type has its own source URL, so the picked ones are found again
			// by it.
			Hits all = context.SearchIndex.Search(typeQuery);
			Random random = (Random)context.HttpContext.Application["random"];
			BooleanQuery picked = new BooleanQuery();
			for (int i = 0; i < Int32.Parse(args[1]) && all.Length() > 0; i++)
			{
				string url = all.Doc(random.Next(all.Length())).Get("sourceurl");
				picked.Add(new TermQuery(new Term("sourceurl", url)), false, false);
			}

			BooleanQuery query = new BooleanQuery();
			query.Add(typeQuery, true, false);
			query.Add(picked, true, false);
			context.BasePage.SearchRequested(context.Source, new SearchDefinition(query, type));
		}
	}
}
