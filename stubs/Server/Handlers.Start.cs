// The server stand-in's answers for the title, the download and the opening.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The key the client's EnvironmentManager builds local content names with.</summary>
        const string ContentsNameKey = "<AES_KEY>";

        /// <summary>A 1x1 transparent PNG: the blank placeholder of an image.</summary>
        internal static byte[] BlankPngBytes => BlankPng;
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Keeps the step (and the name, in the player's record) sent; answers the step that follows it (next_step in
        /// the data file), with the play_id of that step.</summary>
        [Api("user_tutorial_update")]
        static void TutorialUpdate(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = server.State;
            var sent = request["tutorial_id"];
            var next = result["next_step"]?[sent];
            state.TutorialId = next != null ? (int)next : int.Parse(sent);
            if (request.TryGetValue("user_name", out var name)) Player(server)["user_name"] = name;
            result["data"]["tutorial_id"] = state.TutorialId;
            var play = result["play_id"]?[state.TutorialId.ToString()];
            if (play != null) result["data"]["play_id"] = play.ToString();
        }

        /// <summary>A device that went through the tutorial this run answers its step; one that copied an
        /// account (user_data_copy) answers that account's user, step and play.</summary>
        [Api("user_device")]
        static void Device(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            if (server.State.TutorialId.HasValue) result["data"]["tutorial_id"] = server.State.TutorialId.Value;
            if (server.State.Saved.TryGetValue("device." + request["udid"], out var copied))
                foreach (var field in copied.AsObject()) result["data"][field.Key] = field.Value.DeepClone();
        }

        [Api("contents_download")]
        static void ContentsDownload(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            foreach (var node in result["data"]["contents_list"].AsArray()) Content(server, node.AsObject());
        }

        /// <summary>Fills a listed content (file_type_id, folder, org_name, ext) with where the client
        /// keeps it and fetches it, as its EnvironmentManager builds them, and serves its placeholder
        /// whose size and MD5 the list gives (a listed size or hash is kept as it is).</summary>
        static void Content(GameServer server, JsonObject c)
        {
            int type = (int)c["file_type_id"];
            var folder = c["folder"]?.ToString() ?? "";
            var name = c["org_name"].ToString();
            var ext = c["ext"]?.ToString() ?? "";
            var directory = type.ToString("D2") + "/" + (folder.Length > 0 ? folder + "/" : "");
            var fileName = Uri.EscapeDataString(AES256Cipher.AES_encrypt(name, ContentsNameKey)) + ext;
            var bytes = server.ContentBytes(c, ext);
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
