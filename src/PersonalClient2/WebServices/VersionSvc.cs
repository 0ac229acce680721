/*
 * Client for a SOAP version service: the constructor fixes the endpoint, and each method sends one
 * document-literal, wrapped request through SoapHttpClientProtocol.Invoke and casts the first
 * returned value. Calls block until the reply arrives, and the protocol's exceptions surface on
 * network or SOAP faults.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version
{
	/// <summary>
	/// Proxy of the version web service. The service's base address is the environment variable
	/// POWERBLOG_SERVICES_URL (default http://127.0.0.1:8089/); this service is "version" under it.
	/// </summary>
	[WebServiceBinding(Name = "VersionSvcSoap", Namespace = "urn:PowerBlogServices")]
	public class VersionSvc : SoapHttpClientProtocol
	{
		public VersionSvc()
		{
			string baseUrl = Environment.GetEnvironmentVariable("POWERBLOG_SERVICES_URL");
			if (baseUrl == null || baseUrl == "")
				baseUrl = "http://127.0.0.1:8089/";
			this.Url = baseUrl.TrimEnd('/') + "/version";
		}

		[SoapDocumentMethod("urn:PowerBlogServices/isCurrentVersion", RequestNamespace = "urn:PowerBlogServices", ResponseNamespace = "urn:PowerBlogServices", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool isCurrentVersion(string key, string package, string version)
		{
			// Invoke matches this array to the parameters by position, so its order must follow
			// the method signature; the boolean result is unboxed from results[0].
			object[] results = this.Invoke("isCurrentVersion", new object[] {key, package, version});
			return (bool)results[0];
		}

		[SoapDocumentMethod("urn:PowerBlogServices/getCurrentVersion", RequestNamespace = "urn:PowerBlogServices", ResponseNamespace = "urn:PowerBlogServices", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string getCurrentVersion(string key, string package)
		{
			object[] results = this.Invoke("getCurrentVersion", new object[] {key, package});
			return (string)results[0];
		}

		[SoapDocumentMethod("urn:PowerBlogServices/getCurrentDownloadURL", RequestNamespace = "urn:PowerBlogServices", ResponseNamespace = "urn:PowerBlogServices", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string getCurrentDownloadURL(string key, string package)
		{
			object[] results = this.Invoke("getCurrentDownloadURL", new object[] {key, package});
			return (string)results[0];
		}
	}
}
