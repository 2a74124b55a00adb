// Stands in for Learun.Util.LinqExtensions (the Learun framework's expression builders).
using System;
using System.Linq.Expressions;

namespace Learun.Util
{
    public static class LinqExtensions
    {
        /// <summary>
        /// 恒为真的条件，供 And/Or 拼接
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return param => true;
        }
    }
}
