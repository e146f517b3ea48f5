// Stand-in for the anti-cheat toolkit's ObscuredFloat: a float kept XOR-masked in memory, converting
// to and from float implicitly, so float arithmetic and comparisons apply to it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		static int nextKey = 230887;

		readonly int cryptoKey;
		readonly int hiddenValue;

		ObscuredFloat(float value)
		{
			cryptoKey = nextKey = unchecked(nextKey * 1103515245 + 12345);
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ cryptoKey;
		}

		/// <summary>
		/// Reading only unmasks the value; the toolkit's type also checks a plain copy and reports
		/// a mismatch to its cheating detector, which never happens here.
		/// </summary>
		float Value { get { return BitConverter.Int32BitsToSingle(hiddenValue ^ cryptoKey); } }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.Value; }

		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.Value + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.Value - 1f); }

		public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
		public override int GetHashCode() { return Value.GetHashCode(); }

		public override string ToString() { return Value.ToString(); }
		public string ToString(string format) { return Value.ToString(format); }
		public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
	}
}
