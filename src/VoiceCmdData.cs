/*
 * Data types and loaders for voice commands. SemanticResult, FinalResult and Detail give a JSON
 * shape for JsonUtility. CmdConfig loads the phrase-to-command table from VoicePage/cmdconfig and
 * matches recognized text against it. CmdItemConfig loads the list of command items from
 * VoicePage/cmditemconfig. Both loaders log and leave their collection empty if the asset is
 * missing or fails to parse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class SemanticResult
{
    public string input;
    public string sys_time;
    public List<FinalResult> final_result;
}

[Serializable]
public class FinalResult
{
    public string intention;
    public string answer;
    public Detail detail;
}

[Serializable]
public class Detail
{
    public string cmd;
}

public class CmdConfig
{
    /// <summary>
    /// Keyed by trigger phrase. When a phrase repeats in the config, the first entry is kept and an
    /// error is logged.
    /// </summary>
    Dictionary<string, CmdData> CmdDataDict = new Dictionary<string, CmdData>();

    /// <summary>
    /// Calling this a second time logs every phrase as repeated but leaves the table unchanged.
    /// </summary>
    public void Init()
    {
        TextAsset Config = Resources.Load("VoicePage/cmdconfig") as TextAsset;
        if (Config == null)
        {
            Debuger.LogError("can not find the config!");
            return;
        }
        CmdConfigData cmdConfig = JsonUtility.FromJson<CmdConfigData>(Config.text);
        if (cmdConfig == null || cmdConfig.cmdData == null)
        {
            Debuger.LogError("the config has some error!");
            return;
        }
        for (int i = 0; i < cmdConfig.cmdData.Length; i++)
        {
            var data = cmdConfig.cmdData[i];
            if (CmdDataDict.ContainsKey(data.content))
            {
                Debuger.LogError("key repeated! " + data.content);
            }
            else
            {
                CmdDataDict.Add(data.content, data);
            }
        }
    }

    public CmdType GetCmdType(string content)
    {
        if (string.IsNullOrEmpty(content))
            return CmdType.None;
        // Matching is by substring: the first entry whose phrase occurs anywhere in content wins.
        // Dictionary enumeration order is not guaranteed, so when two phrases both occur, which
        // one wins is not fixed.
        foreach (var conf in CmdDataDict)
        {
            if (content.Contains(conf.Key))
            {
                // cmdtype is cast to CmdType without checking it.
                return (CmdType)conf.Value.cmdtype;
            }
        }
        return CmdType.None;
    }
}

[Serializable]
public class CmdConfigData
{
    public CmdData[] cmdData;
}
[Serializable]
public class CmdData
{
    public string content;
    public string cmd;
    public int cmdtype;
}

public class CmdItemConfig
{
    List<CmdItem> mItemList = new List<CmdItem>();

    /// <summary>
    /// Items are appended, so a second call adds every item twice.
    /// </summary>
    public void Init()
    {
        TextAsset Config = Resources.Load("VoicePage/cmditemconfig") as TextAsset;
        if (Config == null)
        {
            Debuger.LogError("can not find the config!");
            return;
        }
        CmdItemConfigData cmdConfig = JsonUtility.FromJson<CmdItemConfigData>(Config.text);
        if (cmdConfig == null || cmdConfig.cmditems == null)
        {
            Debuger.LogError("the config has some error!");
            return;
        }
        for (int i = 0; i < cmdConfig.cmditems.Length; i++)
        {
            mItemList.Add(cmdConfig.cmditems[i]);
        }
    }

    public List<CmdItem> GetItemList()
    {
        return mItemList;
    }
}

[Serializable]
public class CmdItemConfigData
{
    public CmdItem[] cmditems;
}
[Serializable]
public class CmdItem
{
    public int id;
    public string descripe;
    public int cmdtype;
    public string parms;
}
