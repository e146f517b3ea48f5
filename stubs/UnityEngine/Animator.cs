// Stands in for UnityEngine.Animator: the state-machine animation player; without its controller (art), it stays in the state last played and keeps its parameters.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private static readonly uint[] s_CrcTable = MakeCrcTable();

		private Dictionary<int, int> m_LayerStates = new Dictionary<int, int>();
		private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		private Dictionary<int, int> m_Integers = new Dictionary<int, int>();
		// The instance whose tables these are; a copy made by Instantiate takes its own on first use.
		private int m_Owner;

		/// <summary>The id of a state or parameter name: the CRC-32 of its UTF-8 text.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return (int)(crc ^ 0xFFFFFFFFu);
		}

		private static uint[] MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		private void Own()
		{
			if (m_Owner == GetInstanceID())
			{
				return;
			}
			m_Owner = GetInstanceID();
			m_LayerStates = new Dictionary<int, int>(m_LayerStates);
			m_Bools = new Dictionary<int, bool>(m_Bools);
			m_Integers = new Dictionary<int, int>(m_Integers);
		}

		/// <summary>Switches layer 0 to the named state.</summary>
		public void Play(string stateName)
		{
			Own();
			m_LayerStates[0] = StringToHash(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Own();
			int state;
			return new AnimatorStateInfo(m_LayerStates.TryGetValue(layerIndex, out state) ? state : 0);
		}

		public void SetBool(string name, bool value)
		{
			Own();
			m_Bools[StringToHash(name)] = value;
		}

		public void SetInteger(string name, int value)
		{
			Own();
			m_Integers[StringToHash(name)] = value;
		}
	}
}
