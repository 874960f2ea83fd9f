namespace Jalranix.ZALRERIO.PrecastWall;

/// <summary>
/// How the parts will be created in the corresponding multilayered formworsk or element
/// </summary>
public enum PartCreationType {
    ML_Manually, //split command to create the parts manually

    ML_Command,  // script command to create the elements

    /// <summary>
    /// Only the first single-layered formwork gets parts.
    /// </summary>
    OneLayer,    //one layer of first singleLayered formwork 

    // Names the split commands use: a part with its neighbouring layers, a whole wall, a single part.
    ALLLAYERS = ML_Manually,
    SerialNumbers = ML_Manually,
    ONLYOUTERLAYER = ML_Command,
    UniqueIdentifier = ML_Command,
    SIMPLEPARTCREATION = OneLayer
}
