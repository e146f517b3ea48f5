// Stand-in for the anti-cheat toolkit's ObscuredInt: an int kept XOR-masked in memory, converting to
// and from int implicitly, so int arithmetic and comparisons apply to it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		static int nextKey = 444444;

		readonly int cryptoKey;
		readonly int hiddenValue;

		ObscuredInt(int value)
		{
			cryptoKey = nextKey = unchecked(nextKey * 1103515245 + 12345);
			hiddenValue = value ^ cryptoKey;
		}

		/// <summary>
		/// Reading only unmasks the value; the toolkit's type also checks a plain copy and reports
		/// a mismatch to its cheating detector, which never happens here.
		/// </summary>
		int Value { get { return hiddenValue ^ cryptoKey; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Value; }

		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Value + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.Value - 1); }

		public bool Equals(ObscuredInt other) { return Value == other.Value; }
		public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
		public override int GetHashCode() { return Value.GetHashCode(); }

		public override string ToString() { return Value.ToString(); }
		public string ToString(string format) { return Value.ToString(format); }
		public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
	}
}
