/*
 * Records a device's self-check: it loads the machine by the id in the search string and, if the
 * machine is enabled, stamps the check time and saves it. The response stays Success when the
 * machine is missing or disabled, and it changes only when an exception occurs.
 */
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using System;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService.Client
{
    public class MachineMain
    {

        MachineMainBLL bll = new MachineMainBLL();

        /// <summary>
        /// 设备自检
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResEntity MachineSelfCheck(AccountSearch data)
        {
            // Code is set to Success up front, and only the catch block changes it.
            ResEntity resEntity = new ResEntity().Create();
            resEntity.Code = Learun.Util.EnumCode.Success;
            try
            {
                // SearchString is used directly as the machine's key id.
                MachineMainEntity entiry = bll.GetEntity(data.SearchString);
                if (entiry != null)
                {
                    if (entiry.EnabledMark == 1)
                    {
                        // The timestamp is set first and Modify is then called with the machine's
                        // own id, so the save updates the existing record instead of inserting
                        // one.
                        entiry.AutoCheckLastDate = DateTime.Now;
                        entiry.Modify(entiry.MachineId);
                        bll.SaveEntity(entiry.MachineId, entiry);
                    }
                }

            }
            catch (System.Exception)
            {
                resEntity.Code = Learun.Util.EnumCode.ThrowException;
                resEntity.Msg = "设备状态自检出错！";
            }

            return resEntity;
        }
    }
}
