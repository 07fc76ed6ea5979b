using System;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// A trace message that carries the class and method it was written from, in the form
	/// "\u001fClassName\u001fMethodName\u001fMessage".
	/// </summary>
	public class ExtendedMessage
	{
		private const char constSeparator = '\u001f';

		public ExtendedMessage(string extendedMessage)
		{
			// The limit of four pieces keeps separators inside the text in Message. Piece 0 is the
			// empty text before the leading separator, and a string with fewer separators throws
			// here, so callers check IsExtendedMessage first.
			string[] parts = extendedMessage.Split(new char[] { constSeparator }, 4);
			ClassName = parts[1];
			MethodName = parts[2];
			Message = parts[3];
		}

		public string ClassName { get; private set; }

		public string MethodName { get; private set; }

		public string Message { get; private set; }

		public static bool IsExtendedMessage(string message)
		{
			return message != null && message.Length > 0 && message[0] == constSeparator
				&& message.Split(new char[] { constSeparator }, 4).Length == 4;
		}

		public static string Create(MethodBase method, string message)
		{
			// A null method, or one with no declaring type, gives empty name pieces, because
			// concatenating null adds nothing.
			string className = method != null && method.DeclaringType != null ? method.DeclaringType.FullName : null;
			string methodName = method != null ? method.Name : null;
			return constSeparator + className + constSeparator + methodName + constSeparator + message;
		}
	}
}
