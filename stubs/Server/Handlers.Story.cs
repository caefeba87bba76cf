// The server stand-in's answers for the story scene, and the stories' files made from their scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>Answers the story asked for with its own entry of "stories" in the data file (its type,
        /// overview, units and, for a character story, the contents it downloads).</summary>
        [Api("user_story")]
        static void Story(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            if (request.TryGetValue("story_id", out var id))
            {
                result["data"]["story_id"] = id;
                if (result["stories"]?[id] is JsonObject story)
                    foreach (var pair in story) result["data"][pair.Key] = pair.Value.DeepClone();
            }
            foreach (var content in result["data"]["contents_list"].AsArray()) Content(server, content.AsObject());
        }

        /// <summary>A story's .bin made from its script by the game's own classes: each line that is not
        /// blank or a # comment is one command, its columns split by commas, the first its
        /// ScriptDataManager.SCRIPT_ID, the rest what its LoadFileFromCSV reads; WriteFile writes it.</summary>
        internal static byte[] StoryBinary(string script)
        {
            var ms = new MemoryStream();
            foreach (var line in File.ReadAllLines(script))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                var columns = line.Split(',');
                var command = ScriptDataManager.GetClone((int)Enum.Parse<ScriptDataManager.SCRIPT_ID>(columns[0]));
                command.LoadFileFromCSV(columns);
                command.WriteFile(ms);
            }
            return ms.ToArray();
        }
    }
}
