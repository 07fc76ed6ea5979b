using System;

using static Intuit.Dalvevik.Map.ViewModel.MaskBehavior;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
	/// <summary>
	///     Encapsulates logic for authentication model.
	/// </summary>
	public class AuthenticationData
	{
		/// <summary>
		///     Gets or sets the type of the mask.
		/// </summary>
		/// <value>
		///     The type of the mask.
		/// </value>
		public MaskType FieldType;

		/// <summary>
		///     Gets or sets the text.
		/// </summary>
		/// <value>
		///     The text.
		/// </value>
		public String Text { get; set; }
	}
}
