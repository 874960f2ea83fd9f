// Stand-in for the host API's unit identifiers and unit conversion: ForgeTypeId (a typed string id),
// SpecTypeId (kinds of value), UnitTypeId (units) and UnitUtils. Each unit knows how many of the
// host's internal units (feet, kilogram-feet per second squared, radians...) one of it holds, so
// conversions are real arithmetic.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this(string.Empty) { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }

        public string TypeId { get; }

        public bool Empty() => TypeId.Length == 0;
        /// <summary>Whether both ids name the same thing, whatever their versions (the part before "-").</summary>
        public bool NameEquals(ForgeTypeId other) => !(other is null) && Name(TypeId) == Name(other.TypeId);
        private static string Name(string typeId) { int dash = typeId.LastIndexOf('-'); return dash < 0 ? typeId : typeId.Substring(0, dash); }
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        /// <summary>Whether both ids are the same, version included.</summary>
        public bool StrictlyEquals(ForgeTypeId other) => Equals(other);
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class SpecTypeId
    {
        private static ForgeTypeId Spec(string name) => new ForgeTypeId("autodesk.spec.aec:" + name + "-2.0.0");

        public static ForgeTypeId Custom { get; } = new ForgeTypeId("autodesk.spec:custom-1.0.0");
        public static ForgeTypeId Length { get; } = Spec("length");
        public static ForgeTypeId Stationing { get; } = Spec("stationing");
        public static ForgeTypeId Area { get; } = Spec("area");
        public static ForgeTypeId Volume { get; } = Spec("volume");
        public static ForgeTypeId Angle { get; } = Spec("angle");
        public static ForgeTypeId Currency { get; } = Spec("currency");
        public static ForgeTypeId Force { get; } = Spec("structural.force");
        public static ForgeTypeId LinearForce { get; } = Spec("structural.linearForce");
        public static ForgeTypeId AreaForce { get; } = Spec("structural.areaForce");
        public static ForgeTypeId Moment { get; } = Spec("structural.moment");
        public static ForgeTypeId LinearMoment { get; } = Spec("structural.linearMoment");
        public static ForgeTypeId Stress { get; } = Spec("structural.stress");
        public static ForgeTypeId Displacement { get; } = Spec("structural.displacement");
        public static ForgeTypeId Rotation { get; } = Spec("structural.rotation");
        public static ForgeTypeId ReinforcementArea { get; } = Spec("structural.reinforcementArea");
        public static ForgeTypeId ReinforcementAreaPerUnitLength { get; } = Spec("structural.reinforcementAreaPerUnitLength");
        public static ForgeTypeId Reference { get; } = new ForgeTypeId("autodesk.spec:reference-1.0.0");
        public static ForgeTypeId Number { get; } = Spec("number");
        public static ForgeTypeId MassDensity { get; } = Spec("structural.massDensity");
        public static ForgeTypeId Mass { get; } = Spec("structural.mass");
        public static ForgeTypeId Weight { get; } = Spec("structural.weight");
        public static ForgeTypeId BarDiameter { get; } = Spec("structural.barDiameter");
        public static ForgeTypeId ReinforcementCover { get; } = Spec("structural.reinforcementCover");
        public static ForgeTypeId ReinforcementLength { get; } = Spec("structural.reinforcementLength");
        public static ForgeTypeId ReinforcementSpacing { get; } = Spec("structural.reinforcementSpacing");

        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
        }

        public static class Boolean
        {
            public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }

        public static class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:int64-2.0.0");
        }
    }

    public static partial class UnitTypeId
    {
        // SI values of the host's internal units.
        private const double Ft = 0.3048, Ft2 = Ft * Ft, Ft3 = Ft2 * Ft, Force = Ft, Moment = Ft2, Stress = Ft / Ft2, Energy = Ft2;
        private const double Kip = 4448.2216152605, Lbf = 4.4482216152605, Kgf = 9.80665, In = 0.0254;
        private const double Lb = 0.45359237, Mile = 1609.344, Gal = 0.003785411784, Btu = 1055.05585262, TonRefr = 3516.8528420667;

        internal static readonly Dictionary<ForgeTypeId, double> InternalPerUnit = new Dictionary<ForgeTypeId, double>();
        /// <summary>The symbol each unit is shown with.</summary>
        internal static readonly Dictionary<ForgeTypeId, string> Symbols = new Dictionary<ForgeTypeId, string>();
        /// <summary>The SI value of the internal unit of each unit's kind (its dimension).</summary>
        internal static readonly Dictionary<ForgeTypeId, double> Dimension = new Dictionary<ForgeTypeId, double>();

        /// <summary>The offset of a temperature scale: internal value = (value + offset) * factor.</summary>
        internal static readonly Dictionary<ForgeTypeId, double> ZeroOffset = new Dictionary<ForgeTypeId, double>();

        private static ForgeTypeId Unit(string name, double siValue, double siInternal, double zeroOffset = 0)
        {
            var id = new ForgeTypeId("autodesk.unit.unit:" + name + "-1.0.0");
            InternalPerUnit[id] = siValue / siInternal;
            Dimension[id] = siInternal;
            if (zeroOffset != 0)
                ZeroOffset[id] = zeroOffset;
            return id;
        }

        public static ForgeTypeId Custom { get; } = Unit("custom", 1, 1);
        public static ForgeTypeId Currency { get; } = Unit("currency", 1, 1);
        public static ForgeTypeId RatioTo1 { get; } = Unit("ratioTo1", 1, 1);
        // Lengths.
        public static ForgeTypeId Feet { get; } = Unit("feet", Ft, Ft);
        public static ForgeTypeId FeetFractionalInches { get; } = Unit("feetFractionalInches", Ft, Ft);
        public static ForgeTypeId Inches { get; } = Unit("inches", In, Ft);
        public static ForgeTypeId FractionalInches { get; } = Unit("fractionalInches", In, Ft);
        public static ForgeTypeId Meters { get; } = Unit("meters", 1, Ft);
        public static ForgeTypeId StationingFeet { get; } = Unit("stationingFeet", Ft, Ft);
        public static ForgeTypeId StationingMeters { get; } = Unit("stationingMeters", 1, Ft);
        public static ForgeTypeId MetersCentimeters { get; } = Unit("metersCentimeters", 1, Ft);
        public static ForgeTypeId Decimeters { get; } = Unit("decimeters", 0.1, Ft);
        public static ForgeTypeId Centimeters { get; } = Unit("centimeters", 0.01, Ft);
        public static ForgeTypeId Millimeters { get; } = Unit("millimeters", 0.001, Ft);
        public static ForgeTypeId MillimetersToTheFourthPower { get; } = Unit("millimetersToTheFourthPower", 1e-12, Ft2 * Ft2);
        public static ForgeTypeId KilogramsPerCubicMeter { get; } = Unit("kilogramsPerCubicMeter", 1, 1 / Ft3);
        // Areas (also reinforcement areas) and areas per length.
        public static ForgeTypeId SquareFeet { get; } = Unit("squareFeet", Ft2, Ft2);
        public static ForgeTypeId SquareInches { get; } = Unit("squareInches", In * In, Ft2);
        public static ForgeTypeId SquareMeters { get; } = Unit("squareMeters", 1, Ft2);
        public static ForgeTypeId SquareCentimeters { get; } = Unit("squareCentimeters", 1e-4, Ft2);
        public static ForgeTypeId SquareMillimeters { get; } = Unit("squareMillimeters", 1e-6, Ft2);
        public static ForgeTypeId Hectares { get; } = Unit("hectares", 1e4, Ft2);
        public static ForgeTypeId Acres { get; } = Unit("acres", 4046.8564224, Ft2);
        public static ForgeTypeId SquareFeetPerFoot { get; } = Unit("squareFeetPerFoot", Ft, Ft);
        public static ForgeTypeId SquareInchesPerFoot { get; } = Unit("squareInchesPerFoot", In * In / Ft, Ft);
        public static ForgeTypeId SquareMetersPerMeter { get; } = Unit("squareMetersPerMeter", 1, Ft);
        public static ForgeTypeId SquareCentimetersPerMeter { get; } = Unit("squareCentimetersPerMeter", 1e-4, Ft);
        public static ForgeTypeId SquareMillimetersPerMeter { get; } = Unit("squareMillimetersPerMeter", 1e-6, Ft);
        // Volumes.
        public static ForgeTypeId CubicFeet { get; } = Unit("cubicFeet", Ft3, Ft3);
        public static ForgeTypeId CubicInches { get; } = Unit("cubicInches", In * In * In, Ft3);
        public static ForgeTypeId CubicYards { get; } = Unit("cubicYards", 27 * Ft3, Ft3);
        public static ForgeTypeId CubicMeters { get; } = Unit("cubicMeters", 1, Ft3);
        public static ForgeTypeId CubicCentimeters { get; } = Unit("cubicCentimeters", 1e-6, Ft3);
        public static ForgeTypeId CubicMillimeters { get; } = Unit("cubicMillimeters", 1e-9, Ft3);
        public static ForgeTypeId Liters { get; } = Unit("liters", 1e-3, Ft3);
        public static ForgeTypeId UsGallons { get; } = Unit("usGallons", 0.003785411784, Ft3);
        // Angles.
        public static ForgeTypeId Radians { get; } = Unit("radians", 1, 1);
        public static ForgeTypeId Degrees { get; } = Unit("degrees", Math.PI / 180, 1);
        public static ForgeTypeId DegreesMinutes { get; } = Unit("degreesMinutes", Math.PI / 180, 1);
        public static ForgeTypeId Gradians { get; } = Unit("gradians", Math.PI / 200, 1);
        // Forces.
        public static ForgeTypeId Newtons { get; } = Unit("newtons", 1, Force);
        public static ForgeTypeId Dekanewtons { get; } = Unit("dekanewtons", 10, Force);
        public static ForgeTypeId Kilonewtons { get; } = Unit("kilonewtons", 1e3, Force);
        public static ForgeTypeId Meganewtons { get; } = Unit("meganewtons", 1e6, Force);
        public static ForgeTypeId Kips { get; } = Unit("kips", Kip, Force);
        public static ForgeTypeId PoundsForce { get; } = Unit("poundsForce", Lbf, Force);
        public static ForgeTypeId KilogramsForce { get; } = Unit("kilogramsForce", Kgf, Force);
        public static ForgeTypeId TonnesForce { get; } = Unit("tonnesForce", 1e3 * Kgf, Force);
        // Linear forces (force per length, 1 N/m internal).
        public static ForgeTypeId NewtonsPerMeter { get; } = Unit("newtonsPerMeter", 1, Force / Ft);
        public static ForgeTypeId DekanewtonsPerMeter { get; } = Unit("dekanewtonsPerMeter", 10, Force / Ft);
        public static ForgeTypeId KilonewtonsPerMeter { get; } = Unit("kilonewtonsPerMeter", 1e3, Force / Ft);
        public static ForgeTypeId MeganewtonsPerMeter { get; } = Unit("meganewtonsPerMeter", 1e6, Force / Ft);
        public static ForgeTypeId KipsPerFoot { get; } = Unit("kipsPerFoot", Kip / Ft, Force / Ft);
        public static ForgeTypeId KipsPerInch { get; } = Unit("kipsPerInch", Kip / In, Force / Ft);
        public static ForgeTypeId PoundsForcePerFoot { get; } = Unit("poundsForcePerFoot", Lbf / Ft, Force / Ft);
        public static ForgeTypeId KilogramsForcePerMeter { get; } = Unit("kilogramsForcePerMeter", Kgf, Force / Ft);
        public static ForgeTypeId TonnesForcePerMeter { get; } = Unit("tonnesForcePerMeter", 1e3 * Kgf, Force / Ft);
        // Stresses and pressures (force per area).
        public static ForgeTypeId Pascals { get; } = Unit("pascals", 1, Stress);
        public static ForgeTypeId Kilopascals { get; } = Unit("kilopascals", 1e3, Stress);
        public static ForgeTypeId Megapascals { get; } = Unit("megapascals", 1e6, Stress);
        public static ForgeTypeId Bars { get; } = Unit("bars", 1e5, Stress);
        public static ForgeTypeId Atmospheres { get; } = Unit("atmospheres", 101325, Stress);
        public static ForgeTypeId MillimetersOfMercury { get; } = Unit("millimetersOfMercury", 133.322387415, Stress);
        public static ForgeTypeId InchesOfMercury { get; } = Unit("inchesOfMercury", 3386.389, Stress);
        public static ForgeTypeId InchesOfWater { get; } = Unit("inchesOfWater", 249.0889, Stress);
        public static ForgeTypeId NewtonsPerSquareMeter { get; } = Unit("newtonsPerSquareMeter", 1, Stress);
        public static ForgeTypeId DekanewtonsPerSquareMeter { get; } = Unit("dekanewtonsPerSquareMeter", 10, Stress);
        public static ForgeTypeId KilonewtonsPerSquareMeter { get; } = Unit("kilonewtonsPerSquareMeter", 1e3, Stress);
        public static ForgeTypeId MeganewtonsPerSquareMeter { get; } = Unit("meganewtonsPerSquareMeter", 1e6, Stress);
        public static ForgeTypeId NewtonsPerSquareMillimeter { get; } = Unit("newtonsPerSquareMillimeter", 1e6, Stress);
        public static ForgeTypeId KilonewtonsPerSquareCentimeter { get; } = Unit("kilonewtonsPerSquareCentimeter", 1e7, Stress);
        public static ForgeTypeId KilonewtonsPerSquareMillimeter { get; } = Unit("kilonewtonsPerSquareMillimeter", 1e9, Stress);
        public static ForgeTypeId KipsPerSquareFoot { get; } = Unit("kipsPerSquareFoot", Kip / Ft2, Stress);
        public static ForgeTypeId KipsPerSquareInch { get; } = Unit("kipsPerSquareInch", Kip / (In * In), Stress);
        public static ForgeTypeId PoundsForcePerSquareFoot { get; } = Unit("poundsForcePerSquareFoot", Lbf / Ft2, Stress);
        public static ForgeTypeId PoundsForcePerSquareInch { get; } = Unit("poundsForcePerSquareInch", Lbf / (In * In), Stress);
        public static ForgeTypeId KilogramsForcePerSquareMeter { get; } = Unit("kilogramsForcePerSquareMeter", Kgf, Stress);
        public static ForgeTypeId TonnesForcePerSquareMeter { get; } = Unit("tonnesForcePerSquareMeter", 1e3 * Kgf, Stress);
        // Moments.
        public static ForgeTypeId NewtonMeters { get; } = Unit("newtonMeters", 1, Moment);
        public static ForgeTypeId DekanewtonMeters { get; } = Unit("dekanewtonMeters", 10, Moment);
        public static ForgeTypeId KilonewtonMeters { get; } = Unit("kilonewtonMeters", 1e3, Moment);
        public static ForgeTypeId MeganewtonMeters { get; } = Unit("meganewtonMeters", 1e6, Moment);
        public static ForgeTypeId KipFeet { get; } = Unit("kipFeet", Kip * Ft, Moment);
        public static ForgeTypeId PoundForceFeet { get; } = Unit("poundForceFeet", Lbf * Ft, Moment);
        public static ForgeTypeId KilogramForceMeters { get; } = Unit("kilogramForceMeters", Kgf, Moment);
        public static ForgeTypeId TonneForceMeters { get; } = Unit("tonneForceMeters", 1e3 * Kgf, Moment);
        // Linear moments (moment per length).
        public static ForgeTypeId NewtonMetersPerMeter { get; } = Unit("newtonMetersPerMeter", 1, Moment / Ft);
        public static ForgeTypeId DekanewtonMetersPerMeter { get; } = Unit("dekanewtonMetersPerMeter", 10, Moment / Ft);
        public static ForgeTypeId KilonewtonMetersPerMeter { get; } = Unit("kilonewtonMetersPerMeter", 1e3, Moment / Ft);
        public static ForgeTypeId MeganewtonMetersPerMeter { get; } = Unit("meganewtonMetersPerMeter", 1e6, Moment / Ft);
        public static ForgeTypeId KipFeetPerFoot { get; } = Unit("kipFeetPerFoot", Kip, Moment / Ft);
        public static ForgeTypeId PoundForceFeetPerFoot { get; } = Unit("poundForceFeetPerFoot", Lbf, Moment / Ft);
        public static ForgeTypeId KilogramForceMetersPerMeter { get; } = Unit("kilogramForceMetersPerMeter", Kgf, Moment / Ft);
        public static ForgeTypeId TonneForceMetersPerMeter { get; } = Unit("tonneForceMetersPerMeter", 1e3 * Kgf, Moment / Ft);
        // Energies.
        public static ForgeTypeId Joules { get; } = Unit("joules", 1, Energy);
        public static ForgeTypeId Calories { get; } = Unit("calories", 4.184, Energy);
        public static ForgeTypeId Kilocalories { get; } = Unit("kilocalories", 4184, Energy);
        public static ForgeTypeId BritishThermalUnits { get; } = Unit("britishThermalUnits", 1055.05585262, Energy);
        public static ForgeTypeId Therms { get; } = Unit("therms", 105505585.262, Energy);
        public static ForgeTypeId KilowattHours { get; } = Unit("kilowattHours", 3.6e6, Energy);
        // Masses, densities and masses per length or area (kilograms internal).
        public static ForgeTypeId Kilograms { get; } = Unit("kilograms", 1, 1);
        public static ForgeTypeId Tonnes { get; } = Unit("tonnes", 1e3, 1);
        public static ForgeTypeId PoundsMass { get; } = Unit("poundsMass", Lb, 1);
        public static ForgeTypeId UsTonnesMass { get; } = Unit("usTonnesMass", 2000 * Lb, 1);
        public static ForgeTypeId KilogramsPerMeter { get; } = Unit("kilogramsPerMeter", 1, 1 / Ft);
        public static ForgeTypeId PoundsMassPerFoot { get; } = Unit("poundsMassPerFoot", Lb / Ft, 1 / Ft);
        public static ForgeTypeId KilogramsPerSquareMeter { get; } = Unit("kilogramsPerSquareMeter", 1, 1 / Ft2);
        public static ForgeTypeId PoundsMassPerSquareFoot { get; } = Unit("poundsMassPerSquareFoot", Lb / Ft2, 1 / Ft2);
        public static ForgeTypeId KipsPerCubicFoot { get; } = Unit("kipsPerCubicFoot", Kip / Ft3, Force / Ft3);
        public static ForgeTypeId KipsPerCubicInch { get; } = Unit("kipsPerCubicInch", Kip / (In * In * In), Force / Ft3);
        public static ForgeTypeId KilonewtonsPerCubicMeter { get; } = Unit("kilonewtonsPerCubicMeter", 1e3, Force / Ft3);
        public static ForgeTypeId PoundsForcePerCubicFoot { get; } = Unit("poundsForcePerCubicFoot", Lbf / Ft3, Force / Ft3);
        public static ForgeTypeId UsTonnesForce { get; } = Unit("usTonnesForce", 2000 * Lbf, Force);
        public static ForgeTypeId PoundsMassPerFootHour { get; } = Unit("poundsMassPerFootHour", Lb / Ft / 3600, 1 / Ft);
        public static ForgeTypeId PoundsMassPerFootSecond { get; } = Unit("poundsMassPerFootSecond", Lb / Ft, 1 / Ft);
        public static ForgeTypeId PascalSeconds { get; } = Unit("pascalSeconds", 1, 1 / Ft);
        public static ForgeTypeId Centipoises { get; } = Unit("centipoises", 1e-3, 1 / Ft);
        // Lengths, sections and flexibilities.
        public static ForgeTypeId UsSurveyFeet { get; } = Unit("usSurveyFeet", 1200.0 / 3937, Ft);
        public static ForgeTypeId CentimetersToTheFourthPower { get; } = Unit("centimetersToTheFourthPower", 1e-8, Ft2 * Ft2);
        public static ForgeTypeId InchesToTheFourthPower { get; } = Unit("inchesToTheFourthPower", In * In * In * In, Ft2 * Ft2);
        public static ForgeTypeId MetersToTheFourthPower { get; } = Unit("metersToTheFourthPower", 1, Ft2 * Ft2);
        public static ForgeTypeId CentimetersToTheSixthPower { get; } = Unit("centimetersToTheSixthPower", 1e-12, Ft3 * Ft3);
        public static ForgeTypeId FeetToTheSixthPower { get; } = Unit("feetToTheSixthPower", Ft3 * Ft3, Ft3 * Ft3);
        public static ForgeTypeId InchesToTheSixthPower { get; } = Unit("inchesToTheSixthPower", Math.Pow(In, 6), Ft3 * Ft3);
        public static ForgeTypeId MetersToTheSixthPower { get; } = Unit("metersToTheSixthPower", 1, Ft3 * Ft3);
        public static ForgeTypeId MillimetersToTheSixthPower { get; } = Unit("millimetersToTheSixthPower", 1e-18, Ft3 * Ft3);
        public static ForgeTypeId FeetPerKip { get; } = Unit("feetPerKip", Ft / Kip, Ft / Force);
        public static ForgeTypeId MetersPerKilonewton { get; } = Unit("metersPerKilonewton", 1e-3, Ft / Force);
        public static ForgeTypeId SquareFeetPerKip { get; } = Unit("squareFeetPerKip", Ft2 / Kip, Ft2 / Force);
        public static ForgeTypeId SquareMetersPerKilonewton { get; } = Unit("squareMetersPerKilonewton", 1e-3, Ft2 / Force);
        public static ForgeTypeId CubicFeetPerKip { get; } = Unit("cubicFeetPerKip", Ft3 / Kip, Ft3 / Force);
        public static ForgeTypeId CubicMetersPerKilonewton { get; } = Unit("cubicMetersPerKilonewton", 1e-3, Ft3 / Force);
        public static ForgeTypeId InverseKilonewtons { get; } = Unit("inverseKilonewtons", 1e-3, 1 / Force);
        public static ForgeTypeId InverseKips { get; } = Unit("inverseKips", 1 / Kip, 1 / Force);
        public static ForgeTypeId KilonewtonMetersPerDegree { get; } = Unit("kilonewtonMetersPerDegree", 1e3 * 180 / Math.PI, Moment);
        public static ForgeTypeId KipFeetPerDegree { get; } = Unit("kipFeetPerDegree", Kip * Ft * 180 / Math.PI, Moment);
        public static ForgeTypeId KilonewtonMetersPerDegreePerMeter { get; } = Unit("kilonewtonMetersPerDegreePerMeter", 1e3 * 180 / Math.PI, Moment / Ft);
        public static ForgeTypeId KipFeetPerDegreePerFoot { get; } = Unit("kipFeetPerDegreePerFoot", Kip * 180 / Math.PI, Moment / Ft);
        // Slopes and ratios (rise per run, no dimension).
        public static ForgeTypeId RiseDividedBy1Foot { get; } = Unit("riseDividedBy1Foot", 1, 1);
        public static ForgeTypeId RiseDividedBy10Feet { get; } = Unit("riseDividedBy10Feet", 0.1, 1);
        public static ForgeTypeId RiseDividedBy12Inches { get; } = Unit("riseDividedBy12Inches", 1, 1);
        public static ForgeTypeId RiseDividedBy120Inches { get; } = Unit("riseDividedBy120Inches", 0.1, 1);
        public static ForgeTypeId RiseDividedBy1000Millimeters { get; } = Unit("riseDividedBy1000Millimeters", 1e-3, 1);
        public static ForgeTypeId SlopeDegrees { get; } = Unit("slopeDegrees", Math.PI / 180, 1);
        public static ForgeTypeId Percentage { get; } = Unit("percentage", 0.01, 1);
        public static ForgeTypeId PerMille { get; } = Unit("perMille", 0.001, 1);
        public static ForgeTypeId OneToRatio { get; } = Unit("oneToRatio", 1, 1);
        public static ForgeTypeId RatioTo10 { get; } = Unit("ratioTo10", 0.1, 1);
        public static ForgeTypeId RatioTo12 { get; } = Unit("ratioTo12", 1.0 / 12, 1);
        // Times, speeds and accelerations (seconds internal).
        public static ForgeTypeId Seconds { get; } = Unit("seconds", 1, 1);
        public static ForgeTypeId Milliseconds { get; } = Unit("milliseconds", 1e-3, 1);
        public static ForgeTypeId Minutes { get; } = Unit("minutes", 60, 1);
        public static ForgeTypeId Hours { get; } = Unit("hours", 3600, 1);
        public static ForgeTypeId Hertz { get; } = Unit("hertz", 1, 1);
        public static ForgeTypeId CyclesPerSecond { get; } = Unit("cyclesPerSecond", 1, 1);
        public static ForgeTypeId RadiansPerSecond { get; } = Unit("radiansPerSecond", 1, 1);
        public static ForgeTypeId FeetPerSecond { get; } = Unit("feetPerSecond", Ft, Ft);
        public static ForgeTypeId FeetPerMinute { get; } = Unit("feetPerMinute", Ft / 60, Ft);
        public static ForgeTypeId MetersPerSecond { get; } = Unit("metersPerSecond", 1, Ft);
        public static ForgeTypeId CentimetersPerMinute { get; } = Unit("centimetersPerMinute", 0.01 / 60, Ft);
        public static ForgeTypeId KilometersPerHour { get; } = Unit("kilometersPerHour", 1 / 3.6, Ft);
        public static ForgeTypeId MilesPerHour { get; } = Unit("milesPerHour", Mile / 3600, Ft);
        public static ForgeTypeId FeetPerSecondSquared { get; } = Unit("feetPerSecondSquared", Ft, Ft);
        public static ForgeTypeId InchesPerSecondSquared { get; } = Unit("inchesPerSecondSquared", In, Ft);
        public static ForgeTypeId MetersPerSecondSquared { get; } = Unit("metersPerSecondSquared", 1, Ft);
        public static ForgeTypeId KilometersPerSecondSquared { get; } = Unit("kilometersPerSecondSquared", 1e3, Ft);
        public static ForgeTypeId MilesPerSecondSquared { get; } = Unit("milesPerSecondSquared", Mile, Ft);
        // Flows (volume per time) and flows per area, volume or power.
        public static ForgeTypeId CubicFeetPerMinute { get; } = Unit("cubicFeetPerMinute", Ft3 / 60, Ft3);
        public static ForgeTypeId CubicMetersPerHour { get; } = Unit("cubicMetersPerHour", 1 / 3600.0, Ft3);
        public static ForgeTypeId CubicMetersPerSecond { get; } = Unit("cubicMetersPerSecond", 1, Ft3);
        public static ForgeTypeId LitersPerMinute { get; } = Unit("litersPerMinute", 1e-3 / 60, Ft3);
        public static ForgeTypeId LitersPerSecond { get; } = Unit("litersPerSecond", 1e-3, Ft3);
        public static ForgeTypeId UsGallonsPerHour { get; } = Unit("usGallonsPerHour", Gal / 3600, Ft3);
        public static ForgeTypeId UsGallonsPerMinute { get; } = Unit("usGallonsPerMinute", Gal / 60, Ft3);
        public static ForgeTypeId CubicFeetPerMinuteSquareFoot { get; } = Unit("cubicFeetPerMinuteSquareFoot", Ft / 60, Ft);
        public static ForgeTypeId LitersPerSecondSquareMeter { get; } = Unit("litersPerSecondSquareMeter", 1e-3, Ft);
        public static ForgeTypeId CubicFeetPerMinuteCubicFoot { get; } = Unit("cubicFeetPerMinuteCubicFoot", 1 / 60.0, 1);
        public static ForgeTypeId LitersPerSecondCubicMeter { get; } = Unit("litersPerSecondCubicMeter", 1e-3, 1);
        public static ForgeTypeId CubicFeetPerMinuteTonOfRefrigeration { get; } = Unit("cubicFeetPerMinuteTonOfRefrigeration", Ft3 / 60 / TonRefr, Ft);
        public static ForgeTypeId LitersPerSecondKilowatt { get; } = Unit("litersPerSecondKilowatt", 1e-6, Ft);
        // Temperatures (kelvin internal; the scales with an offset convert through UnitUtils).
        public static ForgeTypeId Kelvin { get; } = Unit("kelvin", 1, 1);
        public static ForgeTypeId Celsius { get; } = Unit("celsius", 1, 1, 273.15);
        public static ForgeTypeId Fahrenheit { get; } = Unit("fahrenheit", 5.0 / 9, 1, 459.67);
        public static ForgeTypeId Rankine { get; } = Unit("rankine", 5.0 / 9, 1);
        public static ForgeTypeId KelvinInterval { get; } = Unit("kelvinInterval", 1, 1);
        public static ForgeTypeId CelsiusInterval { get; } = Unit("celsiusInterval", 1, 1);
        public static ForgeTypeId FahrenheitInterval { get; } = Unit("fahrenheitInterval", 5.0 / 9, 1);
        public static ForgeTypeId RankineInterval { get; } = Unit("rankineInterval", 5.0 / 9, 1);
        public static ForgeTypeId InverseDegreesCelsius { get; } = Unit("inverseDegreesCelsius", 1, 1);
        public static ForgeTypeId InverseDegreesFahrenheit { get; } = Unit("inverseDegreesFahrenheit", 9.0 / 5, 1);
        public static ForgeTypeId MicroinchesPerInchDegreeFahrenheit { get; } = Unit("microinchesPerInchDegreeFahrenheit", 1e-6 * 9 / 5, 1);
        public static ForgeTypeId MicrometersPerMeterDegreeCelsius { get; } = Unit("micrometersPerMeterDegreeCelsius", 1e-6, 1);
        // Power, heat and their densities (kilogram-square feet per second cubed internal).
        public static ForgeTypeId Watts { get; } = Unit("watts", 1, Ft2);
        public static ForgeTypeId Kilowatts { get; } = Unit("kilowatts", 1e3, Ft2);
        public static ForgeTypeId Horsepower { get; } = Unit("horsepower", 745.69987158227, Ft2);
        public static ForgeTypeId BritishThermalUnitsPerHour { get; } = Unit("britishThermalUnitsPerHour", Btu / 3600, Ft2);
        public static ForgeTypeId BritishThermalUnitsPerSecond { get; } = Unit("britishThermalUnitsPerSecond", Btu, Ft2);
        public static ForgeTypeId CaloriesPerSecond { get; } = Unit("caloriesPerSecond", 4.184, Ft2);
        public static ForgeTypeId KilocaloriesPerSecond { get; } = Unit("kilocaloriesPerSecond", 4184, Ft2);
        public static ForgeTypeId TonsOfRefrigeration { get; } = Unit("tonsOfRefrigeration", TonRefr, Ft2);
        public static ForgeTypeId Kilojoules { get; } = Unit("kilojoules", 1e3, Energy);
        public static ForgeTypeId WattsPerSquareFoot { get; } = Unit("wattsPerSquareFoot", 1 / Ft2, 1);
        public static ForgeTypeId WattsPerSquareMeter { get; } = Unit("wattsPerSquareMeter", 1, 1);
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFoot { get; } = Unit("britishThermalUnitsPerHourSquareFoot", Btu / 3600 / Ft2, 1);
        public static ForgeTypeId WattsPerCubicFoot { get; } = Unit("wattsPerCubicFoot", 1 / Ft3, 1 / Ft);
        public static ForgeTypeId WattsPerCubicMeter { get; } = Unit("wattsPerCubicMeter", 1, 1 / Ft);
        public static ForgeTypeId BritishThermalUnitsPerHourCubicFoot { get; } = Unit("britishThermalUnitsPerHourCubicFoot", Btu / 3600 / Ft3, 1 / Ft);
        public static ForgeTypeId SquareFeetPer1000BritishThermalUnitsPerHour { get; } = Unit("squareFeetPer1000BritishThermalUnitsPerHour", Ft2 / (1000 * Btu / 3600), 1);
        public static ForgeTypeId SquareMetersPerKilowatt { get; } = Unit("squareMetersPerKilowatt", 1e-3, 1);
        public static ForgeTypeId SquareFeetPerTonOfRefrigeration { get; } = Unit("squareFeetPerTonOfRefrigeration", Ft2 / TonRefr, 1);
        // Heat transfer, conductivity, capacity and specific heat.
        public static ForgeTypeId WattsPerSquareMeterKelvin { get; } = Unit("wattsPerSquareMeterKelvin", 1, 1);
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFootDegreeFahrenheit { get; } = Unit("britishThermalUnitsPerHourSquareFootDegreeFahrenheit", Btu / 3600 / Ft2 * 9 / 5, 1);
        public static ForgeTypeId SquareMeterKelvinsPerWatt { get; } = Unit("squareMeterKelvinsPerWatt", 1, 1);
        public static ForgeTypeId HourSquareFootDegreesFahrenheitPerBritishThermalUnit { get; } = Unit("hourSquareFootDegreesFahrenheitPerBritishThermalUnit", 3600 * Ft2 * 5 / 9 / Btu, 1);
        public static ForgeTypeId WattsPerMeterKelvin { get; } = Unit("wattsPerMeterKelvin", 1, Ft);
        public static ForgeTypeId BritishThermalUnitsPerHourFootDegreeFahrenheit { get; } = Unit("britishThermalUnitsPerHourFootDegreeFahrenheit", Btu / 3600 / Ft * 9 / 5, Ft);
        public static ForgeTypeId JoulesPerKelvin { get; } = Unit("joulesPerKelvin", 1, Energy);
        public static ForgeTypeId KilojoulesPerKelvin { get; } = Unit("kilojoulesPerKelvin", 1e3, Energy);
        public static ForgeTypeId BritishThermalUnitsPerDegreeFahrenheit { get; } = Unit("britishThermalUnitsPerDegreeFahrenheit", Btu * 9 / 5, Energy);
        public static ForgeTypeId JoulesPerGram { get; } = Unit("joulesPerGram", 1e3, Ft2);
        public static ForgeTypeId BritishThermalUnitsPerPound { get; } = Unit("britishThermalUnitsPerPound", Btu / Lb, Ft2);
        public static ForgeTypeId JoulesPerGramDegreeCelsius { get; } = Unit("joulesPerGramDegreeCelsius", 1e3, Ft2);
        public static ForgeTypeId BritishThermalUnitsPerPoundDegreeFahrenheit { get; } = Unit("britishThermalUnitsPerPoundDegreeFahrenheit", Btu / Lb * 9 / 5, Ft2);
        public static ForgeTypeId NanogramsPerPascalSecondSquareMeter { get; } = Unit("nanogramsPerPascalSecondSquareMeter", 1e-12, 1 / Ft);
        public static ForgeTypeId GrainsPerHourSquareFootInchMercury { get; } = Unit("grainsPerHourSquareFootInchMercury", 6.479891e-5 / 3600 / Ft2 / 3386.389, 1 / Ft);
        // Pressure heads and pressure drops.
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheit { get; } = Unit("feetOfWater39.2DegreesFahrenheit", 2988.98, Stress);
        public static ForgeTypeId InchesOfMercury32DegreesFahrenheit { get; } = Unit("inchesOfMercury32DegreesFahrenheit", 3386.389, Stress);
        public static ForgeTypeId InchesOfWater60DegreesFahrenheit { get; } = Unit("inchesOfWater60DegreesFahrenheit", 248.84, Stress);
        public static ForgeTypeId PascalsPerMeter { get; } = Unit("pascalsPerMeter", 1, Stress / Ft);
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheitPer100Feet { get; } = Unit("feetOfWater39.2DegreesFahrenheitPer100Feet", 2988.98 / (100 * Ft), Stress / Ft);
        public static ForgeTypeId InchesOfWater60DegreesFahrenheitPer100Feet { get; } = Unit("inchesOfWater60DegreesFahrenheitPer100Feet", 248.84 / (100 * Ft), Stress / Ft);
        // Electrical (amperes internal; volts and volt-amperes as power per current).
        public static ForgeTypeId Amperes { get; } = Unit("amperes", 1, 1);
        public static ForgeTypeId Kiloamperes { get; } = Unit("kiloamperes", 1e3, 1);
        public static ForgeTypeId Milliamperes { get; } = Unit("milliamperes", 1e-3, 1);
        public static ForgeTypeId Volts { get; } = Unit("volts", 1, Ft2);
        public static ForgeTypeId Kilovolts { get; } = Unit("kilovolts", 1e3, Ft2);
        public static ForgeTypeId Millivolts { get; } = Unit("millivolts", 1e-3, Ft2);
        public static ForgeTypeId VoltAmperes { get; } = Unit("voltAmperes", 1, Ft2);
        public static ForgeTypeId KilovoltAmperes { get; } = Unit("kilovoltAmperes", 1e3, Ft2);
        public static ForgeTypeId OhmMeters { get; } = Unit("ohmMeters", 1, Ft3);
        // Lighting (candelas internal).
        public static ForgeTypeId Candelas { get; } = Unit("candelas", 1, 1);
        public static ForgeTypeId Lumens { get; } = Unit("lumens", 1, 1);
        public static ForgeTypeId Lux { get; } = Unit("lux", 1, 1 / Ft2);
        public static ForgeTypeId Footcandles { get; } = Unit("footcandles", 1 / Ft2, 1 / Ft2);
        public static ForgeTypeId CandelasPerSquareMeter { get; } = Unit("candelasPerSquareMeter", 1, 1 / Ft2);
        public static ForgeTypeId Footlamberts { get; } = Unit("footlamberts", 1 / Math.PI / Ft2, 1 / Ft2);
        public static ForgeTypeId LumensPerWatt { get; } = Unit("lumensPerWatt", 1, 1 / Ft2);
    }

    public static partial class UnitTypeId
    {
        static UnitTypeId()
        {
            Symbols[Meters] = "m";
            Symbols[Millimeters] = "mm";
            Symbols[Centimeters] = "cm";
            Symbols[Feet] = "ft";
            Symbols[Inches] = "in";
            Symbols[Newtons] = "N";
            Symbols[Kilonewtons] = "kN";
            Symbols[Kips] = "kip";
            Symbols[NewtonMeters] = "N-m";
            Symbols[KilonewtonMeters] = "kN-m";
            Symbols[KipFeet] = "kip-ft";
            Symbols[NewtonsPerMeter] = "N/m";
            Symbols[KilonewtonsPerMeter] = "kN/m";
            Symbols[KipsPerFoot] = "kip/ft";
            Symbols[NewtonMetersPerMeter] = "N-m/m";
            Symbols[KilonewtonMetersPerMeter] = "kN-m/m";
            Symbols[KipFeetPerFoot] = "kip-ft/ft";
            Symbols[Pascals] = "Pa";
            Symbols[Kilopascals] = "kPa";
            Symbols[Megapascals] = "MPa";
            Symbols[KipsPerSquareInch] = "ksi";
            Symbols[PoundsForcePerSquareInch] = "psi";
            Symbols[Radians] = "rad";
            Symbols[Degrees] = "°";
            Symbols[SquareMeters] = "m²";
            Symbols[SquareCentimeters] = "cm²";
            Symbols[SquareMillimeters] = "mm²";
            Symbols[SquareInches] = "in²";
            Symbols[SquareFeet] = "SF";
            Symbols[SquareCentimetersPerMeter] = "cm²/m";
            Symbols[SquareInchesPerFoot] = "in²/ft";
        }
    }

    public static class UnitUtils
    {
        public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId != null && UnitTypeId.InternalPerUnit.ContainsKey(unitTypeId);

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => (value + Offset(unitTypeId)) * Factor(unitTypeId);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value / Factor(unitTypeId) - Offset(unitTypeId);
        private static double Offset(ForgeTypeId unitTypeId) => unitTypeId != null && UnitTypeId.ZeroOffset.TryGetValue(unitTypeId, out double offset) ? offset : 0;
        /// <summary>Whether the id names a unit symbol (the host's symbol ids start "autodesk.unit.symbol:").</summary>
        public static bool IsSymbol(ForgeTypeId typeId) => typeId != null && typeId.TypeId.StartsWith("autodesk.unit.symbol:", StringComparison.Ordinal);
        /// <summary>Whether the spec is measured in units (the aec specs; not text, yes/no, integer, reference or custom).</summary>
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) => specTypeId != null && specTypeId.TypeId.StartsWith("autodesk.spec.aec:", StringComparison.Ordinal);
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId) =>
            ConvertFromInternalUnits(ConvertToInternalUnits(value, currentUnitTypeId), desiredUnitTypeId);

        private static double Factor(ForgeTypeId unitTypeId)
        {
            if (unitTypeId == null || !UnitTypeId.InternalPerUnit.TryGetValue(unitTypeId, out double factor))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The given value for unitTypeId is not a unit.", "unitTypeId");
            return factor;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public static partial class LabelUtils
    {
        /// <summary>The text a unit symbol is shown as (the symbol id's name).</summary>
        public static string GetLabelForSymbol(ForgeTypeId symbolTypeId)
        {
            string id = symbolTypeId?.TypeId ?? string.Empty;
            int colon = id.IndexOf(':');
            return colon < 0 ? id : id.Substring(colon + 1);
        }
    }
}
