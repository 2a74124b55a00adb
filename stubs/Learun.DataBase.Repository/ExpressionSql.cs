// Part of the repository stand-in: turns a query by expression (t => t.A == x && t.B == 1, s.Contains(t.A),
// t.A.Contains(s)) into a WHERE on the entity's columns with parameters, as Learun's repository does through its ORM.
using System;
using System.Collections;
using System.Linq.Expressions;
using Dapper;

namespace Learun.DataBase.Repository
{
    public static class ExpressionSql
    {
        public static string Where(Expression e, DynamicParameters parameters)
        {
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso: return Binary((BinaryExpression)e, "AND", parameters);
                case ExpressionType.OrElse: return Binary((BinaryExpression)e, "OR", parameters);
                case ExpressionType.Not: return "NOT (" + Where(((UnaryExpression)e).Operand, parameters) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual: return Compare((BinaryExpression)e, parameters);
                case ExpressionType.Call: return Contains((MethodCallExpression)e, parameters);
                case ExpressionType.MemberAccess when IsColumn(e): return Column(e) + " = 1";
            }
            throw new NotSupportedException("Condition not supported: " + e);
        }

        private static string Binary(BinaryExpression b, string op, DynamicParameters p) => "(" + Where(b.Left, p) + " " + op + " " + Where(b.Right, p) + ")";

        private static string Compare(BinaryExpression b, DynamicParameters p)
        {
            Expression left = Strip(b.Left), right = Strip(b.Right);
            if (!IsColumn(left)) { var t = left; left = right; right = t; }
            string column = Column(left);
            object value = Value(right);
            if (value == null && (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.NotEqual))
                return column + (b.NodeType == ExpressionType.Equal ? " IS NULL" : " IS NOT NULL");
            bool swapped = left != Strip(b.Left);
            string op;
            switch (b.NodeType)
            {
                case ExpressionType.Equal: op = "="; break;
                case ExpressionType.NotEqual: op = "<>"; break;
                case ExpressionType.LessThan: op = swapped ? ">" : "<"; break;
                case ExpressionType.LessThanOrEqual: op = swapped ? ">=" : "<="; break;
                case ExpressionType.GreaterThan: op = swapped ? "<" : ">"; break;
                default: op = swapped ? "<=" : ">="; break;
            }
            return column + " " + op + " " + Add(p, value);
        }

        /// <summary>column.Contains(text) is a LIKE; list.Contains(column) is = ANY(list).</summary>
        private static string Contains(MethodCallExpression call, DynamicParameters p)
        {
            if (call.Method.Name != "Contains") throw new NotSupportedException("Condition not supported: " + call);
            if (call.Object != null && call.Object.Type == typeof(string) && IsColumn(Strip(call.Object)))
                return Column(Strip(call.Object)) + " LIKE " + Add(p, "%" + Value(call.Arguments[0]) + "%");
            Expression list = call.Object ?? call.Arguments[0], item = Strip(call.Object == null ? call.Arguments[1] : call.Arguments[0]);
            var values = new ArrayList();
            foreach (var v in (IEnumerable)Value(list)) values.Add(v);
            return Column(item) + " = ANY(" + Add(p, values.ToArray(Strip(item).Type)) + ")";
        }

        private static Expression Strip(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked) e = ((UnaryExpression)e).Operand;
            return e;
        }

        private static bool IsColumn(Expression e) => e is MemberExpression m && m.Expression is ParameterExpression;

        private static string Column(Expression e)
        {
            if (!IsColumn(e)) throw new NotSupportedException("Not a column of the entity: " + e);
            return ((MemberExpression)e).Member.Name;
        }

        private static object Value(Expression e) => e is ConstantExpression c ? c.Value : Expression.Lambda(e).Compile().DynamicInvoke();

        private static string Add(DynamicParameters p, object value)
        {
            string name = "@p" + p.ParameterNames.AsList().Count;
            p.Add(name, value);
            return name;
        }
    }
}
