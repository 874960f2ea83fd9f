using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace MivoVel
{
    /// <summary>
    /// Allows to select a range of elements first of all based on their class
    /// then on filter's <see cref="CheckFor"/> properties. It provides an abstraction over
    /// provided <see cref="Document"/> and <see cref="UIDocument"/>.
    /// </summary>
    /// <remarks>
    /// The main difference of this class from Revit's built-in filtering or selection techniques is that
    /// it provides user an obvious explanation of selected elements instead of just
    /// class filtering (Which does not tell user what he was been selecting). Therefore,
    /// this class does not only just select but also <b>explains the reason of class selection</b>.
    /// </remarks>
    internal partial class Selection : IEnumerable, IEnumerable<ElementId>
    {
        /// <summary>
        /// Allows filtering selected elements based on provided <see cref="CheckFor"/>. It
        /// seemed to be the most appropriate way of handling Revit <see cref="Part"/> and
        /// <see cref="AssemblyInstance"/>.
        /// </summary>
        private class SelectionFilter : ISelectionFilter
        {
            /// <summary>
            /// Types are matched with IsAssignableFrom, so a base type such as Element admits every
            /// subclass of it.
            /// </summary>
            readonly IEnumerable<System.Type> mAllowedElements;
            readonly CheckFor mCheckfor;

            public SelectionFilter(IEnumerable<System.Type> allowedElements, CheckFor checkfor)
            {
                mAllowedElements = allowedElements;
                mCheckfor = checkfor;
            }

            /// <summary>
            /// Assembly resolution runs before part resolution. With both flags set, an assembly
            /// whose main member is a Part is resolved twice: first to that member, then to the
            /// part's main element.
            /// </summary>
            public bool AllowElement(Element elem)
            {
                // Get the element that represents the passed instance.
                if (mCheckfor.HasFlag(CheckFor.kElementsWithAssemblies))
                {
                    if (elem is AssemblyInstance instance)
                    {
                        // Only the assembly's main member decides whether the assembly can be
                        // picked; its other members are not checked.
                        elem = elem.Document.GetElement(DbUtils.GetMainMemberId(instance));
                    }
                }

                if (mCheckfor.HasFlag(CheckFor.kElementsWithParts))
                {
                    if (elem is Part part)
                    {
                        elem = DbUtils.GetMainElement(part);
                    }
                }

                // Validate the specified element is of an Allowable type.
                System.Type elemType = elem.GetType();
                // The resolved element's type decides, not the picked one's. A Part passes when
                // its main element is allowed, or when Part itself is in the allowed list.
                return mAllowedElements.Any(type => type.IsAssignableFrom(elemType));
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                // Every reference is refused, so only whole elements accepted by AllowElement can
                // be picked.
                return false;
            }

        }

        /// <summary>
        /// Provides an indication about Selection status
        /// </summary>
        public enum SelectionStatus
        {
            /// <summary>
            /// Well-done
            /// </summary>
            Ok = 0,
            /// <summary>
            /// Selection has been canceled
            /// </summary>
            UserCanceled,
            /// <summary>
            /// More than expected elements selected
            /// </summary>
            MoreThanOne,
            /// <summary>
            /// Not valid to use
            /// </summary>
            InvalidStatus
        }

        UIDocument uiDocument;
        /// <summary>
        /// Default constructor. Expects particular UIDocument, CommandData will be sufficient for this.
        /// </summary>
        /// <param name="uiDoc">Current command's document</param>
        public Selection(UIDocument uiDoc)
        {
            uiDocument = uiDoc;
        }

        /// <summary>
        /// Lets the user pick several elements of the allowed types.
        /// </summary>
        /// <param name="displayText">Prompt text to display in status bar. Use it to ask a user what
        /// to select.</param>
        /// <param name="allowedElements">Types of element to select.</param>
        /// <param name="selected">List of selected elements</param>
        /// <param name="checkfor">Filtering selected elements.</param>
        /// <returns>Status of selecting</returns>
        public SelectionStatus getElements(string displayText,
                                          IEnumerable<System.Type> allowedElements,
                                          out List<Element> selected,
                                          CheckFor checkfor)
        {
            SelectionStatus toRet = SelectionStatus.InvalidStatus;
            // selected is never null on return; after a cancel it stays this empty list.
            selected = new List<Element>();
            try
            {
                ISelectionFilter filt = new SelectionFilter(allowedElements, checkfor);
                // PickObjects throws OperationCanceledException when the user cancels. Only that
                // exception becomes a status; any other exception propagates.
                IList<Reference> refs = uiDocument.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, filt, displayText);
                // These are the picked elements themselves. An assembly or part accepted through
                // its main member or element is returned as the assembly or part, not as the
                // resolved element.
                selected = refs.Select(reference => uiDocument.Document.GetElement(reference)).ToList();
                return SelectionStatus.Ok;
            }
            catch (OperationCanceledException)
            {
                toRet = SelectionStatus.UserCanceled;
            }

            return toRet;
        }

        /// <summary>
        /// Retrieves only one element from current selection and returns its state of selection. <paramref name="selected"/>
        /// will return null if selection has been aborted by a <i>user</i>: <see cref="SelectionStatus.UserCanceled"/> status.
        /// </summary>
        /// <typeparam name="TFilterFor">Filter elements by this type</typeparam>
        /// <param name="display_text">Status bar text demonstrated to a <i>user</i></param>
        /// <param name="selected">Out parameter: selected <see cref="Element"/>. May be null in case if selection has been aborted by a <i>user</i></param>
        /// <param name="checkFor">Flags <see cref="CheckFor"/> for filtering elements</param>
        /// <returns>Status of selection</returns>
        public SelectionStatus getElement<TFilterFor>(string display_text, 
                                                      out Element selected,
                                                      CheckFor checkFor) where TFilterFor : Element
        {
            SelectionStatus toRet = SelectionStatus.InvalidStatus;
            selected = null;
            try
            {
                Reference r = uiDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element,
                                                               new GenericElementSelectionFilter<TFilterFor>(checkFor),
                                                               display_text);
                // As in getElements, this is the picked element and may be an assembly or a part.
                selected = uiDocument.Document.GetElement(r);
                toRet = SelectionStatus.Ok;
            }
            catch (OperationCanceledException)
            {
                toRet = SelectionStatus.UserCanceled;
            }

            return toRet;
        }

        /// <summary>
        /// Gets floor with <see cref="CheckFor"/> setting <see cref="CheckFor.kElementsWithAssembliesAndParts"/>
        /// </summary>
        /// <param name="display_text">Status bar text demonstrated to a <i>user</i></param>
        /// <param name="selectedFloor">Selected floor</param>
        /// <returns>Status of selection</returns>
        public SelectionStatus getFloor(string display_text, out Floor selectedFloor)
        {
            return get<Floor>(display_text, out selectedFloor, CheckFor.kElementsWithAssembliesAndParts);
        }

        /// <summary>
        /// Gets particular <see cref="Element"/> if this is <see cref="Part"/> meaning
        /// that the <paramref name="part"/> has to be created of selected type. If some reason this
        /// is not true (a <i>user</i> selected <see cref="AssemblyInstance"/> or <see cref="Part"/>, which contains
        /// more than a selected element or <see cref="Element"/> is not a part at all, 
        /// <see cref="getFromPart{TFilterFor}(Part, out TFilterFor)"/> returns null.
        /// </summary>
        /// <typeparam name="TFilterFor">Element must be of this type.</typeparam>
        /// <param name="part">Revit part element</param>
        /// <param name="selected">(Out parameter) Selected element. May be null if Part does not pass TFilterFor.</param>
        /// <returns>Element or null</returns>
        private SelectionStatus getFromPart<TFilterFor>(Part part, out TFilterFor selected) where TFilterFor : Element
        {
            selected = null;
            SelectionStatus state = SelectionStatus.InvalidStatus;
            if (part == null)
            {
                return state;
            }

            // Only original elements of type TFilterFor are kept; any other elements the part was
            // made from are ignored.
            IEnumerable<Element> ret = DbUtils.GetOriginalElements(part).Where(element => element is TFilterFor).ToList();
            selected = (TFilterFor) (ret.FirstOrDefault());
            if (selected != null)
            {
                // No match gives InvalidStatus and a null selected. One match gives Ok. Two or
                // more give MoreThanOne, with the first match still returned.
                state = (ret.Count() == 1) ? SelectionStatus.Ok : SelectionStatus.MoreThanOne;
            }
            return state;
        }

        /// <summary>
        /// Gets particular <see cref="Element" /> from <see cref="AssemblyInstance" />
        /// if this element contains element casted to type <typeparamref name="TFilterFor"/>.
        /// </summary>
        /// <typeparam name="TFilterFor">Element must be of this type.</typeparam>
        /// <param name="instance">Assembly Instance object</param>
        /// <param name="selectedElement">(Out paramter) Selected element. May be null if nothing has been found.</param>
        /// <returns>Status of selection</returns>
        private SelectionStatus getFromAssembly<TFilterFor>(AssemblyInstance instance, out TFilterFor selectedElement)  where TFilterFor : Element
        {
            SelectionStatus toRet = SelectionStatus.InvalidStatus;
            selectedElement = null;
            ICollection<ElementId> memberIds = instance.GetMemberIds();
            // The collector is limited to the assembly's member ids, so no element outside the
            // assembly can be returned.
            FilteredElementCollector filterer = new FilteredElementCollector(uiDocument.Document, memberIds);
            filterer.OfClass(typeof (TFilterFor));
            IList<Element> possibleElementsOfTypes = filterer.ToElements();
            if (possibleElementsOfTypes.Count > 0)
            {
                // When several members match, the collector's order decides which one is returned.
                selectedElement = (TFilterFor) (possibleElementsOfTypes[0]);
                toRet = SelectionStatus.Ok;
                if (possibleElementsOfTypes.Count > 1)
                {
                    toRet = SelectionStatus.MoreThanOne;
                }
            }

            return toRet;
        }

        #region Enumerate
        /// <summary>
        /// returns enumerable of selected Ids i Element format
        /// </summary>
        /// <returns>The Element Ids for the Current Selection</returns>
        IEnumerator<ElementId> IEnumerable<ElementId>.GetEnumerator()
        {
            // The live UI selection is read on each enumeration, not captured when the object was
            // built.
            return getSelectedIds().GetEnumerator();
        }


        /// <summary>
        /// Gets IEnumerator with selected elements.
        /// </summary>
        /// <returns>Sequence of elements</returns>
        public IEnumerator GetEnumerator()
        {
            // A plain foreach over Selection binds to this public method and yields Element
            // objects. ElementId values are reached only through an IEnumerable<ElementId> view.
            ICollection<ElementId> ids = uiDocument.Selection.GetElementIds();
            foreach (ElementId id in ids)
            {
                yield return uiDocument.Document.GetElement(id);
            }
        }
        #endregion
        /// <summary>
        /// Returns selected elements' Ids
        /// </summary>
        /// <returns>List of selected elements' Ids</returns>
        public IEnumerable<ElementId> getSelectedIds()
        {
            return uiDocument.Selection.GetElementIds();
        }

        /// <summary>
        /// Filter selected elements of type T
        /// </summary>
        /// <typeparam name="T">Type of element being filtered</typeparam>
        /// <returns>Enumeration of filtered selected elements</returns>
        public IEnumerable<T> getSelectedElements<T>() where T: Element
        {
            ElementFilter tFilter = new ElementClassFilter(typeof (T));
            // OfType narrows the collector's Element results to T for the caller.
            return getSelectedElements(tFilter).OfType<T>();
        }

        /// <summary>
        /// Get selected <see cref="Element"/>s that pass the <see cref="ElementFilter"/> passed as a parameter
        /// </summary>
        /// <param name="filter">Filter applying to selected elements</param>
        /// <returns>List of elements passing filter</returns>
        public IList<Element> getSelectedElements(ElementFilter filter)
        {
            ICollection<ElementId> ids = uiDocument.Selection.GetElementIds();
            // The empty case returns early because the Revit FilteredElementCollector constructor
            // rejects an empty id collection with an ArgumentException.
            if (ids.none())
            {
                return new List<Element>();
            }
            FilteredElementCollector filtered_elements = new FilteredElementCollector(uiDocument.Document, ids);
            filtered_elements.WherePasses(filter);
            return filtered_elements.ToElements();
        }

        /// <summary>
        /// Returns selected elements that are of type T, taking <see cref="CheckFor"/> into account.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public IEnumerable<Element> getSelectedElements<T>(CheckFor checkfor) where T: Element
        {
            ISelectionFilter filter = new SelectionFilter(new[] { typeof(T) }, checkfor);
            // Excluding only the invalid id lets every selected element through. The collector
            // just turns ids into elements, and SelectionFilter then resolves assemblies and
            // parts.
            ElementFilter f = new ExclusionFilter(new[] { ElementId.InvalidElementId });
            // The selected elements are returned as they are, even when they passed only through
            // their assembly's main member or their part's main element.
            return getSelectedElements(f).Where(filter.AllowElement);
        }
    }
}
