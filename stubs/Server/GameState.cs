// Stand-in for the game server's storage: devices, session tokens, players and all the game saved for
// them, plus the settings the server hands out at login; kept in memory and in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameState
	{
		// Sections of the state file (the server's own layout, not keys shared with the game).
		internal const string DEVICES = "devices";
		internal const string TOKENS = "tokens";
		internal const string REFRESH_TOKENS = "refresh_tokens";
		internal const string PLAYERS = "players";
		internal const string APP_PARAMETERS = "app_parameters";
		internal const string DATA_CONFIG_PARAMS = "data_config_params";
		internal const string VALID_KEYS = "valid_keys";

		// Parts of a player's entry.
		internal const string DEVICE = "device";
		internal const string PROFILE = "profile";
		internal const string BUILDINGS = "buildings";
		internal const string UNITS = "units";
		internal const string SAVED = "saved";
		internal const string MISSIONS = "missions";

		private JsonObject root;

		internal string FilePath { get; private set; }

		internal static GameState Open(string folder)
		{
			Directory.CreateDirectory(folder);
			GameState state = new GameState();
			state.FilePath = Path.Combine(folder, "server-state.json");
			if (File.Exists(state.FilePath))
			{
				state.root = JsonNode.Parse(File.ReadAllText(state.FilePath)) as JsonObject;
			}
			if (state.root == null)
			{
				state.root = new JsonObject();
			}
			return state;
		}

		internal void Save()
		{
			string temp = FilePath + ".tmp";
			File.WriteAllText(temp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
			File.Move(temp, FilePath, true);
		}

		internal JsonObject Section(string name)
		{
			return Child(root, name);
		}

		/// <summary>A list the server hands out as it is kept (login's config params and valid keys); empty when none was set.</summary>
		internal JsonArray List(string name)
		{
			return ChildList(root, name);
		}

		/// <summary>Copies of the records kept by id under the name, as a list.</summary>
		internal static JsonArray ChildValues(JsonObject parent, string name)
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> record in Child(parent, name))
			{
				list.Add(record.Value == null ? null : record.Value.DeepClone());
			}
			return list;
		}

		internal static JsonArray ChildList(JsonObject parent, string name)
		{
			JsonArray list = parent[name] as JsonArray;
			if (list == null)
			{
				list = new JsonArray();
				parent[name] = list;
			}
			return list;
		}

		internal static JsonObject Child(JsonObject parent, string name)
		{
			JsonObject child = parent[name] as JsonObject;
			if (child == null)
			{
				child = new JsonObject();
				parent[name] = child;
			}
			return child;
		}

		internal string PlayerOfDevice(string device)
		{
			if (string.IsNullOrEmpty(device))
			{
				return null;
			}
			JsonNode id = Section(DEVICES)[device];
			return id == null ? null : id.GetValue<string>();
		}

		internal JsonObject Player(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			return Section(PLAYERS)[id] as JsonObject;
		}

		/// <summary>
		/// A new player for the device: a fresh id of the 24 characters NetworkManager.IsValidGUID asks
		/// for, and the profile the game itself starts a player with.
		/// </summary>
		internal string CreatePlayer(string device)
		{
			string id = Guid.NewGuid().ToString("N").Substring(0, 24);
			JsonObject player = new JsonObject();
			player[DEVICE] = device;
			player[PROFILE] = FreshProfile(id);
			Section(PLAYERS)[id] = player;
			Section(DEVICES)[device] = id;
			return id;
		}

		/// <summary>
		/// The profile the game's own new-player path (di's local answer, NewPlayerRequest offline)
		/// builds: the same fields with the same values, under the game's keys.
		/// </summary>
		internal static JsonObject FreshProfile(string id)
		{
			JsonObject profile = new JsonObject();
			profile[Keys.K(-1075474490)] = 18;
			profile[Keys.K(-1075472192)] = id;
			profile[Keys.K(-1075478483)] = string.Empty;
			profile[Keys.K(-1075472077)] = 1000;
			profile[Keys.K(-1075472109)] = 620;
			profile[Keys.K(-1075460572)] = 40;
			profile[Keys.K(-1075504981)] = 1;
			profile[Keys.K(-1075501432)] = 0;
			profile[Keys.K(-1075502886)] = 0;
			profile[Keys.K(-1075502963)] = 0;
			profile[Keys.K(-1075502835)] = 0;
			profile[Keys.K(-1075471892)] = 0;
			profile[Keys.K(-1075502749)] = string.Empty;
			profile[Keys.K(-1075502770)] = string.Empty;
			profile[Keys.K(-1075502443)] = string.Empty;
			profile[Keys.K(-1075502567)] = string.Empty;
			return profile;
		}

		internal string DeviceOfToken(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return null;
			}
			JsonNode device = Section(TOKENS)[token];
			return device == null ? null : device.GetValue<string>();
		}

		/// <summary>A new session token for the device; the device's older tokens stop working.</summary>
		internal string NewToken(string device)
		{
			return NewToken(TOKENS, device);
		}

		/// <summary>A new refresh token for the device (kept apart from the session tokens).</summary>
		internal string NewRefreshToken(string device)
		{
			return NewToken(REFRESH_TOKENS, device);
		}

		private string NewToken(string section, string device)
		{
			JsonObject tokens = Section(section);
			List<string> old = new List<string>();
			foreach (KeyValuePair<string, JsonNode> pair in tokens)
			{
				if (pair.Value != null && pair.Value.GetValue<string>() == device)
				{
					old.Add(pair.Key);
				}
			}
			foreach (string key in old)
			{
				tokens.Remove(key);
			}
			string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			tokens[token] = device;
			return token;
		}
	}
}
