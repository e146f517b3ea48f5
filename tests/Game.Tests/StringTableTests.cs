using Xunit;

/// <summary>The hidden-string lookups with the string resource absent: each id stands for itself.</summary>
public class StringTableTests
{
	[Fact]
	public void LookupsWithoutTheResourceGiveEachIdsOwnText()
	{
		Assert.Equal("-1075542139", StringTable.Get(-1075542139));
		Assert.Equal(StringTable.LookupString(-1075542123), StringTable.Get(-1075542123));
		Assert.Equal(StringTable.Get(-1075495740), bl.wn(-1075495740));
		Assert.NotEqual(StringTable.Get(1), StringTable.Get(2));
	}
}
