/*
 * Pairs a Part with its ItBase data and gives the pair identity by the part's ElementId. Equals,
 * the == and != operators and GetHashCode compare or hash only mPart.Id, so two wrappers around
 * the same part are equal whatever data they hold. That makes them usable as hash set members or
 * dictionary keys.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab
{
	/// <summary>
	/// All supplementary data (equipment, properties) regarding a specific Part element.
	/// </summary>
	/// <remarks>It may change as part element.</remarks>
	public class ItPartdata
	{
		private readonly Part mPart;
		private readonly ItBase mData;

		public Part part => mPart;
		public ItBase data => mData;

		public ItPartdata(Part part, ItBase data)
		{
			mPart = part;
			mData = data;
		}

		public bool Equals(ItPartdata other)
		{
			if (other == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, other))
			{
				return true;
			}
			return other.mPart.Id == mPart.Id;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			// An exact type check, so an instance of a derived type never equals an ItPartdata.
			if (obj.GetType() != typeof(ItPartdata))
			{
				return false;
			}
			return (Equals((ItPartdata)obj));
		}

		public override int GetHashCode()
		{
			return mPart.Id.GetHashCode();
		}

		public static bool operator ==(ItPartdata left, ItPartdata right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ItPartdata left, ItPartdata right)
		{
			return !object.Equals(left, right);
		}
	}
}
