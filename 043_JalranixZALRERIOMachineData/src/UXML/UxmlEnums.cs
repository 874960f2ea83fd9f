/*
 * Defines the numeric codes of UXML attributes for cages, iron, girders, layers, mount parts,
 * products, rods, mats, transport and unloading. Most enums give a second name, such as Unset or
 * NotSet, the same value as a real code. A default field therefore already holds that code, and
 * Enum.ToString may print either name. Byte-backed enums keep every code within 0 to 255.
 */
using System;
using System.Xml.Schema;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
    public enum UxmlCageType
    {
        /// <summary>
        /// Unset takes the implicit value 0, the same as StandardCage and Normal, so these three
        /// names are one value.
        /// </summary>
        Unset,
        StandardCage = 0,
        Normal = StandardCage,
        IndividualCage = 1,
    }

    public enum UxmlExtIronType
    {
        Unset,
        Mat = 1,
        Basket = 2,
        Other = 9,
    }

    public enum UxmlGirderWeldingFlange
    {
        /// <summary>
        /// Unset and TopFlange are both 0, so an unassigned flange reads as the top flange.
        /// </summary>
        Unset = 0,
        TopFlange = 0,
        BottomFlange = 1,
    }

    public enum UxmlGirderWeldingPosition : byte
    {
        Unset = 0,
        CoordIncreasingDirection = 0,
        CoordDecreaingDirection = 1,
    }

    public enum UxmlLayerType : byte
    {
        /// <summary>
        /// There is no Unset member here; default(UxmlLayerType) is Standard.
        /// </summary>
        Standard = 0x00,
        Plaster = 0x01,
        Insulation = 0x02, //not yet used
    }

    public enum UxmlMeansOfTransport
    {
        /// <summary>
        /// NotSet, NotDefined and Pallets all share 0, so an unset transport cannot be told apart
        /// from Pallets.
        /// </summary>
        NotSet = 0,
        NotDefined = NotSet,
        Pallets = 0,
        ABock = 1,
        InsideLoader = 2,
    }

    public enum UxmlMountPartInstallType : byte
    {
        /// <summary>
        /// An unset install type is 0 and so equals InstallNormally.
        /// </summary>
        Unset = 0,
        InstallNormally = 0,
        DontInstall = 1,
        InstallInReinforcement = 2,
        InstallAutomatically = 3,
    }

    /// <summary>
    /// Numbering convention:
    /// 0..9: basic types with a predefined set of parameters
    /// 11..19: basic types with a classification but w/o own functionality
    /// 90..99: customer specific types
    /// 100..199: reserved for internal types
    /// 200..: this type was not planned for here, please contact the development
    /// </summary>
    public enum UxmlMountpartType : byte
    {
        /// <summary>
        /// Unset and NoIdentification share 0.
        /// </summary>
        Unset = 0,
        NoIdentification = 0,
        FibreConcreteRaisedRim = 1,
        SolidConcreteRaisedRim = 2,
        Insulation = 3,
        InsulationBasket = 4,
        WeldedElementJoint = 5,
        CentreForHollowCore = 6,
        ElectricalInstallation = 7,
        SanitaryInstallation = 8,
        FasteningTechnology = 9,
        Magnet = 10,
        MagnetsSpecialType = 11,
        FrameOfDoorsOrWindows = 12,
        InsulationMachineMade = 13,
        SpacerPinForInsulation = 14,

        CutoutBoxes = 21,
        WallOutletJoint = 22,

        PositionOfPrefabricatedReinforcement = 31,

        /// <summary>
        /// Each ClientSpecificN is 90 plus N, e.g. ClientSpecific3 is 93.
        /// </summary>
        ClientSpecific0 = 90,
        ClientSpecific1 = 91,
        ClientSpecific2 = 92,
        ClientSpecific3 = 93,
        ClientSpecific4 = 94,
        ClientSpecific5 = 95,
        ClientSpecific6 = 96,
        ClientSpecific7 = 97,
        ClientSpecific8 = 98,
        ClientSpecific9 = 99,
    };

    public enum UxmlProductAdditionType : byte
    {
        Unset = 0,
        Undefined = Unset,

        /// <summary>
        /// Undefined, Unset and StandardElementPart all read as 0.
        /// </summary>
        StandardElementPart = 0,
        Balcony = 1,
        Roof = 2,
        PlasteredElementPart = 3,
        ConicalElementPart = 4,
        SpecialMould = 5,
    }

    public enum UxmlProductType
    {
        /// <summary>
        /// The codes have gaps, e.g. 12 to 15 and 25 to 35 have no member, so casting such a number
        /// gives an unnamed value.
        /// </summary>
        ElementAndRoofSlab = 0,
        DoubleWall1stStage = 1,
        DoubleWall2ndStage = 2,
        PrestressedSlab = 3,
        IsolatingSlab = 4,
        FacadeElement = 5,
        SolidFlor = 6,
        SiloSlab = 7,
        ConstructionalPart = 8,
        SolidWall = 9,
        HollowFlor = 10,
        SandwichElement = 11,

        BrickFloor = 16,
        BrickWall = 19,

        ZeroWall1stStage = 21,
        ZeroWall2ndStage = 22,
        ThermoWall1stStage = 23,
        ThermoWall2ndStage = 24,

        LeightWeightConcreteSolidFloor = 36,
        LeightWeightConcreteSolidWall = 39,
    }

    /// <summary>
    /// Each member is one bit, so flags combine, e.g. Smoothing | FiberConcrete is 0x05, and None
    /// means no bit is set.
    /// </summary>
    [Flags]
    public enum UxmlProductionFlags
    {
        None = 0x00,
        Smoothing = 0x01,
        WindowInsertion = 0x02,
        FiberConcrete = 0x04,
        GlueInsulationTop = 0x08,
        VibrateInsulationTop = 0x10,
        InsulationBottom = 0x20,
        SpecialFormwork = 0x40,
        SpecialPart = 0x80,
    }

    public enum UxmlRodstockType : byte
    {
        /// <summary>
        /// Unset and WithoutDefinition share 0; the Upper codes 5, 6 and 7 pair with 1, 2 and 4.
        /// </summary>
        Unset = 0,
        WithoutDefinition = 0,
        FirstLAyer = 1,
        SecondLayer = 2,
        Spears = 3,
        Others = 4,
        FirstLayerUpper = 5,
        SecondLayerUpper = 6,
        OthersUpper = 7,
        LooseRods = 8,
        Stirrup = 9,
    }

    public enum UxmlSteelmatType
    {
        Unset = 0,
        /// <summary>
        /// Unset equals StandardCFS at 0; 5 to 7 have no member.
        /// </summary>
        StandardCFS = 0,
        BentCFS = 1,
        ReinforcementModule = 2,
        BentCFS3D = 3,
        CoverCFS = 4,
        ExternalStandardMat = 8,
    }

    public enum UxmlUnloadingType
    {
        /// <summary>
        /// NoStatement and NotDefined are both 0.
        /// </summary>
        NoStatement = 0,
        NotDefined = NoStatement,
        Lying = 1,
        TiltingTable = 2,
    }
}
