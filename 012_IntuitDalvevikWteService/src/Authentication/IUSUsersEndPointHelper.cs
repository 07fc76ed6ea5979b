/*
 * Defines the JSON model for a user's offering attributes and builds a fresh tax-container set
 * holding a random IV and key. OfferingAttribute and EncryptAttribute bind to the
 * "name"/"value"/"namespace" and "offeringAttribute" fields that IUSUsersEndPoint reads and posts.
 * GetTaxContainerOfferingAttribute fills them with base64 text drawn from a cryptographic random
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public class OfferingAttribute
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Value is a list of strings; the tax-container attributes built below put exactly one
        /// base64 entry in it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("value")]
        public List<string> Value { get; set; }

        [Newtonsoft.Json.JsonProperty("namespace")]
        public string Namespace { get; set; }
    }

    public class EncryptAttribute
    {
        [Newtonsoft.Json.JsonProperty("offeringAttribute")]
        public List<OfferingAttribute> OfferingAttribute { get; set; }
    }

    public static class IUSUsersEndPointHelper
    {
        /// <summary>
        /// Namespace and names that tag the two attributes built by
        /// GetTaxContainerOfferingAttribute.
        /// </summary>
        public const string TAX_CONTAINER_OFFERING_ATTRIBUTE_NAMESPACE = "intuit.cg.zipcontainer";
        public const string TAX_CONTAINER_OFFERING_ATTRIBUTE_NAME_IV = "zip.container.document.iv";
        public const string TAX_CONTAINER_OFFERING_ATTRIBUTE_NAME_KEY = "zip.container.document.key";

        /// <summary>
        /// Returns random bytes of length bufferSize
        /// </summary>
        /// <param name="bufferSize"></param>
        /// <returns>byte array</returns>
        private static byte[] GenerateRandomBytes(int bufferSize)
        {
            Logger.Instance().Info("IUSUsersEndPointHelper::GenerateRandomBytes - Generate random bytes");
            byte[] buffer = new byte[bufferSize];
            // The generator is disposed after one fill; a bufferSize of zero returns an empty
            // array.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// Returns initial IV & Key values required to store encrypted data
        /// </summary>
        /// <returns>list of offering attributes - IV & Key</returns>
        public static EncryptAttribute GetTaxContainerOfferingAttribute()
        {
            Logger.Instance().Info("IUSUsersEndPointHelper::GetTaxContainerOfferingAttribute - Get offering attributes");
            // Each call yields a different IV and key rather than reproducing earlier ones.
            return new EncryptAttribute
            {
                OfferingAttribute = new List<OfferingAttribute>
                {
                    new OfferingAttribute
                    {
                        Name = TAX_CONTAINER_OFFERING_ATTRIBUTE_NAME_IV,
                        Namespace = TAX_CONTAINER_OFFERING_ATTRIBUTE_NAMESPACE,
                        Value = new List<string>{ Convert.ToBase64String(GenerateRandomBytes(16)) }
                    },
                    new OfferingAttribute
                    {
                        Name = TAX_CONTAINER_OFFERING_ATTRIBUTE_NAME_KEY,
                        Namespace = TAX_CONTAINER_OFFERING_ATTRIBUTE_NAMESPACE,
                        Value = new List<string>{ Convert.ToBase64String(GenerateRandomBytes(16)) }
                    }
                }
            };
        }
    }
}
