// Stand-in for Learun.Util.Sort.ClaritysSort: the order of diamond clarity grades, clearest first.
using System;

namespace Learun.Util.Sort
{
    public class ClaritysSort
    {
        private static readonly string[] Grades = { "FL", "IF", "VVS1", "VVS2", "VVS", "VS1", "VS2", "VS", "SI1", "SI2", "SI", "I1", "I2", "I3", "P" };

        /// <summary>净度排序号（FL 最前），未知的净度排在最后</summary>
        public static int GetSortCode(string clarity)
        {
            int i = Array.IndexOf(Grades, (clarity ?? "").Trim().ToUpper());
            return i < 0 ? Grades.Length : i;
        }
    }
}
