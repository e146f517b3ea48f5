/// <summary>
/// Immutable pair: the constructor sets both values once, and only read-only properties expose
/// them.
/// </summary>
public class Tuple<T1, T2>
{
	T1 first;
	T2 second;
	
	public Tuple(T1 first, T2 second) {
		setFirst(first);
		setSecond(second);
	}
	public T1 First { get { return first; } }
	void setFirst(T1 value) { first = value; }
	public T2 Second { get { return second; } }
	void setSecond(T2 value) { second = value; }
}
