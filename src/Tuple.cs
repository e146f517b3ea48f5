/// <summary>
/// Builds a Tuple&lt;T1, T2&gt; with its type arguments inferred from the two values.
/// </summary>
public static class Tuple
{
	public static Tuple<T1, T2> New<T1, T2>(T1 value1, T2 value2)
	{
		Tuple<T1, T2> kvp = new Tuple<T1, T2>(value1, value2);
		return kvp;
	}
}
