namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Tokens that a CAM file name rule may hold; each is replaced by the value of the same name.
    /// </summary>
    public enum CNCFilenameTokens
    {
        // Unitechnik
        PrecastFileName,
        /// <summary>
        /// Values are implicit: PrecastFileName is 0, Date is 1, and so on. Inserting or reordering
        /// a member renumbers every later one, along with any value stored as a number.
        /// </summary>
        Date,
        Time,
        Environment,
        OrderNo,
        Component,
        Storey,
        DrawingNumber,
        DrawingDate,
        DrawingRevision,
        DrawingAuthor,
        ProjectLine1,
        ProjectLine2,
        ProjectLine3,
        ProjectLine4,
        SiteName,
        SiteStreet,
        SitePostCode,
        SiteRegion,
        OwnerName,
        OwnerStreet,
        OwnerPostCode,
        OwnerRegion,
        // PXML
        ProjectNr,
        /// <summary>
        /// Date and time have tokens in both sets: Date and Time, and Yyyymmdd and Hhmmss.
        /// </summary>
        Yyyymmdd,
        Hhmmss,
        RowCount,
        OrderNumber,
        GenericOrderInfo01,
        GenericOrderInfo02,
        GenericOrderInfo03,
        GenericOrderInfo04,
        BuildingSiteName,
        BuildingSiteStreet,
        BuildingSitePostCode,
        BuildingSitePlace,
        BuildingOwnerName,
        BuildingOwnerStreet,
        BuildingOwnerPostCode,
        BuildingOwnerPlace,
        GenericOrderInfo13,
        GenericOrderInfo14,
        GenericOrderInfo15,
        GenericOrderInfo16,
        GenericOrderInfo17,
        GenericOrderInfo18,
        GenericOrderInfo19,
        GenericOrderInfo20
    }
}
