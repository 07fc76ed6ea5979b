/*
 * Pairs a ViewContext with a CavView; the constructor stores both arguments, and either can be
 * replaced later.
 */
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data
{
	public class CavViewInfo
	{
		private ViewContext myViewContext;
		private CavView myCavView;

		public ViewContext ViewContext
		{
			get { return myViewContext; }
			set { myViewContext = value; }
		}

		public CavView CavView
		{
			get { return myCavView; }
			set { myCavView = value; }
		}

		/// <summary>
		/// Neither argument is checked for null.
		/// </summary>
		public CavViewInfo(ViewContext viewContext, CavView cavView)
		{
			this.ViewContext = viewContext;
			this.CavView = cavView;
		}
	}
}
