// Stand-in for Learun.Util.Sort.ClaritysSort: the order of diamond clarity grades, best first.
using System;

namespace Learun.Util.Sort
{
    public class ClaritysSort
    {
        private static readonly string[] Grades = { "FL", "IF", "VVS1", "VVS2", "VS1", "VS2", "SI1", "SI2", "I1", "I2", "I3" };

        /// <summary>净度的排序号（FL 为 1）；不认识的净度排在最后</summary>
        public static int GetSortCode(string clarity)
        {
            int index = Array.IndexOf(Grades, (clarity ?? "").Trim().ToUpper());
            return index < 0 ? Grades.Length + 1 : index + 1;
        }
    }
}
