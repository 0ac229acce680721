using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services
{
	/// <summary>
	/// Proxy of the bug-report web service: "bugs" under the base address in the environment
	/// variable POWERBLOG_SERVICES_URL (default http://127.0.0.1:8089/).
	/// </summary>
	[WebServiceBinding(Name = "bugsSoap", Namespace = "urn:PowerBlogServices")]
	public class bugs : SoapHttpClientProtocol
	{
		public bugs()
		{
			string baseUrl = Environment.GetEnvironmentVariable("POWERBLOG_SERVICES_URL");
			if (baseUrl == null || baseUrl == "")
				baseUrl = "http://127.0.0.1:8089/";
			this.Url = baseUrl.TrimEnd('/') + "/bugs";
		}

		/// <summary>
		/// Posts a report and returns the address of the page showing it.
		/// </summary>
		[SoapDocumentMethod("urn:PowerBlogServices/ReportBug", RequestNamespace = "urn:PowerBlogServices", ResponseNamespace = "urn:PowerBlogServices", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string ReportBug(string email, string name, string shortDesc, string longDesc, string steps, string log, byte[] screenshotPng)
		{
			object[] results = this.Invoke("ReportBug", new object[] {email, name, shortDesc, longDesc, steps, log, screenshotPng});
			return (string)results[0];
		}
	}
}
