using UnityEngine;
using System;

public class DateUtils {
    /// <summary>
    /// 获取本地日期
    /// </summary>
    /// <returns></returns>
    public static string GetDateToday() {
        // Today has no time part, unlike Now below, but both are local time.
        return System.DateTime.Today.ToString("yyyy-MM-dd");
    }
    /// <summary>
    /// 获取本地日期之前或之后任意数天日期
    /// </summary>
    /// <param name="day">天数</param>
    /// <returns></returns>
    public static string GetDateTodayBeforeOrAfter(int day) {
        return DateTime.Now.AddDays(day).ToString("yyyy-MM-dd");
    }
    /// <summary>
    /// 计算日期相差的天数
    /// </summary>
    /// <param name="dateBefore">日期1</param>
    /// <param name="dateAfter">日期2</param>
    /// <returns>相差的天数</returns>
    public static int diffDay(string dateBefore, string dateAfter) {
        // Parsing uses the current culture, so formats like the one produced above are expected.
        DateTime time1 = Convert.ToDateTime(dateBefore);
        DateTime time2 = Convert.ToDateTime(dateAfter);
        TimeSpan ts = time2.Subtract(time1);
        // Whole days only, negative when dateAfter is earlier, e.g. 2 days 23 hours gives 2.
        return ts.Days;
    }
}
