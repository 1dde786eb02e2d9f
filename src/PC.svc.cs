/*
 * Serves a JSON WCF endpoint for a power-controlled machine. Get reports mode and status, Reset
 * and PowerON are body-less GETs, and PowerOFF is a POST carrying a Force byte. Each operation
 * calls noCache before building its PCResult or WriteResult, so clients always get a fresh answer.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;

namespace DP_JSON
{
    [ServiceContract]
    public interface I_PC
    {
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "Get"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        PCResult Get();

        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "Reset"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult Reset();

        /// <summary>
        /// With no parameters, a bare GET on the "PowerON" path is enough to invoke this operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "PowerON"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult PowerON();

        /// <summary>
        /// The body is {"Force":n} with n from 0 to 255. Because the request is wrapped, the member
        /// name must match the parameter name exactly.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST"
            , UriTemplate = "PowerOFF"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult PowerOFF(byte Force);
    }
    /// <summary>
    /// Get never sets Error, so clients receive it as JSON null beside Mode and Status.
    /// </summary>
    [DataContract]
    public class PCResult
    {
        [DataMember]
        public String Mode { get; set; }
        [DataMember]
        public String Status { get; set; }
        [DataMember]
        public String Error { get; set; }
    };

    public class PC : I_PC
    {
        /// <summary>
        /// These are the same three cache headers as in Config and IO. Each service class keeps its
        /// own private copy.
        /// </summary>
        private static void noCache()
        {
            HttpContext.Current.Response.Cache.SetExpires(DateTime.UtcNow.AddMinutes(-1));
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Current.Response.Cache.SetNoStore();
        }
        public PCResult Get()
        {
            noCache();
            PCResult ret = new PCResult();
            ret.Status = "ON";
            ret.Mode = "PC";//PC,SIMON, N/A

            return ret;
        }
        /// <summary>
        /// Like PowerON and PowerOFF, this only reports Result "OK" with Error null.
        /// </summary>
        public WriteResult Reset()
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }

        public WriteResult PowerON()
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }

        public WriteResult PowerOFF(byte Force)
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }
    }
}
