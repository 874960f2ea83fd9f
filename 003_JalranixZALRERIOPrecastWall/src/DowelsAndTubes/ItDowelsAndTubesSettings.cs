/*
 * Stores the user options for dowel and tube creation: which sides to create, the layout rule with
 * its count or maximum distance, the edge distance, and per-width settings.
 */
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

public class ItDowelsAndTubesSettings
{
    public bool createTopParts { get; set; }

    public bool createBottomParts { get; set; }

    public ZalrerioLayoutRule rule { get; set; }

    public Dictionary<double, ItDowelsAndTubesSetting> settings { get; set; }

    public double edgeDistance { get; set; }

    public double ruleMaxDistance { get; set; }

    public int ruleNumber { get; set; }

    public ItDowelsAndTubesSettings()
    {
        settings = new Dictionary<double, ItDowelsAndTubesSetting>(ItComparerFactory.doubleEqualityComparer);
    }

    /// <summary>
    /// Looks up the setting for a wall width using the comparer from ItComparerFactory, and returns
    /// null when there is no entry.
    /// </summary>
    public ItDowelsAndTubesSetting this[double width]
    {
        get
        {
            ItDowelsAndTubesSetting data;
            if (!settings.TryGetValue(width, out data))
                data = null;
            return data;
        }
    }
}
