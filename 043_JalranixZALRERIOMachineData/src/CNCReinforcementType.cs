namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The layer a bar belongs to in the CAM files; the values are the rod stock types of the
    /// fixed-width and UXML formats (lower layers 1, 2, 4; upper layers 5, 6, 7).
    /// </summary>
    public enum CNCReinforcementType : byte
    {
        None = 0,
        FirstRebarLayer = 1,
        SecondRebarLayer = 2,
        Spears = 3,
        Other = 4,
        UpperFirstRebarLayer = 5,
        UpperSecondRebarLayer = 6,
        UpperOther = 7,
    }
}
