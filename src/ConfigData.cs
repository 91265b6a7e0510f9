using UnityEngine;


/// <summary>
/// Coin settings from GetConfigData, read by Manager for starting gold and the costs of undo,
/// replay and hints.
/// </summary>
[System.Serializable]
public class ConfigData
{
    /// <summary>
    /// 开局金币数
    /// </summary>
    public int InitGold;
    /// <summary>
    /// 开始下一关消耗金币数
    /// </summary>
    public int ConsumeGold_Level;
    /// <summary>
    /// 重新玩一关卡消耗金币数
    /// </summary>
    public int ConsumeGold_RePlay;
    /// <summary>
    /// 开始一关游戏后才能提示 提示消耗金币数
    /// </summary>
    public int ConsumeGold_Hint;
    /// <summary>
    /// 开始一关游戏后才能撤销，撤销一次消耗金币数
    /// </summary>
    public int ConsumeGold_UnDo;
    /// <summary>
    /// 分享获得金币数
    /// </summary>
    public int GetGold_Share;
    /// <summary>
    /// 看广告获得金币数
    /// </summary>
    public int GetGold_Ads;
    /// <summary>
    /// 通过一关获得的金币数
    /// </summary>
    public int GetGold_PassLevel;
    /// <summary>
    /// 每日签到获得的金币数
    /// </summary>
    public int QianDao;

    /// <summary>
    /// 7天签到获得的金币数
    /// </summary>
    public int SevenQianDao;

}
