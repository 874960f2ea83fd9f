/*
 * Acts as a static hub of shared state and helper routines for a Revit add-in. It maps Revit unit
 * types to accuracy tolerances and works out a locale string from the registry or the Revit
 * language. It also finds the precast content folders through the per-user and machine registry
 * hives, and opens a folder dialog when no stored folder exists. Further helpers build the
 * configuration file path, hold shared parameter GUIDs, test reserved file names and write journal
 * comments. ActiveDocument is the shared state that getLocal, getInstalledRevitContent,
 * getPrerequisitesPath and WriteToJournal read, so callers should set it before relying on
 * document-specific results.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

using Microsoft.Win32;

using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Forms;
using Jalranix.ZALRERIO.UserInterface;
using System.Linq;
using System.Collections;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Defines accessible global vars, properties and methods.
    /// </summary>
    public static class ItGlobals
    {
        /// <summary>
        /// Gets max precast accuracy according geometry tolerance for a given form type.
        /// </summary>
        /// <param name="forgeTypeId">A form type.</param>
        /// <returns>Geometry tolerance valule.</returns>
        public static double GetMaxAccuracy(ForgeTypeId forgeTypeId)
        {
            // Tests the unit against a fixed sequence of groups with StrictlyEquals, and the first
            // group that contains it sets the tolerance, so moving a unit to an earlier group
            // changes its result. A null id returns 1e-06 here, and any unit not listed anywhere
            // falls through to the same 1e-06 at the end instead of raising an error.
            if (forgeTypeId.isNull())
                return (1e-06);

            // Slopes measured against feet, and feet with fractional inches, share the tolerance
            // 0.0003255208333333333.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.RiseDividedBy1Foot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RiseDividedBy10Feet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetFractionalInches))
                return (0.0003255208333333333);

            // Slopes measured against inches, and fractional inches, take 0.00390625, which is
            // exactly 12 times the feet group above (0.0003255208333333333 × 12 = 0.00390625).
            if (forgeTypeId.StrictlyEquals(UnitTypeId.RiseDividedBy120Inches) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RiseDividedBy12Inches) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FractionalInches))
                return (0.00390625);

            // Millimeters, liters, US gallons and a set of structural flexibility units resolve to
            // 0.1, the coarsest value apart from the 1.0 group.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.Millimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Liters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsGallons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RiseDividedBy1000Millimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Joules) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersPerKilonewton) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetPerKip) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMetersPerKilonewton) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareFeetPerKip) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicMetersPerKilonewton) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeetPerKip) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InverseKilonewtons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InverseKips) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerSquareInch))
                return (0.1);

            // The largest group covers most area, volume, temperature, flow, electrical and
            // lighting units, and also centimeters and inches. For example, UnitTypeId.Inches
            // returns 0.01.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.InchesToTheFourthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MillimetersToTheFourthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CentimetersToTheFourthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersToTheFourthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.OneToRatio) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Centimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersCentimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Inches) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareInches) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareCentimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMillimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicYards) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicInches) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicCentimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicMillimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SlopeDegrees) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Currency) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnits) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilowattHours) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Watts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CaloriesPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilocaloriesPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Fahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Celsius) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kelvin) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Rankine) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FahrenheitInterval) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CelsiusInterval) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KelvinInterval) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RankineInterval) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetPerMinute) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CentimetersPerMinute) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeetPerMinute) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LitersPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LitersPerMinute) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilojoulesPerKelvin) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Amperes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kiloamperes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Milliamperes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Volts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kilovolts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Millivolts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Hertz) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CyclesPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Lux) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Footcandles) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Footlamberts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CandelasPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Lumens) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Candelas) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.VoltAmperes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilovoltAmperes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Horsepower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kilonewtons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kips) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipFeetPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsForcePerCubicFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerCubicInch) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonsPerCubicMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsMassPerSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LumensPerWatt))
                return (0.01);

            // Feet, decimeters, square and cubic meters, time units, masses and many per-length
            // units resolve to 0.001. For example, Feet returns 0.001, while Meters is only caught
            // by the next group and returns 0.0001.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.RatioTo10) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RatioTo12) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Decimeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Feet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsSurveyFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PerMille) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Calories) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsForcePerSquareInch) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InchesOfMercury32DegreesFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MillimetersOfMercury) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicMetersPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsGallonsPerMinute) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsGallonsPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonnesForce) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonnesForcePerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonnesForcePerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonneForceMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonneForceMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kilojoules) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MilesPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilometersPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Hours) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Minutes) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Seconds) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Milliseconds) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.RadiansPerSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsMassPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareCentimetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMillimetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareInchesPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareFeetPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersToTheSixthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CentimetersToTheSixthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MillimetersToTheSixthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InchesToTheSixthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetToTheSixthPower) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MilesPerSecondSquared) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetPerSecondSquared) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InchesPerSecondSquared) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilometersPerSecondSquared) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MetersPerSecondSquared) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsTonnesForce) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsTonnesMass) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsMass) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.UsTonnesMass) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kilograms) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.StationingFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.StationingMeters))
                return (0.001);

            // Meters, land areas, percentage, and thermal and fluid property units resolve to
            // 0.0001.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.Meters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Acres) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Hectares) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Percentage) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InchesOfWater60DegreesFahrenheitPer100Feet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PascalsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InchesOfWater60DegreesFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicMetersPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerSquareMeterKelvin) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMeterKelvinsPerWatt) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerHourSquareFootDegreeFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.HourSquareFootDegreesFahrenheitPerBritishThermalUnit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerDegreeFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.JoulesPerKelvin) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerMeterKelvin) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerHourFootDegreeFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.JoulesPerGramDegreeCelsius) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerPoundDegreeFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.JoulesPerGram) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerPound) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NanogramsPerPascalSecondSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.GrainsPerHourSquareFootInchMercury) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.OhmMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetOfWater39_2DegreesFahrenheitPer100Feet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.FeetOfWater39_2DegreesFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PascalSeconds) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsMassPerFootSecond) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Centipoises) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsMassPerFootHour))
                return (0.0001);

            // Kilo and mega scaled power, pressure and force units, together with the thermal
            // expansion coefficients, resolve to 1e-05.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.Kilowatts) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Kilopascals) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Meganewtons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MeganewtonsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MeganewtonsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonsPerSquareMillimeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MeganewtonMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MeganewtonMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MicroinchesPerInchDegreeFahrenheit) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.MicrometersPerMeterDegreeCelsius))
                return (1e-05);

            // Degrees, radians, the base force and moment units and the HVAC density units resolve
            // to 1.0, the coarsest tolerance this method returns.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.Degrees) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Newtons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Newtons) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramsForce) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsForce) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonsPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramsForcePerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsForcePerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonsPerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramsForcePerSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundsForcePerSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramForceMeters) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundForceFeet) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.NewtonMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilogramForceMetersPerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.PoundForceFeetPerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Radians) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.Degrees) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareFeetPer1000BritishThermalUnitsPerHour) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareMetersPerKilowatt) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.SquareFeetPerTonOfRefrigeration) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LitersPerSecondKilowatt) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeetPerMinuteTonOfRefrigeration) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LitersPerSecondCubicMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeetPerMinuteCubicFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.LitersPerSecondSquareMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.CubicFeetPerMinuteSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerHourCubicFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerCubicMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.WattsPerCubicFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.BritishThermalUnitsPerHourSquareFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.TonsOfRefrigeration) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonMetersPerDegreePerMeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipFeetPerDegreePerFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonMetersPerDegree) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipFeetPerDegree) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerCubicFoot) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KipsPerInch))
                return (1.0);

            // Inverse temperatures and kilonewtons per square millimeter resolve to 1e-08, the
            // finest tolerance this method returns.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.InverseDegreesCelsius) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.KilonewtonsPerSquareMillimeter) ||
                forgeTypeId.StrictlyEquals(UnitTypeId.InverseDegreesFahrenheit))
                return (1e-08);

            // DegreesMinutes has a tolerance of its own and is the last explicit test before the
            // default.
            if (forgeTypeId.StrictlyEquals(UnitTypeId.DegreesMinutes))
                return (0.0002777777777777778);

            // Every unit that no group above matches ends here, with the same value as the null
            // case.
            return (1e-06);
        }
        //--------------------------------------------------------------------------------------------------
        #region Language
        /// <summary>
        /// Gets or sets Revit language type (after opening document).
        /// </summary>
        public static LanguageType RevitLang { get; set; } = LanguageType.English_USA;
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region Local
        #region Constants
        //--------------------------------------------------------------
        // Codes of Revit local folders.
        const int English_USA_Imperial = 101;
        #endregion
        #region Fields
        // Mapping data.
        private static readonly Dictionary<LanguageType, System.Globalization.CultureInfo> RevitLangToRFC4646 = new()
        { 
            { LanguageType.English_USA,    new CultureInfo("en-US") },
            { LanguageType.German,         new CultureInfo("de-DE") },
            { LanguageType.Spanish,        new CultureInfo("es-ES") },
            { LanguageType.French,         new CultureInfo("fr-FR") },
            { LanguageType.Italian,        new CultureInfo("it-IT") },
            { LanguageType.Dutch,          new CultureInfo("nl-NL") },
            { LanguageType.Chinese_Simplified, new CultureInfo("zh-CN") },
            { LanguageType.Chinese_Traditional, new CultureInfo("zh-TW") },
            { LanguageType.Japanese,       new CultureInfo("ja-JP") },
            { LanguageType.Korean,         new CultureInfo("ko-KR") },
            { LanguageType.Russian,        new CultureInfo("ru-RU") },
            { LanguageType.Czech,          new CultureInfo("cs-CZ") },
            { LanguageType.Polish,         new CultureInfo("pl-PL") },
            { LanguageType.Hungarian,      new CultureInfo("hu-HU") },
            { LanguageType.Brazilian_Portuguese, new CultureInfo("pt-BR") },
            { LanguageType.English_GB,     new CultureInfo("en-GB") },
        };
        /// <summary>
        /// Keyed by int rather than by LanguageType so that the extra code English_USA_Imperial
        /// (101) can sit beside the enum values. Both English_USA and English_GB map to "English".
        /// A collection initializer adds keys one by one, so a LanguageType value equal to 101
        /// would throw when the class is first used.
        /// </summary>
        private readonly static Dictionary<int, string> RevitLangToFolder = new()
        { 
            { (int)LanguageType.English_USA, "English" },
            { (int)LanguageType.German, "German" },
            { (int)LanguageType.Spanish, "Spanish" },
            { (int)LanguageType.French, "French" },
            { (int)LanguageType.Italian, "Italian" },
            { (int)LanguageType.Dutch, "Dutch" },
            { (int)LanguageType.Chinese_Simplified, "Chinese" },
            { (int)LanguageType.Chinese_Traditional, "Traditional Chinese" },
            { (int)LanguageType.Japanese, "Japanese" },
            { (int)LanguageType.Korean, "Korean" },
            { (int)LanguageType.Russian, "Russian" },
            { (int)LanguageType.Czech, "Czech" },
            { (int)LanguageType.Polish, "Polish" },
            { (int)LanguageType.Hungarian, "Hungarian" },
            { (int)LanguageType.Brazilian_Portuguese, "Portuguese" },
            { (int)LanguageType.English_GB, "English" },
            { English_USA_Imperial, "English-Imperial" }
        };
        #endregion

        //-----------------------------------------------------------
        /// <summary>
        /// Gets local by locale conditions.
        /// </summary>
        /// <returns>A current local ("en-US", "de-DE" etc.).</returns>
        public static string getLocal()
        {
            // A non-blank Language value in the registry always wins, and the Revit language is
            // consulted only when that lookup comes back blank.
            string local = getLocalFromRegistry();

            // getLocalFromRegistry returns "en-US" when the key cannot be opened. This branch
            // therefore runs only when the key exists but its Language value is missing, not a
            // string, or blank.
            if (string.IsNullOrWhiteSpace(local))
            {
                // Starts from en-US so that a RevitLang value absent from the map still produces a
                // culture.
                CultureInfo CI = RevitLangToRFC4646[(LanguageType.English_USA)];

                // For example, RevitLang German gives "de-DE", while a language that has no entry
                // keeps "en-US".
                if (RevitLangToRFC4646.ContainsKey(RevitLang))
                    CI = RevitLangToRFC4646[RevitLang];

                // CultureInfo.Name yields the language-region tag, such as "en-US" or "pt-BR".
                local = CI.Name;

                // Only a locale derived here is stored in locals, under the active document and
                // through the document comparer, overwriting any earlier entry. Values read from
                // the registry are not stored. resetCache removes the entry again.
                if (ActiveDocument is not null)
                    locals[ActiveDocument] = local;
            }

            // The result is either a non-blank registry string or the name of one of the mapped
            // cultures.
            return (local);
        }
        //-----------------------------------------------------------
        /// <summary>
        /// Gets local from Revit document.
        /// </summary>
        /// <returns>A string of local.</returns>
        [Obsolete]
        public static string getLocalFromDocument()
        {
            // Always returns string.Empty. The Obsolete attribute makes every caller get a
            // compiler warning.
            return (string.Empty);
        }
        //-----------------------------------------------------------
        private static string getLocalFromRegistry()
        {
            // The key can be null when it cannot be opened, and the check below handles that case.
            RegistryKey key = ItRegistry.getJalranixHKCUKey(false);

            // Stays null until one of the two branches assigns it.
            string local = null;

            // Only an opened key is read. Without one, control drops to the en-US default.
            if (key.isNotNull())
            {
                // The as cast turns a missing value, or a value of a non-string kind such as a
                // DWORD, into null instead of throwing.
                local = key.GetValue("Language") as string;
                // The handle is closed before returning so it is not held open after the read.
                key.Close();
                // Returns whatever the registry held, even null or blank; getLocal treats those as
                // "not set".
                return (local);
            }

            // Reached only when the key cannot be opened, so getLocal then never falls back to
            // RevitLang.
            local = "en-US";

            return (local);
        }
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region Program data directory
        private const string revitDataDirectory = "Data";
        //--------------------------------------------------------------------------------------------------
        public static string getProductDataPathKey()
        {
            // The registry value name "Data" holds the families folder. Both
            // getPrerequisitesPathFromRegistry and setPrerequisitesPathToRegistry take it from
            // here, so they read and write the same value.
            return (revitDataDirectory);
        }
        //--------------------------------------------------------------------------------------------------
        public static string getProductInstPathKey()
        {
            // Registry value name for the installation path.
            string pathKey = "InstallationPath";

            return (pathKey);
        }
        //--------------------------------------------------------------------------------------------------
        public static string getProductUserPathKey()
        {
            // Registry value name for the user families folder.
            string pathKey = "UserFamilies";

            return (pathKey);
        }
        //-----------------------------------------------------------
        /// <summary>
        /// Gets a directory for precast families from the registry.
        /// </summary>
        /// <returns>The valid path if any or null in failure case.</returns>
        public static string getPrerequisitesPathFromRegistry()
        {
            // The same value name is looked up in both hives.
            string key = getProductDataPathKey();

            RegistryKey userKey = ItRegistry.getJalranixHKCUKey(false);
            // Both keys are opened before reading so they can be closed together further down.
            RegistryKey machineKey = ItRegistry.getJalranixHKLMKey();

            string path = null;

            // The per-user value takes priority. The null-conditional call turns a missing key
            // into a null path.
            path = userKey?.GetValue(key) as string;

            if (string.IsNullOrWhiteSpace(path))
            {
                // The machine-wide value is read only when the per-user value is null, empty or
                // whitespace.
                path = machineKey?.GetValue(key) as string;
            }

            // Both handles are closed whichever hive supplied the value, and the null-conditional
            // calls skip keys that did not open.
            userKey?.Close();
            machineKey?.Close();

            // When neither hive has a value the method returns null, not an empty string.
            // getPrerequisitesPath treats both the same.
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }

            // Ensures a trailing separator so callers can append names directly. For example,
            // "D:\Content" becomes "D:\Content\", and "D:\Content\" is left unchanged. Whether the
            // directory exists is not checked here.
            if (!path.EndsWith(string.Empty + Path.DirectorySeparatorChar))
            {
                path = path + Path.DirectorySeparatorChar;
            }

            return (path);
        }
        //-----------------------------------------------------------
        /// <summary>
        /// Sets a valid directory for precast families in registry.
        /// </summary>
        /// <param name="path">A path to set.</param>
        /// <returns>True in success case or faulse in failure case.</returns>
        public static bool setPrerequisitesPathToRegistry(string path)
        {
            // Blank input is rejected before it reaches the DirectoryInfo constructor, which
            // throws on an empty path.
            if (string.IsNullOrWhiteSpace(path))
                return (false);

            DirectoryInfo dir = new DirectoryInfo(path);

            // Only an existing directory is stored. A well-formed path to a missing folder returns
            // false and leaves the registry untouched.
            if (!dir.Exists)
                return (false);

            // Only the per-user hive is written. Because the reader prefers the per-user value, it
            // then overrides any machine-wide value.
            RegistryKey userKey = ItRegistry.getJalranixHKCUKey(true);

            string key = getProductDataPathKey();

            // Stores dir.FullName, so a relative input is saved resolved against the current
            // directory and without the trailing separator the getter adds.
            userKey?.SetValue(key, dir.FullName);

            userKey?.Close();

            // Returns true after the existence check, whether or not a user key was obtained.
            return (true);
        }
        //-----------------------------------------------------------
        /// <summary>
        /// Gets a directory for revit precast families from the registry.
        /// </summary>
        /// <returns>The valid path if any or empty string in failure case.</returns>
        public static string getInstalledRevitContent()
        {
            // Reads the root of the installed Revit content library from the RVT_S_LIBRARYCONTENT
            // value.
            RegistryKey revitContentLibraryKey = ItRegistry.getRevitContentLibraryKey();
            string folder = revitContentLibraryKey?.GetValue("RVT_S_LIBRARYCONTENT") as string;

            // A missing key or value produces an empty string, the same result as a missing folder
            // at the end.
            if (string.IsNullOrEmpty(folder)) 
                return(string.Empty);

            // Without an active document the defaults are US English and not imperial, which
            // resolves to "English\US".
            LanguageType local = LanguageType.English_USA;
            bool isImperial = false;

            if (ActiveDocument.isNotNull())
            {
                // With an active document, the language comes from the Revit application and the
                // imperial flag from the document's display unit system.
                local = ActiveDocument.Application.Language;
                isImperial = ActiveDocument.DisplayUnitSystem == DisplayUnit.IMPERIAL;
            }

            // The imperial code applies only to US English. English_USA with IMPERIAL gives key
            // 101, "English-Imperial". English_GB with IMPERIAL keeps its own key and gives
            // "English".
            int localKey = (int)(isImperial && local == LanguageType.English_USA ? English_USA_Imperial : (int)local);

            // The dictionary indexer throws KeyNotFoundException for a language that has no entry
            // in RevitLangToFolder.
            string localDependentSubDir = RevitLangToFolder[localKey];

            // Both US English variants get an extra "US" level, giving "English\US" or
            // "English-Imperial\US".
            if (local == LanguageType.English_USA)
                localDependentSubDir = Path.Combine(localDependentSubDir, "US");

            // Path.Combine joins the root, the language folder and the precast families folder
            // name. For German this gives root\German\ followed by
            // FamiliesProvider.DirectoryPrecastFamilies.
            folder = Path.Combine(folder, localDependentSubDir, FamiliesProvider.DirectoryPrecastFamilies); 

            // The combined path is returned only if it exists on disk; otherwise the method
            // returns an empty string.
            if (Directory.Exists(folder))
                return (folder);

            return (string.Empty);
        }

        //--------------------------------------------------------------------------------------------------
        public static bool SetCmdProgressWndLocation(string location)
        {
            // Blank input returns false without opening the registry.
            if (string.IsNullOrWhiteSpace(location))
                return (false);

            RegistryKey key = ItRegistry.getJalranixHKCUKey(true);

            // Returns false when the key cannot be obtained, so the caller can tell whether the
            // location was saved.
            if (key == null)
                return (false);

            // Stores the location string unchanged as a REG_SZ value, under the name that
            // ItConstants supplies.
            key.SetValue(ItConstants.GetRegistryKeyWndProgLoc(), location, RegistryValueKind.String);

            // Reports success once SetValue has returned.
            return (true);
        }
        //--------------------------------------------------------------------------------------------------
        public static string GetCmdProgressWndLocation()
        {
            // An unavailable key yields an empty string rather than null.
            string location = string.Empty;

            RegistryKey key = ItRegistry.getJalranixHKCUKey(true);

            if (key == null)
                return (location);

            // The string.Empty default covers a missing value. A value stored as a non-string kind
            // becomes null through the as cast.
            location = key.GetValue(ItConstants.GetRegistryKeyWndProgLoc(), string.Empty) as string;

            return (location);
        }
        //-----------------------------------------------------------
        /// <summary>
        /// Gets the Families path from Registry if any or a path from the registry.
        /// </summary>
        /// <returns>The Valid path if any or null in the absence of it.</returns>
        public static string getPrerequisitesPath()
        {
            // The stored registry path is used when it points to an existing directory, and the
            // user is asked only otherwise.
            string path = getPrerequisitesPathFromRegistry();

            if (String.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                // The dialog's owner is Revit's main window when one is found for the active
                // document; otherwise IntPtr.Zero is passed.
                RevitWndApplication revitWndApplication = RevitWndApplication.Get(ActiveDocument);

                IntPtr wndHandle = revitWndApplication?.MainWindowHandle ?? IntPtr.Zero;

                DlgSelectContentPath dlg = new DlgSelectContentPath(wndHandle);

                // ShowDialog blocks until the user closes the folder dialog.
                DialogResult dlgResult = dlg.ShowDialog();

                // Only Cancel aborts and returns an empty string. Any other result takes
                // dlg.FolderName.
                if (dlgResult == DialogResult.Cancel)
                {
                    return string.Empty; 
                }

                path = dlg.FolderName;
            }

            // Checked again because the folder from the dialog has not been validated at this
            // point.
            if (!Directory.Exists(path))
                return string.Empty;

            // Runs on every success, including when the registry path was already valid, so the
            // per-user value is rewritten each time, and its full name is stored without the
            // trailing separator.
            setPrerequisitesPathToRegistry(path);

            // A path from the registry ends with a separator; a path from the dialog is returned
            // as the dialog gave it.
            return (path);
        }
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region Config
        public static string configPath
        {
            get
            {
                // Built on the families root that FamiliesProvider returns for FamilyGroup.None,
                // recomputed on every get.
                string rootDir = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);

                // Plain concatenation with "Config\" assumes the root already ends with a
                // separator. For example, "D:\Families\" becomes "D:\Families\Config\".
                string path = rootDir + @"Config\";

                return (path);
            }
        }
        //-----------------------------------------------------------
        public static string configFileExtension
        {
            get
            {
                // The extension carries its leading dot, so the file name below needs no
                // separator.
                return (".xml"); 
            }
        }
        //-----------------------------------------------------------
        public static string configFileName
        {
            get
            {
                // Always gives "BranCfg.xml".
                return ("BranCfg" + configFileExtension);
            }
        }
        //-----------------------------------------------------------
        public static string configFileNameWithPath
        {
            get
            { 
                // For example, "D:\Families\Config\BranCfg.xml". The FamiliesProvider call runs
                // again on each access.
                return(configPath + configFileName);
            }
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Resets the cached local for the given document.
        /// </summary>
        //--------------------------------------------------------------------------------------------------
        public static void resetCache(Document document)
        {
            // A null document is ignored, because Dictionary.Remove throws ArgumentNullException
            // for a null key.
            if (document == null)
                return;

            // Drops the locale that getLocal stored for this document. Removing a document that
            // has no entry returns false and changes nothing.
            locals.Remove(document);
        }
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region fields and properties
        public static Document ActiveDocument { get; set; } = null;
        /// <summary>
        /// Process-wide switches that start as true and can be set by any caller.
        /// </summary>
        public static bool IsPrecastActive { get; set; } = true;
        public static bool IsUpdaterActive { get; set; } = true;
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region Shared params
        public static readonly Guid POSNUMBERPARAM = new Guid("3957da9a-3ca2-4c23-89e7-bac19da2bb5e");
        /// <summary>
        /// Revit identifies a shared parameter by its GUID, so changing any of these values stops
        /// it from matching parameters already stored in families or projects.
        /// </summary>
        public static readonly Guid PRODNUMBERPARAM = new Guid("5cae6127-d033-4db6-8578-4347a02277f7");
        public static readonly Guid POSNOSHEETPARAM = new Guid("0791639f-310f-4744-9c7e-c887421fd6ea");
        public static readonly Guid PRODNOSHEETPARAM = new Guid("05e1f3a6-9ea6-4b8c-9615-4ab597b88500");
        public static readonly Guid LENGTHOFINSTANCEPARAM = new Guid("25d95e2c-f4ca-4502-890d-cf11221a93eb");
        public static readonly Guid POSITIONFROMTOPPARAM = new Guid("8552aa52-fe42-4866-b239-e9cceb6291be");
        public static readonly Guid CUTTEDELEMENTWIDTHPARAM = new Guid("85d2e1c5-d867-486a-8ff2-4b66eac7b728");
        public static readonly Guid VOLUMESHEETPARAM = new Guid("4e1cf748-cf78-422f-9d10-18e15c60a2d6");
        public static readonly Guid WEIGHTSHEETPARAM = new Guid("1d6fdab7-fde7-438f-973e-ea8efdbd9222");
        public static readonly Guid MASSSHEETPARAM = new Guid("8f762fff-9e68-402c-89f2-24f98b0527d7");
        public static readonly Guid THICKNESSSHEETPARAM = new Guid("f92fa99c-9f80-4d31-99cb-cb7c88610d9c");
        public static readonly Guid COUNTSHEETPARAM = new Guid("ce1d0bfb-1704-40dc-9b52-f49ceee7c333");
        public static readonly Guid ELEMENTWIDTHPARAM = new Guid("171874fb-8dbb-4cb0-a9ee-a3c93f5e5f88");
        public static readonly Guid ELEMENTLENGTHPARAM = new Guid("69badf7c-aa0d-4cf0-b4cb-0d9f22bbca3b");
        public static readonly Guid ELEMENTWEIGHTPARAM = new Guid("e541ce4b-3652-4f3f-bdd0-3bda3c65ac9c");
        public static readonly Guid ELEMENTMASSPARAM = new Guid("1576aa94-39dd-4238-9532-a674a19956fe");
        /// <summary>
        /// Some GUIDs are written in uppercase. Guid parsing ignores case, so both forms are
        /// equivalent.
        /// </summary>
        public static readonly Guid HEIGHTOFINSTANCEPARAM = new Guid("F96AF809-D72B-4640-A9E3-A24037A8F401");
        public static readonly Guid LENGTHOUTSIDEPARAM = new Guid("5AC45FB1-AFE3-42D9-AAB6-4CAF2B1ADC20");
        public static readonly Guid VISIBILITYDIMENSIONLINE = new Guid("DEC73A33-DF92-4EFF-AAB3-33A7D4633888");
        public static readonly Guid CREATEDIMENSIONSMOUNTPART = new Guid("9F0B89A5-E304-4957-B75E-07C24179802C");
        public static readonly Guid LEVELONSHEETPARAM = new Guid("7376604f-f31b-424f-8d9b-da5153e65e15");
        public static readonly Guid MOUNTINGPARTSIDEPARAM = new Guid("ddec8890-2f75-4fb2-993f-aa3250e9502c");
        public static readonly Guid PRECASTELEMENTTYPE = new Guid("8337a3da-4853-41c7-9bfe-d56b7a12b5d7");
        public static readonly Guid SHELLPARAM = new Guid("aba9e5ff-ed25-4aaf-8075-c5234616fa90");
        public static readonly Guid GIRDER_WIDTH = new Guid("70285f6d-5f84-4dc7-8ad7-6bc242bdea5d");
        public static readonly Guid HCSlabCNCTag = new Guid("907e1a17-4cbc-40e6-a9cd-e3ef680412e2");
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region private members

        // Gets the cached local for the given document.
        private static Dictionary<Document, string> locals = new Dictionary<Document, string>(RvtComparer.DocumentEqualityComparer);

        /// <summary>
        /// Determines whether file name equals with some reserved (predefined) name
        /// from the special collection.
        /// </summary>
        /// <param name="removeExtension">
        /// To true if it takes extension away from the file name for comparison.
        /// </param>
        public static Boolean IsReservedFileName(String fileName, Boolean removeExtension = false)
        {
            // With the flag set, "Name.rfa" is compared as "Name". Without it, the whole name,
            // extension included, must match a reserved entry.
            if (removeExtension)
                fileName = Path.GetFileNameWithoutExtension(fileName);

            // The reserved names come from ItConstants on each call.
            IList<String> listReserved = ItConstants.GetReservedFileNames();

            // The comparison ignores case under the invariant culture, so "ABC" matches "abc"
            // whatever the current culture.
            String exist = listReserved.FirstOrDefault(reservedFile =>
                String.Compare(reservedFile, fileName, true, CultureInfo.InvariantCulture) == 0);

            // FirstOrDefault returns null when nothing matches, so a non-null result means a
            // reserved name was found.
            return (exist.isNotNull());
        }

        public static void WriteToJournal(string message, Document doc = null)
        {
            // When no document is passed, the active document supplies the Revit application.
            if (doc == null)
            {
                doc = ActiveDocument;
            }

            // The application may still be null here; the other overload applies its own fallback
            // and its guard.
            WriteToJournal(message, doc?.Application);
        }

        public static void WriteToJournal(string message, Autodesk.Revit.ApplicationServices.Application application)
        {
            if (application.isNull())
            {
                // A null application falls back to the active document's application.
                application = ActiveDocument?.Application;
            }

            // With no application available, the message is dropped and nothing is written.
            if (application.isNull())
                return;

            // Each message gets the same fixed prefix so the entries can be found in the journal.
            // The true argument is WriteJournalComment's time-stamp flag.
            application?.WriteJournalComment("Revit Precast Internal Exception: " + message, true);
        }
        //--------------------------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------------------------
    }
}
