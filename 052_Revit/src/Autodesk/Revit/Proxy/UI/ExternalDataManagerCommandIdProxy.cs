/*
 * Identifies an external data manager command by the Guid that GuidEnumProxy holds, built either
 * from a Guid or from a string. Equality compares Guid values. The proxy can also produce a native
 * copy of its id on request.
 */
namespace Autodesk.Revit.Proxy.UI
{
	/// <summary>
	/// Proxy class for ExternalDataManagerCommandId.
	/// </summary>

	internal class ExternalDataManagerCommandIdProxy : global::Autodesk.Revit.Proxy.DB.GuidEnumProxy
	{
		internal unsafe global::ExternalDataManagerCommandId* getNativeObjectAsExternalDataManagerCommandId()
		{
		    // Each call allocates a new native block the size of a Guid and copies Guid into it.
		    // The proxy keeps no reference to the returned pointer.
		    global::ExternalDataManagerCommandId* p = (global::ExternalDataManagerCommandId*)global::Module1.@new((ulong)sizeof(global::System.Guid));
		    *(global::System.Guid*)p = Guid;
		    return p;
		}
		internal ExternalDataManagerCommandIdProxy(string guidString)
		: base(guidString)
		{
		}

		internal ExternalDataManagerCommandIdProxy(global::System.Guid guid)
		: base(guid)
		{
		}

		/// <summary>
		/// Equality operator.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		internal static bool op_Equality(ExternalDataManagerCommandIdProxy first, ExternalDataManagerCommandIdProxy second)
		{
			// Two nulls compare equal and a single null compares unequal. Casting to object keeps
			// these null checks from calling op_Equality again.
			if (null == (object)first)
				return null == (object)second;
			if (null == (object)second)
				return false;

			// Proxies that are both non-null are equal exactly when their Guid values match,
			// whichever constructor built each one.
			return first.Guid.Equals(second.Guid);
		}

		/// <summary>
		/// Inequality operator.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		internal static bool op_Inequality(ExternalDataManagerCommandIdProxy first, ExternalDataManagerCommandIdProxy second)
		{
			// Negates (!) the return value from operator==, rather than using the != operator to avoid infinite recursion.
			return !op_Equality(first, second);
		}
	}

}
