/*
 * Holds the user's description, two question answers and email, each starting empty, and renders
 * them as report text.
 */
namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for UserInfo.
	/// </summary>
	public class UserInfo
	{
		public UserInfo()
		{
		}
		private string mDescription = "";
		public string Description{
			get{return mDescription;}
			set{mDescription = value;}
		}
		private string mQuestion1Answer = "";
		public string Question1Answer{
			get{return mQuestion1Answer;}
			set{mQuestion1Answer = value;}
		}
		private string mQuestion2Answer = "";
		public string Question2Answer{
			get{return mQuestion2Answer;}
			set{mQuestion2Answer = value;}
		}
		private string mEmail = "";
		public string Email{
			get{return mEmail;}
			set{mEmail = value;}
		}
		public string UserDetails{
			get{
				// Returns empty only when all four fields equal the empty string. Otherwise all
				// four lines are written, blank ones included, and a null field counts as filled.
				if (mEmail == "" && mDescription == "" 
					&& mQuestion1Answer == "" 
					&& mQuestion2Answer == "")
					return "";

				string user = "Email = " + mEmail + "\r\n";
				user += "Description = " + mDescription + "\r\n";
				user += "Question1Answer = " + mQuestion1Answer + "\r\n";
				user += "Question2Answer = " + mQuestion2Answer + "\r\n";
				return user;
			}
		}

	}
}
