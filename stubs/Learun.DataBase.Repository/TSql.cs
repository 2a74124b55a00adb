// Part of the repository stand-in: turns the T-SQL that the project writes for SQL Server into PostgreSQL before it
// runs. Rules work outside string literals; the T-SQL functions that stay (ISNULL, IIF, GETDATE, LEN, DATEDIFF,
// convert_*, ...) are defined in stubs/tsql_functions.sql.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Learun.DataBase.Repository
{
    public static class TSql
    {
        private const RegexOptions Opt = RegexOptions.IgnoreCase;

        private static readonly Regex Literal = new Regex(@"(?<![\w])(N?)'((?:[^']|'')*)'", Opt);
        private static readonly Regex AliasBefore = new Regex(@"(\bAS\s*$)|([\w\)\]]\s+$)", Opt);
        private static readonly Regex NotAliasWord = new Regex(@"\b(then|else|when|like|in|and|or|not|is|return|select|by|values|set|where|on|between)\s*$", Opt);
        private static readonly Regex AliasAfter = new Regex(@"^\s*(,|FROM\b|INTO\b|\)|$)", Opt);

        private static readonly Regex[] Drop =
        {
            new Regex(@"\bWITH\s*\(\s*NOLOCK\s*\)", Opt),
            new Regex(@"(?<=\b(FROM|JOIN)\s+[\w\.\[\]]+(\s+(AS\s+)?\w+)?)\s*\(\s*NOLOCK\s*\)", Opt),
        };
        /// <summary>
        /// A bracketed name holding a space or any other non-word character is left as is here,
        /// while SQL Server accepts such names between brackets.
        /// </summary>
        private static readonly Regex Bracket = new Regex(@"\[(\w+)\]");
        private static readonly Regex DatePart = new Regex(@"\b(DATEDIFF|DATEADD|DATEPART|DATENAME)\s*\(\s*(\w+)\s*,", Opt);
        private static readonly Regex Convert = new Regex(@"\bCONVERT\s*\(\s*(\w+)\s*(\(\s*[\w\s,]*\))?\s*,", Opt);
        /// <summary>
        /// TOP n PERCENT and TOP n WITH TIES, which SQL Server accepts, get no handling here: n
        /// becomes a plain row LIMIT, and PERCENT or WITH TIES stays behind in the SELECT list.
        /// </summary>
        private static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*([\w@]+)\s*\)|([\w@]+))", Opt);
        private static readonly Regex NotInList = new Regex(@"\bNOT\s+IN\s+(@\w+)", Opt);
        private static readonly Regex InList = new Regex(@"\bIN\s+(@\w+)", Opt);
        private static readonly Regex Apply = new Regex(@"\b(OUTER|CROSS)\s+APPLY\s*\(", Opt);

        public static string ToPostgres(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            // split into code and string literals; code rules never touch the literals
            var parts = new List<string>();
            var isLiteral = new List<bool>();
            int last = 0;
            foreach (Match m in Literal.Matches(sql))
            {
                parts.Add(sql.Substring(last, m.Index - last)); isLiteral.Add(false);
                parts.Add("'" + m.Groups[2].Value + "'"); isLiteral.Add(true);
                last = m.Index + m.Length;
            }
            parts.Add(sql.Substring(last)); isLiteral.Add(false);

            for (int i = 0; i < parts.Count; i++)
            {
                if (isLiteral[i])
                {
                    // 'alias' after an expression becomes a plain alias
                    string before = parts[i - 1], after = i + 1 < parts.Count ? parts[i + 1] : "";
                    string name = parts[i].Substring(1, parts[i].Length - 2);
                    if (Regex.IsMatch(name, @"^\w+$") && AliasBefore.IsMatch(before) && !NotAliasWord.IsMatch(before)
                        && !Regex.IsMatch(before, @"[=<>+\-*/,(]\s*$") && AliasAfter.IsMatch(after))
                        parts[i] = name;
                    continue;
                }
                string code = parts[i];
                foreach (var r in Drop) code = r.Replace(code, "");
                // [name] right after a word (from[dbo].t) keeps a space before it
                code = Bracket.Replace(code, m => (m.Index > 0 && char.IsLetterOrDigit(code[m.Index - 1]) ? " " : "") + m.Groups[1].Value);
                code = DatePart.Replace(code, m => m.Groups[1].Value + "('" + m.Groups[2].Value.ToLower() + "',");
                // Dapper hands a list to Npgsql as one array: IN @ids becomes = ANY(@ids)
                code = NotInList.Replace(code, "<> ALL($1)");
                code = InList.Replace(code, "= ANY($1)");
                code = Convert.Replace(code, m => "convert_" + m.Groups[1].Value.ToLower() + "(");
                parts[i] = code;
            }
            var sb = new StringBuilder();
            foreach (var p in parts) sb.Append(p);
            string result = sb.ToString();
            result = MoveTop(result);
            result = LateralApply(result);
            return result;
        }

        /// <summary>SELECT TOP n ... becomes SELECT ... LIMIT n, at the end of that SELECT's own level.</summary>
        private static string MoveTop(string sql)
        {
            Match m;
            while ((m = Top.Match(sql)).Success)
            {
                string n = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                sql = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + sql.Substring(m.Index + m.Length);
                int end = EndOfLevel(sql, m.Index);
                sql = sql.Substring(0, end) + " LIMIT " + n + " " + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>OUTER APPLY (q) a becomes LEFT JOIN LATERAL (q) a ON true; CROSS APPLY a CROSS JOIN LATERAL.</summary>
        private static string LateralApply(string sql)
        {
            Match m;
            while ((m = Apply.Match(sql)).Success)
            {
                bool outer = m.Groups[1].Value.ToUpper() == "OUTER";
                int close = EndOfLevel(sql, m.Index + m.Length);
                var alias = Regex.Match(sql.Substring(close + 1), @"^\s*(AS\s+)?\w+");
                int after = close + 1 + alias.Length;
                sql = sql.Substring(0, m.Index) + (outer ? "LEFT JOIN LATERAL (" : "CROSS JOIN LATERAL (")
                    + sql.Substring(m.Index + m.Length, after - m.Index - m.Length) + (outer ? " ON true" : "") + sql.Substring(after);
            }
            return sql;
        }

        /// <summary>The index of the ')' that closes the level where start stands, or of a ';' on it, or the end.</summary>
        private static int EndOfLevel(string sql, int start)
        {
            int depth = 0;
            bool inString = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') inString = !inString;
                if (inString) continue;
                if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
                else if (c == ';' && depth == 0) return i;
            }
            return sql.Length;
        }
    }
}
