// Stand-in for the anti-cheat toolkit's ObscuredString: a string kept XOR-masked in memory, converting
// to and from string implicitly.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		const char CryptoKey = (char)0x5A3C;

		readonly char[] hiddenValue;

		ObscuredString(string value)
		{
			hiddenValue = Mask(value.ToCharArray());
		}

		static char[] Mask(char[] chars)
		{
			for (int i = 0; i < chars.Length; i++)
				chars[i] = (char)(chars[i] ^ CryptoKey);
			return chars;
		}

		string Value { get { return new string(Mask((char[])hiddenValue.Clone())); } }

		/// <summary>A null string stays null, as for a plain string.</summary>
		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value.Value; }

		public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && Value == other.Value; }
		public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value; }
	}
}
