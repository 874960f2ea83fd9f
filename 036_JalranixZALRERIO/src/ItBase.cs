using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO
{
   /// <summary>
   /// Base element data to store in a data store.
   /// </summary>
   [DataContract]
   public class ItBase : IExtensibleDataObject
   {
      /// <summary>
      /// Fixed key under which ItBase data is saved on elements. Changing it would stop loads from
      /// finding data already saved in models.
      /// </summary>
      public static Guid guid { get; } = new Guid("{A1161548-BB59-4A00-8143-E166301B24A1}");

      private ProductType m_productType;

      /// <summary>
      /// Undefined marks a product type that has not been set.
      /// </summary>
      public ItBase()
      {
         m_productType = ProductType.Undefined;
      }

      public ItBase(ProductType productType)
      {
         m_productType = productType;
      }

      /// <summary>
      /// ExtensionData is carried over, so members read from stored data that this contract does
      /// not know survive into the copy and are written back on the next save.
      /// </summary>
      protected ItBase(ItBase orig)
      {
         ExtensionData = orig.ExtensionData;
         m_productType = orig.m_productType;
      }

      /// <summary>
      ///   Get all data of the object.
      /// </summary>
      /// <intt> Current Object including attributes that have been set by the code. </intt>
      public ExtensionDataObject ExtensionData { get; set; }

      /// <summary>
      ///   Get/Set the product type.
      /// </summary>
      /// <intt> Product type or Product.Undefined if not set. </intt>
      [DataMember]
      public ProductType productType
      {
         get => m_productType;
         set => m_productType = value;
      }

      /// <summary>
      /// If the assemblyData and its corresponding data are different ItBase classes.
      /// </summary>
      /// <param name="elementData"></param>
      public virtual void convertAssemblyData(ItBase elementData) { }

      /// <summary>
      /// If the partData and its corresponding data are different ItBase classes.
      /// </summary>
      /// <param name="elementData"></param>
      public virtual void convertPartData(ItBase elementData) { }
   }
}
