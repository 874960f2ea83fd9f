/*
 * Wraps a Revit element together with its document and id. If the held object stops being valid,
 * the Element getter fetches it again from the document by id. When the element is invalid at
 * construction, the wrapper holds no element. Implicit conversions turn the wrapper into common
 * element types, giving null on a type mismatch. Equality goes by element id, and a null wrapper
 * equals one whose element is null.
 */
using System;

using Autodesk.Revit.DB;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   public class RevitElement<T> where T : Element
   {
      public RevitElement(T element)
      {
         SetElement(element);
      }

      protected RevitElement()
      {
      }
      
      /// <summary>
      ///   Get element from wrapper. Element can have null value.
      /// </summary>
      /// <returns></returns>
      public T Element
      {
         get => GetElement();
         protected set => SetElement(value);
      }
      
      public ElementId Id => _id;

      /// <summary>
      /// Read from the cached field without refreshing, so it can be null.
      /// </summary>
      public string UniqueId => _elem.isNotNull() ? _elem.UniqueId : null;

      public Document Document => _doc;
      
      /// <summary>
      /// Goes through Element, so it may reload the element first.
      /// </summary>
      public ElementId AssemblyInstanceId => Element.isNotNull() ? Element.AssemblyInstanceId : ElementId.InvalidElementId;

      public TReturn load<TReturn>(Guid? guid = null, bool ignoreCache = false) where TReturn : ItBase, System.Runtime.Serialization.IExtensibleDataObject, new()
      {
         return Element.load<TReturn>(guid, ignoreCache);
      }

      public void save(ItBase data, Guid? guid = null)
      {
         Element.save(data, guid);
      }   
      
      public bool IsInvalid()
      {
         return _elem == null;
      }

      public bool IsValid()
      {
         return _elem != null;
      }
      
      #region Private members

      /// <summary>
      ///   Set internal element and also update unique ID.
      /// </summary>
      /// <param name="value">               </param>
      private void SetElement(T value)
      {
         // The cast picks the isValid extension for Element. On rejection, all three fields are
         // cleared, so the wrapper can never be refreshed later.
         if (((Element) value).isValid())
         {
            _elem = value;
            _doc = _elem.Document;
            _id = _elem.Id;
         }
         else
         {
            _elem = null;
            _doc = null;
            _id = ElementId.InvalidElementId;
         }
      }

      private T GetElement()
      {
         // If the cached object is null or still valid, it is returned without a document lookup.
         if (_elem == null || _elem.IsValidObject)
         {
            return _elem;
         }
         
         if (_doc == null)
         {
            return null;
         }
         
         // Document.GetElement gives null for an id that no longer exists; that null is cached.
         _elem = _doc.GetElement(_id) as T;
         return _elem;
      }
      
      #endregion
      
      #region Logical operatores
      
      public static implicit operator Element(RevitElement<T> element)
      {
         return element == null ? (T) null : element.Element;
      }

      public static implicit operator Dimension(RevitElement<T> element)
      {
         return element == null ? null : element.Element as Dimension;
      }
      
      public static implicit operator Part(RevitElement<T> element)
      {
         return element == null ? null : element.Element as Part;
      }
      
      public static implicit operator AssemblyInstance(RevitElement<T> element)
      {
         return element == null ? null : element.Element as AssemblyInstance;
      }
      
      public static implicit operator Wall(RevitElement<T> element)
      {
         return element == null ? null : element.Element as Wall;
      }
      
      public static implicit operator Floor(RevitElement<T> element)
      {
         return element == null ? null : element.Element as Floor;
      }
      
      /// <summary>
      /// Returns a null reference rather than a wrapper holding no element.
      /// </summary>
      public static implicit operator RevitElement<T>(T element)
      {
         RevitElement<T> wrapper = new RevitElement<T>(element);
         return wrapper.Element == null ? null : wrapper;
      }
      
      public RevitElement<TNew> To<TNew>() where TNew : Element
      {
         // Casts the element and then uses the implicit conversion to RevitElement<TNew>, so a
         // type mismatch gives null.
         return Element as TNew;
      }

      /// <summary>
      /// A null reference and a wrapper whose Element is null are equal. Two non-null wrappers are
      /// compared by Id, so two empty wrappers (both InvalidElementId) are equal.
      /// </summary>
      public static bool operator ==(RevitElement<T> left, RevitElement<T> right)
      {
         if (ReferenceEquals(left, right)) { return true; }

         if (!ReferenceEquals(left, null) && left.Element == null && ReferenceEquals(right, null)) { return true; } 
         if (!ReferenceEquals(right, null) && right.Element == null && ReferenceEquals(left, null)) { return true; } 
         if (ReferenceEquals(left, null) ^ ReferenceEquals(right, null)) { return false; }

         return left.Id == right.Id;
      }
      
      public static bool operator !=(RevitElement<T> left, RevitElement<T> right)
      {
         return !(left == right);
      }
      
      protected bool  Equals(RevitElement<T> other)
      {
         return Equals(_id, other._id);
      }
      
      public override bool Equals(Object obj)
      {
         // Matches == by treating null as equal to an empty wrapper.
         if (obj == null) { return _elem == null; }
         if (ReferenceEquals(this, obj)) { return true; }
         if (obj.GetType() != GetType()) { return false; }

         return Equals((RevitElement<T>) obj);
      }

      public override int GetHashCode()
      {
         return Equals(_id, null) ? 0 : _id.GetHashCode();
      }
      
      #endregion
      
      private T                _elem;
      private Document         _doc;
      private ElementId        _id;
   }
}
