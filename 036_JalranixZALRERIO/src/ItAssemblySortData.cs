using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
	#region ItAssemblySortData
	/// <summary>
	/// Class with sorting criterias for assemblies.
	/// </summary>
	public class ItAssemblySortData : IEquatable<ItAssemblySortData>
	{
		#region Variables
		/// <summary>
		/// Location of assembly
		/// </summary>
		public ItGePoint3d location { private set; get; }

		/// <summary>
		/// Id of assembly
		/// </summary>
		public ElementId assemblyId { private set; get; }

		/// <summary>
		/// Id of assembly type
		/// </summary>
		public ElementId assemblyTypeId { private set; get; }

		/// <summary>
		/// uid of the main component in the assembly
		/// </summary>
		public string mainComponentUId { private set; get; }

		/// <summary>
		/// ecs of the original instance
		/// </summary>
		public ItGeMatrix3d ecs { private set; get; }

		/// <summary>
		/// Main element of assembly
		/// </summary>
		public Element mainElement { private set; get; }

		/// <summary>
		/// Position part of pos code for this assembly
		/// </summary>
		public int posNr { get; set; }

		/// <summary>
		/// Product part of pos code for this assembly
		/// </summary>
		public int prodNr { get; set; }

		/// <summary>
		/// Assembly data
		/// </summary>
		public ItAssembly data { get; set; }

		/// <summary>
		/// Level
		/// </summary>
		public Level level { get; private set; }
		#endregion Variables

		#region Methods
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="location">Location</param>
		/// <param name="assemblyId">Assembly Id</param>
		/// <param name="assemblyTypeId">Assembly Type Id</param>
		/// <param name="mainComponentUId">Id of the main component in the assembly</param>
		/// <param name="ecs">ecs of the original instance</param>
		/// <param name="itAssembly">Assembly data</param>
		/// <param name="mainElement">Main element</param>
		/// <param name="level">Level element</param>
		public ItAssemblySortData(ItGePoint3d location, ElementId assemblyId, ElementId assemblyTypeId, string mainComponentUId, ItGeMatrix3d ecs, Element mainElement, ItAssembly itAssembly, Level level)
		{
			this.location = location;
			this.assemblyId = assemblyId;
			this.assemblyTypeId = assemblyTypeId;
			this.mainComponentUId = mainComponentUId;
			this.ecs = ecs;
			this.mainElement = mainElement;
			this.data = itAssembly;
			this.level = level;
		}

		/// <summary>
		/// Compare assemblies by their X location from min to max
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpXMinMax()
		{
			// The comparers below compare raw coordinates with no tolerance. Nearly equal values
			// still sort by their exact order.
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return leftSide.location.x.CompareTo(rightSide.location.x);
			});
		}

		/// <summary>
		/// Compare assemblies by their X location from max to min
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpXMaxMin()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return rightSide.location.x.CompareTo(leftSide.location.x);
			});
		}

		/// <summary>
		/// Compare assemblies by their Y location from min to max
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpYMinMax()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return leftSide.location.y.CompareTo(rightSide.location.y);
			});
		}

		/// <summary>
		/// Compare assemblies by their Y location from max to min
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpYMaxMin()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return rightSide.location.y.CompareTo(leftSide.location.y);
			});
		}

		/// <summary>
		/// Compare assemblies by their Z location from min to max
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpZMinMax()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return leftSide.location.z.CompareTo(rightSide.location.z);
			});
		}

		/// <summary>
		/// Compare assemblies by their Z location from max to min
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpZMaxMin()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				return rightSide.location.z.CompareTo(leftSide.location.z);
			});
		}

		/// <summary>
		/// Compare assemblies by their projection length along a vector
		/// </summary>
		/// <param name="vector">Vector to project the lenght on</param>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpVector(ItGeVector3d vector)
		{
			ItGeVector3d vec = new ItGeVector3d(vector);
			return ItComparerFactory.getComparer<ItAssemblySortData>((leftSide, rightSide) =>
			{
				// The left and right sides are swapped here, so assemblies with the largest
				// projection onto the vector come first. The vector is copied when the comparer is
				// created.
				return rightSide.location.asVector().projectLength(vec).CompareTo(leftSide.location.asVector().projectLength(vec));
			});
		}

		/// <summary>
		/// Compare assemblies by level.
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> cmpLevel()
		{
			return ItComparerFactory.getComparer<ItAssemblySortData>((left, right) =>
			{
				// Every item must have a level; a null level throws during sorting.
				return left.level.Elevation.CompareTo(right.level.Elevation);
			});
		}

		/// <summary>
		/// Default combined comparer, by levels, then X, then Y coordinates.
		/// </summary>
		/// <returns></returns>
		public static IComparer<ItAssemblySortData> getComparer()
		{
			// Items are ordered by level elevation. Ties are broken by X and then by Y, both
			// ascending. Z and the assembly id are not used, so two items in the same place
			// compare as equal.
			IComparer<ItAssemblySortData> cmp = ItAssemblySortData.cmpLevel();
			cmp = cmp.then(ItAssemblySortData.cmpXMinMax());
			cmp = cmp.then(ItAssemblySortData.cmpYMinMax());
			return cmp;
		}

		/// <summary>
		/// Indicates whether this assembly is equal to the assembly.
		/// </summary>
		/// <param name="obj">Object to compare equality to this assembly.</param>
		/// <returns>True if the assembly is equal to this assembly, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// The exact type must match, so an instance of a subclass never equals an instance of
			// this class.
			if (obj.GetType() != typeof(ItAssemblySortData))
			{
				return false;
			}
			return Equals((ItAssemblySortData)obj);
		}

		/// <summary>
		/// Indicates whether this assembly is equal to the assembly.
		/// </summary>
		/// <param name="other">Assembly to compare equality to this assembly.</param>
		/// <returns>True if the assembly is equal to this assembly, otherwise false.</returns>
		public bool Equals(ItAssemblySortData other)
		{
			if (other == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Equality depends only on the assembly id. Location, level and numbers are ignored,
			// so this agrees with GetHashCode.
			return object.Equals(other.assemblyId, assemblyId);
		}

		/// <summary>
		/// Method for getting a hash code not going to be changed while the object lives.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			//Any instance variable not going to be changed while my object lives 
			//can be used here, you are using your Unique ID here as this is not going 
			//to be changed while the object exists.
			return assemblyId != null
				? assemblyId.GetHashCode()
				: 0;
		}

		/// <summary>
		/// Compares two assemblies by their linear equality
		/// </summary>
		/// <param name="left">Left side</param>
		/// <param name="right">Right side</param>
		/// <returns>True if equals, false if not</returns>
		public static bool operator ==(ItAssemblySortData left, ItAssemblySortData right)
		{
			// object.Equals handles nulls and then calls the overridden Equals, so two nulls are
			// equal and one null is not.
			return object.Equals(left, right);
		}

		/// <summary>
		/// Compares two assemblies by their linear equality
		/// </summary>
		/// <param name="left">Left side</param>
		/// <param name="right">Right side</param>
		/// <returns>False if equals, true if not</returns>
		public static bool operator !=(ItAssemblySortData left, ItAssemblySortData right)
		{
			return !object.Equals(left, right);
		}
		#endregion Methods
	}
	#endregion
}
