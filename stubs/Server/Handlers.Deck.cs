// The server stand-in's answers for the deck screen: user_deck gives the parties as this run's edits
// left them, and each edit answers the edited party as deck_info, its units and weapons taken from
// the owned ones of user_deck.json by id.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The parties as edited this run (kept as "deck_list"), else those of the data file.</summary>
        static JsonArray Parties(GameServer server) => Kept(server, "deck_list", "user_deck", "deck_list").AsArray();

        static JsonObject Party(GameServer server, string deckId) =>
            Parties(server).First(d => d["deck_id"].ToString() == deckId).AsObject();

        /// <summary>The owned units (unit_id) or weapons (user_weapon_id) of the data file named by the
        /// ids of a list the client sent as JSON.</summary>
        static JsonArray Owned(GameServer server, string list, string key, JsonNode sent)
        {
            var owned = server.Load("user_deck")["data"][list].AsArray();
            return new JsonArray(sent.AsArray().Select(s => owned.First(o => o[key].ToString() == s[key].ToString()).DeepClone()).ToArray());
        }

        [Api("user_deck")]
        static void Deck(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            if (server.State.Saved.TryGetValue("deck_list", out var decks)) result["data"]["deck_list"] = decks.DeepClone();
        }

        [Api("user_deck_unit_edit")]
        static void DeckUnitEdit(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var party = Party(server, request["deck_id"]);
            party["unit_list"] = Owned(server, "unit_list", "unit_id", JsonNode.Parse(request["unit_list"]));
            result["data"]["deck_info"] = party.DeepClone();
        }

        /// <summary>Every storage sent (deck_type_id, weapon_list of user_weapon_id) replaces its own.</summary>
        [Api("user_deck_weapon_edit_all")]
        static void DeckWeaponEditAll(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var party = Party(server, request["deck_id"]);
            foreach (var sent in JsonNode.Parse(request["weapon_list"]).AsArray())
                Storage(party, sent["deck_type_id"].ToString())["weapon_list"] = Owned(server, "weapon_list", "user_weapon_id", sent["weapon_list"]);
            result["data"]["deck_info"] = party.DeepClone();
        }

        [Api("user_deck_weapon_edit")]
        static void DeckWeaponEdit(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var party = Party(server, request["deck_id"]);
            Storage(party, request["deck_type_id"])["weapon_list"] = Owned(server, "weapon_list", "user_weapon_id", JsonNode.Parse(request["weapon_list"]));
            result["data"]["deck_info"] = party.DeepClone();
        }

        static JsonObject Storage(JsonObject party, string deckTypeId) =>
            party["weapon_deck_list"].AsArray().First(s => s["deck_type_id"].ToString() == deckTypeId).AsObject();
    }
}
