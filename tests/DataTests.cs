/*
 * Boots the game, then walks each record of every GameData property named ...Dic whose first value
 * is an IArrayToDictionary, plus the system record. The walk goes by reflection over public fields
 * and checks each string or string-array field against the first name rule it matches. Keys for
 * texts are then gathered from literal GetLocalizedValue and UpdateStatus calls in the src folder
 * and from the NPC ids, and each must resolve. All misses collect in one list, so a failing run
 * names every bad id at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// Issue 4: the shipped data, loaded as the entry scene loads it, names only ids and keys that exist.
public class DataTests
{
    [Fact]
    public void EveryIdTheDataNamesExistsAndEveryKeyUsedHasAText()
    {
        Game.Boot();
        GameData d = GameData.instance;
        var missing = new List<string>();
        // A key counts as having a text when the lookup returns anything other than the key
        // itself.
        bool Text(string key) => LocalizationManager.instance.GetLocalizedValue(key) != key;
        // Field name -> where the id it holds must be.
        var rules = new (string field, Func<string, bool> found)[]
        {
            (@"Locali[sz]a(ti|it)onIds?$", Text),
            (@"^cutSceneDialogueIdList$", d.CutSceneDialogueDic.ContainsKey),
            (@"[dD]ialogue(IdList|Ids|List)$", d.DialogueDic.ContainsKey),
            (@"^cutSceneId$", d.CutSceneDic.ContainsKey),
            (@"^npcId$", d.NpcDic.ContainsKey),
            (@"^questId$", d.QuestDic.ContainsKey),
            (@"^(itemId|recivedItemId|rewordItemId)$", d.ItemDic.ContainsKey),
            (@"^likeItem$", id => d.ItemDic.ContainsKey(id) || d.SpecialItemDic.ContainsKey(id)),
            (@"^specialItem(Id|List)$", d.SpecialItemDic.ContainsKey),
            (@"^savePointUpgradeList$", d.SavePointUpgradeDic.ContainsKey),
            (@"([sS]priteFileName|^npcHeadPortrait)$", d.SpriteFileDic.ContainsKey),
            (@"^runtimeAnimatorFileName$", d.RuntimeAnimatorControllerDic.ContainsKey),
            (@"^dialogueSoundFileName$", d.AudioClipFileDic.ContainsKey),
        };

        void Walk(object o, string where)
        {
            foreach (FieldInfo f in o.GetType().GetFields())
            {
                object v = f.GetValue(o);
                if (v == null || v is IDictionary) continue;
                if (v is string || v is string[])
                {
                    // The first matching pattern wins, so order matters: cutSceneDialogueIdList
                    // also matches the general dialogue pattern, but it is checked against
                    // CutSceneDialogueDic because that rule comes first. A field that no pattern
                    // matches gets the default tuple, whose null found skips it; empty ids are
                    // skipped too.
                    var rule = rules.FirstOrDefault(r => Regex.IsMatch(f.Name, r.field));
                    foreach (string id in v as string[] ?? new[] { (string)v })
                        if (rule.found != null && id != "" && !rule.found(id)) missing.Add($"{where}.{f.Name}: {id}");
                }
                else if (v is Array a) foreach (object x in a) Walk(x, where);
                else if (f.FieldType.Assembly == typeof(GameData).Assembly) Walk(v, where);
            }
        }
        foreach (PropertyInfo p in typeof(GameData).GetProperties().Where(p => p.Name.EndsWith("Dic")))
            if (p.GetValue(d) is IDictionary dic && dic.Values.Cast<object>().FirstOrDefault() is IArrayToDictionary)
                foreach (DictionaryEntry e in dic) Walk(e.Value, $"{p.Name}[{e.Key}]");
        Walk(d.GetSystem(), "system");

        // Keys the code names itself, and NPC ids (Npc shows its name by its id).
        string src = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(src, "src", "GameData.cs"))) src = Path.GetDirectoryName(src);
        // Only literal string arguments are caught: GetLocalizedValue("X") yields X, while a key
        // built at run time is not seen.
        var keys = Directory.GetFiles(Path.Combine(src, "src"), "*.cs")
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"(?:GetLocalizedValue|UpdateStatus)\(""(\w+)""\)").Select(m => m.Groups[1].Value))
            .Concat(d.NpcDic.Keys).Distinct().ToList();
        // If the source search matched nothing, the key check below would pass on an empty list;
        // this assert stops that.
        Assert.True(keys.Count > 40, "too few keys found: " + keys.Count);
        missing.AddRange(keys.Where(k => !Text(k)).Select(k => "text for " + k));
        Assert.Empty(missing);
    }
}
