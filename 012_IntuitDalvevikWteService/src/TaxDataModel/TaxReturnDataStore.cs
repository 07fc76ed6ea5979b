using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// The cloud return store: list, get, save and delete returns.
  /// </summary>
  public interface ITaxReturnDataStore
  {
    Task<ListTaxReturnsResponse> ListTaxReturnsAsync();
    Task<GetTaxReturnResponse> GetTaxReturnAsync(string taxReturnKey);
    Task<TaxReturnInfo> CreateTaxReturnAsync(TaxReturnDocument taxReturnDocument);
    Task<SaveTaxReturnResponse> SaveTaxReturnAsync(TaxReturnDocument taxReturnDocument, string skipVersion);
    Task<bool> DeleteTaxReturnAsync(string taxReturnKey);
  }

  public enum ListTaxReturnsResult
  {
    NoResult,
    Success,
    SUCCESS = Success
  }

  public enum TaxReturnSaveResult
  {
    Failure,
    Success,
    VersionConflict,
    SUCCESS = Success,
    VERSIONCONFLICT = VersionConflict
  }

  public class ListTaxReturnsResponse
  {
    public ListTaxReturnsResult Result { get; set; }
    public IList<TaxReturnInfo> ReturnList { get; set; }
  }

  public class GetTaxReturnResponse
  {
    public ListTaxReturnsResult Result { get; set; }
    public TaxReturnDocument TaxReturnDocument { get; set; }
  }

  public class SaveTaxReturnResponse
  {
    public TaxReturnSaveResult Result { get; set; }
    public TaxReturnInfo ReturnInfo { get; set; }
  }

  /// <summary>
  /// Writes the XML requests of the cloud return store.
  /// </summary>
  internal class TaxReturnDataStoreRequestBuilder
  {
    private const string TaxReturnNamespace = "http://cfp.intuit.com/service/taxreturn";

    public string BuildListReturnsRequestPayload()
    {
      return Serialize(new ListReturnsRequest { applicationId = DataStoreConstants.DefaultAppID });
    }

    public string BuildGetReturnRequestPayload(string taxReturnKey)
    {
      return Serialize(new GetReturnRequest { taxDocumentId = taxReturnKey });
    }

    public string BuildPutReturnRequestPayload(TaxReturnDocument taxReturnDocument, string skipVersion)
    {
      return Serialize(new PutReturnRequest
      {
        documentInformation = DataStoreUtils.ConvertToDocumentInformation(taxReturnDocument.TaxReturnInfo),
        document = Encoding.UTF8.GetBytes(taxReturnDocument.TaxMLData ?? string.Empty),
        skipVersion = string.IsNullOrEmpty(skipVersion) ? null : skipVersion
      });
    }

    public string BuildDeleteReturnRequestPayload(string taxReturnKey)
    {
      return Serialize(new DeleteReturnRequest { taxDocumentId = taxReturnKey });
    }

    /// <summary>
    /// A request goes out only with an endpoint and a payload.
    /// </summary>
    public void ValidateRequest(Endpoint endpoint, string payload)
    {
      if (endpoint == null)
      {
        throw new ArgumentNullException("endpoint", "No endpoint is configured for the cloud return store.");
      }

      if (string.IsNullOrEmpty(payload))
      {
        throw new ArgumentException("The request to the cloud return store is empty.", "payload");
      }
    }

    private static string Serialize<T>(T request)
    {
      using (StringWriter writer = new StringWriter())
      {
        new XmlSerializer(typeof(T), TaxReturnNamespace).Serialize(writer, request);
        return writer.ToString();
      }
    }
  }

  /// <summary>
  /// An error reply of the cloud return store.
  /// </summary>
  public class DataStoreException : Exception
  {
    public DataStoreException(ErrorResponse errorResponse, string message)
      : base(message)
    {
      ErrorResponse = errorResponse;
    }

    public ErrorResponse ErrorResponse { get; private set; }
  }

  /// <summary>
  /// The store refused the user's sign-in or access to the return.
  /// </summary>
  public class AuthenticationDataStoreException : DataStoreException
  {
    public AuthenticationDataStoreException(ErrorResponse errorResponse, string message) : base(errorResponse, message) { }
  }

  /// <summary>
  /// The cloud holds another version of the return than the one saved.
  /// </summary>
  public class VersionConflictException : DataStoreException
  {
    public VersionConflictException(ErrorResponse errorResponse, string message) : base(errorResponse, message) { }
  }

  /// <summary>
  /// The store found the request malformed.
  /// </summary>
  public class BadRequestException : DataStoreException
  {
    public BadRequestException(ErrorResponse errorResponse, string message) : base(errorResponse, message) { }
  }

  /// <summary>
  /// The user's cloud access has run out.
  /// </summary>
  public class EntitlementRuleException : DataStoreException
  {
    public EntitlementRuleException(ErrorResponse errorResponse, string message) : base(errorResponse, message) { }
  }
}
