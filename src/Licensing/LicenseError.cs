/*
 * Defines the licensing client's numeric error codes and a LicenseError value that carries one
 * code, an optional extended code and an optional exception. Every constructor funnels into the
 * three-argument Initialize, so an omitted extended code becomes 0 and an omitted exception stays
 * null. ErrorString turns the main code into fixed English text and appends the exception message.
 * GetWebServiceErrorMessage separately turns an extended code into text. LicenseErrors,
 * LicenseErrorEnum, ErrorCodes and the nested types only alias the same ERROR_ values, so a code
 * compared through any of them equals the main constant.
 */
using System;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// Holds one error result. The only way to change it after construction is the Code setter,
	/// which rewrites the main number and leaves the extended code and the exception untouched.
	/// </summary>
	public class LicenseError
	{
		/// <summary>
		/// Zero means no error. SUCCESS and RESULT_SUCCESS below alias it, so any of the three can
		/// be compared against a result.
		/// </summary>
		public const int ERROR_NONE = 0;
		/// <summary>
		/// By their names, the codes fall into bands: 9001 to 9026 for data, key, crypto and XML
		/// problems, 9100 to 9107 for the web service and transport, 9200 to 9226 for storage,
		/// files, registry and network semaphores, 9300 to 9303 for environment checks, and 9400 to
		/// 9405 for platform failures. These are public const, so callers compile the numbers in,
		/// and changing a value requires rebuilding every dependant.
		/// </summary>
		public const int ERROR_INVALID_DATA = 9001;
		public const int ERROR_INVALID_SERVER_KEY = 9002;
		public const int ERROR_INVALID_CLIENT_KEY = 9003;
		public const int ERROR_DECRYPTION_FAILED = 9004;
		public const int ERROR_VERIFICATION_FAILED = 9005;
		public const int ERROR_ENCRYPTION_FAILED = 9006;
		public const int ERROR_SIGNING_FAILED = 9007;
		public const int ERROR_SESSION_VERIFICATION_FAILED = 9008;
		public const int ERROR_INSTALLATIONID_REQUIRED = 9009;
		public const int ERROR_TRIGGER_CODE_INVALID = 9010;
		public const int ERROR_TRIGGER_CODE_EVENT_DATA_INVALID = 9011;
		public const int ERROR_INVALID_LICENSE_TYPE = 9012;
		public const int ERROR_XML_PARSER_FAILED = 9013;
		public const int ERROR_XML_NODE_MISSING = 9014;
		public const int ERROR_INVALID_ARGUMENTS = 9015;
		public const int ERROR_CONTEXT_INVALID = 9016;
		public const int ERROR_STRING_CONVERSION_FAILED = 9017;
		public const int ERROR_DATETIME_CONVERSION_FAILED = 9018;
		public const int ERROR_PLUS_EVALUATION_WARNING = 9019;
		public const int ERROR_PLUS_EVALUATION_INVALID = 9020;
		public const int ERROR_INVALID_PRODUCTID = 9021;
		public const int ERROR_INVALID_PRODUCTOPTIONID = 9022;
		public const int ERROR_ENVELOPE_TYPE_INVALID = 9023;
		public const int ERROR_INSUFFICIENT_IMAGE_SIZE = 9024;
		public const int ERROR_INVALID_IMAGE = 9025;
		public const int ERROR_INVALID_CONTENT_FORMAT = 9026;
		/// <summary>
		/// The web service band starts at 9100 rather than continuing from 9026, so gaps between
		/// bands are unused numbers that ErrorString reports as "Unknown error."
		/// </summary>
		public const int ERROR_WEBSERVICE_INVALID_CONFIGURATION = 9100;
		public const int ERROR_WEBSERVICE_CALL_FAILED = 9101;
		public const int ERROR_WEBSERVICE_RETURNED_FAILURE = 9102;
		public const int ERROR_REQUIRED_SERVER_VALIDATION_FAILED = 9103;
		public const int ERROR_HTTP_INITIALIZATION_FAILED = 9104;
		public const int ERROR_HTTP_CONNECTION_FAILED = 9105;
		public const int ERROR_HTTP_COULD_NOT_RESOLVE_HOST = 9106;
		public const int ERROR_SSL_FAILED = 9107;
		public const int ERROR_COULD_NOT_LOAD_LICENSE = 9200;
		public const int ERROR_COULD_NOT_SAVE_LICENSE = 9201;
		public const int ERROR_LICENSE_NOT_EFFECTIVE_YET = 9202;
		public const int ERROR_LICENSE_EXPIRED = 9203;
		public const int ERROR_LICENSE_ALIAS_VALIDATION_FAILED = 9204;
		public const int ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH = 9205;
		public const int ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE = 9206;
		public const int ERROR_NETWORK_CERTIFICATE_INVALID_PATH = 9207;
		public const int ERROR_NETWORK_CERTIFICATE_REQUIRED = 9208;
		public const int ERROR_COULD_NOT_DELETE_FILE = 9209;
		public const int ERROR_NETWORK_SEMAPHORE_INVALID_PATH = 9210;
		public const int ERROR_NETWORK_LICENSE_FULL = 9211;
		public const int ERROR_NETWORK_SEMAPHORE_LOCK_FAILED = 9212;
		public const int ERROR_MODULE_NOT_ACTIVE = 9213;
		public const int ERROR_COULD_NOT_OPEN_FILE = 9214;
		public const int ERROR_COULD_NOT_READ_FILE = 9215;
		public const int ERROR_COULD_NOT_WRITE_FILE = 9216;
		public const int ERROR_COULD_NOT_OPEN_REGISTRY_KEY = 9217;
		public const int ERROR_COULD_NOT_READ_REGISTRY_KEY = 9218;
		public const int ERROR_COULD_NOT_WRITE_REGISTRY_KEY = 9219;
		public const int ERROR_IO_OPERATION_FAILED = 9220;
		public const int ERROR_COULD_NOT_READ_PERMISSIONS = 9221;
		public const int ERROR_COULD_NOT_SET_PERMISSIONS = 9222;
		public const int ERROR_SSL_CERTIFICATE_EXPORT_FAILED = 9223;
		public const int ERROR_SSL_CERTIFICATE_UNAVAILABLE = 9224;
		public const int ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE = 9225;
		public const int ERROR_INVALID_ENCRYPTION_VERSION = 9226;
		public const int ERROR_SYSTEM_TIME_VERIFICATION_FAILED = 9300;
		public const int ERROR_SYSTEM_TIME_INVALID = 9301;
		public const int ERROR_VIRTUAL_MACHINE_DETECTED = 9302;
		public const int ERROR_REMOTE_SESSION_DETECTED = 9303;
		public const int ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH = 9400;
		public const int ERROR_PLATFORM_ERROR = 9401;
		public const int ERROR_UNSUPPORTED_OS = 9402;
		public const int ERROR_MEMORY_ALLOCATION = 9403;
		public const int ERROR_LIBRARY_UNAVAILABLE = 9404;
		public const int ERROR_LIBRARY_FUNCTION_UNAVAILABLE = 9405;

		public const int SUCCESS = ERROR_NONE;
		public const int RESULT_SUCCESS = ERROR_NONE;
		/// <summary>
		/// Has the same value, 9302, as ERROR_VIRTUAL_MACHINE_DETECTED. It compares equal to that
		/// code, and ErrorString gives the virtual machine text for it.
		/// </summary>
		public const int RESULT_ERROR_VIRTUAL_MACHINE_NOT_FOUND = ERROR_VIRTUAL_MACHINE_DETECTED;

		/// <summary>
		/// Empty nested class deriving from the top-level LicenseErrors. Its inherited constants
		/// can therefore also be written as LicenseError.LicenseErrors.None and so on.
		/// </summary>
		public class LicenseErrors : com.garravan.Client.Licensing.LicenseErrors
		{
		}

		/// <summary>
		/// Maps certificate-processing names onto the crypto failure codes 9006, 9007 and 9005, so
		/// they match the main constants exactly.
		/// </summary>
		public static class Base64CodeType
		{
			public const int Error_Processing_Cert_Encryption = ERROR_ENCRYPTION_FAILED;
			public const int Error_Processing_Cert_Signature = ERROR_SIGNING_FAILED;
			public const int Error_Verifying_Signature = ERROR_VERIFICATION_FAILED;
		}

		/// <summary>
		/// Main code returned by ErrorNumber, Code, ErrorCode and LicenseErrorEnum alike. This is
		/// the value ErrorString switches on.
		/// </summary>
		private int _ErrorNumber;
		/// <summary>
		/// Secondary code, read by GetWebServiceErrorMessage. It is 0 unless a constructor taking
		/// ExtendedErrorCode was used.
		/// </summary>
		private int _ExtendedErrorCode;
		/// <summary>
		/// Optional cause. Its Message is appended to ErrorString only when the main code is
		/// non-zero.
		/// </summary>
		private Exception _ErrorException;

		/// <summary>
		/// Produces an error value with code 0, extended code 0 and no exception.
		/// </summary>
		public LicenseError()
		{
			Initialize(ERROR_NONE, null);
		}

		public LicenseError(int ErrorNumber)
		{
			Initialize(ErrorNumber, null);
		}

		/// <summary>
		/// Example: new LicenseError(9102, 3234) gives ErrorNumber 9102 and ExtendedErrorNumber
		/// 3234. GetWebServiceErrorMessage on it returns "Semaphore limit reached."
		/// </summary>
		public LicenseError(int ErrorNumber, int ExtendedErrorCode)
		{
			Initialize(ErrorNumber, ExtendedErrorCode, null);
		}

		public LicenseError(int ErrorNumber, Exception ErrorException)
		{
			Initialize(ErrorNumber, ErrorException);
		}

		public LicenseError(int ErrorNumber, int ExtendedErrorCode, Exception ErrorException)
		{
			Initialize(ErrorNumber, ExtendedErrorCode, ErrorException);
		}

		/// <summary>
		/// Two-argument overload used by the constructors without an extended code. It forwards
		/// ERROR_NONE (0) as the extended code.
		/// </summary>
		private void Initialize(int ErrorNumber, Exception ErrorException)
		{
			Initialize(ErrorNumber, ERROR_NONE, ErrorException);
		}

		/// <summary>
		/// The single place all three fields are assigned. Every constructor reaches it, so none
		/// leaves a field at an undefined value.
		/// </summary>
		private void Initialize(int ErrorNumber, int ExtendedErrorCode, Exception ErrorException)
		{
			_ErrorNumber = ErrorNumber;
			_ExtendedErrorCode = ExtendedErrorCode;
			_ErrorException = ErrorException;
		}

		public int ErrorNumber
		{
			get
			{
				return _ErrorNumber;
			}
		}

		/// <summary>
		/// The only writable view of the main code. Setting it changes what ErrorNumber, ErrorCode,
		/// LicenseErrorEnum and ErrorString report, but keeps the extended code and exception from
		/// construction.
		/// </summary>
		public int Code
		{
			get
			{
				return _ErrorNumber;
			}
			set
			{
				_ErrorNumber = value;
			}
		}

		public int ErrorCode
		{
			get
			{
				return _ErrorNumber;
			}
		}

		/// <summary>
		/// Property returning the main number. Within this class the name refers to this property
		/// rather than the static class LicenseErrorEnum at the bottom of the file.
		/// </summary>
		public int LicenseErrorEnum
		{
			get
			{
				return _ErrorNumber;
			}
		}

		/// <summary>
		/// Exposes the field set only through the ExtendedErrorCode constructors. Otherwise it is
		/// 0, which GetWebServiceErrorMessage maps to "Web service error."
		/// </summary>
		public int ExtendedErrorNumber
		{
			get
			{
				return _ExtendedErrorCode;
			}
		}

		/// <summary>
		/// Builds the text on each read from the current main code, then adds the exception
		/// message. Example: new LicenseError(9214, ex) where ex.Message is "Access denied." yields
		/// "Could not open file. Access denied."
		/// </summary>
		public string ErrorString
		{
			get
			{
				string sErrorMessage = "";

				// Cases are not in numeric order; each listed code has its own case. A code added
				// to the constants needs a case here, or it falls through to "Unknown error."
				switch (_ErrorNumber)
				{
					case ERROR_TRIGGER_CODE_INVALID:
						sErrorMessage = "Trigger file provided is invalid.";
						break;
					case ERROR_TRIGGER_CODE_EVENT_DATA_INVALID:
						sErrorMessage = "Trigger file provided is missing some required data.";
						break;
					case ERROR_INVALID_LICENSE_TYPE:
						sErrorMessage = "Requested license type is invalid.";
						break;
					case ERROR_XML_PARSER_FAILED:
						sErrorMessage = "XML parsing failed.";
						break;
					case ERROR_XML_NODE_MISSING:
						sErrorMessage = "Required XML node is missing.";
						break;
					case ERROR_INVALID_ARGUMENTS:
						sErrorMessage = "One or more arguments are invalid.";
						break;
					case ERROR_CONTEXT_INVALID:
						sErrorMessage = "Cannot export context until license is obtained.";
						break;
					case ERROR_STRING_CONVERSION_FAILED:
						sErrorMessage = "Text conversion failed.";
						break;
					case ERROR_DATETIME_CONVERSION_FAILED:
						sErrorMessage = "Date conversion failed.";
						break;
					case ERROR_PLUS_EVALUATION_WARNING:
						sErrorMessage = "PLUS client is in evaluation mode and some attributes were not licensed.";
						break;
					case ERROR_PLUS_EVALUATION_INVALID:
						sErrorMessage = "PLUS client is in evaluation mode and no attributes were licensed.";
						break;
					case ERROR_INVALID_PRODUCTID:
						sErrorMessage = "Client key is not authorized for the provided product";
						break;
					case ERROR_INVALID_PRODUCTOPTIONID:
						sErrorMessage = "Client key is not authorized for the provided option";
						break;
					case ERROR_ENVELOPE_TYPE_INVALID:
						sErrorMessage = "Invalid message type sent to server.";
						break;
					case ERROR_INSUFFICIENT_IMAGE_SIZE:
						sErrorMessage = "Insufficient size for image data.";
						break;
					case ERROR_INVALID_IMAGE:
						sErrorMessage = "Invalid image data.";
						break;
					case ERROR_INVALID_CONTENT_FORMAT:
						sErrorMessage = "Invalid content data format.";
						break;
					case ERROR_WEBSERVICE_INVALID_CONFIGURATION:
						sErrorMessage = "Web service not configured correctly.";
						break;
					case ERROR_WEBSERVICE_CALL_FAILED:
						sErrorMessage = "Web service call failed.";
						break;
					case ERROR_WEBSERVICE_RETURNED_FAILURE:
						sErrorMessage = "Web service call returned a failure.";
						break;
					case ERROR_REQUIRED_SERVER_VALIDATION_FAILED:
						sErrorMessage = "Server validation required but certificate could not be validated with any known path.";
						break;
					case ERROR_HTTP_INITIALIZATION_FAILED:
						sErrorMessage = "HTTP initialization failed.";
						break;
					case ERROR_HTTP_CONNECTION_FAILED:
						sErrorMessage = "Unable to connect to the server.";
						break;
					case ERROR_HTTP_COULD_NOT_RESOLVE_HOST:
						sErrorMessage = "Cannot resolve server hostname.";
						break;
					case ERROR_SSL_FAILED:
						sErrorMessage = "There was an SSL-related error.";
						break;
					case ERROR_COULD_NOT_LOAD_LICENSE:
						sErrorMessage = "Could not load license file.";
						break;
					case ERROR_COULD_NOT_SAVE_LICENSE:
						sErrorMessage = "Could not save license file.";
						break;
					case ERROR_LICENSE_NOT_EFFECTIVE_YET:
						sErrorMessage = "License is not effective yet.";
						break;
					case ERROR_LICENSE_EXPIRED:
						sErrorMessage = "License is expired.";
						break;
					case ERROR_LICENSE_ALIAS_VALIDATION_FAILED:
						sErrorMessage = "License validation failed with alias.";
						break;
					case ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH:
						sErrorMessage = "System time has been changed since last license validation.";
						break;
					case ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE:
						sErrorMessage = "Could not save network certificate file.";
						break;
					case ERROR_NETWORK_CERTIFICATE_INVALID_PATH:
						sErrorMessage = "Invalid path for network certificate file specified.";
						break;
					case ERROR_NETWORK_CERTIFICATE_REQUIRED:
						sErrorMessage = "Network certificate file required.";
						break;
					case ERROR_COULD_NOT_DELETE_FILE:
						sErrorMessage = "Could not delete file.";
						break;
					case ERROR_NETWORK_SEMAPHORE_INVALID_PATH:
						sErrorMessage = "Network semaphore directory invalid.";
						break;
					case ERROR_NETWORK_LICENSE_FULL:
						sErrorMessage = "Network semaphore limit reached.";
						break;
					case ERROR_NETWORK_SEMAPHORE_LOCK_FAILED:
						sErrorMessage = "Network semaphore lock failed.";
						break;
					case ERROR_MODULE_NOT_ACTIVE:
						sErrorMessage = "Module is not currently active.";
						break;
					case ERROR_COULD_NOT_OPEN_FILE:
						sErrorMessage = "Could not open file.";
						break;
					case ERROR_COULD_NOT_READ_FILE:
						sErrorMessage = "Could not read file.";
						break;
					case ERROR_COULD_NOT_WRITE_FILE:
						sErrorMessage = "Could not write file.";
						break;
					case ERROR_COULD_NOT_OPEN_REGISTRY_KEY:
						sErrorMessage = "Could not open registry key.";
						break;
					case ERROR_COULD_NOT_READ_REGISTRY_KEY:
						sErrorMessage = "Could not read registry key.";
						break;
					case ERROR_COULD_NOT_WRITE_REGISTRY_KEY:
						sErrorMessage = "Could not write registry key.";
						break;
					case ERROR_IO_OPERATION_FAILED:
						sErrorMessage = "IO execution error.";
						break;
					case ERROR_COULD_NOT_READ_PERMISSIONS:
						sErrorMessage = "Could not read permissions.";
						break;
					case ERROR_COULD_NOT_SET_PERMISSIONS:
						sErrorMessage = "Could not set permissions.";
						break;
					case ERROR_SSL_CERTIFICATE_EXPORT_FAILED:
						sErrorMessage = "Could not export SSL certificates.";
						break;
					case ERROR_SSL_CERTIFICATE_UNAVAILABLE:
						sErrorMessage = "Could not resolve path to SSL certificates.";
						break;
					case ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE:
						sErrorMessage = "Could not load volume downloadable license.";
						break;
					case ERROR_INVALID_ENCRYPTION_VERSION:
						sErrorMessage = "Invalid data encryption version specified.";
						break;
					case ERROR_SYSTEM_TIME_VERIFICATION_FAILED:
						sErrorMessage = "License validation failed with alias.";
						break;
					case ERROR_SYSTEM_TIME_INVALID:
						sErrorMessage = "System time has been changed since last license validation.";
						break;
					case ERROR_VIRTUAL_MACHINE_DETECTED:
						sErrorMessage = "Not available in a virtual machine.";
						break;
					case ERROR_REMOTE_SESSION_DETECTED:
						sErrorMessage = "Remote session detected.";
						break;
					case ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH:
						sErrorMessage = "License was created with different system identifier options.";
						break;
					case ERROR_PLATFORM_ERROR:
						sErrorMessage = "Platform error.";
						break;
					case ERROR_UNSUPPORTED_OS:
						sErrorMessage = "Unsupported operating system.";
						break;
					case ERROR_MEMORY_ALLOCATION:
						sErrorMessage = "Memory allocation failure.";
						break;
					case ERROR_LIBRARY_UNAVAILABLE:
						sErrorMessage = "Library unavailable.";
						break;
					case ERROR_LIBRARY_FUNCTION_UNAVAILABLE:
						sErrorMessage = "Requested library function unavailable.";
						break;
					case ERROR_INVALID_DATA:
						sErrorMessage = "Invalid data provided.";
						break;
					case ERROR_INVALID_SERVER_KEY:
						sErrorMessage = "Server key is invalid.";
						break;
					case ERROR_INVALID_CLIENT_KEY:
						sErrorMessage = "Client key is invalid.";
						break;
					case ERROR_DECRYPTION_FAILED:
						sErrorMessage = "Decryption error.";
						break;
					case ERROR_VERIFICATION_FAILED:
						sErrorMessage = "Verification error.";
						break;
					case ERROR_ENCRYPTION_FAILED:
						sErrorMessage = "Encryption error.";
						break;
					case ERROR_SIGNING_FAILED:
						sErrorMessage = "Signing error.";
						break;
					case ERROR_SESSION_VERIFICATION_FAILED:
						sErrorMessage = "Session verification failed.";
						break;
					case ERROR_INSTALLATIONID_REQUIRED:
						sErrorMessage = "Client key has InstallationID attribute but none was provided.";
						break;
					// Reached for any number without a case, such as 9027, 9108, or 0 itself. A
					// LicenseError(0) therefore reads "Unknown error." with no exception text.
					default:
						sErrorMessage = "Unknown error.";
						break;
				}

				// Skips the exception text for code 0 even when an exception is held, and skips it
				// when none was given. In that case only the fixed sentence is returned.
				if ((_ErrorNumber != 0) && (_ErrorException != null))
				{
					sErrorMessage += " " + _ErrorException.Message;
				}

				return sErrorMessage;
			}
		}

		public Exception ErrorException
		{
			get
			{
				return _ErrorException;
			}
		}

		/// <summary>
		/// Returns the same text as ErrorString, so string interpolation and logging show the
		/// message plus any exception detail.
		/// </summary>
		public override string ToString()
		{
			return ErrorString;
		}

		/// <summary>
		/// Reads only the extended code of lastError, ignoring its main number. lastError must not
		/// be null, or the property access throws NullReferenceException.
		/// </summary>
		public static string GetWebServiceErrorMessage(LicenseError lastError)
		{
			return GetWebServiceErrorMessage(lastError.ExtendedErrorNumber);
		}

		/// <summary>
		/// Maps extended codes to text independently of any LicenseError instance. This lets
		/// callers that hold only the number still get a message.
		/// </summary>
		public static string GetWebServiceErrorMessage(int extendedErrorCode)
		{
			string sErrorMessage = "";

			// Codes 3212 through 3249 each have a fixed sentence. Anything else goes to the
			// default branch, which splits on 3321.
			switch (extendedErrorCode)
			{
				case 3212:
					sErrorMessage = "Invalid parameter specified."; break;
				case 3213:
					sErrorMessage = "Client key mismatch."; break;
				case 3214:
					sErrorMessage = "Activation ID mismatch."; break;
				case 3215:
					sErrorMessage = "Fingerprint mismatch."; break;
				case 3216:
					sErrorMessage = "Registration object mismatch."; break;
				case 3217:
					sErrorMessage = "Network certificate object mismatch."; break;
				case 3218:
					sErrorMessage = "Ephemeral certificate object mismatch."; break;
				case 3219:
					sErrorMessage = "Semaphore object mismatch."; break;
				case 3220:
					sErrorMessage = "Maintenance object mismatch."; break;
				case 3221:
					sErrorMessage = "Could not obtain database connection."; break;
				case 3222:
					sErrorMessage = "SQL command failed."; break;
				case 3223:
					sErrorMessage = "Expected row was not found."; break;
				case 3224:
					sErrorMessage = "Expected data was not found."; break;
				case 3225:
					sErrorMessage = "Client key error."; break;
				case 3226:
					sErrorMessage = "Activation ID error."; break;
				case 3227:
					sErrorMessage = "Fingerprint not found."; break;
				case 3228:
					sErrorMessage = "Registration object not found."; break;
				case 3229:
					sErrorMessage = "Network certificate object not found."; break;
				case 3230:
					sErrorMessage = "Ephemeral certificate object not found."; break;
				case 3231:
					sErrorMessage = "Semaphore object not found."; break;
				case 3232:
					sErrorMessage = "Maintenance not found."; break;
				case 3233:
					sErrorMessage = "Registration activation code already in use."; break;
				case 3234:
					sErrorMessage = "Semaphore limit reached."; break;
				case 3235:
					sErrorMessage = "Registration limit reached."; break;
				case 3236:
					sErrorMessage = "Semaphore is not available."; break;
				case 3237:
					sErrorMessage = "Registration limit reached."; break;
				case 3238:
					sErrorMessage = "Registration has recent usage that prohibits deactivation."; break;
				case 3239:
					sErrorMessage = "Client key has reached expiration."; break;
				case 3240:
					sErrorMessage = "No authorization specified for Activation ID by client key."; break;
				case 3241:
					sErrorMessage = "License authorization is prohibited."; break;
				case 3242:
					sErrorMessage = "Client key estimated usage reached."; break;
				case 3243:
					sErrorMessage = "License authorization expired."; break;
				case 3244:
					sErrorMessage = "License authorization will expire soon."; break;
				case 3245:
					sErrorMessage = "Assigned client key is suspended or canceled."; break;
				case 3246:
					sErrorMessage = "Assigned license line is suspended or canceled."; break;
				case 3247:
					sErrorMessage = "Assigned order is suspended or canceled."; break;
				case 3248:
					sErrorMessage = "Process-generated certificate cannot be matched to a processed maintenance."; break;
				case 3249:
					sErrorMessage = "Against maintenance domain group limits."; break;
				// Example: 3300 is not listed and is below 3321, so it gives "Web service error."
				// 3321 and every larger value give the domain group conflict text. Negative codes
				// and 0 also land on "Web service error."
				default:
					if (extendedErrorCode >= 3321)
					{
						sErrorMessage = "Domain group activation conflict detected.";
					}
					else
					{
						sErrorMessage = "Web service error.";
					}
					break;
			}

			return sErrorMessage;
		}
	}

	/// <summary>
	/// Alias table whose names resolve to main codes. InvalidResponse, WebServiceError,
	/// InvalidWebServiceResponse and ServerDataError all equal 9102, so code comparing against them
	/// cannot tell those cases apart.
	/// </summary>
	public class LicenseErrors
	{
		public const int None = LicenseError.ERROR_NONE;
		public const int InvalidResponse = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE;
		public const int WebServiceError = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE;
		public const int InvalidWebServiceResponse = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE;
		public const int WebServiceCallFailed = LicenseError.ERROR_WEBSERVICE_CALL_FAILED;
		public const int InvalidSessionCode = LicenseError.ERROR_SESSION_VERIFICATION_FAILED;
		public const int InvalidAuthorKey = LicenseError.ERROR_INVALID_CLIENT_KEY;
		public const int SoftwareTampered = LicenseError.ERROR_PLUS_EVALUATION_INVALID;
		public const int MissingRequiredArgument = LicenseError.ERROR_INVALID_ARGUMENTS;
		public const int ServerDataError = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE;
	}

	/// <summary>
	/// Static alias table sharing its name with the LicenseError.LicenseErrorEnum property.
	/// MissingLastUpdated and LastUpdatedNotCurrent both equal 9205, so they are indistinguishable
	/// once stored in a LicenseError.
	/// </summary>
	public static class LicenseErrorEnum
	{
		public const int None = LicenseError.ERROR_NONE;
		public const int MissingPrivateKey = LicenseError.ERROR_INVALID_CLIENT_KEY;
		public const int NoFile = LicenseError.ERROR_COULD_NOT_OPEN_FILE;
		public const int CheckSumFailed = LicenseError.ERROR_VERIFICATION_FAILED;
		public const int MissingCrtAndPubKey = LicenseError.ERROR_INVALID_SERVER_KEY;
		public const int ReadFailed = LicenseError.ERROR_COULD_NOT_READ_FILE;
		public const int LicenseTamperedWith = LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_FAILED;
		public const int CrcLoadFailed = LicenseError.ERROR_COULD_NOT_LOAD_LICENSE;
		public const int MissingLastUpdated = LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH;
		public const int LastUpdatedNotCurrent = LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH;
		public const int DeleteFailed = LicenseError.ERROR_COULD_NOT_DELETE_FILE;
		public const int WriteFailed = LicenseError.ERROR_COULD_NOT_WRITE_FILE;
	}

	/// <summary>
	/// Another alias table. Here WebServiceError is 9101, whereas LicenseErrors.WebServiceError is
	/// 9102, so the same name means different codes depending on the class used.
	/// </summary>
	public static class ErrorCodes
	{
		public const int _OK = LicenseError.ERROR_NONE;
		public const int PublicKeyNotSetCode = LicenseError.ERROR_INVALID_SERVER_KEY;
		public const int InvalidPrivateKeyCode = LicenseError.ERROR_INVALID_CLIENT_KEY;
		public const int DllNotSetCode = LicenseError.ERROR_MODULE_NOT_ACTIVE;
		public const int FileAccessException = LicenseError.ERROR_COULD_NOT_OPEN_FILE;
		public const int CannotValidateLicenseNotLicensed = LicenseError.ERROR_COULD_NOT_LOAD_LICENSE;
		public const int WebServiceError = LicenseError.ERROR_WEBSERVICE_CALL_FAILED;
		public const int ErrorReadingWebServiceResponse = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE;
		public const int RefreshRequestWithoutInstallationCode = LicenseError.ERROR_INSTALLATIONID_REQUIRED;

		/// <summary>
		/// Returns the main number of error, which must not be null, or the property access throws
		/// NullReferenceException.
		/// </summary>
		public static int GetNumber(LicenseError error)
		{
			return error.ErrorNumber;
		}
	}
}
