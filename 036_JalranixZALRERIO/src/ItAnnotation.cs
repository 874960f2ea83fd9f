using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

using Jalranix.ZALRERIO.Geometry;

using RalraNia;
using System.Windows.Forms;
using System.IO;


namespace Jalranix.ZALRERIO
{
	#region ItAnnotationTag
	/// <summary>
	/// Implements logic to generate/manage annotation tags
	/// </summary>
	public abstract class ItAnnotation
	{
		#region Variables
		private static readonly string _error = RalraNia.Localisation.Localise("error");

		/// <summary>
		/// document
		/// </summary>
		protected Document m_doc;
		/// <summary>
		/// annotation element
		/// </summary>
		public ElementType elementType { get; set; }
		/// <summary>
		/// annotation tag families
		/// </summary>
		protected Dictionary<ProductType, FamilySymbol> tagSymbols = new Dictionary<ProductType, FamilySymbol>();
		#endregion Variables

		#region Methods
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="doc">Document</param>
		public ItAnnotation(Document doc, ElementType elementType)
		{
			this.elementType = elementType;
			m_doc = doc;
		}

		/// <summary>
		/// abstract method.
		/// </summary>
		/// <param name="instances">list of elements</param>
		/// <returns>Result</returns>
		public abstract ItUpdate.Result createTags(HashSet<ElementId> instances);

		/// <summary>
		/// method that gives the tag symbol name based on product group type.
		/// </summary>
		/// <param name="productType">product group type</param>
		/// <returns>tag symbol</returns>
		protected abstract string getTagSymbolName(ProductType productType);

		/// <summary>
		/// get the family tag based on the product type.
		/// </summary>
		/// <param name="productType">product type element</param>
		/// <returns>family tag element</returns>
		protected FamilySymbol getTagFamily(ProductType productType)
		{
			// Symbols that were found are cached per product type. A failed lookup is not cached,
			// so the next call searches or loads again and may show the messages again.
			if (tagSymbols.TryGetValue(productType, out var tagSymbol))
			{
				return tagSymbol;
			}

			string tagName = getTagSymbolName(productType);
			tagSymbol = loadTagFamily(tagName, productType);
			if (tagSymbol.isNotNull())
			{
				tagSymbols[productType] = tagSymbol;
			}

			return tagSymbol;
		}

		/// <summary>
		/// load family tag.
		/// </summary>
		/// <param name="tagsymbolname">tag name</param>
		/// <param name="prodGrp">product group element</param>
		/// <returns>family tag</returns>
		private FamilySymbol loadTagFamily(string tagsymbolname, ProductType prodGrp)
		{
			FamilySymbol tagSymbol = null;

			// Check if there is an existing tag symbol with the specified name
			FilteredElementCollector collector = new FilteredElementCollector(m_doc);
			collector.WhereElementIsElementType();
			// The category is given as a raw built-in category value and must stay the same in
			// both lookups.
			collector.OfCategory((BuiltInCategory)(-2000268));
			collector.OfClass(typeof(FamilySymbol));

			List<FamilySymbol> targets = collector.ToElements().OfType<FamilySymbol>().ToList();
			// The first symbol with a matching name wins. The family it belongs to is not checked.
			tagSymbol = targets.FirstOrDefault(tag => tag.Name == tagsymbolname);

			if (tagSymbol is null)
			{
				// Try to load the family from the selected path
				string fullPath = Path.Combine(FamiliesProvider.GetFamiliesPath(FamilyGroup.Annotations), tagsymbolname + FamiliesProvider.RevitFamilyExtension);

				try
				{
					// Load the family into the document
					m_doc.LoadFamily(fullPath);

					// The collector is run again after loading, so the newly loaded symbols are
					// included.
					collector = new FilteredElementCollector(m_doc);
					collector.WhereElementIsElementType();
					collector.OfCategory((BuiltInCategory)(-2000268));
					collector.OfClass(typeof(FamilySymbol));

					targets = collector.ToElements().OfType<FamilySymbol>().ToList();
					tagSymbol = targets.FirstOrDefault(tag => tag.Name == tagsymbolname);
				}
				catch (Autodesk.Revit.Exceptions.FileNotFoundException)
				{
					MessageBox.Show(Localisation.LocaliseFormat("errorMessageFamilyFileNotFound", fullPath), _error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
					MessageBox.Show(Localisation.Localise("errorMessageTransactionNotStarted", "messageReasonLoadFamily"), _error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				// If the tag symbol still doesn't exist, show an error message
				if (tagSymbol is null)
				{
					MessageBox.Show(Localisation.LocaliseFormat("errorMessageFamilySymbolNotFound", fullPath, tagsymbolname), _error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return tagSymbol;
		}
		#endregion Methods
	}
	#endregion ItAnnotationTag
}
