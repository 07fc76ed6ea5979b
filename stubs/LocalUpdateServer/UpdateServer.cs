// Stand-in for the update server (content delivery network) and the metrics server, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using LocalServers;

namespace LocalUpdateServer
{
	/// <summary>
	/// Serves the delivery target and package xml and the files it holds, by path (case aside); the xml is signed
	/// with the RSA key handed in, named "rsa:{keyId}" as the client's key store knows it. POSTed bodies are kept.
	/// </summary>
	public sealed class UpdateServer : LocalHttpServer
	{
		private readonly Dictionary<string, byte[]> mContent = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> mPosts = new List<string>();
		private readonly RSA mSigningKey;
		private readonly int mKeyId;

		public UpdateServer(RSA signingKey, int keyId)
		{
			mSigningKey = signingKey;
			mKeyId = keyId;
			BaseUri = new Uri(BaseUrl);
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

		protected override byte[] Handle(HttpListenerRequest request, byte[] body, out int status, out string contentType)
		{
			status = 200;
			contentType = "text/xml";
			if (request.HttpMethod == "POST")
			{
				lock (mPosts) mPosts.Add(Encoding.UTF8.GetString(body));
				return Encoding.UTF8.GetBytes("<Result>OK</Result>");
			}

			byte[] content;
			lock (mContent) mContent.TryGetValue(Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/'), out content);
			if (content == null)
			{
				status = 404;
				return new byte[0];
			}

			return content;
		}
	}
}
