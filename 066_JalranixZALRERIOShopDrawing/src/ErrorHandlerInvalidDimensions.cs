/*
 * A single shared failure preprocessor clears invalid dimension references by deleting the
 * dimensions. When resolution is permitted, it resolves the first such failure that offers
 * deletion and requests a commit. Otherwise, it lets failure processing continue unchanged.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Extensions;

namespace Jalranix.ZALRERIO.ShopDrawing
{
	public class ErrorHandlerInvalidDimensions : IFailuresPreprocessor
	{
		private ErrorHandlerInvalidDimensions() { }


		private static readonly ErrorHandlerInvalidDimensions TheHandlerInvalidDimensions = new ErrorHandlerInvalidDimensions();
		public static ErrorHandlerInvalidDimensions instance
		{
			get
			{
				return TheHandlerInvalidDimensions;
			}
		}



		public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
		{
			// A null accessor, or one that doesn't permit resolution, returns Continue without
			// inspecting messages.
			if(failuresAccessor?.IsFailureResolutionPermitted() is not true)
			{
				return FailureProcessingResult.Continue;
			}

			IList<FailureMessageAccessor> failureMessages = failuresAccessor.GetFailureMessages();
			
			// Only the first matching failure is resolved because the method returns at once. Any
			// other failures are left to normal processing.
			foreach(FailureMessageAccessor failure in failureMessages)
			{
				if(failure.GetFailureDefinitionId() == BuiltInFailures.DimensionFailures.DimensionReferencesInvalid
					&& failure.HasResolutionOfType(FailureResolutionType.DeleteElements))
				{
					failure.SetCurrentResolutionType(FailureResolutionType.DeleteElements);
					failuresAccessor.ResolveFailure(failure);
					return FailureProcessingResult.ProceedWithCommit;
				}
			}

			return FailureProcessingResult.Continue;
		}
	}
}
