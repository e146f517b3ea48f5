/*
 * Decrypts data in place and returns the same array. It uses key bytes 0 to 2 and a linear
 * congruential generator (multiplier 214013, increment 2531011), and each output also depends on
 * the previous ciphertext byte.
 */
using System.Runtime.CompilerServices;

internal static class ResourceCipher {
	public static byte[] Transform(byte[] key,byte[] data) {
		byte keyByte = key[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ keyByte + 7);
		uint seed = (uint)((uint)key[0] | (uint)key[2] << 8) + (uint)((uint)previous << 3);
		ushort stream = 0;
		for (int i = 0; i < length; i++) {
			// One generator step serves two bytes: low byte first, then the next one.
			if ((i & 1) == 0) {
				seed = (uint)((uint)seed * 214013u + 2531011u);
				stream = (ushort)((uint)seed >> 16);
			}
			byte streamByte = (byte)stream;
			stream >>= 8;
			byte current = data[i];
			data[i] = (byte)(current ^ keyByte ^ (byte)(previous + 3) ^ streamByte);
			previous = current;
		}
		return data;
	}
}
