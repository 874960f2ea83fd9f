#pragma warning disable 1591

/// <summary>The native zone's key; the numbers match ConnectionZone.ZoneId and ZoneResult.eZoneId.</summary>
public partial struct AstConnectionZone
{
    public enum eZoneId
    {
        kUnknown = -1,
        kStart = 0,
        kEnd = 1,
        kLine = 2,
        kPolyline = 3,
    }
}

#pragma warning restore 1591
