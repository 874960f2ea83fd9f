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

        public static class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:int64-2.0.0");
        }
    }

    public static class UnitTypeId
    {
        // SI values of the host's internal units.
        private const double Ft = 0.3048, Ft2 = Ft * Ft, Ft3 = Ft2 * Ft, Force = Ft, Moment = Ft2, Stress = Ft / Ft2, Energy = Ft2;
        private const double Kip = 4448.2216152605, Lbf = 4.4482216152605, Kgf = 9.80665, In = 0.0254;

        internal static readonly Dictionary<ForgeTypeId, double> InternalPerUnit = new Dictionary<ForgeTypeId, double>();

        private static ForgeTypeId Unit(string name, double siValue, double siInternal)
        {
            var id = new ForgeTypeId("autodesk.unit.unit:" + name + "-1.0.0");
            InternalPerUnit[id] = siValue / siInternal;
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
    }

    public static class UnitUtils
    {
        public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId != null && UnitTypeId.InternalPerUnit.ContainsKey(unitTypeId);

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value * Factor(unitTypeId);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value / Factor(unitTypeId);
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
