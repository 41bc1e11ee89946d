// Stand-in for eBay's servers (api.ebay.com, svcs.ebay.com, signin.ebay.com and their sandboxes),
// which can't be had here: an HttpListener on 127.0.0.1 that answers the Trading API's and the SOA
// services' SOAP calls, the sign-in page, the OAuth token endpoint and the REST calls that
// eBayAPIManagerType uses, doing the work on in-memory state that starts from a data file
// (eBayServerDataType). Tests and the example start it in-process and point eBayAPISettingsType at
// it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    /// <summary>
    /// The eBay stand-in server. A request is routed by what eBay routes it by: a Trading call by its
    /// callname query parameter (or X-EBAY-API-CALL-NAME), a SOA call by X-EBAY-SOA-OPERATION-NAME,
    /// anything else by its method and path (the REST calls). A SOAP call is answered by the method
    /// of this class named after the call, which takes the proxy's request type and a
    /// CallContextType and returns the proxy's response type; so a call is added by adding such a
    /// method in a partial file.
    /// </summary>
    public partial class eBayServerStandIn : IDisposable
    {
        public const string eBayNamespace = "urn:ebay:apis:eBLBaseComponents";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// The SOAP handlers by call name: every method whose parameters are a proxy request (a type
        /// of an eBayAPIManager.* namespace) and a CallContextType.
        /// </summary>
        private static readonly Dictionary<string, MethodInfo> soapHandlers = typeof(eBayServerStandIn)
            .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(method => method.GetParameters().Length == 2
                && (method.GetParameters()[0].ParameterType.Namespace ?? "").StartsWith("eBayAPIManager.")
                && method.GetParameters()[1].ParameterType == typeof(CallContextType))
            .ToDictionary(method => method.Name);

        private static readonly ConcurrentDictionary<string, XmlSerializer> serializers = new ConcurrentDictionary<string, XmlSerializer>();

        private readonly int _requestedPort;
        private HttpListener _listener;
        private Thread _listenerThread;

        /// <summary>
        /// Loads the data file; Start opens the port.
        /// </summary>
        /// <param name="dataFileName">the eBayServerDataType XML file</param>
        /// <param name="port">the port to listen on; 0 picks a free one</param>
        public eBayServerStandIn(string dataFileName, int port = 0)
        {
            Data = eBayServerDataType.Load(dataFileName);
            _requestedPort = port;
            LoadTokens();
        }

        /// <summary>
        /// What the data file held, and what the calls have changed in it since.
        /// </summary>
        public eBayServerDataType Data { get; }

        public int Port { get; private set; }

        /// <summary>
        /// http://127.0.0.1:PORT/, the address of the REST calls (eBayAPISettingsType.RestApiBaseAddress).
        /// </summary>
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        /// <summary>
        /// The Trading API's address (eBayAPISettingsType.TradingApiEndPoint).
        /// </summary>
        public string TradingApiEndPoint => BaseUrl + "wsapi";

        /// <summary>
        /// The sign-in page, a string.Format template like ApiNonUIConstants.PROD_SIGNIN_URL ({0} the
        /// RuName, {1} the session id). The user's browser adds userid and pass, as the page's form
        /// would.
        /// </summary>
        public string SignInUrl => BaseUrl + "ws/eBayISAPI.dll?SignIn&RuName={0}&SessID={1}";

        public void Start()
        {
            Port = _requestedPort;
            if (Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _listenerThread = new Thread(Listen) { IsBackground = true, Name = "eBayServerStandIn" };
            _listenerThread.Start();
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }

            _listener.Close();
            _listenerThread.Join();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Answers one request at a time, so the handlers need no locks.
        /// </summary>
        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("eBayServerStandIn: " + ex);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            (int status, string contentType, string text) answer;
            _answerHeaders.Clear();
            string callName = request.QueryString["callname"] ?? request.Headers["X-EBAY-API-CALL-NAME"];
            string soaOperationName = request.Headers["X-EBAY-SOA-OPERATION-NAME"];
            try
            {
                if (callName != null)
                {
                    answer = AnswerSoap(callName, body, request, call => PrepareTradingCall(call, request, callName));
                }
                else if (soaOperationName != null)
                {
                    answer = AnswerSoap(soaOperationName, body, request, call => PrepareSoaCall(call, request));
                }
                else
                {
                    answer = AnswerRest(request, body);
                }
            }
            catch (Exception ex)
            {
                answer = SoapFault(ex.GetBaseException().Message);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer.text);
            context.Response.StatusCode = answer.status;
            context.Response.ContentType = answer.contentType;
            context.Response.Headers.Add(_answerHeaders);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Reads the SOAP request into the handler's request type, lets prepare check and fill the
        /// call's context, runs the handler and answers its response in the same namespace. An
        /// eBayErrorException from either answers the handler's response type with Ack Failure (a
        /// SOA service's with ack Failure and the errorMessage).
        /// </summary>
        private (int, string, string) AnswerSoap(string operationName, string body, HttpListenerRequest request, Action<CallContextType> prepare)
        {
            if (!soapHandlers.TryGetValue(operationName, out MethodInfo handler))
            {
                return SoapFault("Unsupported API call. The API call \"" + operationName + "\" is invalid or not supported in this release.");
            }

            var envelope = new XmlDocument();
            envelope.LoadXml(body);
            var namespaces = new XmlNamespaceManager(envelope.NameTable);
            namespaces.AddNamespace("soap", SoapNamespace);
            XmlElement requestElement = envelope.SelectSingleNode("/soap:Envelope/soap:Body/*", namespaces) as XmlElement;
            XmlElement header = envelope.SelectSingleNode("/soap:Envelope/soap:Header", namespaces) as XmlElement;
            if (requestElement == null)
            {
                return SoapFault("The SOAP body holds no request.");
            }

            object apiRequest = Deserialize(handler.GetParameters()[0].ParameterType, requestElement);
            var call = new CallContextType { SoapHeader = header, Request = request };
            object apiResponse;
            eBayErrorException failure = null;
            try
            {
                prepare(call);
                apiResponse = handler.Invoke(this, new[] { apiRequest, call });
            }
            catch (Exception ex) when (ex.GetBaseException() is eBayErrorException error)
            {
                apiResponse = Activator.CreateInstance(handler.ReturnType);
                failure = error;
            }

            if (!(apiResponse is AbstractResponseType response))
            {
                AcknowledgeSoa(apiResponse, failure);
            }
            else
            {
                if (failure != null)
                {
                    response.Ack = AckCodeType.Failure;
                    response.Errors = new[] { failure.ToErrorType() };
                }
                else if (response.Errors == null)
                {
                    response.Ack = AckCodeType.Success;
                }
                response.AckSpecified = true;
                response.Timestamp = DateTime.UtcNow;
                response.TimestampSpecified = true;
            }

            string responseXml = Serialize(apiResponse, operationName + "Response", requestElement.NamespaceURI);
            return (200, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soapenv:Envelope xmlns:soapenv=\"" + SoapNamespace + "\"><soapenv:Body>"
                + responseXml + "</soapenv:Body></soapenv:Envelope>");
        }

        private static (int, string, string) SoapFault(string message)
        {
            return (500, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soapenv:Envelope xmlns:soapenv=\"" + SoapNamespace + "\"><soapenv:Body><soapenv:Fault>"
                + "<faultcode>soapenv:Server</faultcode><faultstring>" + SecurityElement.Escape(message) + "</faultstring></soapenv:Fault></soapenv:Body></soapenv:Envelope>");
        }

        /// <summary>
        /// The REST calls, by method and path: sign-in and tokens here, the others in AnswerApiCall.
        /// </summary>
        private (int, string, string) AnswerRest(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path == "/identity/v1/oauth2/token")
            {
                return AnswerTokenRequest(request, body);
            }
            if (request.HttpMethod == "GET" && path == "/ws/eBayISAPI.dll")
            {
                return AnswerSignIn(request.QueryString);
            }

            return AnswerApiCall(request, body);
        }

        #region XML

        private static XmlSerializer GetSerializer(Type type, string rootName, string rootNamespace)
        {
            return serializers.GetOrAdd(type.FullName + " " + rootName + " " + rootNamespace,
                key => new XmlSerializer(type, new XmlRootAttribute(rootName) { Namespace = rootNamespace }));
        }

        private static object Deserialize(Type type, XmlElement element)
        {
            using (var reader = new XmlNodeReader(element))
            {
                return GetSerializer(type, element.LocalName, element.NamespaceURI).Deserialize(reader);
            }
        }

        private static string Serialize(object value, string rootName, string rootNamespace)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                GetSerializer(value.GetType(), rootName, rootNamespace).Serialize(writer, value);
            }
            return text.ToString();
        }

        /// <summary>
        /// A deep copy, through the XML the proxy classes read and write.
        /// </summary>
        private static T Clone<T>(T value)
        {
            var document = new XmlDocument();
            document.LoadXml(Serialize(value, "Clone", eBayNamespace));
            return (T)Deserialize(typeof(T), document.DocumentElement);
        }

        #endregion
    }

    /// <summary>
    /// What a handler knows of its call besides the request: the SOAP header, and what the
    /// preparation found (the caller and the site).
    /// </summary>
    public class CallContextType
    {
        public XmlElement SoapHeader { get; set; }

        /// <summary>
        /// The user whose token the call carries; null for the calls made without one.
        /// </summary>
        public UserDataType User { get; set; }

        /// <summary>
        /// The site of the call's siteid.
        /// </summary>
        public SiteDataType Site { get; set; }

        /// <summary>
        /// The HTTP request, for what a handler checks of its headers.
        /// </summary>
        public HttpListenerRequest Request { get; set; }
    }

    /// <summary>
    /// An error as eBay reports it, in the response's Errors with Ack Failure.
    /// </summary>
    public class eBayErrorException : Exception
    {
        public eBayErrorException(string errorCode, string message, params string[] parameters) : base(message)
        {
            ErrorCode = errorCode;
            Parameters = parameters;
        }

        public string ErrorCode { get; }

        /// <summary>
        /// The error's parameters, numbered from 0 in ParamID.
        /// </summary>
        public string[] Parameters { get; }

        /// <summary>
        /// The usual error for a missing or wrong value: "Input data for tag &lt;tag&gt; is invalid or missing."
        /// </summary>
        public static eBayErrorException InvalidInput(string tag, string detail = null)
        {
            return new eBayErrorException("37", "Input data for tag <" + tag + "> is invalid or missing." + (detail == null ? "" : " " + detail), tag);
        }

        public ErrorType ToErrorType()
        {
            return new ErrorType
            {
                ErrorCode = ErrorCode,
                LongMessage = Message,
                SeverityCode = SeverityCodeType.Error,
                SeverityCodeSpecified = true,
                ErrorParameters = Parameters.Length == 0 ? null : Parameters.Select((value, index) => new ErrorParameterType { ParamID = index.ToString(), Value = value }).ToArray()
            };
        }
    }
}
