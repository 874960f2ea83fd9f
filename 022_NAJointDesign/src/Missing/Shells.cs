// PROBE SHELLS (not final): the missing types' names only, so the build shows the members their
// callers need. Each is to be replaced by the real class written from its callers.
namespace JointDesignUtils
{
    public partial class JointDesignReport { }
    public partial class RectangularBoltPattern { }
    public partial class UnitFormattableString { }
    public partial class ProfileData { }
    public partial class WeldInfo { }
    public partial class UnitsManager { }
    public partial class Prompts { }
    public static partial class UtilsBase { }
    public static partial class ElasticModulus { }
}
namespace NAJointDesign
{
    public partial class JointFillerData { }
    public partial class TorsorsDlg { }
    public partial class SimpleTorsorsDlg { }
    public partial class NAStandardDlg { }
}
