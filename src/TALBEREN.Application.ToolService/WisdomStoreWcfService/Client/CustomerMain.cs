/*
 * Handles customer accounts for the client service. Login finds the account by name, checks the
 * password, and builds a profile that carries a new token. If a device is sent, login also ties
 * the device to the account. The profile is written to the cache under a key derived from the
 * token. The other methods are thin list and lookup wrappers over the customer business layer,
 * plus a helper that copies account fields into a client entity.
 */
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.Util;
using Learun.Util.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService.Client
{
    /// <summary>
    /// 用户
    /// </summary>
    public class CustomerMain
    {
        private ICache redisCache = CacheFactory.CaChe();
        CustomerMainBLL bll = new CustomerMainBLL();
        /// <summary>
        /// 账号验证
        /// 成功时，返回Token，用户信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResEntity<ResCustomerLogin> CustomerLogin(ReqCustomerLogin data)
        {
            // Token 失效时间
            int expireTime = Config.GetValue("InteSignExpireTime").ToInt();
            // Code starts as Success and is replaced only on the failure paths, each of which
            // returns at once.
            ResEntity<ResCustomerLogin> resEntity = new ResEntity<ResCustomerLogin>().Create();
            resEntity.Code = EnumCode.Success;
            try
            {
                // The account is found by login name alone; a missing account returns a login-info
                // error before any password work.
                CustomerMainEntity entiry = bll.GetEntityByField(t => t.LoginName == data.LoginName);
                if (entiry == null)
                {
                    resEntity.Code = EnumCode.LogOnInfoError;
                    resEntity.Msg = "账号不成在！";
                    resEntity.Data = null;
                    return resEntity;
                }
                // The submitted password is DES-encrypted with the account's own PassKey,
                // lowercased and MD5-hashed to 32 characters. The stored value is then compared
                // without regard to case.
                string pwd = Md5Helper.Encrypt(DESEncrypt.Encrypt(data.LoginPassword, entiry.PassKey).ToLower(), 32).ToLower();
                if (entiry.LoginPassword.ToUpper()!= pwd.ToUpper())
                {
                    resEntity.Code = EnumCode.LogOnInfoError;
                    resEntity.Msg = "账号密码不正确！";
                    return resEntity;
                }
                // Token and cache key are made before the device checks, but the cache is written
                // only at the end. Any early return therefore leaves the token uncached.
                string Token = WCFInterface.CreateToken();
                // 缓存用户
                string tokenKey = WCFInterface.CacheTokenName(Token);
                // The profile is read back through GetResCustomer, with a JSON filter that holds
                // only StoreCustomerId, and the first row is taken.
                ResCustomerLogin loginEnttity = bll.GetResCustomer(new { entiry.StoreCustomerId }.ToJson()).FirstOrDefault();
                loginEnttity.Token = Token;
                // The config value is in minutes (ConvertCustomerRes adds it as minutes), so this
                // is seconds: 30 becomes 1800.
                loginEnttity.ExpireTime = expireTime * 60;
                string machineId = "";
                #region 设备信息
                if (data.ReqDevice != null)
                {
                  
                    ReqMachineEntity reqDevice = data.ReqDevice;
                    // An empty DeviceNo, or one with no machine record, leaves machineId empty,
                    // which sends control to the registration branch.
                    machineId = reqDevice.DeviceNo.IsEmpty() ? "" : new MachineMainBLL().GetEntityByField(t => t.DeviceNo == reqDevice.DeviceNo)?.MachineId;
                    // 已经注册机械设备的话 查找机械设备信息
                    if (!machineId.IsEmpty())
                    {
                        // A known device must have an enabled link to this customer; otherwise
                        // login fails with NotRelated.
                        List<CustomerMachineLinkEntity> list = new CustomerMachineLinkBLL().GetEntitysByField(t=>t.EnabledMark==1 && t.StoreCustomerId== entiry.StoreCustomerId && t.MachineId == machineId).ToList();
                        if (list == null || list.Count == 0)
                        {
                            resEntity.Code = EnumCode.NotRelated;
                            resEntity.Msg = "设备与账号信息不匹配！";
                            return resEntity;
                        }

                    }
                    else
                    {
                        // 设备未注册进行注册
                        machineId = "";
                        // For an unregistered device, the request fields are mapped onto a new
                        // machine entity, which gets a generated six-character EnCode and
                        // OnlineMark 1.
                        MachineMainEntity reqEntity = new MachineMainEntity();
                        CommonMethod.Mapper<MachineMainEntity, ReqMachineEntity>(reqDevice, ref reqEntity);
                        reqEntity.EnCode = Str.GenUnique6Text();
                        reqEntity.OnlineMark =1;
                        // An empty key id is passed, and MachineId is read from the entity after
                        // the save; an empty id is treated as a failed registration.
                        new MachineMainBLL().SaveEntity("", reqEntity);
                        machineId = reqEntity.MachineId;
                        if (machineId.IsEmpty())
                        {
                            resEntity.Code = EnumCode.LogOnInfoError;
                            resEntity.Msg = "设备信息注册异常！";
                            return resEntity;
                        }
                        // The new machine is linked to the customer as enabled, so a later login
                        // with the same device passes the link check above.
                        CustomerMachineLinkEntity relationEntity = new CustomerMachineLinkEntity() { StoreCustomerId = entiry.StoreCustomerId, MachineId = machineId, EnabledMark = 1 };
                        relationEntity.Create();
                        new CustomerMachineLinkBLL().SaveEntity("", relationEntity);
                    }
                    //获取设备数据
                    MachineMainEntity machineEntity = new MachineMainBLL().GetEntity(machineId);
                    ResMachineMain machine = new ResMachineMain();
                    // The machine is reloaded by id, so the response holds the stored record
                    // rather than the request data.
                    CommonMethod.Mapper<ResMachineMain, MachineMainEntity>(machineEntity, ref machine);
                    loginEnttity.Machine= machine;
                }
                #endregion
                // Data is set only after every check has passed, and the cache write that follows
                // stores this same profile object.
                resEntity.Data = loginEnttity;
                // 存入redis
                redisCache.Write(tokenKey, loginEnttity, CacheId.Expand);
                resEntity.Msg = "登陆成功";
            }
            catch (Exception)
            {
                // Every exception in the login flow is reported with this one cache-connection
                // message, whatever its real cause.
                resEntity.Code = EnumCode.ThrowException;
                resEntity.Msg = "Redis连接出错！";
                resEntity.Data = null;
            }
   
            return resEntity;
        }

        /// <summary>
        /// Returns every customer profile that matches the query JSON; RecordCount is the number of
        /// rows returned.
        /// </summary>
        public ResListEntity<List<ResCustomerLogin>> GetResCustomer(string queryJson)
        {
            ResListEntity<List<ResCustomerLogin>> res = new ResListEntity<List<ResCustomerLogin>>();
            try
            {
                List<ResCustomerLogin> list = bll.GetResCustomer(queryJson).ToList();
                res.Data = list;
                res.RecordCount = list.Count();
            }
            catch (Exception)
            {
                res.Code = EnumCode.ThrowException;
                res.Msg = "用户数据获取出错！";
                res.Data = null;
            }
            return res;
        }
        /// <summary>
        /// Paged store account query, with RecordCount taken from the returned rows.
        /// </summary>
        public ResListEntity<List<ResStoreAccountInfo>> GetStoreAccountList(string queryJson, Pagination pagination)
        {
            ResListEntity<List<ResStoreAccountInfo>> res = new ResListEntity<List<ResStoreAccountInfo>>().Create();
            try
            {
                var list = bll.GetStoreAccountList(queryJson, pagination).ToList();
                res.Data = list;
                res.RecordCount = list.Count();
            }
            catch (Exception)
            {
                res.Code = EnumCode.ThrowException;
                res.Msg = "用户数据获取出错！";
                res.Data = null;
            }
            return res;
        }
        #region 内部方法
        /// <summary>
        /// CustomerMainEntity 转成 ClientEntity
        /// </summary>
        /// <param name="entiry"></param>
        /// <param name="clientEntity"></param>
        public void ConvertCustomerRes(CustomerMainEntity entiry, ref ClientEntity clientEntity)
        {
            // Expiry is the current local time plus the configured minutes, and a null
            // StoreCustomerId becomes an empty UserId.
            int expireTime = Config.GetValue("InteSignExpireTime").ToInt();
            clientEntity.UserId = entiry.StoreCustomerId??"";
            clientEntity.CustomerId = entiry.CustomerId;
            clientEntity.LoginName = entiry.LoginName;
            clientEntity.UserName = entiry.UserName;
            clientEntity.Nickname = entiry.Nickname;
            clientEntity.Avatar = WCFInterface.GetV1ImgUrl(entiry.Avatar);
            clientEntity.ExpireTime = DateTime.Now.AddMinutes(expireTime);
        }
        #endregion

        /// <summary>
        /// 通过条件获取数据
        /// </summary>
        /// <param name="expression">过滤条件</param>
        /// <returns></returns>
        public CustomerMainEntity GetEntityByField(Expression<Func<CustomerMainEntity, bool>> expression)
        {
            // Passes the expression straight to the business layer, which returns the matching
            // entity.
            return bll.GetEntityByField(expression);
        }
    }

}
