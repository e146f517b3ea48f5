// Stand-in for the CLZF2 plug-in: LZF compression and decompression of byte arrays, written here
// from the LZF format (literal runs of up to 32 bytes and back references of 3 to 264 bytes within
// 8 KiB).
using System;
using System.Collections.Generic;

public static class CLZF2
{
	const int HashLog = 14;
	const int HashSize = 1 << HashLog;
	const int MaxLiteral = 1 << 5;
	const int MaxOffset = 1 << 13;
	const int MaxReference = (1 << 8) + (1 << 3);

	/// <summary>The LZF-compressed form of inputBytes (empty for empty input).</summary>
	public static byte[] Compress(byte[] inputBytes)
	{
		int length = inputBytes.Length;
		List<byte> output = new List<byte>(length + length / 32 + 1);
		if (length == 0)
			return output.ToArray();

		int[] table = new int[HashSize];
		for (int i = 0; i < HashSize; i++)
			table[i] = -1;

		List<byte> literal = new List<byte>(MaxLiteral);
		int ip = 0;
		while (ip < length)
		{
			int matchLength = 0;
			int offset = 0;
			if (ip + 2 < length)
			{
				int hash = Hash(inputBytes, ip);
				int candidate = table[hash];
				table[hash] = ip;
				if (candidate >= 0 && ip - candidate - 1 < MaxOffset
					&& inputBytes[candidate] == inputBytes[ip]
					&& inputBytes[candidate + 1] == inputBytes[ip + 1]
					&& inputBytes[candidate + 2] == inputBytes[ip + 2])
				{
					int max = Math.Min(MaxReference, length - ip);
					matchLength = 3;
					while (matchLength < max && inputBytes[candidate + matchLength] == inputBytes[ip + matchLength])
						matchLength++;
					offset = ip - candidate - 1;
				}
			}

			if (matchLength == 0)
			{
				literal.Add(inputBytes[ip++]);
				if (literal.Count == MaxLiteral)
					FlushLiteral(output, literal);
				continue;
			}

			FlushLiteral(output, literal);
			int len = matchLength - 2;
			if (len < 7)
			{
				output.Add((byte)((offset >> 8) + (len << 5)));
			}
			else
			{
				output.Add((byte)((offset >> 8) + (7 << 5)));
				output.Add((byte)(len - 7));
			}
			output.Add((byte)offset);

			int end = ip + matchLength;
			for (ip++; ip < end; ip++)
			{
				if (ip + 2 < length)
					table[Hash(inputBytes, ip)] = ip;
			}
		}
		FlushLiteral(output, literal);
		return output.ToArray();
	}

	/// <summary>The bytes that Compress turned into inputBytes.</summary>
	public static byte[] Decompress(byte[] inputBytes)
	{
		List<byte> output = new List<byte>(inputBytes.Length * 2);
		int ip = 0;
		while (ip < inputBytes.Length)
		{
			int ctrl = inputBytes[ip++];
			if (ctrl < MaxLiteral)
			{
				int count = ctrl + 1;
				if (ip + count > inputBytes.Length)
					throw new FormatException("LZF data ends inside a literal run");
				for (int i = 0; i < count; i++)
					output.Add(inputBytes[ip++]);
			}
			else
			{
				int len = ctrl >> 5;
				if (len == 7)
				{
					if (ip >= inputBytes.Length)
						throw new FormatException("LZF data ends inside a back reference");
					len += inputBytes[ip++];
				}
				if (ip >= inputBytes.Length)
					throw new FormatException("LZF data ends inside a back reference");
				int reference = output.Count - ((ctrl & 0x1f) << 8) - inputBytes[ip++] - 1;
				if (reference < 0)
					throw new FormatException("LZF back reference points before the start");
				for (int i = 0; i < len + 2; i++)
					output.Add(output[reference + i]);
			}
		}
		return output.ToArray();
	}

	static int Hash(byte[] data, int index)
	{
		int v = (data[index] << 16) | (data[index + 1] << 8) | data[index + 2];
		return (int)(unchecked((uint)v * 2654435761u) >> (32 - HashLog));
	}

	static void FlushLiteral(List<byte> output, List<byte> literal)
	{
		if (literal.Count == 0)
			return;
		output.Add((byte)(literal.Count - 1));
		output.AddRange(literal);
		literal.Clear();
	}
}
