/*
 * Serves a JSON WCF endpoint for one byte of input and one byte of output plus a mode string. Get
 * returns an IOResult, and Set takes a value and a mask and returns the shared WriteResult. Both
 * operations call noCache first.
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
    public interface I_IO
    {
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "Get"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        IOResult Get();

        /// <summary>
        /// The POST body is {"Value":n,"Mask":m}. The 0xFF default is a C# optional-parameter
        /// value, which the compiler inserts only for C# callers that omit Mask.
        /// </summary>
        [OperationContract]

        [WebInvoke(Method = "POST"
            , UriTemplate = "Set"
            , BodyStyle = WebMessageBodyStyle.WrappedRequest
            , ResponseFormat = WebMessageFormat.Json
            , RequestFormat = WebMessageFormat.Json)]
        WriteResult Set(byte Value, byte Mask = 0xFF
            );
    }
    [DataContract]
    public class IOResult
    {
        [DataMember]
        public String Mode { get; set; }
        [DataMember]
        public byte DataIn { get; set; }
        [DataMember]
        public byte DataOut { get; set; }
        [DataMember]
        public String Error { get; set; }
    };

    /// <summary>
    /// Repeats the noCache helper privately rather than sharing Config's.
    /// </summary>
    public class IO : I_IO
    {
        private static void noCache()
        {
            HttpContext.Current.Response.Cache.SetExpires(DateTime.UtcNow.AddMinutes(-1));
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Current.Response.Cache.SetNoStore();
        }

        public IOResult Get()
        {
            noCache();
            IOResult ret = new IOResult();
            // Bytes serialize as JSON numbers, so this reply carries DataIn 166 and DataOut 106.
            ret.DataIn = 0xA6;
            ret.DataOut = 0x6A;
            ret.Mode = "IO";//IO,PC,SIMON, N/A

            return ret;
        }
        public WriteResult Set(byte Value, byte Mask = 0xFF
            )
        {
            noCache();
            WriteResult ret = new WriteResult();
            ret.Result = "OK";
            return ret;
        }
    }
}
