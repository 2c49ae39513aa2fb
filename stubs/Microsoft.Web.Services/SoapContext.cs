// Stand-in for Web Services Enhancements (WSE), which no registry serves: the SOAP context that
// carries a message's DIME attachments, on the server (HttpSoapContext) and on the client
// (WebServicesClientProtocol).
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Services.Protocols;
using Microsoft.Web.Services.Dime;

namespace Microsoft.Web.Services
{
	/// <summary>
	/// Only the attachments and a table of items are kept; the WSE SoapContext also carries the
	/// message's security, timestamp and routing headers.
	/// </summary>
	public class SoapContext
	{
		private DimeAttachmentCollection m_attachments = new DimeAttachmentCollection();
		private Hashtable m_items = new Hashtable();

		public DimeAttachmentCollection Attachments
		{
			get { return m_attachments; }
		}

		public void Add(string key, object value)
		{
			m_items.Add(key, value);
		}
	}

	/// <summary>
	/// The contexts of the current web request, on the server.
	/// </summary>
	public sealed class HttpSoapContext
	{
		private HttpSoapContext() {}

		public static SoapContext RequestContext
		{
			get { return Get("WSE.RequestContext"); }
		}

		public static SoapContext ResponseContext
		{
			get { return Get("WSE.ResponseContext"); }
		}

		internal static bool HasAttachments(string key)
		{
			SoapContext context = (SoapContext)HttpContext.Current.Items[key];
			return context != null && context.Attachments.Count > 0;
		}

		private static SoapContext Get(string key)
		{
			SoapContext context = (SoapContext)HttpContext.Current.Items[key];
			if (context == null)
			{
				context = new SoapContext();
				HttpContext.Current.Items[key] = context;
			}
			return context;
		}
	}

	/// <summary>
	/// Registered in Web.config: a DIME request reaches the web method as its SOAP envelope, with the
	/// other records in HttpSoapContext.RequestContext; attachments added to the ResponseContext go
	/// back as a DIME response.
	/// </summary>
	public class DimeHttpModule : IHttpModule
	{
		/// <summary>
		/// DIME is unwrapped and wrapped here by an HTTP module around the request and response
		/// streams; WSE does this in its SOAP extension, which is registered in Web.config among
		/// the soapExtensionTypes.
		/// </summary>
		public void Init(HttpApplication application)
		{
			application.BeginRequest += new EventHandler(OnBeginRequest);
			application.PostRequestHandlerExecute += new EventHandler(OnPostRequestHandlerExecute);
		}

		public void Dispose() {}

		private void OnBeginRequest(object sender, EventArgs e)
		{
			HttpRequest request = ((HttpApplication)sender).Request;
			if (DimeMessage.IsDime(request.ContentType))
			{
				request.Filter = new DimeRequestFilter(request.Filter, HttpSoapContext.RequestContext.Attachments);
				request.ContentType = "text/xml; charset=utf-8";
			}
		}

		private void OnPostRequestHandlerExecute(object sender, EventArgs e)
		{
			HttpResponse response = ((HttpApplication)sender).Response;
			if (HttpSoapContext.HasAttachments("WSE.ResponseContext"))
			{
				response.ContentType = DimeMessage.ContentType;
				response.Filter = new DimeResponseFilter(response.Filter, HttpSoapContext.ResponseContext.Attachments);
			}
		}
	}

	/// <summary>
	/// Reads the whole DIME request and gives back its first record.
	/// </summary>
	internal class DimeRequestFilter : MemoryStream
	{
		private Stream m_inner;
		private DimeAttachmentCollection m_attachments;
		private bool m_decoded;

		public DimeRequestFilter(Stream inner, DimeAttachmentCollection attachments)
		{
			m_inner = inner;
			m_attachments = attachments;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (!m_decoded)
			{
				m_decoded = true;
				byte[] envelope = DimeMessage.Read(m_inner, m_attachments);
				Write(envelope, 0, envelope.Length);
				Position = 0;
			}
			return base.Read(buffer, offset, count);
		}
	}

	/// <summary>
	/// Holds the SOAP response and writes it, with the attachments, as one DIME message.
	/// </summary>
	internal class DimeResponseFilter : MemoryStream
	{
		private Stream m_inner;
		private DimeAttachmentCollection m_attachments;

		public DimeResponseFilter(Stream inner, DimeAttachmentCollection attachments)
		{
			m_inner = inner;
			m_attachments = attachments;
		}

		public override void Flush() {}

		public override void Close()
		{
			if (m_inner != null)
			{
				DimeMessage.Write(m_inner, ToArray(), m_attachments);
				m_inner.Flush();
				m_inner.Close();
				m_inner = null;
			}
			base.Close();
		}
	}

	/// <summary>
	/// A SOAP client whose RequestSoapContext attachments go out as DIME, and whose DIME responses
	/// fill ResponseSoapContext.
	/// </summary>
	public class WebServicesClientProtocol : SoapHttpClientProtocol
	{
		private SoapContext m_requestContext = new SoapContext();
		private SoapContext m_responseContext = new SoapContext();

		public SoapContext RequestSoapContext
		{
			get { return m_requestContext; }
		}

		public SoapContext ResponseSoapContext
		{
			get { return m_responseContext; }
		}

		/// <summary>
		/// Only DIME is added to the web request here; the WSE client protocol also runs its
		/// security and routing filters on each message.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri uri)
		{
			return new DimeWebRequest((HttpWebRequest)base.GetWebRequest(uri), this);
		}

		internal void SetResponseSoapContext(SoapContext context)
		{
			m_responseContext = context;
		}
	}

	internal class DimeWebRequest : WebRequest
	{
		private HttpWebRequest m_inner;
		private WebServicesClientProtocol m_client;
		private MemoryStream m_body = new MemoryStream();

		public DimeWebRequest(HttpWebRequest inner, WebServicesClientProtocol client)
		{
			m_inner = inner;
			m_client = client;
		}

		public override string Method
		{
			get { return m_inner.Method; }
			set { m_inner.Method = value; }
		}

		public override WebHeaderCollection Headers
		{
			get { return m_inner.Headers; }
			set { m_inner.Headers = value; }
		}

		public override string ContentType
		{
			get { return m_inner.ContentType; }
			set { m_inner.ContentType = value; }
		}

		public override Uri RequestUri
		{
			get { return m_inner.RequestUri; }
		}

		public override int Timeout
		{
			get { return m_inner.Timeout; }
			set { m_inner.Timeout = value; }
		}

		public override ICredentials Credentials
		{
			get { return m_inner.Credentials; }
			set { m_inner.Credentials = value; }
		}

		public override IWebProxy Proxy
		{
			get { return m_inner.Proxy; }
			set { m_inner.Proxy = value; }
		}

		public override Stream GetRequestStream()
		{
			return m_body;
		}

		public override WebResponse GetResponse()
		{
			byte[] body = m_body.ToArray();
			DimeAttachmentCollection attachments = m_client.RequestSoapContext.Attachments;
			if (attachments.Count > 0)
			{
				MemoryStream dime = new MemoryStream();
				DimeMessage.Write(dime, body, attachments);
				body = dime.ToArray();
				m_inner.ContentType = DimeMessage.ContentType;
			}
			m_inner.ContentLength = body.Length;
			using (Stream s = m_inner.GetRequestStream())
				s.Write(body, 0, body.Length);

			SoapContext responseContext = new SoapContext();
			m_client.SetResponseSoapContext(responseContext);
			WebResponse response = m_inner.GetResponse();
			if (!DimeMessage.IsDime(response.ContentType))
				return response;
			byte[] envelope;
			using (Stream s = response.GetResponseStream())
				envelope = DimeMessage.Read(s, responseContext.Attachments);
			return new DimeWebResponse(response, envelope);
		}
	}

	/// <summary>
	/// The SOAP envelope of a DIME response.
	/// </summary>
	internal class DimeWebResponse : WebResponse
	{
		private WebResponse m_inner;
		private byte[] m_envelope;

		public DimeWebResponse(WebResponse inner, byte[] envelope)
		{
			m_inner = inner;
			m_envelope = envelope;
		}

		public override string ContentType
		{
			get { return "text/xml; charset=utf-8"; }
			set {}
		}

		public override long ContentLength
		{
			get { return m_envelope.Length; }
			set {}
		}

		public override WebHeaderCollection Headers
		{
			get { return m_inner.Headers; }
		}

		public override Uri ResponseUri
		{
			get { return m_inner.ResponseUri; }
		}

		public override Stream GetResponseStream()
		{
			return new MemoryStream(m_envelope);
		}

		public override void Close()
		{
			m_inner.Close();
		}
	}
}
