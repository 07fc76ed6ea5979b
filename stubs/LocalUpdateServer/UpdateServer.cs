// Stand-in for the update server (content delivery network) and the metrics server, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;

namespace LocalUpdateServer
{
	/// <summary>
	/// Serves the delivery target and package xml and the files it holds, by path (case aside); the xml is signed
	/// with the RSA key handed in, named "rsa:{keyId}" as the client's key store knows it. POSTed bodies are kept.
	/// </summary>
	public sealed class UpdateServer : IDisposable
	{
		private readonly Dictionary<string, byte[]> mContent = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> mPosts = new List<string>();
		private readonly HttpListener mListener = new HttpListener();
		private readonly RSA mSigningKey;
		private readonly int mKeyId;
		private readonly Thread mThread;

		public UpdateServer(RSA signingKey, int keyId)
		{
			mSigningKey = signingKey;
			mKeyId = keyId;
			var port = FreePort();
			BaseUri = new Uri("http://127.0.0.1:" + port + "/");
			mListener.Prefixes.Add(BaseUri.ToString());
			mListener.Start();
			mThread = new Thread(Serve) { IsBackground = true };
			mThread.Start();
		}

		public Uri BaseUri { get; private set; }

		/// <summary>Bodies of the POST requests received so far, as UTF-8 text.</summary>
		public IList<string> Posts
		{
			get { lock (mPosts) return mPosts.ToArray(); }
		}

		/// <summary>Holds the xml at the path, signed; returns the signed text.</summary>
		public string PutSignedXml(string path, string xml)
		{
			var signed = SignXml(xml);
			PutFile(path, Encoding.UTF8.GetBytes(signed));
			return signed;
		}

		public void PutFile(string path, byte[] content)
		{
			lock (mContent) mContent[path.TrimStart('/')] = content;
		}

		/// <summary>Base64 RSA signature of the content's SHA-256 hash, as a file reference carries it.</summary>
		public string SignFile(byte[] content)
		{
			using (var sha256 = SHA256.Create())
			{
				return Convert.ToBase64String(mSigningKey.SignHash(sha256.ComputeHash(content), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
			}
		}

		/// <summary>Enveloped xml signature (RSA-SHA256) with the key's name in KeyInfo.</summary>
		public string SignXml(string xml)
		{
			var document = new XmlDocument { PreserveWhitespace = true };
			document.LoadXml(xml);
			var signedXml = new SignedXml(document) { SigningKey = mSigningKey };
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
			var reference = new Reference(string.Empty) { DigestMethod = SignedXml.XmlDsigSHA256Url };
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			signedXml.AddReference(reference);
			var keyInfo = new KeyInfo();
			keyInfo.AddClause(new KeyInfoName("rsa:" + mKeyId));
			signedXml.KeyInfo = keyInfo;
			signedXml.ComputeSignature();
			document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
			return document.OuterXml;
		}

		private void Serve()
		{
			while (mListener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = mListener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				try
				{
					Answer(context);
				}
				catch (Exception)
				{
					context.Response.Abort();
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			var response = context.Response;
			if (context.Request.HttpMethod == "POST")
			{
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					lock (mPosts) mPosts.Add(reader.ReadToEnd());
				}

				WriteBody(response, Encoding.UTF8.GetBytes("<Result>OK</Result>"));
				return;
			}

			byte[] content;
			lock (mContent) mContent.TryGetValue(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'), out content);
			if (content == null)
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}

			WriteBody(response, content);
		}

		private static void WriteBody(HttpListenerResponse response, byte[] body)
		{
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			mListener.Close();
		}
	}
}
