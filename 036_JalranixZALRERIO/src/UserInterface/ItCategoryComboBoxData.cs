using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.UserInterface
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    #region Classes
    /// <remarks>
    /// Built from the AnnotationType nodes of the annotation types configuration file.
    /// For each node, the matching category or element type of the document is resolved,
    /// together with the family, family type, annotation family, annotation family type
    /// and dimension line description given in the node.
    /// </remarks>
    public class ItCategoryComboBoxData: IEquatable<ItCategoryComboBoxData>, IComparable<ItCategoryComboBoxData>
    {
        #region Xml data nodes
        /// <summary>master node in the configuration xml file for the Revit annotation types</summary>
        public static readonly string entryDescriptionNode = "AnnotationType";
        /// <summary>child node in the configuration xml file that holds the description Format 
        /// for the dimension lines: the {0} will first be replaced with the element id, then 
        /// the {1} will be replaced by the value in the comboboc.</summary>
        public static readonly string entryDimensionNode = "DimensionlineAnnotationType";

        /// <summary> child node in the configuration xml file that holds the description Format 
        /// for the dimension lines: the {0} will first be replaced with the element id, then 
        /// the {1} will be replaced by the value in the comboboc.</summary>
        public static readonly string dimensionDescription = "DimensionlineAnnotation";
        /// <summary>child node in the configuration xml file that holds the category of item 
        /// used for the annotation.  For example Title Blocks.</summary>
        public static readonly string categoryNode = "Category";
        /// <summary>child node in the configuration xml file that holds the family of item 
        /// used for the annotation</summary>
        public static readonly string familyNode = "Family";
        /// <summary>child node in the configuration xml file that holds the family type of item 
        /// used for the annotation</summary>
        public static readonly string familyTypeNode = "FamilyType";

        /// <summary>child node in the configuration xml file that holds the family name of item 
        /// used for the annotation.  For example title blocks.</summary>
        public static readonly string annotationFamily = "AnnotationFamily";
        /// <summary> child node in the configuration xml file that holds the family type name of item 
        /// used for the annotation. For example A1 metric. </summary>
        public static readonly string annotationFamilyType = "AnnotationFamilyType";
        #endregion

        /// <summary>Category or element type id</summary>
        public ElementId id { get; set; }

        /// <summary>Element category</summary>
        public Category category { get; set; }

        /// <summary>Built-in type</summary>
        public BuiltInCategory builtIn { get; private set; }

        /// <summary>Element type</summary>
        public ElementType elementType { get; set; }

        /// <summary>Family</summary>
        public List<Family> families { get; set; }

        /// <summary>Family name</summary>
        public string familyName { get; set; }

        /// <summary>Family type name</summary>
        public string familySymbolName { get; set; }

        /// <summary>Annotation family name</summary>
        public string annotationFamilyName { get; set; }

        /// <summary>Annotation family type name</summary>
        public string annotationFamilyTypeName { get; set; }


        /// <summary>
        /// Empty, not null, when createCategoryDataForNode finds no DimensionlineAnnotation node.
        /// TryGetDimLineDescription returns it as an override.
        /// </summary>
        public string dimensionLineDescription { get; set; }
        /// <summary>Construct category combo data instance from built-in category</summary>
        /// <param name="category">Element built-in category</param>
        /// <param name="doc">Revit project in which is located element category</param>
        public ItCategoryComboBoxData(BuiltInCategory category, Autodesk.Revit.DB.Document doc)
        {
            // When the category is not found, every member stays unset, including id and families.
            // builtIn keeps its default value, not INVALID.
            this.category = category.getCategory(doc);
            if (this.category.isNotNull())
            {
                this.id = this.category.Id;
                this.builtIn = category;
                this.families = this.category.families(doc);
            }
        }

        /// <summary>Construct category combo data instance from category</summary>
        /// <param name="category">Element category</param>
        /// <param name="doc">Revit project in which is located element category</param>
        public ItCategoryComboBoxData(Category category, Autodesk.Revit.DB.Document doc)
        {
            // A null category yields an entry with nothing set.
            if (category.isNull())
                return;

            this.category = category;
            this.id = category.Id;
            this.builtIn = category.toBuiltIn();
            this.families = this.category.families(doc);
        }

        /// <summary>Construct category combo data instance from element type</summary>
        /// <param name="et">Element type</param>
        public ItCategoryComboBoxData(ElementType et)
        {
            if (et.isNull())
                return;

            // Element type entries have no category and no families. builtIn INVALID sets them
            // apart from category entries in Equals.
            category = null;
            id = et.Id;
            builtIn = BuiltInCategory.INVALID;
            elementType = et;
        }

        /// <summary>Combobox element display name</summary>
        public new string DisplayName
        {
            // The category name wins over the type name. For a type without a category, a name
            // such as "SpotDimensionType" becomes "Spot Dimension".
            get
            {
                // Retrieve category name
                var catName = category.isNotNull() ? category.Name : null;

                // If no element type available, return category name
                string typeName = null;
                if (elementType.isNotNull())
                { 
                    // If category name available for the element type, return it
                    if (elementType.Category.isNotNull())
                    {
                        typeName = elementType.Category.Name;
                    }
                    else // build up element type name from element type class name
                    {
                        typeName = elementType.GetType().Name;
                        // The suffix is removed only when present; 4 is the length of "Type".
                        if (!string.IsNullOrWhiteSpace(typeName) && typeName.EndsWith("Type"))
                            typeName = typeName.Substring(0, typeName.Length - 4);

                        // Break positions are collected first and inserted from the last one back,
                        // so each insert leaves the earlier indices valid.
                        List<int> breakAt = new List<int>();
                        int idx = 0;
                        foreach (char c in typeName.ToList())
                        {
                            // Index 0 is skipped so a leading capital gets no space before it.
                            // Every later capital does, so "ABC" becomes "A B C".
                            if (idx == 0)
                            {
                                ++idx;
                                continue;
                            }

                            if (char.IsUpper(c))
                                breakAt.Add(idx);

                            ++idx;
                        }

                        // Retrieve element type name
                        for (int i = breakAt.Count - 1; i >= 0; i--)
                            typeName = typeName.Insert(breakAt[i], " ");
                    }
                }

                // Element category name
                var name = catName ?? typeName;

                // Update label if the category is loaded in project
                var name2 = (families.none()) ? name : name+ItConstants.LoadedCategoryOrFamilyMarker;
                // The loaded marker is appended whenever families is not empty.
                return name2;
            }
        }

        /// <summary>Compare category item with other</summary>
        /// <param name="other">Other category item to compare with</param>
        public int CompareTo(ItCategoryComboBoxData other)
        {
            // Ordering uses only LevelOfDetermination, so entries of the same level compare as 0
            // even when Equals is false.
            var otherLevelOfDetermination = other.LevelOfDetermination();
            var thisLevelOfDetermination = this.LevelOfDetermination();

            return thisLevelOfDetermination.CompareTo(otherLevelOfDetermination);
        }

        /// <summary>Compare category item with other in reverse order</summary>
        /// <param name="left">First category item to compare with</param>
        /// <param name="right">Second category item to compare with</param>
        public static int CompareToReverse(ItCategoryComboBoxData left, ItCategoryComboBoxData right)
        {
            var leftLevelOfDetermination = left.LevelOfDetermination();
            var rightLevelOfDetermination = right.LevelOfDetermination();

            // The operands are swapped for descending order, most specific first, as a Comparison
            // for List.Sort.
            return rightLevelOfDetermination.CompareTo(leftLevelOfDetermination);
        }

        /// <summary>Based on provided data determine level of determination of element
        /// that can be selected from dicrlosed dialog</summary>
        public int LevelOfDetermination()
        {
            // If family type name defined
            if (!string.IsNullOrWhiteSpace(familySymbolName))
                return 3;

            // If family name defined
            if (!string.IsNullOrWhiteSpace(familyName))
                return 2;

            // If only category defined
            if (category != null)
                return 1;

            // Reached only by entries with no names and no category. A family type name alone
            // already gives 3, even without a family name.
            return 0; // Nothing is defined
        }

        /// <summary>For debug purpose</summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>For a comparer</summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact type check, so an instance of a derived type never equals one of this type.
            if (obj.GetType() != typeof(ItCategoryComboBoxData))
                return false;

            return Equals((ItCategoryComboBoxData)obj);
        }

        /// <summary>For a comparer</summary>
        public bool Equals(ItCategoryComboBoxData other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The configured names and the dimension description take no part in equality, so two
            // entries for one category with different families are equal.
            return object.Equals(other.category, category) &&
                   object.Equals(other.builtIn, builtIn) &&
                   object.Equals(other.elementType, elementType);
        }

        /// <summary>For a comparer</summary>
        public override int GetHashCode()
        {
            // Hashes the same three members that Equals compares, so equal entries hash alike.
            return ((category != null) ? category.GetHashCode() : 0) * 397 ^
                   builtIn.GetHashCode() ^
                   ((elementType != null) ? elementType.GetHashCode() : 0) * 398;
        }


        public static bool operator ==(ItCategoryComboBoxData left, ItCategoryComboBoxData right)
        {
            // object.Equals calls the virtual Equals, not this operator, so there is no recursion.
            // Two nulls compare equal.
            return object.Equals(left, right);
        }

        public static bool operator !=(ItCategoryComboBoxData left, ItCategoryComboBoxData right)
        {
            return !object.Equals(left, right);
        }
        /// <summary>
        /// Determines if a given description is part of the same Category, family and family Type
        /// of a given FamilyInstance in the datalist
        /// Then uses this dimension description as an override, rather
        /// Than the one provided within the configuration xml file.
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="familyInst"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static bool TryGetDimLineDescription(List<ItCategoryComboBoxData> dataList, 
                                               FamilyInstance familyInst, out string description)
        {
            // description stays empty whenever false is returned.
            description = string.Empty;
            bool retValue = false;

            // Quick & Dirty Checkout
            if (dataList.none() || familyInst.isNull())
                return retValue;
            
            // Keep only data matching element category & has dimensionlineDescription override 
            var dataMatchingElementCategory =
                dataList.Where(data => data.category.isNotNull() && data.category.Id == familyInst.Category.Id && 
                data.dimensionLineDescription.isNotNull() && data.familyName == familyInst.Symbol.Family.Name &&
                data.familySymbolName == familyInst.Name).ToList();

            // Category id, family name and type name must all match. The first match in list order
            // wins.
            if (!dataMatchingElementCategory.none())
            {
                //Try to use the  dimension Line Description or then default
                description = dataMatchingElementCategory.First().dimensionLineDescription;
                retValue = true;
            }
            return retValue;
        }
        /// <summary> Helper methode to create a configuration data object for given XML Node entry
        /// </summary>
        public static ItCategoryComboBoxData createCategoryDataForNode(
                List<Category> categories, 
                IEnumerable<ElementType> elementTypes, 
                ItCfgNode nodeAnnotation, 
                Autodesk.Revit.DB.Document doc, 
                out ElementType elementType, 
                out ElementId categoryId)
        {
            elementType = null;
            categoryId = null;
            ItCategoryComboBoxData cmbData = null;

            // Read without a null check, unlike the optional nodes below. The value is tried as a
            // category name first, then as an element type class name.
            string catOrTypeName = nodeAnnotation[categoryNode].value;
            var catL = categories.Where(c => c.Name == catOrTypeName);
            // Single throws InvalidOperationException if two document categories share the name.
            Category category = catL.none() ? null : catL.Single();

            if (category.isNull())
            {
                // Check if such element type available
                var typeL = elementTypes.Where(e => e.GetType().Name == catOrTypeName);
                elementType = typeL.none() ? null : typeL.First();
                // In this branch categoryId holds the element type id, or null when no type
                // matched.
                categoryId = (elementType.isNotNull()) ? elementType.Id : null;
                // Built even when no type matched. Callers tell this case apart by the null
                // categoryId.
                cmbData = new ItCategoryComboBoxData(elementType);
            }
            else
            {
                categoryId = category.Id;
                cmbData = new ItCategoryComboBoxData(category, doc);
            }

            if (cmbData.isNotNull())
            {
                // The Family and FamilyType nodes are read directly. The three below are optional
                // and default to empty.
                cmbData.familyName = nodeAnnotation[familyNode].value;
                cmbData.familySymbolName = nodeAnnotation[familyTypeNode].value;
                cmbData.annotationFamilyName = (nodeAnnotation[annotationFamily].isNotNull())
                                                ? nodeAnnotation[annotationFamily].value
                                                : string.Empty;
                cmbData.annotationFamilyTypeName = (nodeAnnotation[annotationFamilyType].isNotNull())
                                                    ? nodeAnnotation[annotationFamilyType].value
                                                    : string.Empty;
                cmbData.dimensionLineDescription = (nodeAnnotation[dimensionDescription].isNotNull())
                                                    ? nodeAnnotation[dimensionDescription].value
                                                    : string.Empty;

            }
            return cmbData;
        }

        /// <summary>
        /// Queries the Xml Configuration Nodes  for category/Type level content to big used information dialog.
        /// Will return a list of ItCategoryComboBoxData for each category/type if they exist in the project.
        /// Thus in the order defined in the Default Manufacturing Annotation Xml.
        /// </summary>
        /// <param name="nodeAnnotationTypes"></param>
        /// <param name="doc"></param>
        /// <param name="cfgNodeName">Name of the Xml Annotation Node to search</param>
        /// <returns></returns>
        public static List<ItCategoryComboBoxData> getAnnotationConfiguration(
                                                                        ItCfgNode nodeAnnotationTypes,
                                                                        Autodesk.Revit.DB.Document doc, string cfgNodeName)
        {
            // -------------------------------------------------------------------
            // If no description available for annotation type, return empty list
            var annotationsTypes = new List<ItCategoryComboBoxData>();
            // A null configuration or document gives an empty list, not an exception.
            if ((nodeAnnotationTypes.isNull() || doc.isNull()))
            {
                ItDebug.assert((nodeAnnotationTypes.isNull() || doc.isNull()), "invalid input in");
                return annotationsTypes;
            }

            // -------------------------------
            // Retrieve types node collection
            var nodes = nodeAnnotationTypes.getNamedChildren(cfgNodeName);
            // Categories and element types are collected only when the configuration has at least
            // one matching node.
            if (nodes.Any())
            {
                // Retrieve document categories
                var categories = doc.Settings.Categories.OfType<Category>().ToList();
                // Retrieve element types
                FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(ElementType));
                // Deferred: the collector is enumerated again for each node that names no
                // category.
                var elementTypes = collector.OfType<ElementType>();

                // ------------------------------------------------------------
                // Loop through all annotation entries from the configuration
                foreach (var nodeAnnotation in nodes)
                {
                    String name = nodeAnnotation[categoryNode].value;
                    ElementType elementType = null;
                    ElementId selectedCatId = null;
                    ItCategoryComboBoxData cmbData = createCategoryDataForNode(categories, elementTypes,
                                                                               nodeAnnotation, doc,
                                                                               out elementType,
                                                                               out selectedCatId);
                    // Unresolved names are skipped silently. The output keeps configuration order,
                    // and duplicates are kept.
                    if (cmbData.isNotNull() && selectedCatId.isNotNull())
                    {
                        annotationsTypes.Add(cmbData);
                    }
                }
            }

            return annotationsTypes;
        }
        #endregion
    }
}
