/*
 * Converts enum values between the public precast API types and the engine's types under
 * Jalranix.ZALRERIO, in both directions. Most conversions cast through the underlying integer, so
 * they depend on both enums giving the same number to matching members; only the product type pair
 * maps member by member. Conversions toward the engine reject undefined public values with
 * InvalidEnumArgumentException. Conversions toward the API either throw InvalidOperationException
 * or fall back to a chosen public member, depending on the enum. Several are extension methods, so
 * callers can write them as calls on the value itself.
 */
using System;
using Autodesk.RevitPrecast.CamExport;
using Autodesk.RevitPrecast.Reinforcement;
using Autodesk.RevitPrecast.ShopDrawing;
using Autodesk.RevitPrecast.Split;

namespace Autodesk.RevitPrecast.Implementations;

internal static class EnumUtils
{
    /// <summary>
    /// Any engine product type other than the five listed becomes None instead of throwing.
    /// </summary>
    internal static PrecastProductType ProductTypeToApi(Jalranix.ZALRERIO.ProductType productType) => productType switch
    {
        Jalranix.ZALRERIO.ProductType.SolidWall => PrecastProductType.SolidWall,
        Jalranix.ZALRERIO.ProductType.DoubleWall => PrecastProductType.DoubleWall,
        Jalranix.ZALRERIO.ProductType.SolidSlab => PrecastProductType.SolidSlab,
        Jalranix.ZALRERIO.ProductType.GirderSlab => PrecastProductType.GirderSlab,
        Jalranix.ZALRERIO.ProductType.HollowcoreSlab => PrecastProductType.HollowcoreSlab,
        _ => PrecastProductType.None,
    };

    /// <summary>
    /// None goes to the engine enum's zero value; a value cast from an integer that matches none of
    /// the six public members throws InvalidEnumArgumentException.
    /// </summary>
    internal static Jalranix.ZALRERIO.ProductType ProductTypeToJalranix(PrecastProductType productType) => productType switch
    {
        PrecastProductType.None => default(Jalranix.ZALRERIO.ProductType),
        PrecastProductType.SolidWall => Jalranix.ZALRERIO.ProductType.SolidWall,
        PrecastProductType.DoubleWall => Jalranix.ZALRERIO.ProductType.DoubleWall,
        PrecastProductType.SolidSlab => Jalranix.ZALRERIO.ProductType.SolidSlab,
        PrecastProductType.GirderSlab => Jalranix.ZALRERIO.ProductType.GirderSlab,
        PrecastProductType.HollowcoreSlab => Jalranix.ZALRERIO.ProductType.HollowcoreSlab,
        _ => throw new System.ComponentModel.InvalidEnumArgumentException(nameof(productType), (int)productType, typeof(PrecastProductType)),
    };

    internal static Jalranix.ZALRERIO.Reinforcement.PosReinfLayer ReinforcementLayerPositionToJalranix(ReinforcementLayerPosition layerPosition)
    {
        // The guard is needed because a C# enum holds any integer it is cast from; for example
        // (ReinforcementLayerPosition)99 compiles but is stopped here before the numeric cast can
        // pass it to the engine.
        if (!Enum.IsDefined(typeof(ReinforcementLayerPosition), layerPosition))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(layerPosition), (int)layerPosition, typeof(ReinforcementLayerPosition));

        // Only the public value was checked; the result is the same integer read as the engine
        // type and is not checked against the engine enum.
        return (Jalranix.ZALRERIO.Reinforcement.PosReinfLayer)layerPosition;
    }

    /// <summary>
    /// This method and the next two follow the same check-then-cast pattern: the public value is
    /// validated and the number is carried over unchanged.
    /// </summary>
    internal static Jalranix.ZALRERIO.Reinforcement.NumberOrDistance DestributionTypeToJalranix(DistributionType distributionType)
    {
        if (!Enum.IsDefined(typeof(DistributionType), distributionType))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(distributionType), (int)distributionType, typeof(DistributionType));

        return (Jalranix.ZALRERIO.Reinforcement.NumberOrDistance)distributionType;
    }

    internal static Jalranix.ZALRERIO.Reinforcement.ReinfTypeWallEdge EdgeReinfTypeToJalranix(EdgeReinforcementType type)
    {
        if (!Enum.IsDefined(typeof(EdgeReinforcementType), type))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(type), (int)type, typeof(EdgeReinforcementType));

        return (Jalranix.ZALRERIO.Reinforcement.ReinfTypeWallEdge)type;
    }

    internal static Jalranix.ZALRERIO.Reinforcement.IronDirection RebarDirectionToJalranix(RebarDirection rebarDirection)
    {
        if (!Enum.IsDefined(typeof(RebarDirection), rebarDirection))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(rebarDirection), (int)rebarDirection, typeof(RebarDirection));

        return (Jalranix.ZALRERIO.Reinforcement.IronDirection)rebarDirection;
    }

    /// <summary>
    /// The engine's layer positions, distributions and bar directions have the same values as the
    /// public ones; an engine value without a public member throws.
    /// </summary>
    internal static ReinforcementLayerPosition ReinforcementLayerPositionToApi(Jalranix.ZALRERIO.Reinforcement.PosReinfLayer layerPosition)
    {
        // The cast comes first so that the check runs on the public type, since only the public
        // enum can tell whether the number has a public meaning.
        var position = (ReinforcementLayerPosition)layerPosition;
        if (!Enum.IsDefined(typeof(ReinforcementLayerPosition), position))
            throw new InvalidOperationException("Unknown internal layer position");
        return position;
    }

    internal static DistributionType DistributionTypeToApi(Jalranix.ZALRERIO.Reinforcement.NumberOrDistance numberOrDistance)
    {
        var distributionType = (DistributionType)numberOrDistance;
        if (!Enum.IsDefined(typeof(DistributionType), distributionType))
            throw new InvalidOperationException("Unknown internal distribution type");
        return distributionType;
    }

    internal static RebarDirection RebarDirectionToApi(Jalranix.ZALRERIO.Reinforcement.IronDirection ironDirection)
    {
        var rebarDirection = (RebarDirection)ironDirection;
        if (!Enum.IsDefined(typeof(RebarDirection), rebarDirection))
            throw new InvalidOperationException("Unknown internal rebar direction");
        return rebarDirection;
    }

    /// <summary>
    /// Unlike the reinforcement enums, an unknown engine update result does not throw; it is
    /// reported as Error, so callers always get a public member.
    /// </summary>
    internal static ReinforcementResult ReinforcementResultToApi(this Jalranix.ZALRERIO.ItUpdate.Result internalResult)
    {
        var result = (ReinforcementResult)internalResult;
        if (!Enum.IsDefined(typeof(ReinforcementResult), result))
            result = ReinforcementResult.Error;

        return result;
    }

    /// <summary>
    /// An engine result with no public counterpart becomes None.
    /// </summary>
    internal static ShopDrawingResults ShopDrawingResultToApi(Jalranix.ZALRERIO.ItShopDrawing.Result internalResult)
    {
        var result = (ShopDrawingResults)internalResult;
        if (!Enum.IsDefined(typeof(ShopDrawingResults), result))
            result = ShopDrawingResults.None;

        return result;
    }

    /// <summary>
    /// There are two checks. The first rejects undefined public values. The second handles a valid
    /// public mode whose number the engine enum lacks, which becomes Ask instead of throwing.
    /// </summary>
    internal static Jalranix.ZALRERIO.ShopDrawing.OverwriteMode ShopDrawingOverwriteModeToJalranix(ShopDrawingOverwriteMode overwriteMode)
    {
        if (!Enum.IsDefined(typeof(ShopDrawingOverwriteMode), overwriteMode))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(overwriteMode), (int)overwriteMode, typeof(ShopDrawingOverwriteMode));

        var internalMode = (Jalranix.ZALRERIO.ShopDrawing.OverwriteMode)overwriteMode;
        if (!Enum.IsDefined(typeof(Jalranix.ZALRERIO.ShopDrawing.OverwriteMode), internalMode))
            internalMode = Jalranix.ZALRERIO.ShopDrawing.OverwriteMode.Ask;

        return internalMode;
    }

    /// <summary>
    /// The reverse direction also falls back to Ask, so an unknown mode becomes Ask whichever way
    /// it is converted.
    /// </summary>
    internal static ShopDrawingOverwriteMode ShopDrawingOverwriteModeToApi(Jalranix.ZALRERIO.ShopDrawing.OverwriteMode overwriteMode)
    {
        var mode = (ShopDrawingOverwriteMode)overwriteMode;
        if (!Enum.IsDefined(typeof(ShopDrawingOverwriteMode), mode))
            mode = ShopDrawingOverwriteMode.Ask;

        return mode;
    }

    /// <summary>
    /// Any command result without a public member is reported as Failed.
    /// </summary>
    internal static CamExportResult CamExportResultToApi(MivoVel.CmdResult internalResult)
    {
        CamExportResult res = (CamExportResult)internalResult;
        if (!Enum.IsDefined(typeof(CamExportResult), res))
            res = CamExportResult.Failed;
        return res;
    }

    /// <summary>
    /// Unlike the overwrite modes, a valid public format that has no engine counterpart throws
    /// InvalidOperationException rather than falling back.
    /// </summary>
    internal static Jalranix.ZALRERIO.MachineData.CamFileFormat CamFileFormatToJalranix(this CamFileFormat fileFormat)
    {
        if (!Enum.IsDefined(typeof(CamFileFormat), fileFormat))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(fileFormat), (int)fileFormat, typeof(CamFileFormat));

        var internalFormat = (Jalranix.ZALRERIO.MachineData.CamFileFormat)fileFormat;
        if (!Enum.IsDefined(typeof(Jalranix.ZALRERIO.MachineData.CamFileFormat), internalFormat))
            throw new InvalidOperationException("Unknown file format for CAM export.");

        return internalFormat;
    }

    /// <summary>
    /// An engine format with no public member becomes None.
    /// </summary>
    internal static CamFileFormat CamFileFormatToApi(this Jalranix.ZALRERIO.MachineData.CamFileFormat internalFileFormat)
    {
        var format = (CamFileFormat)internalFileFormat;
        if (!Enum.IsDefined(typeof(CamFileFormat), format))
            format = CamFileFormat.None;
        return format;
    }

    /// <summary>
    /// An engine export type with no public member becomes Unknown.
    /// </summary>
    internal static CamExportType CamExportTypeToApi(Jalranix.ZALRERIO.MachineData.ExportReinfData.ExportType internalExportType)
    {
        var type = (CamExportType)internalExportType;
        if (!Enum.IsDefined(typeof(CamExportType), type))
            type = CamExportType.Unknown;
        return type;
    }

    /// <summary>
    /// A valid public mode missing from the engine enum becomes AlwaysCreateNewFile, but the
    /// reverse conversion below throws on an unknown engine mode, so the two directions treat gaps
    /// differently.
    /// </summary>
    public static Jalranix.ZALRERIO.MachineData.CamIntOverwriteMode CamOverwriteModeToJalranix(this CamOverwriteMode overwriteMode)
    {
        if (!Enum.IsDefined(typeof(CamOverwriteMode), overwriteMode))
            throw new System.ComponentModel.InvalidEnumArgumentException(nameof(overwriteMode), (int)overwriteMode, typeof(CamOverwriteMode));

        var internalMode = (Jalranix.ZALRERIO.MachineData.CamIntOverwriteMode)overwriteMode;
        if (!Enum.IsDefined(typeof(Jalranix.ZALRERIO.MachineData.CamIntOverwriteMode), internalMode))
            internalMode = Jalranix.ZALRERIO.MachineData.CamIntOverwriteMode.AlwaysCreateNewFile;

        return internalMode;
    }

    public static CamOverwriteMode CamOverwriteModeToApi(this Jalranix.ZALRERIO.MachineData.CamIntOverwriteMode internalOverwriteMode)
    {
        var overwriteMode = (CamOverwriteMode)internalOverwriteMode;
        if (!Enum.IsDefined(typeof(CamOverwriteMode), overwriteMode))
            throw new InvalidOperationException("Unknown internal overwrite mode");

        return overwriteMode;
    }

    /// <summary>
    /// An engine status with no public member becomes None.
    /// </summary>
    public static CamExportStatus CamExportStatusToApi(Jalranix.ZALRERIO.MachineData.Events.CamIntExportStatus status)
    {
        var exportStatus = (CamExportStatus)status;
        if (!Enum.IsDefined(typeof(CamExportStatus), exportStatus))
            exportStatus = CamExportStatus.None;
        return exportStatus;
    }

    /// <summary>
    /// Unlike the status and result conversions, an unknown engine connection type throws rather
    /// than falling back.
    /// </summary>
    public static ConnectionType ConnectionTypeToApi(Jalranix.ZALRERIO.ConnectionType connectionType)
    {
        var type = (ConnectionType)connectionType;
        if (!Enum.IsDefined(typeof(ConnectionType), type))
            throw new InvalidOperationException("Unknown internal connection type");
        return type;
    }
}
