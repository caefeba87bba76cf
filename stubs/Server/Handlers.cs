// The game server stand-in's answers: the data file of each api_name, with what a job wrote
// earlier in the run put back into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static class Handlers
    {
        /// <summary>The key the client's EnvironmentManager builds local content names with.</summary>
        const string ContentsNameKey = "<AES_KEY>";

        /// <summary>A 1x1 transparent PNG: the blank placeholder of an image.</summary>
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static JsonObject Answer(GameServer server, string api, Dictionary<string, string> request)
        {
            var result = server.Load(api);
            var state = server.State;
            switch (api)
            {
                case "user_tutorial_update":
                    if (IsOk(result))
                    {
                        var sent = request["tutorial_id"];
                        var next = result["next_step"]?[sent];
                        state.TutorialId = next != null ? (int)next : int.Parse(sent);
                        if (request.TryGetValue("user_name", out var name)) state.UserName = name;
                        result["data"]["tutorial_id"] = state.TutorialId;
                        var play = result["play_id"]?[state.TutorialId.ToString()];
                        if (play != null) result["data"]["play_id"] = play.ToString();
                    }
                    break;
                case "user_device":
                    if (IsOk(result) && state.TutorialId.HasValue) result["data"]["tutorial_id"] = state.TutorialId.Value;
                    break;
                case "contents_download":
                    if (IsOk(result)) ListContents(server, result["data"]["contents_list"].AsArray());
                    break;
            }
            result.Remove("next_step");
            result.Remove("play_id");
            return result;
        }

        static bool IsOk(JsonObject result) => (result["errorCode"]?.ToString() ?? "0") == "0" && result["data"] is JsonObject;

        /// <summary>Fills each listed content (file_type_id, folder, org_name, ext) with where the client
        /// keeps it and fetches it, as its EnvironmentManager builds them, and serves a blank placeholder
        /// whose size and MD5 the list gives (a listed size or hash is kept as it is).</summary>
        static void ListContents(GameServer server, JsonArray list)
        {
            foreach (var node in list)
            {
                var c = node.AsObject();
                int type = (int)c["file_type_id"];
                var folder = c["folder"]?.ToString() ?? "";
                var name = c["org_name"].ToString();
                var ext = c["ext"]?.ToString() ?? "";
                var directory = type.ToString("D2") + "/" + (folder.Length > 0 ? folder + "/" : "");
                var fileName = Uri.EscapeDataString(AES256Cipher.AES_encrypt(name, ContentsNameKey)) + ext;
                var bytes = ext == ".png" ? BlankPng : Array.Empty<byte>();
                c["directory"] = directory;
                c["file_name"] = fileName;
                c["file_path"] = directory + fileName;
                c["file_url"] = Manager.EnvironmentManager.WebGlContentURI(type, name, ext, folder);
                if (c["file_size"] == null) c["file_size"] = bytes.Length.ToString();
                if (c["file_hash"] == null) c["file_hash"] = Convert.ToHexString(MD5.HashData(bytes));
                server.Files[directory + fileName] = bytes;
            }
        }
    }
}
