using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO
{

    public delegate ItUpdate.Result ItUpdateHandler(ItToDo todo);

    /// <summary>
    /// Interface to implement to provide deep cloning functionality
    /// </summary>
    public interface IDeepCloneable
    {
        object DeepClone();
    }

    // ENUM
    /* *WARNING* : invariant : the LoadMethod subsets are comparaable two by two with a > to see which of them overwrite the other */
    ///
    /// Element load (& Family) behaviours
    ///
    [Flags]
    public enum LoadMethod
    {
        methodNone = 0,
        methodAsk = 1,
        methodKeepFamily = 2,
        methodKeepSharedFamily = 4,
        methodOverwriteFamilyIfNotInUse = 8,
        methodOverwriteSharedFamilyIfNotInUse = 16,
        methodOverwriteFamily = 32,
        methodOverwriteSharedFamily = 64,
        methodOverwriteFamilyWithParamIfNotInUse = 128,
        methodOverwriteSharedFamilyWithParamIfNotInUse = 256,
        methodOverwriteFamilyWithParam = 512,
        methodOverwriteSharedFamilyWithParam = 1024,
        /// <summary>
        /// Every non-shared method plus methodAsk; used as a mask to pick the family part of a
        /// combined value.
        /// </summary>
        possibleFamilyMethods = methodAsk | methodKeepFamily |
                                methodOverwriteFamilyIfNotInUse | methodOverwriteFamily |
                                methodOverwriteFamilyWithParamIfNotInUse | methodOverwriteFamilyWithParam,
        /// <summary>
        /// Same as above for shared families; methodAsk is in both masks.
        /// </summary>
        possibleSharedMethods = methodAsk | methodKeepSharedFamily |
                                methodOverwriteSharedFamilyIfNotInUse |
                                methodOverwriteSharedFamily |
                                methodOverwriteSharedFamilyWithParamIfNotInUse |
                                methodOverwriteSharedFamilyWithParam,
        methodKeepAll = methodKeepFamily | methodKeepSharedFamily
    }

    ///
    /// Casting tool behaviours
    ///
    public enum LoadBehaviour
    {
        Overwrite,
        OverwriteAsk,
        OverwriteUnused,
        OverwriteWithParam,
        OverwriteWithParamUnused,
        KeepExisting,

        // Names the wall and slab engines use for the behaviours above.
        ForceLoad = Overwrite,
        CastImport = OverwriteWithParam,
        CreateIfNourExists = KeepExisting,
        Ignore = KeepExisting,
        AttemptLoadIfNotFound = KeepExisting
    }

    // ENUM
    public enum FamilyGroup
    {
        None = 0,
        Annotations,
        MountingParts,
        TitleBlocks,
        Profils,
        Symbols,
        CustomSlab,
        PrecastParts,
        ELEMENT,
        profile,
        armatures,
        Slab,
        Double,
        Connections,
        Cast,
        COMMON_FAMILY,

        // Groups the precast UI (062) names; each is a folder of the same name, MAIN_FOLDER the
        // content folder itself.
        MAIN_FOLDER = None,
        Girder = COMMON_FAMILY + 1,
        URD,
        Rebar,
        Reinforcement,
        fgUserDefinedView,
        WallAccesory,
        TempleteSheet,
        Profile,
        PROFILE,
        PlatesConnection,
        MiscFamilies,
        Lifter,
        GENERIC,
        Concrete,
        CenterOfGravity,
        CastElements,
        Beam,
        IfcMountingPart,

        // Names the shop-drawing generators (066) use.
        TitleBlockFamilyGroup = TitleBlocks,
        AnnotationFamilyGroup = Annotations,
        CommonFamilyGroup = COMMON_FAMILY
    }

    public enum PrecastElementType
    {
        Girder = 0,
        Lifter,
        Bushing,
        Connection,
        AreaReinforcement,
        Rebar,
        FabricSheet,
        BracingInsert,
        LifterBracing,
        connection_element = Connection
    }

    /// <summary>
    /// Simple wrapper around <see cref="System.Runtime.Serialization.IExtensibleDataObject"/>
    /// to only obtain i/o on ItBase-derived classes
    /// </summary>
    public interface IItBaseMain : IExtensibleDataObject
    {
        ItBase createExtendedDataElement();
        ItBase createExtendedDataField();
        ItBase createExtendedDataAssembly();
    }

    // ReSharper disable once InconsistentNaming
    public interface IItDataList
    {
        void addToList(IEnumerable<ItBase> data);
        void addToList(ItBase data);
    }

    public enum ItTransactionStatus
    {
        /// <summary>
        /// Default value 0, before any transaction has started.
        /// </summary>
        NULL,
        Started,
        Committed,
        RolledBack,
        Invalid,
        CommittedWithErrors,

        // The name 001's split uses for a commit that ended with errors.
        Error = CommittedWithErrors
    }
}
