/*
 * Carries a customer's PLUS membership flag, value and end date.
 */
using System;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 会员PLUS值
    /// </summary>
    public class CustomerPlusEntity
    {
        public string CustomerId { get; set; }
        public int? PlusMark { get; set; }
        public decimal? PlusValue { get; set; }
        public DateTime? PlusEndDate { get; set; }
    }
}
