/// <summary>
/// Holds six string fields, each starting empty rather than null.
/// </summary>
internal sealed class StringBundle {
	internal string ValueOne = string.Empty,ValueTwo = string.Empty,ValueThree = string.Empty,ValueFour = string.Empty,ValueFive = string.Empty,ValueSix = string.Empty;
	
	public StringBundle() {
	}
}
