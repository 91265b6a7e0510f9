using System.Collections.Generic;

/// <summary>
/// One level as GetOneLevelData sends it: row cells across, col cells down, map read row cells at a
/// time from the top (' ' empty, one char per block), stepList one entry per one-cell move (char 0 the
/// block, char 2 one of 上 下 左 右), and TargetValue cell index -> the target block's char.
/// </summary>
public class Data
{
    public string map;
    public int row;
    public int col;
    public List<string> stepList;
    public Dictionary<int, char> TargetValue;
}
