/*
 * Reuses one static StringBuilder for string building. Append keeps adding text across calls until
 * clear is true, so Append("a") then Append("b") returns "ab". AppendFormat always starts empty.
 */
using System.Text;
using UnityEngine;
/// <summary>
/// 线程不安全
/// 线程不安全
/// 线程不安全
/// </summary>
public static class StringBuilderClass
{
    static StringBuilder builder = new StringBuilder();
    // 分配存储一个StringBuilder对象
    public static string Append(string s, bool clear = false)
    {

        if (clear)
            builder.Clear();

        builder.Append(s);
        return builder.ToString();
    }

    public static string AppendFormat(string s,params object[] data)
    {
        builder.Clear();
        builder.AppendFormat(s,data);
        return builder.ToString();
    }
}
