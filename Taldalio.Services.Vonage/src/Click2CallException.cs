/*
 * Carries an optional service error code with the message; the message-only constructor leaves
 * ErrorCode null, while the parameterless one keeps it empty.
 */
using Taldalio.Services.Vonage.Properties;

namespace Taldalio.Services.Vonage
{
	public class Click2CallException : System.Exception
	{
		private string _errorCode = string.Empty;
		internal Click2CallException() : base(Resources.VONAGE_NO_RESULT_MSG) { }
		internal Click2CallException(string message) : this(null, message) { }
		internal Click2CallException(string errorCode, string message) : base(message) 
		{
			this._errorCode = errorCode;
		}
		public string ErrorCode { get { return _errorCode; } }
	}
}
