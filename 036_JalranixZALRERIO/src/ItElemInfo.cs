/*
 * Holds one tree node per processed element: the element, its data, its assembly, status flags and
 * the parameters and symbols changed on it, with links to its parent and children. hasStatus and
 * GetChildrenRecursive walk down through the children, and the ItElemInfoList extension searches a
 * list of nodes, their parents and their descendants for an element or an assembly by id.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System;
using System.Linq;

namespace Jalranix.ZALRERIO
{
   public class ItElemInfo
   {
      public ItElemInfo()
      {
         this.status = ElementStatus.Unknown;
         this.children = new List<ItElemInfo>();
         this.productType = ProductType.Unknown;
         this.modifiedParameters = new List<ElementId>();
         this.modifiedSymbols = new List<Tuple<Element, ItBase>>();
         this.RecreateFamilies = true;
      }

      public RevitElement<Element> elem { get; set; }
      public ItBase data { get; set; }
      public AssemblyInstance assembly { get; set; }
      public ItAssembly assemblyData { get; set; }
      public ElementStatus status { get; set; }

      public ItElemInfo parent { get; set; }
      public List<ItElemInfo> children { get; set; }

      public ProductType productType { get; set; }

      public List<ElementId> modifiedParameters { get; set; }
      public List<Tuple<Element, ItBase>> modifiedSymbols { get; set; }

      public bool RecreateFamilies { get; set; }

      /// <summary>
      /// True when this node or any descendant has all bits of state set, using HasFlag; a state of
      /// zero is therefore always true.
      /// </summary>
      public bool hasStatus(ElementStatus state)
      {
         if (this.status.HasFlag(state))
            return true;

         return this.children.Any(elemInfo => elemInfo.hasStatus(state));
      }

      /// <summary>
      /// Builds a new list of the direct children followed by each child's descendants in turn: for
      /// A with children B and C, where B has D, the result is B, C, D.
      /// </summary>
      public IEnumerable<ItElemInfo> GetChildrenRecursive()
      {
         List<ItElemInfo> res = new List<ItElemInfo>(this.children);
         res.AddRange(this.children.SelectMany(child => child.GetChildrenRecursive()));
         return res;
      }
   }

   public static class ItElemInfoList
   {
      /// <summary>
      /// For each node, checks the node, then its parent, then searches its children depth first,
      /// returning the first match or null.
      /// </summary>
      public static ItElemInfo find(this IEnumerable<ItElemInfo> elemList, RevitElement<Element> elemToFind)
      {
         foreach (ItElemInfo elem in elemList)
         {
            if (checkId(elem, elemToFind))
               return elem;
            if (elem.parent is object && checkId(elem.parent, elemToFind))
               return elem.parent;
            if (elem.children is object)
            {
               ItElemInfo child = find(elem.children, elemToFind);
               if (child is object)
                  return child;
            }
         }

         return null;
      }

      private static bool checkId(ItElemInfo t, Element elemToFind)
      {
         bool bRes = false;
         // Assemblies are compared with the node's assembly; any other element is compared with
         // the node's element.
         if (elemToFind as AssemblyInstance is AssemblyInstance)
         {
            bRes = t.assembly is object && t.assembly.Id == elemToFind.Id;
         }
         else
         {
            bRes = t.elem != null && t.elem.Id == elemToFind.Id;
         }
         return bRes;
      }
   }
}
