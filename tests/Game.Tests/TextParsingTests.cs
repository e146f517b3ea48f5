/*
 * Checks the game's text helpers by their results: the hand-rolled JSON reader, XML unescaping,
 * the Base64 and number checks, and BetterList.AddRange. ParseJSON gives objects as Hashtable,
 * arrays as ArrayList and every scalar as a string, with nesting kept.
 */
using System.Collections;
using Xunit;

/// <summary>The first commit's own text readers: the hand-rolled JSON reader and the string checks.</summary>
public class TextParsingTests
{
	[Fact]
	public void ParseJsonKeepsScalarsAsTextAndNestsObjectsAndArrays()
	{
		Hashtable root = JSON.ParseJSON("{\"name\":\"Bob\",\"gold\":120,\"units\":[\"a\",\"b\"],\"base\":{\"level\":3,\"tag\":\"\"}}");

		Assert.Equal("Bob", root["name"]);
		// Numbers come back as text: 120 reads as "120", not as an int.
		Assert.Equal("120", root["gold"]);
		Assert.Equal(new ArrayList { "a", "b" }, (ArrayList)root["units"]);
		var nested = (Hashtable)root["base"];
		Assert.Equal("3", nested["level"]);
		Assert.Equal("", nested["tag"]);
	}

	[Fact]
	public void ParseJsonReadsObjectsInsideArrays()
	{
		Hashtable root = JSON.ParseJSON("{\"list\":[{\"id\":\"1\"},{\"id\":\"2\"}],\"last\":\"x\"}");

		var list = (ArrayList)root["list"];
		Assert.Equal(2, list.Count);
		Assert.Equal("2", ((Hashtable)list[1])["id"]);
		Assert.Equal("x", root["last"]);
	}

	[Fact]
	public void ParseJsonSkipsWhitespaceAndReadsPastEscapedQuotes()
	{
		Hashtable root = JSON.ParseJSON("{ \"say\": \"a \\\"b\\\" c\", \"gold\": 120 }\n");

		// Two entries show that the escaped quotes inside "say" do not end the string or split it.
		Assert.Equal(2, root.Count);
		Assert.Equal("120", root["gold"]);
	}

	[Fact]
	public void StringChecksFollowTheirRules()
	{
		Assert.Equal("<a & \"b\">", "&lt;a &amp; &quot;b&quot;&gt;".UnescapeXML());
		// Unescaping runs in one pass: "&amp;lt;" becomes "&lt;" and is not decoded again.
		Assert.Equal("&lt;", "&amp;lt;".UnescapeXML());
		Assert.True("QUJD".IsBase64String());
		Assert.True("QUI=".IsBase64String());
		// Three characters do not make a whole Base64 group of four, and "-" is outside the
		// alphabet.
		Assert.False("QUI".IsBase64String());
		Assert.False("QU-=".IsBase64String());
		Assert.True("0123".IsNumber());
		// Only digits count: a minus sign fails, and so does the empty string.
		Assert.False("-1".IsNumber());
		Assert.False("".IsNumber());
	}

	[Fact]
	public void BetterListAddRangeOnAnEmptyListReadsFromTheStartIndex()
	{
		// The count is read as an end index: items 2 and 3 of the array.
		BetterList<int> list = new BetterList<int>();
		list.AddRange(new[] { 1, 2, 3, 4 }, 4, 2);
		Assert.Equal(new[] { 3, 4 }, list.ToArray());
	}
}
