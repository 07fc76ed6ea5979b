/*
 * Plain data holder that pairs an index and a model type id with an offering code and a property
 * type descriptor. Every property simply gets or sets its own field, with no checks, so nulls and
 * any integer values are stored as given.
 */
using System;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
	public class PropertyTypeIndexEntry
	{
		public PropertyTypeIndexEntry()
		{}

		private int mIndex;
		public int Index
		{
			get
			{
				return mIndex;
			}
			set
			{
				mIndex = value;
			}
		}

		private int mModelTypeId;
		public int ModelTypeId
		{
			get
			{
				return mModelTypeId;
			}
			set
			{
				mModelTypeId = value;
			}
		}

		private string mOfferingCode;
		public string OfferingCode
		{
			get
			{
				return mOfferingCode;
			}
			set
			{
				mOfferingCode = value;
			}
		}

		private PropertyTypeDescriptor mDescriptor;
		public PropertyTypeDescriptor PropertyDescriptor
		{
			get
			{
				return mDescriptor;
			}
			set
			{
				mDescriptor = value;
			}
		}
	}
}
