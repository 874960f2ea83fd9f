namespace Autodesk.RevitPrecast.ShopDrawing;

using System;
using Autodesk.Revit.DB;

using InternalShopDrawingCreator = Jalranix.ZALRERIO.ShopDrawing.ItCreateShopDrawing;

using IInternalOptions = Jalranix.ZALRERIO.ShopDrawing.IShopDrawingAPIOptions;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ShopDrawing;
using Autodesk.RevitPrecast.Implementations;

/// <summary>
/// Factory class to create shop drawing creators for Revit PRECAST elements
/// </summary>
public static class ShopDrawingCreatorFactory
{
	/// <summary>
	/// Get a shop drawing creator for the given Part
	/// </summary>
	/// <param name="assemblyInstance">
	/// The AssemblyInstance for which a shop drawing should be built.
	/// </param>
	/// <returns>
	/// the shop drawing creator.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="assemblyInstance" /> is <c>null</c>
	/// </exception>
	/// <exception cref="ArgumentException">
	/// <ul>
	/// <li>
	/// <paramref name="assemblyInstance" /> does not represent a valid Revit element
	/// (see <see cref="Element.IsValidObject"/>)
	/// </li>
	/// <li>
	/// <paramref name="assemblyInstance" /> is not a Precast Element of a known type.
	/// </li>
	/// </ul> 
	/// Check the exception message for further details 
	/// </exception>
	public static ShopDrawingCreator Get(AssemblyInstance assemblyInstance)
	{
		// The null check comes before IsValidObject, which would fail on a null reference.
		if (assemblyInstance == null)
		{
			throw new ArgumentNullException(nameof(assemblyInstance));
		}

		// A deleted or otherwise invalid element is rejected before any product type lookup is
		// made.
		if (!assemblyInstance.IsValidObject)
		{
			throw new ArgumentException("AssemblyInstance is not a valid Object", nameof(assemblyInstance));
		}

		InternalShopDrawingCreator creator;

		try
		{
			// Any failure inside the lookup becomes an InvalidOperationException, and the original
			// exception is not attached.
			creator = CreateShopDrawingFactory.getCreator(assemblyInstance.productType(), assemblyInstance);
		}
		catch (Exception ex)
		{
			ex.unused();
			throw new InvalidOperationException("Failed to create a shop drawing creator instance");
		}

		// A null creator with no exception means the product type has no known creator, which is
		// reported as an argument error.
		if (creator == null)
		{
			throw new ArgumentException("AssemblyInstance is not of a known Precast Element Type", nameof(assemblyInstance));
		}
		return new ShopDrawingCreatorImpl(creator, assemblyInstance.Document);
	}

	/// <summary>
	/// Get a "user defined" shop drawing creator for the given Part
	/// </summary>
	/// <param name="assemblyInstance">
	/// The AssemblyInstance for which a shop drawing should be built.
	/// </param>
	/// <returns>
	/// the shop drawing creator.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="assemblyInstance" /> is <c>null</c>
	/// </exception>
	/// <exception cref="ArgumentException">
	/// <ul>
	/// <li>
	/// <paramref name="assemblyInstance" /> does not represent a valid Revit element
	/// (see <see cref="Element.IsValidObject"/>)
	/// </li>
	/// <li>
	/// <paramref name="assemblyInstance" /> is not a Precast Element of a known type and not a user defined assembly.
	/// </li>
	/// </ul> 
	/// Check the exception message for further details 
	/// </exception>
	public static ShopDrawingCreator GetUserDefined(AssemblyInstance assemblyInstance)
	{
		if (assemblyInstance == null)
		{
			throw new ArgumentNullException(nameof(assemblyInstance));
		}

		if (!assemblyInstance.IsValidObject)
		{
			throw new ArgumentException("AssemblyInstance is not a valid Object", nameof(assemblyInstance));
		}

		// Starts as null so that a caught exception and a missing creator both end in the same
		// check below.
		InternalShopDrawingCreator? creator = null;

		try
		{
			// Only the listed exception types are swallowed here; any other exception reaches the
			// caller unchanged.
			creator = CreateShopDrawingFactory.GetForUserDefinedAssembly(assemblyInstance);
		}
		catch (Exception ex)
			when ((ex is Autodesk.Revit.Exceptions.ApplicationException or Jalranix.ZALRERIO.ItException or InvalidOperationException or ArgumentException or NotImplementedException or NullReferenceException or System.IO.InvalidDataException))
		{
			ex.unused();
		}
		
		// Unlike Get, an unknown assembly here gives InvalidOperationException, not
		// ArgumentException.
		if (creator == null)
		{
			throw new InvalidOperationException("Failed to create a shop drawing creator instance");
		}
		
		return new ShopDrawingCreatorImpl(creator, assemblyInstance.Document);
	}

	/// <summary>
	/// Keeps the document so every Create call runs inside an ExternalCommandWrapper for that
	/// document.
	/// </summary>
	private sealed class ShopDrawingCreatorImpl : ShopDrawingCreator
	{
		private Document Document { get; }

		private readonly InternalShopDrawingCreator _creator;
		
		public ShopDrawingCreatorImpl(InternalShopDrawingCreator creator, Document document)
		{
			_creator = creator;
			Document = document;
		}
		
		public override ShopDrawingResults Create(IShopDrawingOptions options, out ElementId createdSheetId)
		{
			// The argument checks run inside the wrapper too, so their exceptions leave through
			// its Dispose.
			using (new ExternalCommandWrapper(Document))
			{
				if (options == null)
				{
					throw new ArgumentNullException(nameof(options));
				}

				// Validation and creation both work on this converted copy, never on the caller's
				// options object.
				var chk = ShopDrawingAPIOptionsImpl.Copy(options, Document);

				if (!_creator.ValidateOptions(chk, out string reason))
				{
					// The validator's reason text becomes the exception message.
					throw new ArgumentException(reason, nameof(options));
				}

				ItShopDrawing.Result result;

				try
				{
					result = _creator.Create(chk, out createdSheetId);
				}
				catch (Exception ex)
					when ((ex is Autodesk.Revit.Exceptions.ApplicationException or Jalranix.ZALRERIO.ItException or InvalidOperationException or ArgumentException or NotImplementedException or NullReferenceException or System.IO.InvalidDataException)) 
				{
					ex.unused();
					// When a listed exception is caught, the out parameter is still set to an
					// invalid id and the result becomes EXCEPTION instead of a throw.
					createdSheetId = ElementId.InvalidElementId;
					result = ItShopDrawing.Result.EXCEPTION;
				}
				
				return EnumUtils.ShopDrawingResultToApi(result);
			}
		}
	}
}
