/*
 * Loads the level, sound and string tables once from text assets under Resources into their
 * template classes. The Chinese string table is chosen when the language is "chinese", after any
 * conversion by onLanguageConvert.
 */
using System;
using UnityEngine;
public class ConfigManager {
    /// <summary>
    /// Because this is a Func delegate, if several handlers are added only the last one's return
    /// value is used.
    /// </summary>
    public static Func<string, string> onLanguageConvert;

    static bool sInitialized = false;
    static string GetConfigText(string name){
        TextAsset textAsset = Resources.Load<TextAsset>(name);
        string text = textAsset.text;
        // The text string is kept after the asset is unloaded. A missing resource makes Load
        // return null, and reading text then throws.
        Resources.UnloadAsset(textAsset);
        return text;
    }
    private ConfigManager() { }

    public static void Reset()
    {
        sInitialized = false;
        Initialize();
    }

    public static void Initialize()
    {
        if (sInitialized) 
            return;
        sInitialized = true;

        string language = MTUtils.GetLanguage();
        if (onLanguageConvert != null)
            language = onLanguageConvert(language);

        LevelTemplate.SetSerializeCsv(GetConfigText ("LevelTemplate"));
		SoundTemplate.SetSerializeCsv (GetConfigText ("SoundTemplate"));



        if (language == "chinese") {
            StringTemplate.SetSerializeCsv(GetConfigText("StringTemplate_Chinese"));
        } else {
            StringTemplate.SetSerializeCsv (GetConfigText("StringTemplate"));
        }
    }
}
