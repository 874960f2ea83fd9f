using System;

namespace Autodesk.Gateway.Client.Entities.Generic
{
    /// <summary>
    /// An item that is a cloud-workshared model; its model data comes from the tip version's
    /// extension data.
    /// </summary>
    public class C4RModelItem : Item
    {
        public const string C4RModelExtensionType = "items:autodesk.bim360:C4RModel";

        public Guid ProjectGuid { get; set; }
        public Guid ModelGuid { get; set; }
        public string ModelType { get; set; }
        public Urn OriginalItemUrn { get; set; }

        /// <summary>
        /// Copies the fields of the base item this model item replaces.
        /// </summary>
        public void SetBaseProperties(Item item)
        {
            Id = item.Id;
            Type = item.Type;
            DisplayName = item.DisplayName;
            Tip = item.Tip;
            Extension = item.Extension;
        }
    }
}
