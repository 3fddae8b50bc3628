/*
 * Tests the search helpers on a small Lucene index written in a temporary folder.
 * EasyIndexSearcher searches and sorts it. UniqueDocumentValueHitCollector counts distinct values
 * across both segments. QueryConstructor and QueryValidator build and check query text without an
 * index. A SearchDefinition is put through the formatter and then searched with, to check that it
 * still finds its tracks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using LuceneUtils;
using PlayerPalPlugin.Search;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// Searches an index written the way the search index plugin writes it, with the old
	/// IndexWriter and Field calls, in two writer sessions so that it has more than one segment.
	/// </summary>
	public class SearchTests : IDisposable
	{
		/// <summary>
		/// Each row is title, album artist and year; "Elvis" and "elvis" differ only in case, and
		/// the quoted title exercises escaping.
		/// </summary>
		static readonly string[][] Tracks =
		{
			new[] { "Blue Moon", "Elvis", "1956" },
			new[] { "Moonlight Serenade", "Glenn Miller", "1939" },
			new[] { "Blue Suede Shoes", "elvis", "1956" },
			new[] { "Rock \"Live\"", "Queen", "1979" },
		};

		readonly string _path = Path.Combine(Path.GetTempPath(), "pp-search-" + Guid.NewGuid());

		public SearchTests()
		{
			// The third argument true creates a new index; the reopen below passes false to
			// append, so tracks 0–1 and 2–3 fall in different segments.
			IndexWriter writer = new IndexWriter(_path, new StandardAnalyzer(), true);
			for (int i = 0; i < Tracks.Length; i++)
			{
				if (i == 2)
				{
					writer.Close();
					writer = new IndexWriter(_path, new StandardAnalyzer(), false);
				}
				Document doc = new Document();
				// Keyword fields are stored whole and unanalysed, for exact term queries and
				// sorting; the Text fields below are tokenized and lower-cased by
				// StandardAnalyzer.
				doc.Add(Field.Keyword("type", "track"));
				doc.Add(Field.Keyword("titlekey", Tracks[i][0]));
				doc.Add(Field.Keyword("albumartistkey", Tracks[i][1]));
				doc.Add(Field.Keyword("year", Tracks[i][2]));
				doc.Add(Field.Text("title", Tracks[i][0]));
				doc.Add(Field.Text("albumartist", Tracks[i][1]));
				writer.AddDocument(doc);
			}
			writer.Close();
		}

		public void Dispose()
		{
			Directory.Delete(_path, true);
		}

		static string[] Titles(Hits hits)
		{
			return Enumerable.Range(0, hits.Length()).Select(i => hits.Doc(i).Get("titlekey")).ToArray();
		}

		[Fact]
		public void EasyIndexSearcherFindsByFieldAndSortsWhenAsked()
		{
			EasyIndexSearcher searcher = new EasyIndexSearcher(_path);
			try
			{
				// Fields come back in the order they were added to the documents.
				Assert.Equal(new[] { "type", "titlekey", "albumartistkey", "year", "title", "albumartist" }, searcher.Fields);
				// Without a sort, the title that matches both words comes first.
				Assert.Equal(new[] { "Blue Moon", "Blue Suede Shoes" }, Titles(searcher.SearchSingleField("blue moon", "title")));
				// Sorting titlekey with true reverses the order, so the matching titles come back
				// in descending order.
				Hits sorted = searcher.Search("blue moonlight", new[] { "title" }, new HitSortOptions("titlekey", true));
				Assert.Equal(new[] { "Moonlight Serenade", "Blue Suede Shoes", "Blue Moon" }, Titles(sorted));
				// Matches through the analysed albumartist field, so "ELVIS" finds both "Elvis"
				// and "elvis".
				Hits elvis = searcher.SearchAllFields("ELVIS");
				Assert.Equal(2, elvis.Length());
			}
			finally
			{
				searcher.Close();
			}
		}

		[Fact]
		public void EasyIndexSearcherOnAnEmptyIndexSaysItHasNoFields()
		{
			string empty = _path + "-empty";
			new IndexWriter(empty, new StandardAnalyzer(), true).Close();
			EasyIndexSearcher searcher = new EasyIndexSearcher(empty);
			try
			{
				// An index with no documents makes Fields throw a plain Exception rather than
				// return an empty array.
				Exception e = Assert.Throws<Exception>(() => searcher.Fields);
				Assert.Contains("contains no documents", e.Message);
			}
			finally
			{
				searcher.Close();
				Directory.Delete(empty, true);
			}
		}

		[Fact]
		public void UniqueValueCollectorCountsEachValueOnceAcrossSegments()
		{
			IndexSearcher searcher = new IndexSearcher(_path);
			try
			{
				// Groups hits by albumartistkey and adds a year column.
				UniqueDocumentValueHitCollector collector = new UniqueDocumentValueHitCollector(searcher, "albumartistkey", new[] { "year" }, 0);
				searcher.Search(new TermQuery(new Term("type", "track")), collector);
				DataTable values = collector.UniqueValues;
				// Values that differ only in case share a row; the first document fills the extra column.
				Assert.Equal(3, values.Rows.Count);
				DataRow elvis = values.Rows.Find("Elvis");
				Assert.Equal(2, (int)elvis["count"]);
				Assert.Equal("1956", elvis["year"]);
				Assert.Equal(1, (int)values.Rows.Find("Queen")["count"]);

				UniqueDocumentValueHitCollector missing = new UniqueDocumentValueHitCollector(searcher, "composer");
				// A field that no document has makes the search throw ArgumentException, and its
				// message names the existing field titlekey.
				ArgumentException e = Assert.Throws<ArgumentException>(() => searcher.Search(new TermQuery(new Term("type", "track")), missing));
				Assert.Contains("titlekey", e.Message);
			}
			finally
			{
				searcher.Close();
			}
		}

		[Fact]
		public void QueryConstructorBuildsQueriesThatFindTheirText()
		{
			// Each word or quoted phrase gets a leading +; the second call shows that leading and
			// doubled spaces are dropped.
			Assert.Equal("+red +\"big car\"", QueryConstructor.ToAllQuery("red \"big car\""));
			Assert.Equal("+\"red\" +big +car", QueryConstructor.ToAllQuery(" \"red\" big  car"));
			Assert.Equal("inv* colour*", QueryConstructor.ToAsteriskQuery("inv colour"));
			Assert.Equal("colour~", QueryConstructor.ToFuzzyQuery("colour"));
			// Colons, parentheses, + and && and * are each preceded by a backslash.
			Assert.Equal(@"a\:b \(c\) \+d \&\& e\*", QueryConstructor.EscapeSearchOperators("a:b (c) +d && e*"));
			string keyword = QueryConstructor.KeywordQuery("title", "Rock \"Live\"");
			// The value is wrapped in quotes, with inner quotes and backslashes escaped: AC\
			// becomes "AC\\".
			Assert.Equal("title:\"Rock \\\"Live\\\"\"", keyword);
			Assert.Equal("title:\"AC\\\\\"", QueryConstructor.KeywordQuery("title", "AC\\"));

			EasyIndexSearcher searcher = new EasyIndexSearcher(_path);
			try
			{
				// The escaped keyword query finds only the title that contains quotes.
				Assert.Equal(new[] { "Rock \"Live\"" }, Titles(searcher.SearchAllFields(keyword)));
				// "sere*" matches the lower-cased token "serenade".
				Assert.Equal(new[] { "Moonlight Serenade" }, Titles(searcher.SearchSingleField(QueryConstructor.ToAsteriskQuery("sere"), "title")));
			}
			finally
			{
				searcher.Close();
			}
		}

		[Fact]
		public void QueryValidatorAcceptsGoodQueriesAndRejectsBadOnes()
		{
			QueryValidator validator = new QueryValidator();
			foreach (string good in new[] { "blue", "title:blue", "\"blue moon\"", "blue AND moon", "+blue -moon", "blu*", "(blue OR moon)", "blue^2", "moon~", @"a\:b" })
			{
				Assert.True(validator.CheckLuceneQuery(good), good);
			}
			// Rejects the empty string and empty quotes, leading wildcards, unbalanced brackets or
			// quotes, dangling operators and a field with no term.
			foreach (string bad in new[] { "", "blue,moon", "*blue", "blue^x", "blue !", "?blue", "((blue)", "blue)", "+", "AND blue", "\"blue", "\"\"", "title:" })
			{
				Assert.False(validator.CheckLuceneQuery(bad), bad);
			}
		}

		/// <summary>The definition after a trip through the formatter that remoting uses.</summary>
		static SearchDefinition RoundTrip(SearchDefinition definition)
		{
			// BinaryFormatter is the formatter .NET remoting uses, so the copy is what the other
			// domain would receive.
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, definition);
			stream.Position = 0;
			return (SearchDefinition)formatter.Deserialize(stream);
		}

		[Fact]
		public void SearchDefinitionSurvivesSerializationAndStillSearches()
		{
			BooleanQuery query = new BooleanQuery();
			// In this BooleanQuery.Add overload, true, false means required and not prohibited,
			// giving "+title:blue* +type:track".
			query.Add(new PrefixQuery(new Term("title", "blue")), true, false);
			query.Add(new TermQuery(new Term("type", "track")), true, false);
			SearchDefinition definition = new SearchDefinition(query, "track", new Sort("titlekey", true));

			SearchDefinition copy = RoundTrip(definition);

			Assert.Equal(definition.UniqueId, copy.UniqueId);
			Assert.Equal("+title:blue* +type:track", copy.Query.ToString());
			IndexSearcher searcher = new IndexSearcher(_path);
			try
			{
				// Both titles that start with blue, sorted in reverse titlekey order.
				Assert.Equal(new[] { "Blue Suede Shoes", "Blue Moon" }, Titles(searcher.Search(copy.Query, copy.Sort)));
				// An exact keyword search asks for the type and the whole stored value.
				SearchDefinition keyword = RoundTrip(new SearchDefinition(new KeywordSearch("track", "albumartistkey", "Elvis")));
				// albumartistkey is a keyword field, so "Elvis" matches that exact value and not
				// the lower-case "elvis" of Blue Suede Shoes.
				Assert.Equal(new[] { "Blue Moon" }, Titles(searcher.Search(keyword.Query, keyword.Sort)));
			}
			finally
			{
				searcher.Close();
			}
		}
	}
}
