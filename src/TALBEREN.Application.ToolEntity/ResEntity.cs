/*
 * Defines the response envelopes returned by the service, one without data and one with a typed
 * Data payload. Both carry a code and a message. Create marks the envelope as a success and
 * returns the same instance.
 */
using Learun.Util;

namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 接口返回（无数据）
    /// </summary>
    public class ResEntity
    {
        public EnumCode Code { get; set; }
        public string Msg { get; set; }

        /// <summary>
        /// Sets Success and an empty message, then returns this so the call can be chained.
        /// </summary>
        public ResEntity Create()
        {
            this.Code = EnumCode.Success;
            this.Msg = "";
            return this;
        }
    }

    /// <summary>
    /// 接口返回（带数据）
    /// </summary>
    public class ResEntity<T>
    {
        public EnumCode Code { get; set; }
        public string Msg { get; set; }
        public T Data { get; set; }

        /// <summary>
        /// Does not touch Data. A value set before or after Create is kept.
        /// </summary>
        public ResEntity<T> Create()
        {
            this.Code = EnumCode.Success;
            this.Msg = "";
            return this;
        }
    }
}
