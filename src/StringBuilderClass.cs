using System.Text;
using UnityEngine;
/// <summary>
/// 线程不安全
/// 线程不安全
/// 线程不安全
/// </summary>
public static class StringBuilderClass
{
    /// <summary>
    /// One shared buffer for all callers. Each returned string is a copy, so later calls do not
    /// alter it.
    /// </summary>
    static StringBuilder str = new StringBuilder();
    // 分配存储一个StringBuilder对象
    public static string Append(string s, bool clear = false)
    {

        // Without clear, text accumulates across calls. For example, Append("a") then Append("b")
        // returns "ab".
        if (clear)
            str.Clear();

        str.Append(s);
        return str.ToString();
    }

    public static string AppendFormat(string s,params object[] data)
    {
        // Always starts from an empty buffer.
        str.Clear();
        str.AppendFormat(s,data);
        return str.ToString();
    }
}
