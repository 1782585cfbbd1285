/*
 * Reads typed settings out of the "global" table, where each row keeps its value as a string in
 * param. Each getter fetches a fixed row id through GetModel and parses param with float.Parse or
 * int.Parse, so an unparsable string throws instead of yielding a default. Only GetMeatarilColor
 * and GetCailiaoAdd check for an absent row, returning white or null in that case. Single settings
 * sit at row ids below 100, colours at 200000 plus an item id, and bonuses at 300000 plus an item
 * id.
 */
using UnityEngine;
using ZeroFramework;

public class GlobalConfMgr : TableManager<GlobalConf, GlobalConfMgr>
{
    /// <summary>
    /// 表的名称
    /// </summary>
    /// <returns></returns>
    public override string TableName()
    {
        return "global";
    }
    public float GetThermalMaxTime()
    {
        // float.Parse follows the current thread culture, so the decimal separator stored in param
        // has to match it.
        return float.Parse(GetModel(12).param);
    }
    public float GetThermalGoodTimeDur()
    {
        return float.Parse(GetModel(13).param);
    }
    public float GetThermalBadTimeDur()
    {
        return float.Parse(GetModel(14).param);
    }
    /// <summary>
    /// Maps item ids 10004 through 10009 to rows 6 through 11, so 10007 reads row 9. Any other item
    /// id keeps the initial row 6, the same row as 10004.
    /// </summary>
    public float GetThermalGoodStartTime(int itemId)
    {
        int rowId = 6;
        switch (itemId)
        {
            case 10004:
                rowId = 6;
                break;
            case 10005:
                rowId = 7;
                break;
            case 10006:
                rowId = 8;
                break;
            case 10007:
                rowId = 9;
                break;
            case 10008:
                rowId = 10;
                break;
            case 10009:
                rowId = 11;
                break;
        }
        return float.Parse(GetModel(rowId).param);
    }
    public float GetThermalHastenHold()
    {
        return float.Parse(GetModel(15).param);
    }
    public float GetThermalMaxSpeed()
    {
        return float.Parse(GetModel(16).param);
    }
    public float GetThermalSingleSpeed()
    {
        return float.Parse(GetModel(17).param);
    }

    public float GetIronGoodSpeed()
    {
        return float.Parse(GetModel(18).param);
    }
    public float GetIronBadSpeed()
    {
        return float.Parse(GetModel(19).param);
    }
    public float GetIronMaxSpeed()
    {
        return float.Parse(GetModel(20).param);
    }
    public Color GetMeatarilColor(int itemId)
    {
        // Colour rows are keyed by 200000 plus the item id, so item 10004 reads row 210004.
        GlobalConf globalConf = GetModel(200000+itemId);
        if (globalConf==null || string.IsNullOrEmpty(globalConf.param))
        {
            return Color.white;
        }
        // param holds at least three comma-separated numbers, read as red, green and blue. Alpha
        // stays at 1, any fourth part is ignored, and fewer than three parts throws
        // IndexOutOfRangeException.
        var colorConfig = globalConf.param.Split(',');
        return new Color(float.Parse(colorConfig[0]), float.Parse(colorConfig[1]), float.Parse(colorConfig[2]));
    }
    public int GetBeatRadius()
    {
        // Unlike most getters here, row 21 is parsed as an int.
        return int.Parse(GetModel(21).param);
    }
    public float GetBeatMaskRate()
    {
        return float.Parse(GetModel(25).param);
    }
    public float GetPaintTime()
    {
        // param is parsed as an int and then widened to float, so a fractional value such as 1.5
        // makes int.Parse throw.
        return int.Parse(GetModel(23).param);
    }
    public int[] GetCailiaoAdd(int itemId)
    {
        // Rows sit at 300000 plus the item id; an item without a row has no bonus either.
        string param = GetModel(300000+itemId)?.param;
        if (!string.IsNullOrEmpty(param))
        {
            // Each comma-separated part becomes one int, in order, so "5,10" yields {5, 10}.
            var data = param.Split(',');
            var result = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] =int.Parse(data[i]);
            }
            return result;
        }
        // Null, not an empty array, when the row or its param is missing, so callers must check for
        // null.
        return null;
    }

    public float[] GetAsbPerscent()
    {
        // Reads rows 29 to 32 through the singleton instance rather than this, and returns them as
        // a four-element array in that order.
        float a = float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(29).param);
        float b = float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(30).param);
        float c= float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(31).param);
        float d= float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(32).param);
        return new float[] { a, b, c, d };
    }
}
