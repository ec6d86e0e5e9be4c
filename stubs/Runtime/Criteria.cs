// Stand-in for the maker's runtime (VALRELIO.Runtime), which can't be had here: a query is a list
// of column = value conditions joined by AND; an empty Criteria matches every row.
using System.Collections.Generic;

namespace VALRELIO.Runtime.Biz.Query
{
    /// <summary>
    /// 查询条件
    /// </summary>
    public class Criteria
    {
        public Filter Filter { get; private set; }

        public void SetFilter(Filter filter)
        {
            Filter = filter;
        }
    }

    /// <summary>
    /// 过滤条件：字段名与值相等，多个条件以 AND 连接
    /// </summary>
    public class Filter
    {
        public List<KeyValuePair<string, object>> Conditions { get; } = new List<KeyValuePair<string, object>>();

        public static Filter Equal(string name, object value)
        {
            Filter filter = new Filter();
            filter.Conditions.Add(new KeyValuePair<string, object>(name, value));
            return filter;
        }

        public static Filter And(Filter left, Filter right)
        {
            Filter filter = new Filter();
            filter.Conditions.AddRange(left.Conditions);
            filter.Conditions.AddRange(right.Conditions);
            return filter;
        }
    }
}
