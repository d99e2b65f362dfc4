/*
 * Parses a delimited text table into LevelTemplate rows, keyed by their first column, and serves
 * them by exact key or by key prefix. Parsing is lazy: the first lookup after SetSerializeCsv
 * rebuilds the shared dictionary.
 */
using System;
using System.Collections.Generic;

public class LevelTemplate
{
    public string key="";

    public int LevelTypeA=0;
    public int LevelTypeB=0;


	protected static Dictionary<string, LevelTemplate> msData =new Dictionary<string, LevelTemplate>();
    protected static string sCSV = "";
    protected static bool sInitialized = false;

    public static void SetSerializeCsv(string csv)
    {
        sCSV = csv;
        sInitialized = false;
    }

    protected static void Serialize()
    {
        if (sInitialized)
            return;
        sInitialized = true;
        // On first use this loads the table text through SetSerializeCsv, which replaces sCSV
        // before the split below.
        ConfigManager.Initialize();
        msData.Clear();
       //切成每一行
        string[] linlist = sCSV.Split(new string[]{"%-%"},StringSplitOptions.None);
        
        foreach(var line in linlist)
        {
            //切成每一列
            string[] lst = line.Split(new string[]{"%^%"},StringSplitOptions.None);

    		LevelTemplate tem=new LevelTemplate();

            tem.key=lst[0];

			int.TryParse(lst[1],out tem.LevelTypeA);
			int.TryParse(lst[2],out tem.LevelTypeB);

    		msData.Add(tem.key,tem);
            
        }
    }

    #region 取得模版函数
    public static List<LevelTemplate> Lis(params object[] keys)
    {
        Serialize();
        
        string key="";
        
        foreach (var k in keys)
        {
            // A trailing colon is added to each key, so Lis(3) builds "3:" and matches "3" and
            // "3:1" but not "30". With no keys, every entry matches.
            key+=k.ToString()+":";
        }
        
        List<LevelTemplate> tem=new List<LevelTemplate>();

        
		foreach (var pair in msData)
        {
            if((pair.Key+":").StartsWith(key)==true)
            {
                tem.Add(pair.Value);
            }
        }
        return tem;
    }

    

	public static Dictionary<string, LevelTemplate> Dic()
    {
        Serialize();
        // Returns the shared dictionary itself, so any caller's changes are seen by all lookups.
        return msData;

    }

    public static LevelTemplate Tem(params object[] keys)
    {
        Serialize();
        
        string key=keys[0].ToString();
        
        if(keys.Length>1)
        {
            for(int i=1;i<keys.Length;i++)
            {
                // Tem(3, 1) looks up exactly "3:1" and returns null when no row has that key.
                key+=":"+keys[i].ToString();
            }
        }
        
		if(msData.TryGetValue(key, out LevelTemplate m))
        {
            return m;
        }
        return null;
    }
    #endregion


}
