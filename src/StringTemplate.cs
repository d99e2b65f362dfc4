/*
 * Keeps the string table as a dictionary from each row's first column to its text, parsed lazily.
 * SetSerializeCsv stores new text and marks it unparsed, and the next Tem rebuilds the dictionary
 * first. Tem joins its arguments with colons and returns the row for that key, or null when none
 * matches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of the string table, looked up by its first column.
/// </summary>
public class StringTemplate
{
    public string key="";

    public string text="";


	protected static Dictionary<string, StringTemplate> msData =new Dictionary<string, StringTemplate>();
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
        ConfigManager.Initialize();
        msData.Clear();
       //切成每一行
        string[] linlist = sCSV.Split(new string[]{"%-%"},StringSplitOptions.None);
        
        foreach(var line in linlist)
        {
            //切成每一列
            string[] lst = line.Split(new string[]{"%^%"},StringSplitOptions.None);

    		StringTemplate tem=new StringTemplate();

            tem.key=lst[0];

			tem.text=lst[1];

    		// Rows need a second column and a unique first column, because a repeated key makes
    		// Add throw.
    		msData.Add(tem.key,tem);
            
        }
    }

    #region 取得模版函数
    public static StringTemplate Tem(params object[] keys)
    {
        Serialize();
        
        // Example: Tem("title", 3) searches for "title:3".
        string key=keys[0].ToString();
        
        if(keys.Length>1)
        {
            for(int i=1;i<keys.Length;i++)
            {
                key+=":"+keys[i].ToString();
            }
        }
        
		if(msData.TryGetValue(key, out StringTemplate m))
        {
            return m;
        }
        return null;
    }
    #endregion


}
