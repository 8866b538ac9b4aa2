using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Wolf.Tests
{
    /// <summary>
    /// A client at the werewolf table: the login reply names a game still running (status 2), so
    /// the lobby goes straight back to it, and the game socket answers the handshake with the
    /// table (six seats, the player at seat 0 with the given role) and then the given frames.
    /// </summary>
    public static class Table
    {
        public const string Hud = "WolfScene/objects[1]/";
        public const string Mode = "CAMP:AABBEF";

        public static JsonObject Frame(string msgcode, string payload = "{}", double delay = 0)
        {
            JsonObject frame = new JsonObject { ["msgcode"] = msgcode, ["payload"] = JsonNode.Parse(payload) };
            if (delay > 0)
            {
                frame["delay"] = delay;
            }
            return frame;
        }

        public static JsonObject State(string state, string fields = "", double delay = 0)
        {
            return Frame("2002", "{\"cur_state\":\"" + state + "\"" + (fields.Length > 0 ? "," + fields : "") + "}", delay);
        }

        /// <summary>The first night and dawn, then the frames.</summary>
        public static JsonObject[] Day(params JsonObject[] frames)
        {
            return new[] { State("300", "\"time\":\"20000\""), State("600") }.Concat(frames).ToArray();
        }

        /// <summary>The seat's dead marker.</summary>
        public static string Dead(Client client, int seat)
        {
            return client.Value(Client.Up(Seat(client, seat)) + "/objects[9]");
        }

        /// <summary>A scenario for the table, with its further answers per command.</summary>
        public static System.Action<JsonObject> Game(string role, JsonObject[] after_handshake, params (string cmd, JsonObject[] frames)[] answers)
        {
            return s =>
            {
                JsonObject login = s["http"]["/sso/login"].AsObject();
                JsonArray players = s["match"]["8804"] != null ? null : s["match"]["8001"][2]["payload"]["players"].AsArray();
                login["status"] = "2";
                login["room_info"] = new JsonObject { ["mode"] = Mode, ["players"] = players.DeepClone(), ["room_id"] = "8888", ["server"] = "{@game}" };
                JsonObject init = s["game"]["1"][1].AsObject();
                init["payload"]["role"] = role;
                JsonArray handshake = new JsonArray(s["game"]["1"][0].DeepClone(), init.DeepClone());
                foreach (JsonObject frame in after_handshake)
                {
                    handshake.Add(frame.DeepClone());
                }
                s["game"]["1"] = handshake;
                foreach ((string cmd, JsonObject[] frames) in answers)
                {
                    s["game"][cmd] = new JsonArray(frames.Select(f => f.DeepClone()).ToArray());
                }
            };
        }

        /// <summary>A client logged in and back at its running game, the table laid.</summary>
        public static Client Join(string role, JsonObject[] after_handshake, params (string cmd, JsonObject[] frames)[] answers)
        {
            return Join(Game(role, after_handshake, answers));
        }

        public static Client Join(System.Action<JsonObject> scenario)
        {
            Client client = new Client(scenario: scenario);
            client.Do("click AccountScene/objects[4]/objects[3]");
            client.Until(() => !string.IsNullOrEmpty(client.Value("WolfScene/objects[11]/objects[0]")), 15);
            return client;
        }

        /// <summary>The seat's tap target (seats are counted from 0).</summary>
        public static string Seat(Client client, int seat)
        {
            return Client.Up(client.Where("WolfScene/objects[0]", "player_index_" + (seat + 1))) + "/objects[11]";
        }
    }
}
