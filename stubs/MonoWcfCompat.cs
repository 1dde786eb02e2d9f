// Stand-in for two things that IIS and .NET's WCF do and Mono's WCF lacks, registered in
// src/Web.config as the endpoint behavior extension "monoWcfCompat", after <webHttp/>:
// ASP.NET compatibility mode (HttpContext.Current set while an operation runs), and a wrapped
// JSON request body read once for all of an operation's parameters.
using System;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;
using System.Xml;

namespace Stubs
{
    public class MonoWcfCompatElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(MonoWcfCompat); }
        }

        protected override object CreateBehavior()
        {
            return new MonoWcfCompat();
        }
    }

    public class MonoWcfCompat : IEndpointBehavior, ICallContextInitializer
    {
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (OperationDescription description in endpoint.Contract.Operations)
            {
                DispatchOperation operation = endpointDispatcher.DispatchRuntime.Operations[description.Name];
                operation.CallContextInitializers.Add(this);
                operation.Formatter = new WrappedBodyFormatter(operation.Formatter, description.SyncMethod.GetParameters());
            }
        }

        /// <summary>
        /// Mono's HttpRequestContext (internal) holds the request's HttpContext as Context.Source.
        /// </summary>
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            object request = OperationContext.Current.RequestContext;
            object info = request.GetType().GetProperty("Context").GetValue(request, null);
            HttpContext.Current = (HttpContext)info.GetType().GetProperty("Source").GetValue(info, null);
            return null;
        }

        public void AfterInvoke(object correlationState)
        {
            HttpContext.Current = null;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    public class WrappedBodyFormatter : IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter inner;
        private readonly ParameterInfo[] parameterInfos;

        public WrappedBodyFormatter(IDispatchMessageFormatter inner, ParameterInfo[] parameterInfos)
        {
            this.inner = inner;
            this.parameterInfos = parameterInfos;
        }

        /// <summary>
        /// The body's root element holds one child element per JSON property; each fills the
        /// parameter of the same name, and a parameter absent from the body keeps its default.
        /// </summary>
        public void DeserializeRequest(Message message, object[] parameters)
        {
            if (parameters.Length == 0)
            {
                return;
            }
            XmlDictionaryReader reader = message.GetReaderAtBodyContents();
            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                ParameterInfo p = Array.Find(parameterInfos, x => x.Name == reader.LocalName);
                if (p == null)
                {
                    reader.Skip();
                    continue;
                }
                parameters[p.Position] = new DataContractJsonSerializer(p.ParameterType, p.Name).ReadObject(reader);
            }
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            return inner.SerializeReply(messageVersion, parameters, result);
        }
    }
}
