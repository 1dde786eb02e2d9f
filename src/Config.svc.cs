/*
 * Serves a JSON-over-HTTP WCF contract that reports a device's IP and power-control settings and
 * accepts new values for them. Config implements IConfig. Each operation first calls noCache so
 * the response is not cached, then builds a StatusData or WriteResult for the WCF web layer to
 * serialize as JSON. Status fills the IP and PC groups with constants and adds a computed uptime.
 * WriteIP, WritePC and Reset return Result "OK".
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;

namespace DP_JSON
{
    /// <summary>
    /// The UriTemplate values are relative to the service's base address, so Status answers a GET
    /// on that address plus "/Status".
    /// </summary>
    [ServiceContract]
    public interface IConfig
    {

        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "Status"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        StatusData Status();

        /// <summary>
        /// Because the request is wrapped, the POST body is one JSON object whose member names
        /// match the parameter names, for example {"IP":"…","Mask":"…","Gateway":"…","DHCP":1}. The
        /// reply is the bare WriteResult object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST"
            , UriTemplate = "WriteIP"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult WriteIP(String IP, String Mask, String Gateway, byte DHCP);

        /// <summary>
        /// Byte members accept JSON numbers from 0 to 255, and ForceOffTime accepts numbers from 0
        /// to 65535.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST"
            , UriTemplate = "WritePC"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult WritePC(String Mode
            , byte StanbyMaxOff, byte StanbyMaxOn
            , String PowerOffType
            , byte ResetTime, byte PowerSwTime, System.UInt16 ForceOffTime);

        /// <summary>
        /// Reset is a GET, so it carries no body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "Reset"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult Reset();
    }

    /// <summary>
    /// This is the flat reply of Status. The IP_ members mirror WriteIP's parameters and the PC_
    /// members mirror WritePC's, with the same types, so a client can post back what it read.
    /// </summary>
    [DataContract]
    public class StatusData
    {
        [DataMember]
        public String IP_IP { get; set; }
        [DataMember]
        public String IP_Mask { get; set; }
        [DataMember]
        public String IP_Gateway { get; set; }
        [DataMember]
        public byte IP_DHCP { get; set; }

        [DataMember]
        public String PC_Mode { get; set; }
        [DataMember]
        public byte PC_StanbyMaxOff { get; set; }
        [DataMember]
        public byte PC_StanbyMaxOn { get; set; }
        [DataMember]
        public String PC_PowerOffType { get; set; }
        [DataMember]
        public byte PC_ResetTime { get; set; }
        [DataMember]
        public byte PC_PowerSwTime { get; set; }
        [DataMember]
        public System.UInt16 PC_ForceOffTime { get; set; }

        [DataMember]
        public String Version { get; set; }
        [DataMember]
        public int UpTimeSec { get; set; }
        [DataMember]
        public String Error { get; set; }
    };
    /// <summary>
    /// This is the shared reply of every write-style operation here and in the IO and PC services.
    /// No method shown sets Error, so it serializes as JSON null.
    /// </summary>
    [DataContract]
    public class WriteResult
    {
        [DataMember]
        public String Result { get; set; }
        [DataMember]
        public String Error { get; set; }
    };
    public class Config : IConfig
    {
        /// <summary>
        /// Marks the current ASP.NET response as already expired, non-cacheable and not to be
        /// stored, so repeated GETs such as Status reach the service instead of a browser or proxy
        /// copy. It reads HttpContext.Current, so the operation must run with an ASP.NET request
        /// context.
        /// </summary>
        private static void noCache()
        {
            HttpContext.Current.Response.Cache.SetExpires(DateTime.UtcNow.AddMinutes(-1));
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Current.Response.Cache.SetNoStore();
        }
        public StatusData Status()
        {
            noCache();
            StatusData ret = new StatusData();
            ret.IP_IP = "192.168.1.100";
            ret.IP_Gateway = "192.168.1.1";
            ret.IP_Mask = "255.255.255.0";
            ret.IP_DHCP = 0;

            ret.PC_Mode = "IO";
            ret.PC_StanbyMaxOff = 5;
            ret.PC_StanbyMaxOn = 5;
            ret.PC_PowerOffType = "SW";
            ret.PC_ResetTime = 8;
            ret.PC_PowerSwTime = 8;
            ret.PC_ForceOffTime = 100;

            ret.Version = "1.00";
            // Counts seconds elapsed since a fixed local timestamp. The fractional part of
            // TotalSeconds is floored before the int cast, so 90.7 seconds gives 90.
            ret.UpTimeSec = (int)(
                Math.Floor((DateTime.Now - new DateTime(2015, 04, 30, 13, 00, 00)).TotalSeconds)
                );
            return ret;
        }

        public WriteResult WriteIP(String IP, String Mask, String Gateway, byte DHCP)
        {
            noCache();
            WriteResult ret = new WriteResult();
            // Error stays null here, which the client sees as success.
            ret.Result = "OK";
            return ret;
        }

        public WriteResult WritePC(String Mode
            , byte StanbyMaxOff, byte StanbyMaxOn
            , String PowerOffType
            , byte ResetTime, byte PowerSwTime, System.UInt16 ForceOffTime)
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }

        public WriteResult Reset()
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }
    }
}
