/*
 * Maps integer ids to strings read from an embedded resource stream and keeps each result in an
 * open-addressing StringCache. The static constructor classifies the stack frame that triggered
 * type initialization and folds the result into callerSeed. The first LookupString opens the
 * resource, reads its key header and turns callerSeed into streamKey. Each lookup then seeks to a
 * position derived from the id and key, follows redirect entries, and decrypts with
 * ResourceCipher.Transform. It may also XOR with the assembly's public key token, then
 * decompresses and decodes. All static state is read and written under a lock on cache.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Runtime.CompilerServices;

internal static class StringTable {
	/// <summary>
	/// Public key token of this assembly, or null when it has none; rotated bytes of it can be
	/// XORed into entry data.
	/// </summary>
	private static byte[] publicKeyToken;
	/// <summary>
	/// Set once by the static constructor, then consumed and zeroed when the resource is first
	/// opened.
	/// </summary>
	private static int callerSeed;
	/// <summary>
	/// When the resource header gives a nonzero length, these bytes are the key for every entry.
	/// </summary>
	private static byte[] sharedKey;
	/// <summary>
	/// Computed on first open and reused for every later seek and for unmasking per-entry keys.
	/// </summary>
	private static int streamKey;
	/// <summary>
	/// Flags from the static constructor, tested against a mask after the first open.
	/// </summary>
	private static CallerKind callerKind;
	/// <summary>
	/// Null until the first lookup, and null again after the cache reaches its close-off count.
	/// </summary>
	private static BinaryStreamReader reader;
	/// <summary>
	/// Per-entry key length used when sharedKey is absent; -1 means each entry stores its own
	/// length prefix.
	/// </summary>
	private static short entryKeyLength;
	/// <summary>
	/// Mixed from both stack checks; later comparisons against constants decide which output path a
	/// lookup takes.
	/// </summary>
	private static int checkState;
	/// <summary>
	/// Also serves as the lock object for every lookup.
	/// </summary>
	private static StringCache cache;
	/// <summary>
	/// NoInlining keeps this method out of its caller, so the frames it inspects stay in place.
	/// Frame 1 of a new stack trace is examined, and its declaring type selects exactly one
	/// CallerKind flag. A matching constant is XORed into state, which is then added to callerSeed.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static StringTable() {
		int crc = 143370609;
		int mask = -1441678723 ^ crc;
		// StringCache rounds the computed capacity up to a power of two of at least 16.
		cache = new StringCache(crc + -1710335246 ^ mask);
		int frameIndex = 1;
		System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
		System.Diagnostics.StackFrame frame = trace.GetFrame(frameIndex);
		int state = -~~-(-~-~~((-183558525 ^ crc) + mask)) ^ -~-~-~~-~(1483430530 - crc ^ mask);
		// frameIndex becomes 0 here and is then mixed into the RuntimeHandle and OwnCaller
		// branches.
		frameIndex--;
		System.Reflection.MethodBase method = (frame != null) ? frame.GetMethod() : null;
		if (frame != null) {
			state ^= ~-(-~-~~-~-~((1109411203 ^ crc) + mask));
		}
		Type callerType = (method != null) ? method.DeclaringType : null;
		// The checks run in order: RuntimeMethodHandle, no caller, another assembly, this
		// assembly.
		if (callerType == typeof(System.RuntimeMethodHandle)) {
			state ^= -1423589468 - crc - mask + frameIndex;
			callerKind = CallerKind.RuntimeHandle | callerKind;
		} else {
			if (callerType == null) {
				callerKind |= CallerKind.NoCaller;
				state ^= -~-~~-(-~-~~(1441715505 ^ crc ^ mask));
			} else {
				if (callerType.Assembly != typeof(StringTable).Assembly) {
					callerKind |= CallerKind.ForeignCaller;
					state ^= -699388058 - crc - mask;
				} else {
					callerKind |= CallerKind.OwnCaller;
					state ^= -~~-~-~-(-~~(1423566237 + crc + mask)) - frameIndex;
				}
			}
		}
		callerSeed += state;
		return;
	}
	
	/// <summary>
	/// Decodes an LZ-style stream until target is full. Each flag byte governs the next eight
	/// items, lowest bit first, and a clear bit copies one literal byte. A set bit reads two bytes:
	/// the top six bits of the first plus 3 give the count (3 to 66), and the low ten bits of the
	/// pair give the distance back. Example: 0x14 0x05 gives count 5+3=8 and distance 5.
	/// </summary>
	private static void Decompress(byte[] source,int offset,byte[] target) {
		int written = 0;
		// Starting at 128 makes the first shift reach 256, so a flag byte is read before the first
		// item.
		int flags = 0, bit = 128, length = target.Length;
		while (written < length) {
			if ((bit = bit << 1) == 256) {
				bit = 1;
				flags = source[offset++];
			}
			if (((flags & bit) != 0)) {
				int count = (source[offset] >> 2) + 3, distance = ((source[offset] << 8 | source[offset + 1]) & 1023);
				offset += 2;
				int from = written - distance;
				// A distance reaching before the start ends decoding and leaves the rest of target
				// zero.
				if (from < 0) {
					break;
				}
				// Copying byte by byte lets a distance shorter than the count repeat recent
				// output.
				while ((count = count - 1) >= 0 && written < length) {
					target[written++] = target[from++];
				}
			} else {
				target[written++] = source[offset++];
			}
		}
		return;
	}
	
	/// <summary>
	/// Returns the string for id from the cache when present, otherwise by reading its resource
	/// entry. NoInlining keeps the stack frame checked on first use in place.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static string LookupString(int id) {
		int crc = 1062640731;
		int salt = -231457707 - crc;
		// Serializes the cache, the reader position and every static key field across threads.
		lock (cache) {
			int header;
			byte[] entryKey;
			// Repeats when an entry header marks a redirect, with id replaced by the redirect
			// target.
			while (true) {
				string cached = cache.Find(id);
				if (cached != null) {
					return cached;
				}
				int key;
				// The resource is opened on the first cache miss, and again on a miss after the
				// reader was closed.
				if (reader == null) {
					System.Reflection.Assembly executing = System.Reflection.Assembly.GetExecutingAssembly();
					checkState |= 1939838497 + crc - salt;
					// The manifest resource name is built character by character from constant
					// expressions.
					Stream resource = executing.GetManifestResourceStream(new StringBuilder().Append((char)((-768254891 - crc ^ salt) >> 16)).Append((char)(-768254891 - crc ^ salt)).Append((char)(768402350 + crc + salt)).Append((char)(768402350 + crc + salt >> 16)).Append((char)((crc ^ -306291622) - salt >> 16)).Append((char)((crc ^ -306291622) - salt)).Append((char)(768336816 + crc + salt)).Append((char)(768336816 + crc + salt >> 16)).Append((char)(306142297 - crc - salt >> 16)).Append((char)(306142297 - crc - salt)).Append((char)(crc + 1401103254 ^ salt)).Append((char)((crc + 1401103254 ^ salt) >> 16)).Append((char)(-1938219931 - crc + salt)).ToString());
					// The resource is absent from this build: the id's own decimal text stands for it.
					if (resource == null) {
						return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					int frameIndex = 1;
					System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
					checkState ^= (crc ^ -1920260837) - salt | frameIndex;
					System.Diagnostics.StackFrame frame = trace.GetFrame(frameIndex);
					frameIndex--;
					System.Reflection.MethodBase method = (frame != null) ? frame.GetMethod() : null;
					checkState ^= frameIndex + (-1938227999 - crc + salt);
					System.Type callerType = (method != null) ? method.DeclaringType : null;
					if (frame == null) {
						checkState ^= crc ^ -1920443630 ^ salt;
					}
					bool suspicious = callerType == typeof(System.RuntimeMethodHandle);
					checkState ^= -1938227967 - crc + salt;
					if (!suspicious) {
						suspicious = callerType == null;
						if (suspicious) {
							checkState ^= crc + 1938447410 - salt;
						}
					}
					// trace is never null here, so bit 32 of checkState toggles exactly when the
					// caller is RuntimeMethodHandle or absent.
					if (suspicious == (trace != null)) {
						checkState = 32 ^ checkState;
					}
					checkState ^= (1920263479 ^ crc) + salt | 1 + frameIndex;
					reader = new BinaryStreamReader(resource);
					// A zero key header means there is no shared key and the next short sets
					// entryKeyLength; otherwise the header is the byte count of sharedKey.
					short keyHeader = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~(-231437692 - crc ^ salt)));
					if (keyHeader == 0) {
						entryKeyLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~~(231485378 + crc + salt))));
					} else {
						sharedKey = reader.ReadBytes(keyHeader);
					}
					System.Reflection.Assembly assembly = executing;
					System.Reflection.AssemblyName assemblyName;
					// If GetName throws, the name is rebuilt from FullName instead.
					try {
						assemblyName = assembly.GetName();
					}
					catch {
						assemblyName = new System.Reflection.AssemblyName(assembly.FullName);
					}
					publicKeyToken = assemblyName.GetPublicKeyToken();
					// An empty token is normalized to null, so later code only tests for null.
					if (publicKeyToken != null && publicKeyToken.Length == 0) {
						publicKeyToken = null;
					}
					key = callerSeed;
					key ^= (crc ^ -1998949180) - salt;
					// Zeroed after use so the constructor's seed enters streamKey only once.
					callerSeed = 0;
					key ^= -321808487 - crc ^ salt;
					int baseKey = key;
					int mixed = baseKey ^ (crc ^ 72590684) - salt;
					int scrambled = (crc + 231463000 + salt) * mixed % (-221155726 - crc ^ salt);
					int sum = 0, start = scrambled;
					// Each value from the enumeration is folded into scrambled together with a
					// running sum of its halves.
					foreach (int value in new v.aq(1920269407 ^ crc | salt) {vf = start}) {
						sum += scrambled >> 1;
						scrambled ^= value + sum;
					}
					int scrambledKey = scrambled;
					key ^= ~-(-~~-~-~(100990883 - crc + salt));
					key = scrambledKey + key;
					// Cached so later lookups take the else branch and skip this setup.
					streamKey = key;
					checkState = checkState & (2110506029 + crc ^ salt) ^ (crc ^ 1920263889) + salt;
					// When none of the masked CallerKind bits are set, checkState is replaced
					// outright.
					if (((int)callerKind & ~-(-~-~~-(-~~(-231457723 - crc - salt)))) == 0) {
						checkState = (1920309147 ^ crc) + salt;
					}
				}
				else {
					key = streamKey;
				}
				// This checkState value returns a fixed three-character string without reading the
				// entry.
				if (checkState == -231413745 - crc - salt) {
					return new string(new char[] {(char)((1920269317 ^ crc) + salt),'0',(char)(crc + 1938228215 - salt)});
				}
				// The entry's byte offset is the id XORed with key and two constants; the stream
				// is seeked there directly.
				int position = id ^ (-152300257 - crc ^ salt) ^ key;
				position ^= (555959622 ^ crc) - salt;
				reader.GetStream().Position = position;
				// The entry key is sharedKey for all entries, else a fixed or per-entry number of
				// bytes; a length of zero gives a null key.
				if (sharedKey != null) {
					entryKey = sharedKey;
				} else {
					short keyLength;
					if (entryKeyLength == -1) {
						keyLength = (short)(reader.ReadInt16() ^ crc + 231445018 + salt ^ position);
					} else {
						keyLength = entryKeyLength;
					}
					if (keyLength == 0) {
						entryKey = null;
					} else {
						entryKey = reader.ReadBytes(keyLength);
						// Each key byte is XORed with one byte of streamKey, cycling low to high:
						// i=5 gives shift (5&3)<<3 = 8.
						for (int i = 0; i != entryKey.Length; i++) {
							entryKey[i] ^= (byte)(streamKey >> ((i & 3) << 3));
						}
					}
				}
				// A header equal to the redirect constant means four bytes follow naming another
				// id. Any other value leaves the loop with header holding the flags and the
				// length.
				header = reader.ReadInt32() ^ position ^ -~-~-~~-~((-137232850 ^ crc) - salt) ^ key;
				if (header != (-1938228129 - crc | salt)) {
					break;
				}
				byte[] redirect = reader.ReadBytes(4);
				id = crc + -131989199 + salt ^ key;
				// Redirect bytes 2, 0, 3 and 1 supply bits 0, 8, 16 and 24 before the XOR with the
				// negated mask.
				id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
			}
			
			// Three flag bits are taken from header before the mask below strips them, leaving the
			// payload length.
			bool isAscii = (header & (842284117 - crc ^ salt)) != 0;
			bool noCache = (header & -1916025941 + crc + salt) != 0;
			bool isCompressed = (header & (-309656671 ^ crc) - salt) != 0;
			header &= (crc ^ -41221214) - salt;
			// ReadBytes returns fewer bytes if the stream ends early, so data may be shorter than
			// header.
			byte[] data = ResourceCipher.Transform(entryKey, reader.ReadBytes(header));
			// Token bytes are used cyclically over eight positions, each rotated left by 3: 0x81
			// becomes 0x0C.
			if ((publicKeyToken != null) == (checkState == -1936620313 - crc + salt)) {
				for (int i = 0; i < header; i = 1 + i) {
					byte tokenByte = publicKeyToken[i & 7];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[i] = (byte)(data[i] ^ tokenByte);
				}
			}
			int mode = checkState - 12;
			byte[] decoded;
			int length;
			if (!isCompressed) {
				decoded = data;
				length = header;
			} else {
				// Compressed payloads start with their decoded length in bytes 2, 0, 3 and 1 as
				// bits 0, 8, 16 and 24; the compressed data follows at offset 4.
				length = (((int)data[2]) | ((int)data[0]) << 16 | ((int)data[3]) << 8 | ((int)data[1]) << 24);
				decoded = new byte[length];
				Decompress(data,4,decoded);
			}
			string result;
			// The single-byte path widens each byte to a char; otherwise the whole buffer is read
			// as UTF-16 little-endian.
			if (isAscii && mode == (-1919710245 ^ crc ^ salt)) {
				char[] chars = new char[length];
				for (int i = 0; i < length; i++) {
					chars[i] = (char)decoded[i];
				}
				result = new string(chars);
			} else {
				result = Encoding.Unicode.GetString(decoded,0,decoded.Length);
			}
			mode += -231457580 - crc - salt + (mode & 3) << 5;
			// When mode does not match, the decoded text is replaced by a number formatted from
			// id, header and mode.
			if (mode != (crc ^ 1919706363) + salt) {
				int fallback = id + header ^ (-232099363 - crc ^ salt) ^ mode & 231459000 + crc + salt;
				result = fallback.ToString(new StringBuilder().Append((char)((byte)(-1920269319 ^ crc ^ salt))).ToString());
			}
			// Entries flagged noCache are neither interned nor cached, so every request re-reads
			// them.
			if (!noCache) {
				result = string.Intern(result);
				cache.Add(id,result);
				// At a set cache count the reader is closed and the key material dropped; later
				// misses reopen the resource.
				if (cache.GetCount() == -1938222128 - crc + salt) {
					reader.Close();
					reader = null;
					sharedKey = null;
					publicKeyToken = null;
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Same ids and result as LookupString.
	/// </summary>
	internal static string Get(int id) {
		return LookupString(id);
	}
	
	/// <summary>
	/// Bit flags for the caller seen by the static constructor; OwnCaller is 16, so 8 is unused.
	/// </summary>
	[Flags]
	private enum CallerKind {
		None = 0,
		NoCaller = 1,
		ForeignCaller = 2,
		RuntimeHandle = 4,
		OwnCaller = 16
	}
	
	/// <summary>
	/// Open-addressing table keyed by an int with linear probing. Its size is always a power of
	/// two, so hash &amp; (size-1) picks the start slot, and a null value marks an empty slot.
	/// </summary>
	internal sealed class StringCache {
		private CacheEntry[] entries;
		private int count;
		public StringCache() {
			this.entries = new CacheEntry[16];
		}
		/// <summary>
		/// Capacity is doubled, then size doubles from 16 until it reaches that value: capacity 20
		/// gives 40, then size 64. Overflow to a negative size falls back to 16.
		/// </summary>
		public StringCache(int capacity) {
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0) {
				size <<= 1;
			}
			if (size < 0) {
				size = 16;
			}
			this.entries = new CacheEntry[size];
		}
		public int GetCount() {
			return count;
		}
		/// <summary>
		/// Doubles the table and re-inserts every occupied entry; if doubling overflows, the table
		/// is left unchanged.
		/// </summary>
		private void Grow() {
			CacheEntry[] oldEntries = this.entries;
			int oldSize = oldEntries.Length;
			int newSize = oldSize * 2;
			if (newSize <= 0) {
				return;
			}
			CacheEntry[] newEntries = new CacheEntry[newSize];
			int newCount = 0;
			for (int i = 0; i < oldSize; i++) {
				string value = oldEntries[i].value;
				if (value != null) {
					int hash = oldEntries[i].hash;
					int slot = hash & newSize - 1;
					while (true) {
						if (newEntries[slot].value == null) {
							newEntries[slot].value = value;
							newEntries[slot].hash = hash;
							newCount++;
							break;
						}
						slot++;
						if (slot >= newSize) {
							slot = 0;
						}
					}
				}
			}
			this.entries = newEntries;
			this.count = newCount;
		}
		
		/// <summary>
		/// Probes from the start slot until the hash matches or an empty slot is hit. Growth keeps
		/// the table from filling, so the loop ends. A hash of 0 matches an empty slot's default
		/// hash and returns null.
		/// </summary>
		public string Find(int hash) {
			CacheEntry[] table = this.entries;
			int size = table.Length;
			// Negative hashes still map into range: -5 & 15 is 11.
			int slot = hash & size - 1;
			string found = null;
			while (true) {
				if (table[slot].hash == hash) {
					found = table[slot].value;
					break;
				}
				if (table[slot].value == null) {
					break;
				}
				slot++;
				if (slot >= size) {
					slot = 0;
				}
			}
			return found;
		}
		
		/// <summary>
		/// An existing hash has its value replaced without changing count; a new hash fills the
		/// first empty slot. A count above half the size triggers Grow, so with 16 slots the ninth
		/// new entry doubles the table to 32.
		/// </summary>
		public void Add(int hash, string value) {
			CacheEntry[] table = this.entries;
			int size = table.Length;
			int limit = size >> 1;
			int slot = hash & size - 1;
			while (true) {
				int slotHash = table[slot].hash;
				bool empty = table[slot].value == null;
				if (slotHash == hash || empty) {
					table[slot].value = value;
					if (empty) {
						table[slot].hash = hash;
						this.count++;
						if (this.count > limit) {
							Grow();
						}
					}
					return;
				}
				slot++;
				if (slot >= size) {
					slot = 0;
				}
			}
		}

		internal struct CacheEntry {
			public int hash;
			public string value;
		}
	}
	
	/// <summary>
	/// Little-endian reader over the resource stream with a four-byte scratch buffer.
	/// </summary>
	private sealed class BinaryStreamReader {
		private Stream stream;
		private byte[] buffer;
		public BinaryStreamReader(Stream source) {
			this.stream = source;
			this.buffer = new byte[4];
		}
		public Stream GetStream() {
			return stream;
		}
		public short ReadInt16() {
			this.Fill(2);
			return (short)(this.buffer[0] | this.buffer[1] << 8);
		}
		public int ReadInt32() {
			this.Fill(4);
			return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
		}
		private void ThrowEndOfStream() {
			throw new EndOfStreamException();
		}
		/// <summary>
		/// Fills the scratch buffer with exactly count bytes, looping on partial reads; an early
		/// end throws EndOfStreamException.
		/// </summary>
		private void Fill(int count) {
			int offset = 0;
			int read = 0;
			if (count == 1) {
				read = stream.ReadByte();
				if (read == -1) {
					this.ThrowEndOfStream();
				}
				buffer[0] = (byte)read;
				return;
			}
			do {
				read = stream.Read(buffer,offset,count - offset);
				if (read == 0) {
					this.ThrowEndOfStream();
				}
				offset += read;
			} while (offset < count);
		}
		/// <summary>
		/// Closes the stream once; both fields become null, so any later read throws.
		/// </summary>
		public void Close() {
			Stream source = stream;
			stream = null;
			if (source != null) {
				source.Close();
			}
			buffer = null;
		}
		
		/// <summary>
		/// Reads up to count bytes and returns a shorter array at end of stream instead of
		/// throwing; a negative count throws ArgumentOutOfRangeException.
		/// </summary>
		public byte[] ReadBytes(int count) {
			if (count < 0) {
				throw new ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int offset = 0;
			do {
				int read = stream.Read(result,offset,count);
				if (read == 0) {
					break;
				}
				offset += read;
				count -= read;
			} while (count > 0);
			if (offset != result.Length) {
				byte[] trimmed = new byte[offset];
				Buffer.BlockCopy(result,0,trimmed,0,offset);
				result = trimmed;
			}
			return result;
		}
	}
}
