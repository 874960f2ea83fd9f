/*
 * Defines this add-in's Revit failure ids, registers them with Revit, and holds failures raised
 * where no document is at hand until they can be posted to one. Each id wraps a fixed Guid in a
 * FailureDefinitionId, and registerFailures gives every one of them a severity and a localised
 * text, so it has to run before any id is posted. Code without a document calls postFailure or
 * PostFailure, which gather element ids per failure in the shared static PostedWarnings
 * dictionary. PushFailures later turns each entry into one FailureMessage on a given document and
 * empties the dictionary. initialize fills a caller's list with ten of Revit's built-in failure
 * ids.
 */
using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Has no instance state. The only mutable state is PostedWarnings, which every caller in the
    /// process shares and which is drained into whichever document is passed to PushFailures.
    /// </summary>
    public static class ItFailures
    {
        /// <summary>
        /// Registered as a Warning with text key errorMessageDimensionLineToShort. Like most ids
        /// here it is a getter, so each read builds a new FailureDefinitionId from the same Guid.
        /// Separate reads still compare equal because FailureDefinitionId equality goes by that
        /// Guid, and this is what lets lookups in PostedWarnings find an entry posted through an
        /// earlier read. A warning can be dismissed and its transaction still commits.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DimensionLineToShortWarning
        {
            get
            {
                // The Guid is the failure's whole identity: registering, posting and the
                // PostedWarnings lookups all compare by it, so a Guid copied from another property
                // would make both names the same failure.
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("6BB0F735-55FD-436A-876B-736B9CBE8387"));
            }
        }

        /// <summary>
        /// Registered as a Warning; its text comes from the key errorMessageRebarLineToShort.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RebarLengthToShortWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("FBCB66F8-C592-4641-B6CE-E881C3378256"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the text key
        /// errorMessageReinforcementAreaShapeChangedBecauseLineWasToShort.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ReinforcementAreaShapeChangedBecauseLineWasToShort
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("F9C0DDC8-81F4-4CE2-AC0B-9785BCABACD7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageInvalidHCPartWidth, whereas its
        /// height counterpart HCHeightInvalid is registered as an Error.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId HCWidthInvalid
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("EF8A9E40-4477-4CFE-97F9-43B64F3A3427"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose text comes from warningMessageDowelsTubesFailed.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DowelTubesFailedWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("687629AE-118C-4649-A922-E20D1A234C3A"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageLiftersNoValidPosition.
        /// LiftersNotPlaced is a separate id with its own Guid and its own text.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId LiftersNoValidPositions
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("7D4AA745-2FF5-47E7-B6D6-188A2E597AC9"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key failureMessageNoStructuralLayer. Revit will not let
        /// an Error be dismissed the way it dismisses a warning: unless the Error is resolved, the
        /// transaction it was posted in is rolled back.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId NoStructuralLayerFailure
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("61ADB759-79BD-453A-930A-6141E7707C3F"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgHCS. The key
        /// ends in HCS although the property ends in HC.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgHC
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("07AA1A4E-B26E-436D-B5C1-5180E753ED4B"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgGDS. The key
        /// ends in GDS although the property ends in GD.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgGD
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1278933C-918B-492F-88DD-4D9CDE9C6DD0"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgSDW.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgSDW
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("73D239B6-D728-457F-9678-911318BA7C15"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgGCP.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgGCP
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("BAAE44CA-6A30-490F-A877-3186294C2DC7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgSWW.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgSWW
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("AD1742A6-895F-46EF-81F1-5601F4AC72BF"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgDBW. The
        /// catch-all TemplateNotFoundShopDwgGeneric is a separate id.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgDBW
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("71EAEC9C-9A47-4D38-8C00-D2E574E213CB"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key
        /// warningMessageProblemAtAddingMountingPartsToAssembly.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ProblemAtAddingMountingPartsToAssembly
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("8D4CE64D-2DC0-49C8-983D-9937F14437A2"));
            }
        }

        /// <summary>
        /// One of three family-category warnings with distinct Guids. It uses the key
        /// warningMessageUsingFamilyWithWrongCategory.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId UsingFamilyWithWrongCategoryWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1CBCA55D-1E9C-4CD5-A669-1579900565A6"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageCancelFamilyWithWrongCategory.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CancelFamilyWithWrongCategoryWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("A116AF14-069B-40B5-A106-6730386CA282"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageOverwritingFamilyWithWrongCategory.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId OverwritingFamilyWithWrongCategoryWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D506FB54-4139-4035-ADCE-207785B79966"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageScheduleTemplateNotFound.
        /// ViewTemplateNotFoundWarning and ScheduleTemplateNotSetWarning are separate ids.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ScheduleTemplateNotFoundWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5D14869E-880D-46F4-8345-B19DB08637E7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageViewTemplateNotFound.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ViewTemplateNotFoundWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("DBF22090-E888-48BD-9DDF-33D9910C7B3B"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageScheduleTemplateNotSet.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ScheduleTemplateNotSetWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B87558FD-6589-4CDF-BC41-69AAA623CCB9"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key
        /// warningMessageScheduleCanNotContainCalculatedFields.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ScheduleCanNotContainCalculatedFieldsWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B051F9B5-5E22-4FF7-A823-7B30809C7740"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageScheduleCanNotIdentifyField.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ScheduleCanNotIdentifyFieldWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("34945F15-FE63-4FA9-BCB1-57A6171ADDD9"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessagePosNrOutsideValidRange.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId PosNoOutsideValidRange
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("C9C9EB69-0670-45D5-BA2F-FC8E040704B1"));
            }
        }

        /// <summary>
        /// Registered as an Error even though its text key, warningMessageTemplateNoSelection,
        /// begins with warning. Only the severity given in registerFailures decides how Revit
        /// treats it.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNoSelection
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("F0F77461-09DD-4E08-8F63-0E9B9F8687FC"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageUnknownPrecastElementType.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId UnknownPrecastElementType
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("96314F6F-1B45-45C8-AC23-26E31529880C"));
            }
        }

        /// <summary>
        /// Registered as an Error whose text comes from the key widthIsTooSmall.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ErrorElemDimIsLessThanMinDim
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("95EEF7A0-577E-4044-BC5E-B89B93063397"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key warningHeightIsTooBig. Its registration sits near
        /// the end of registerFailures rather than beside ErrorElemDimIsLessThanMinDim.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ErrorElemHeightIsOverMaxHeight
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("56CCCD74-59B8-4D05-9830-1F581D42597A"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageDoubleWallNoViewDirectionDefined.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DoubleWallNoViewDirectionDefined
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("49798B56-B9A7-4841-93D2-494375AE5AC4"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageBushingNoValidPositions.
        /// BushingOnTopOfGirder is a separate id.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId BushingsNoValidPositions
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B68EFE16-03E7-47FF-8A86-B254C830D151"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose text comes from the key
        /// warningMessageOpeningSharedByTwoParts.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId OpeningInvalidPosition
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("69A0500B-DB30-4196-958E-80AC351848FB"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key reinfFailed.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ReinforcementFailed
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D0242D9C-24D0-4F02-95B5-F0B4D202D41E"));
            }
        }

        /// <summary>
        /// Registered as a Warning despite its err-prefixed key, errMessageSelectionInvalidOnReinf.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId spliElemForReinforcement
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("8CD4A3D3-4BE9-4ECD-8AD6-C3D3F9D648C7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key errMessageShopDrawingRequiresPartInAssembly.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ShopDrawingRequiresPartInAssemblyWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("AF31D9BD-4F54-4C6D-A3BA-95D0BA5E81BA"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageReinfContour.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ReinforcementContourNotFound
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("68FE70D0-EF84-4BE5-BCE3-2BC242A44569"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageReinfOutsideOfHost. It is distinct
        /// from Revit's built-in AreaReinforcementOutSideOfHost, which initialize adds to a list.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ReinforcementOutsideOfHost
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("AE415821-C368-47FB-A91C-082F683AC4BF"));
            }
        }

        /// <summary>
        /// Registered as a Warning despite its err-prefixed key, errBadHostOnOpeningReinf.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId BadHostOnOpeningReinf
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("36DD1925-41BC-44F3-A32A-1F6CC0F78991"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key errOpeningReinfOnShaft.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId OpeningReinfOnShaft
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("0329AAE4-C6B6-40C4-AC21-DEEEF50BA1DB"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key errorMessageLintelGirderCollision.
        /// GirderCollisionWarning has its own Guid and text.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId LintelGirderCollisionWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("7C32E906-B619-4A44-9387-8CAE0357C9F7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningLiftersNotPlaced.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId LiftersNotPlaced
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D1D943F2-4437-4E6C-950B-2E9F92319AC0"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningReinforcementForHCS.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId reinforcementForHCS
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("16515517-8AD5-48D1-80B0-DBF081808F6F"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key errorMessageCurvedWallNotSupported, so posting it
        /// blocks its transaction until it is resolved.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CurvedWallsNotSupportedError
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("BDC51C65-3B93-47B9-980C-0063B5A08F91"));
            }
        }


        /// <summary>
        /// Registered as a Warning with the key warningUnsupportedElemGeometry.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId UnsupportedElementGeometry
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("EF4DDE7E-2490-4C81-9089-9991A8479B13"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warnSplitInvalidConfig.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId SplitInvalidConfig
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("E81BEF76-4D7B-45C4-86BB-598B21567D0E"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose text comes from the key warningTooBigMaxWeightPerLifter.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId WeightSupportsMoreThan4Lifters
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("72347D16-B076-4FE9-9591-59E51B8AE4EC"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningGirdersPlacedAtCover.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GirdersPlacedAtCoverWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5CC2D34B-2A70-4039-B5E7-8B00137BDA89"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key wrnWidthLessThanCover.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId WidthLessThanCovers
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("2745FDCC-C021-4176-9946-50296CF38A6B"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key wrnOpeningCloseToEdge.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId OpeningCloseToEdge
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("DC5D942E-FF3B-4217-ADC8-43A3B7FA796A"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key wrnMeshTypeNotFound.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId MeshTypeNotFoundWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("EB85C68C-E5FE-43D5-A087-6AF87B60A967"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key wrnTConnNotCreatedInTheMiddle.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TConnNotCreatedInTheMiddle
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("90966154-29CB-4006-966F-7FDA69B60F80"));
            }
        }

        /// <summary>
        /// First of the CFS rule ids, all of which are registered as warnings. Its key is
        /// ruleCFSLengthBounds.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSLengthBounds
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("3FA3B1B2-5FA3-461B-9815-DE6047A1A233"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleCFSWidthBounds.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSWidthBounds
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D643E4ED-0D3A-4BD7-8227-342399BD0F7F"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleWireLengthBounds.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleWireLengthBounds
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1D221228-F528-4F70-9469-3420C2CFB61D"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleCFSWeldingDiameter.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSWeldingDiameter
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("6654C821-D2A6-4312-A0C9-DC122178E686"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleWireDiameter.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleWireDiameter
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("6C18B68F-49C3-498F-AC4A-695C9A88E2BF"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose key is spelled ruleCFSMin2WeldingPts.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSMin2WeldingPoints
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1DA3BBD9-83CD-4C70-8037-BF6E0F111E85"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key CFSMin1WeldingPtValidation, which starts with a
        /// capital letter, unlike the neighbouring rule keys.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CFSMin1WeldingPtValidation
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D79A5C61-8454-4402-A384-28C745F92FE0"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleCfsMinOverlapping.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCfsMinOverlapping
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D9AFD646-A27C-4D71-8ACD-053F10142097"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose text comes from the key warningOverlappingSegments.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId OverlappingCFSRebar
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("62E0F196-9C78-4E80-B79A-A2959F03228B"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key ruleCFSDistBetweenBars.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSDistBetweenBars
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("66FEC1CE-C40A-42A2-86B5-F35D93928C9B"));
            }       
        }

        /// <summary>
        /// Registered as a Warning with the key ruleCFSAllBarsOrthogonal.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId RuleCFSAllBarsOrthogonal
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("357B67A7-7A3B-461A-97E9-A8B5F85BBEC0"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key validationBentCFS. CAMCantExportBentCFS is a
        /// separate id.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ValidationBentCFS
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D6454212-008C-499B-B610-E84D3FED7BBC"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key splitByOpeningNotSupported.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId SplitByOpeningNotSupported
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5E2D5324-EA27-4B4B-BE4E-0C9A143A0A7E"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key cantCreateDimensionLinesWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CantCreateDimensionLines
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("111D341F-EE33-4116-A96F-44F421251F41"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key partsNotInAssembly.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId PartsNotInAssembly
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("FF6EF12E-BF10-4870-834C-5DACC229A3B4"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key edgeReinfCanNotBeCreated.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId EdgeReinfCanNotBeCreated
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("F29FB4B0-7553-4D7A-93A6-63D20E4F1C21"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camAmbiguousRebarParentAreaDetected.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMAmbiguousRebarParentArea
        {
            get
            {
                // From here on some Guid strings are wrapped in braces. System.Guid parses the
                // braced and the bare form to the same value, so the style makes no difference to
                // identity or equality.
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{606FDB8B-A6A1-4483-9486-E233A7D7024C}"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camObjectWithoutValidGeometry.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMObjectWithoutValidGeometry
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{5095AF27-EA5A-4D78-B7A8-3D360D549366}"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camValueOutsideAllowedLimits.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMValueOutsideAllowedLimits
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{DACB3AFF-777F-45D9-9073-2C405635FF1E}"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key girderCollisionWarning. It is separate from
        /// LintelGirderCollisionWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GirderCollisionWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{36A67EDC-F18E-4CD0-AA08-86266A06FAAE}"));
            }
        }


        /// <summary>
        /// Registered as a Warning with the key camMaterialWithoutDensitySet.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMMaterialWithoutDensitySet
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{5335EF69-8E84-43B7-8ED5-5642F0FCE0BD}"));
            }
        }


        /// <summary>
        /// Registered as a Warning with the key camMountPartBelowElementOnTable.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMMountPartBelowElementOnTable
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{B322EFC6-4265-4AA2-8697-4B9C59F3CB76}"));
            }
        }


        /// <summary>
        /// Registered as a Warning with the key camMountPartInUnknownShell.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMMountPartInUnknownShell
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{3A2AB4C3-9D8E-4292-9ED1-3ECA9436DE17}"));
            }
        }

        /// <summary>
        /// Warning message that is shown to the user if no assembly is selected in the FabPartAssemblyDialog when
        /// creating assembly dimensions
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId NoAssemblySelected
        {
            // Registered as a Warning with the key noAssemblySelected.
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{46F8ACF1-81B6-4977-A6EB-D6FA70CD3D51}"));
            }
        }

        /// <summary>
        /// Registered as a Warning, not an Error, despite its name. Its key is unitechnikFailure.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId UnitechnikFailure
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{5BF9902B-C773-4320-A065-FF46CB2AE079}"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key errorInvalidHCSlabHeight.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId HCHeightInvalid
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("{BACF5C82-44D8-47D3-A899-EAD3C3676132}"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningHCSlabNoVoidsInfamily.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId HCSlabNoVoidInFamily
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("9DE7B383-96D8-43E6-AC0D-EF2CB95B658D"));
            }
        }

        /// <summary>
        /// Warning message that is shown to the user if the width of a HCS is too small while using a split
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId SplitHCSMinWidth
        {
            // Registered as a Warning with the key warnHCSSplitMinWidth.
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("2D55FFE8-1304-4F91-910E-1F534E0186EF"));
            }
        }

        /// <summary>
        /// Registered as an Error although its key, warningHCSlabBadTemplate, begins with warning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId HCSlabBadTemplate
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("147E631A-E618-4294-8C66-9AE5FD031D6D"));
            }
        }

        /// <summary>
        /// Registered as an Error although its key, warningHCSlabBadParamsInTemplate, begins with
        /// warning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId HCSlabBadParamsInTemplate
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("54828DD7-1586-46D3-A6B9-58AC14A5F96A"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key errorCAMMissingProjectData.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMMissingProjectData
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("26E98D1E-FB74-4FBF-A868-88F566706B2F"));
            }
        }

        /// <summary>
        /// Warning message that is shown to the user if the project does not contain an order number.
        /// But the user wants to create assembly dimensions via "Export Assembly Dimension to CAM ..." button
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMNoOrderNumber
        {
            get
            {
                // Registered as a Warning with the key warningCAMNoOrderNumber, unlike
                // CAMMissingProjectData, which is an Error.
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D7679E09-8992-49C2-844D-3F9C4696A661"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningCanNotCreateFamily.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CanNotCreateFamily
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("783A70A9-51D8-47C6-B8CC-DB9BD4E3BD5D"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningCAMManualCreatedAssemblyNotSupported.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMManualCreatedAssemblyNotSupported
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("2285FA17-6A80-40DC-9D7B-ED06F40B8CBD"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningCAMInvalidRebarShape.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMInvalidRebarShape
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("917A5371-1943-4CC7-BCB8-89E338C6DB15"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose key ends in StraightSegment, not StraightBar.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMUnsupportedRebarShapeExportedAsStraightBar
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B0288888-7072-4814-AA30-B993EEB0871F"));
            }
        }

        /// <summary>
        /// A field rather than a getter, so it is built once when the class is first initialised
        /// and every read returns that same object. Its Guid equality with other reads is
        /// unaffected. It is registered as a Warning with the key
        /// warningCAMMaxLengthOrWidthExceeded.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMMaxLengthOrWidthExceeded =
            new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B91B5561-EC4B-4945-A5E3-AA2CC0F7F0F5"));

        /// <summary>
        /// Also a field built once at class initialisation. It is registered as a Warning with the
        /// key warningCAMCantExportInvalidLayerStructure.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMCantExportInvalidLayerStructure =
            new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5D3AC61F-3A04-44AA-A414-CEE913DFE9F2"));

        /// <summary>
        /// Registered as a Warning with the key warningCenterOfGravityFamilyNotFound.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CenterOfGravityFamilyNotFound
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("0D61AA3F-979C-48C0-84F9-765FFC3F6057"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key errorShopDrawingTemplateFamilyNotFound, while all
        /// the TemplateNotFoundShopDwg ids are warnings.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ShopDrawingTemplateNotFound
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("117D588A-8129-47D1-97F4-07061B9ABF70"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningDimensionTypeFamilyNotFound.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DimensionTypeFamilyNotFound
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5E705F70-E89A-403A-BD8A-3C36D5174D7A"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningTextNoteTypeNotFound.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TextNoteTypeNotFound
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("0E737346-C638-4ADF-A1BB-E4217A005650"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageTemplateNotFoundShopDwgGeneric.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId TemplateNotFoundShopDwgGeneric
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("5A1CE8A9-8CA9-47F1-9220-1BFD9EE40D20"));
            }
        }

        /// <summary>
        /// Warning message that is shown to the user if a Girder is too short for Girder Shear reinforcement
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GirderLengthTooShortWarning
        {
            get
            {
                // Registered as a Warning whose key is errorMessageGirderTooShort.
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("0FA07349-32BB-4BA3-A705-92D40F7BA0BA"));
            }
        }

        /// <summary>
        /// Registered as a Warning despite its key, errorMessageInvalidRebarTypeInCamExport.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId InvalidRebarTypeInCamExport
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("F6C0159D-F54D-4067-B083-9CB8E95DCD9E"));
            }
        }


        /// <summary>
        /// Registered as a Warning with the key errorMessageInvalidElementForSplit.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId InvalidElementForSplit
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("9B30CBBF-E0A0-4464-8EA1-F9611DCF302C"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningCAMNoProductionNumber. GenCamNoProdNo is a
        /// separate id.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CamNoProductionNumber
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("C82F4FAE-1DFA-49E3-A323-00B0CB9E401E"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key checkReinforcementOffset.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CheckReinforcementOffset
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1785A36B-C2A0-47AD-9CC8-3FA79885F3F3"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key noParallelFacesInPart.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId NoParallelFacesInPart
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("69CA40C5-BCA6-4C80-98DC-DF16D71B1374"));
            }
        }
        /// <summary>
        /// Registered as a Warning with the key camExportMultipleElementsInOneFileWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CamExportMultipleElementsInOneFileWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("4D177783-E6F6-42AC-A66B-D81A05F30104"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camExportExtraPartsInAssemblyWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CamExportExtraPartsInAssemblyWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("E6AF7EA3-3E04-418B-92E9-0FB32E93BDDD"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key errorDirtyAssemblyForRebarConversion.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DirtyAssemblyForRebarConversion
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("66815BB0-DD76-4CD5-9980-2F7BDE35F59F"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camExportCantExportCfsInFabricArea.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMCantExportCfsInFabricArea
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("7569FBFE-FD31-4D95-9AF1-1A44FB9723F3"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key convertToCFSHookOrCouplersWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ConvertToCFSHookOrCouplersWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("C06846C8-288B-4A85-8EB2-B59869A5CB77"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key camExportCantExportBentCfs.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CAMCantExportBentCFS
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("8C4D05EB-072E-4651-BF44-558935BA30D3"));
            }
        }

        /// <summary>
        /// Registered as an Error with the key CFSAssemblyOutsideTheHostError.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId CFSAssemblyOutsideTheHostError
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("ADE9DDAF-DE05-49CD-B82F-1AC1252A302A"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warnReinforcementExcludedParts.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ExcludedPartsReinforcement
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("3D3E23FF-1352-4D3F-A9F0-01B898541FE6"));
            }
        }

        /// <summary>
        /// Registered as an Error but with the same text key as ExcludedPartsReinforcement, so both
        /// show the same text. Only the Guid and the severity tell them apart.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId InvalidPartReinforcement
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("BA9E5A27-AED7-4847-B848-A949B6DCB1CE"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key distanceToOpeningTooBig.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId DistanceToOpeningTooBig
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("8C9D8004-E6F9-421F-8E33-75F6973A65F3"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningMessageBushingOnTopOfGirder.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId BushingOnTopOfGirder
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("D1FB89CD-31BC-45E6-B3E8-271AB6D50117"));
            }
        }



        /// <summary>
        /// Registered as a Warning with the key warningMessageShopDrawingManuallyCreatedAssembly.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ShopDrawingManuallyCreatedAssemblyWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("56A6D44A-8CE1-4BAB-B8C6-AE3958990F0B"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningShopDrawingsInvalidElement.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ShopDrawingInvalidElementsWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("32C949B3-07D7-47D0-AC99-28AA09E7EE69"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose key is warningElementHasNoOutline.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId ElementHasEmptyOutline
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("CC258DC0-03FB-4860-AAF1-1753F9D66083"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warningVisibilityDimensionLineParameterIsSetOnType.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId VisibilityDimensionLineParameterIsSetOnType
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("EAEDA8DB-F95E-4619-8ED1-44E0361C223B"));
            }
        }

        /// <summary>
        /// First of the GenCam ids. It is registered as an Error with the key noMaterialAssembly.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNoMaterialAssembly
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("976997AC-DA6C-4C61-BA62-695607025FA3"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key nonAssemblyWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNonAssemblyWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("65237ED1-9235-4827-8176-448F5A3FBB64"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key invalidEdgeWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamInvalidEdgeWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B3B57A6B-FC7E-4421-9D48-111F58E9C986"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key noLayerWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNoLayerWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("49FC329F-C03A-4BBC-8449-03D6070BB6EB"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key unsupportedElement.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamUnsupportedElement
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("1DD80F96-B3F9-43E8-A497-A0D554742179"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key nonWallOrSlab.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNonWallOrSlab
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("FDF9A70F-3CAE-492D-8D60-28DDCBC06EB7"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key nonZPrismatic.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNonZPrismatic
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("049DAB3B-0D4C-4F19-8870-B2088026B1F6"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key uxml52NegAssembly. The rebar variant below has its
        /// own Guid and text.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamUxml52NegAssembly
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("FA110406-E732-4F2A-A64F-73E61B181366"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key uxml52NegRebar.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamUxml52NegRebar
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("16179C2C-9A1D-4AA1-9DA7-DC78776424DE"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key uxml52TooManyDigits.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamUxml52TooManyDigits
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("F72E16A7-D35E-49F4-B6CE-18403DD7E8F0"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key uxml52TooManyDigitsRebar.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamUxml52TooManyDigitsRebar
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("34E5166D-C8B5-44C6-BE09-A01D2B635526"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key noProdNo.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNoProdNo
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("AF1C73CC-6427-4497-842C-42143EC62870"));
            }
        }

        /// <summary>
        /// Registered as an Error even though its name and its key, projectEditorWarningContent,
        /// say warning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamProjectEditorWarningContent
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("B11D3BCF-33DB-42CD-93F5-621FC3A5B007"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key rebarOnlyContent.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamRebarOnlyContent
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("86BC578D-E8F8-4ED1-B9D7-0955A7653898"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key nonRebarWarning.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCamNonRebarWarning
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("EAD3E73C-5BD1-4349-B91A-29411B525D5D"));
            }
        }

        /// <summary>
        /// Registered as a Warning whose key is warnAssemblyNameHasIllegalChar.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCAMAssemblyNameWarn
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("53EB4A13-3E63-45D5-9059-EAFCFED79012"));
            }
        }

        /// <summary>
        /// Registered as a Warning with the key warnAssemblyNameIsReservedString.
        /// </summary>
        public static Autodesk.Revit.DB.FailureDefinitionId GenCAMAssemblyNameReservedWarn
        {
            get
            {
                return new Autodesk.Revit.DB.FailureDefinitionId(new System.Guid("C2BA3095-34D4-40A0-B96E-0212B6D431AD"));
            }
        }

        /// <summary>
        /// Stores failures to be reported in other places where an jalranix.itdocument not available.
        /// </summary>
        public static System.Collections.Generic.Dictionary<Autodesk.Revit.DB.FailureDefinitionId, System.Collections.Generic.ISet<Autodesk.Revit.DB.ElementId>> PostedWarnings { get; private set ; }
            = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.FailureDefinitionId, System.Collections.Generic.ISet<Autodesk.Revit.DB.ElementId>>();

        /// <summary>
        /// Every id declared in this class is registered here exactly once, each paired with a
        /// severity and the string RalraNia.Localisation.Localise returns for a key when this runs.
        /// Revit accepts new failure definitions only while the application starts up, so this
        /// belongs in startup and must run before any id here is posted. The FailureDefinition
        /// objects that come back are discarded, so no resolution types are attached. A new failure
        /// needs both a Guid member above and a matching line here.
        /// </summary>
        public static void registerFailures()
        {
            // The calls do not depend on one another. The blank lines only group related failures.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DimensionLineToShortWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageDimensionLineToShort"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RebarLengthToShortWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageRebarLineToShort"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ReinforcementAreaShapeChangedBecauseLineWasToShort, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageReinforcementAreaShapeChangedBecauseLineWasToShort"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(HCWidthInvalid, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageInvalidHCPartWidth"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DowelTubesFailedWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageDowelsTubesFailed"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(LiftersNoValidPositions, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageLiftersNoValidPosition"));
            // First Error registration. The severity chosen on each line, not the id's name or
            // text key, decides how Revit treats the failure once it is posted.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(NoStructuralLayerFailure, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("failureMessageNoStructuralLayer"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgHC, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgHCS"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgGD, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgGDS"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgSDW, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgSDW"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgGCP, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgGCP"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgSWW, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgSWW"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgDBW, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgDBW"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ProblemAtAddingMountingPartsToAssembly, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageProblemAtAddingMountingPartsToAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(UsingFamilyWithWrongCategoryWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageUsingFamilyWithWrongCategory"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CancelFamilyWithWrongCategoryWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageCancelFamilyWithWrongCategory"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(OverwritingFamilyWithWrongCategoryWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageOverwritingFamilyWithWrongCategory"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ScheduleTemplateNotFoundWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageScheduleTemplateNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ViewTemplateNotFoundWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageViewTemplateNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ScheduleTemplateNotSetWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageScheduleTemplateNotSet"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ScheduleCanNotContainCalculatedFieldsWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageScheduleCanNotContainCalculatedFields"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ScheduleCanNotIdentifyFieldWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageScheduleCanNotIdentifyField"));
            // Error despite the warning-style key, so a posted TemplateNoSelection must be
            // resolved before its transaction can commit.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNoSelection, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("warningMessageTemplateNoSelection"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(UnknownPrecastElementType, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageUnknownPrecastElementType"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DoubleWallNoViewDirectionDefined, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageDoubleWallNoViewDirectionDefined"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(PosNoOutsideValidRange, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessagePosNrOutsideValidRange"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(BushingsNoValidPositions, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageBushingNoValidPositions"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(OpeningInvalidPosition, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageOpeningSharedByTwoParts"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ErrorElemDimIsLessThanMinDim, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("widthIsTooSmall"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ReinforcementFailed, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("reinfFailed"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(spliElemForReinforcement, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errMessageSelectionInvalidOnReinf"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ShopDrawingRequiresPartInAssemblyWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errMessageShopDrawingRequiresPartInAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ReinforcementContourNotFound, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageReinfContour"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ReinforcementOutsideOfHost, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageReinfOutsideOfHost"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(BadHostOnOpeningReinf, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errBadHostOnOpeningReinf"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(OpeningReinfOnShaft, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errOpeningReinfOnShaft"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(LintelGirderCollisionWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageLintelGirderCollision"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(LiftersNotPlaced, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningLiftersNotPlaced"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(reinforcementForHCS, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningReinforcementForHCS"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CurvedWallsNotSupportedError, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("errorMessageCurvedWallNotSupported"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(UnsupportedElementGeometry, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningUnsupportedElemGeometry"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(SplitInvalidConfig, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warnSplitInvalidConfig"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(WeightSupportsMoreThan4Lifters, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningTooBigMaxWeightPerLifter"));            
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GirdersPlacedAtCoverWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningGirdersPlacedAtCover"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(WidthLessThanCovers, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("wrnWidthLessThanCover"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(OpeningCloseToEdge, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("wrnOpeningCloseToEdge"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(MeshTypeNotFoundWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("wrnMeshTypeNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TConnNotCreatedInTheMiddle, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("wrnTConnNotCreatedInTheMiddle"));

            // The CFS rule checks all register as warnings, so breaking one of these rules does
            // not block a commit.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSLengthBounds, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSLengthBounds"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSWidthBounds, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSWidthBounds"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleWireLengthBounds, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleWireLengthBounds"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSWeldingDiameter, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSWeldingDiameter"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSMin2WeldingPoints, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSMin2WeldingPts"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CFSMin1WeldingPtValidation, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("CFSMin1WeldingPtValidation"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleWireDiameter, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleWireDiameter"));
            
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(OverlappingCFSRebar, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningOverlappingSegments"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCfsMinOverlapping, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCfsMinOverlapping"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSDistBetweenBars, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSDistBetweenBars"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(RuleCFSAllBarsOrthogonal, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("ruleCFSAllBarsOrthogonal"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ValidationBentCFS, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("validationBentCFS"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(SplitByOpeningNotSupported, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("splitByOpeningNotSupported"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CantCreateDimensionLines, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("cantCreateDimensionLinesWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(PartsNotInAssembly, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("partsNotInAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(EdgeReinfCanNotBeCreated, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("edgeReinfCanNotBeCreated"));

            // The CAM export ids in this group are all warnings.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMAmbiguousRebarParentArea, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camAmbiguousRebarParentAreaDetected"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMObjectWithoutValidGeometry, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camObjectWithoutValidGeometry"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMValueOutsideAllowedLimits, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camValueOutsideAllowedLimits"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GirderCollisionWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("girderCollisionWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMMaterialWithoutDensitySet, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camMaterialWithoutDensitySet"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMMountPartBelowElementOnTable, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camMountPartBelowElementOnTable"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMMountPartInUnknownShell, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camMountPartInUnknownShell"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(NoAssemblySelected, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("noAssemblySelected"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(UnitechnikFailure, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("unitechnikFailure"));

            // Three of these five hollow-core ids are Errors: the invalid height, the bad template
            // and the bad template parameters.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(HCHeightInvalid, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("errorInvalidHCSlabHeight"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(HCSlabNoVoidInFamily, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningHCSlabNoVoidsInfamily"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(SplitHCSMinWidth, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warnHCSSplitMinWidth"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(HCSlabBadTemplate, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("warningHCSlabBadTemplate"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(HCSlabBadParamsInTemplate, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("warningHCSlabBadParamsInTemplate"));

            // Missing project data is an Error, while a missing order number on the next line is
            // only a Warning.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMMissingProjectData, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("errorCAMMissingProjectData"));            
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMNoOrderNumber, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMNoOrderNumber"));            
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CanNotCreateFamily, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCanNotCreateFamily"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMManualCreatedAssemblyNotSupported, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMManualCreatedAssemblyNotSupported"));
            // The field ids are registered exactly like the getter ids; CreateFailureDefinition
            // only sees the FailureDefinitionId value.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMMaxLengthOrWidthExceeded, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMMaxLengthOrWidthExceeded"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMInvalidRebarShape, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMInvalidRebarShape"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMUnsupportedRebarShapeExportedAsStraightBar, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMUnsupportedRebarShapeExportedAsStraightSegment"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMCantExportInvalidLayerStructure, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMCantExportInvalidLayerStructure"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CenterOfGravityFamilyNotFound, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCenterOfGravityFamilyNotFound"));
            // This is the only Error among the template-not-found registrations.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ShopDrawingTemplateNotFound, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("errorShopDrawingTemplateFamilyNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DimensionTypeFamilyNotFound, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningDimensionTypeFamilyNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TextNoteTypeNotFound, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningTextNoteTypeNotFound"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(TemplateNotFoundShopDwgGeneric, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageTemplateNotFoundShopDwgGeneric"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GirderLengthTooShortWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageGirderTooShort"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(InvalidRebarTypeInCamExport, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageInvalidRebarTypeInCamExport"));               
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(InvalidElementForSplit, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("errorMessageInvalidElementForSplit"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CamNoProductionNumber, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningCAMNoProductionNumber"));

            // Registered here, apart from its width counterpart near the top, as an Error.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ErrorElemHeightIsOverMaxHeight, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("warningHeightIsTooBig"));

            // Both reinforcement-offset and parallel-face checks are Errors.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CheckReinforcementOffset, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("checkReinforcementOffset"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(NoParallelFacesInPart, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("noParallelFacesInPart"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CamExportMultipleElementsInOneFileWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camExportMultipleElementsInOneFileWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CamExportExtraPartsInAssemblyWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camExportExtraPartsInAssemblyWarning"));
            // An Error, so a dirty assembly stops the conversion transaction unless the failure is
            // resolved.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DirtyAssemblyForRebarConversion, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("errorDirtyAssemblyForRebarConversion"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMCantExportCfsInFabricArea, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camExportCantExportCfsInFabricArea"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ConvertToCFSHookOrCouplersWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("convertToCFSHookOrCouplersWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CAMCantExportBentCFS, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("camExportCantExportBentCfs"));

            // The only Error in the CFS-related group.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(CFSAssemblyOutsideTheHostError, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("CFSAssemblyOutsideTheHostError"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ExcludedPartsReinforcement, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warnReinforcementExcludedParts"));
            // Reuses the text key from the line above, so both failures show identical text but
            // with different severities.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(InvalidPartReinforcement, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("warnReinforcementExcludedParts"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(DistanceToOpeningTooBig, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("distanceToOpeningTooBig"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(BushingOnTopOfGirder, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageBushingOnTopOfGirder"));

            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ShopDrawingManuallyCreatedAssemblyWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningMessageShopDrawingManuallyCreatedAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ShopDrawingInvalidElementsWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningShopDrawingsInvalidElement"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(ElementHasEmptyOutline, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningElementHasNoOutline"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(VisibilityDimensionLineParameterIsSetOnType, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warningVisibilityDimensionLineParameterIsSetOnType"));

            // GenCam group: every entry is a Warning except this one and
            // GenCamProjectEditorWarningContent.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNoMaterialAssembly, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("noMaterialAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNonAssemblyWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("nonAssemblyWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamInvalidEdgeWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("invalidEdgeWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNoLayerWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("noLayerWarning"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamUnsupportedElement, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("unsupportedElement"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNonWallOrSlab, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("nonWallOrSlab"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNonZPrismatic, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("nonZPrismatic"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamUxml52NegAssembly, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("uxml52NegAssembly"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamUxml52NegRebar, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("uxml52NegRebar"));
            // The text key here follows the naming of the other Uxml 5.2 entries.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamUxml52TooManyDigits, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("uxml52TooManyDigits"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamUxml52TooManyDigitsRebar, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("uxml52TooManyDigitsRebar"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNoProdNo, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("noProdNo"));
            // An Error despite the warning-style key.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamProjectEditorWarningContent, Autodesk.Revit.DB.FailureSeverity.Error, RalraNia.Localisation.Localise("projectEditorWarningContent"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamRebarOnlyContent, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("rebarOnlyContent"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCamNonRebarWarning, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("nonRebarWarning"));

            // The two assembly-name checks close the list, both as warnings.
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCAMAssemblyNameWarn, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warnAssemblyNameHasIllegalChar"));
            Autodesk.Revit.DB.FailureDefinition.CreateFailureDefinition(GenCAMAssemblyNameReservedWarn, Autodesk.Revit.DB.FailureSeverity.Warning, RalraNia.Localisation.Localise("warnAssemblyNameIsReservedString"));
        }

        /// <summary>
        /// Adds every id in elementIdsForAdd to the pending set for failureId, creating the set the
        /// first time. Repeated calls for one failure merge into a single set. Example:
        /// postFailure(X, [5, 3]) followed by PostFailure(X, 5) leaves X mapped to {3, 5}, which
        /// PushFailures reports as one message naming both elements. A new failureId with an empty
        /// sequence still gets an entry, holding an empty set.
        /// </summary>
        public static void postFailure(Autodesk.Revit.DB.FailureDefinitionId failureId, System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.ElementId> elementIdsForAdd)
        {
            System.Collections.Generic.ISet<Autodesk.Revit.DB.ElementId> elementIdsForReporting;
            // A null failureId makes Dictionary.TryGetValue throw ArgumentNullException. When no
            // entry exists, the out value is left at its default, null.
            bool known = PostedWarnings.TryGetValue(failureId, out elementIdsForReporting);
            // When no set was found, a SortedSet ordered by RvtComparer.ElementIdComparer is made.
            // That comparer also decides which ids count as duplicates.
            if (elementIdsForReporting.isNull())
                elementIdsForReporting = new System.Collections.Generic.SortedSet<Autodesk.Revit.DB.ElementId>(RvtComparer.ElementIdComparer);
            // Adds only the ids the set does not already hold. A null sequence makes
            // SortedSet.UnionWith throw ArgumentNullException; for a new failure this happens
            // before the entry is stored, so the dictionary stays unchanged.
            elementIdsForReporting.UnionWith(elementIdsForAdd);
            // An existing set was updated in place, so only a newly created set has to be stored.
            if (!known)
            {
                PostedWarnings.Add(failureId, elementIdsForReporting);

            }
        }
        /// <summary>
        /// Drops every pending element for failureId, so the next PushFailures does not report it.
        /// The isNotNull check runs first, so Remove is reached only when it passes. The result is
        /// true only when an entry existed and was removed.
        /// </summary>
        public static bool removeFailure(Autodesk.Revit.DB.FailureDefinitionId failureId)
        {
            return failureId.isNotNull() && PostedWarnings.Remove(failureId);
        }

        /// <summary>
        /// Single-element form of postFailure, differing from it in name only by its capital P. It
        /// follows the same lookup-or-create steps, and a repeated elementId leaves the set
        /// unchanged because SortedSet.Add ignores duplicates.
        /// </summary>
        public static void PostFailure(Autodesk.Revit.DB.FailureDefinitionId failureId, Autodesk.Revit.DB.ElementId elementId)
        {
            System.Collections.Generic.ISet<Autodesk.Revit.DB.ElementId> elementIdsForReporting;

            // As in postFailure, a null failureId throws ArgumentNullException from the
            // dictionary, and an absent key yields a null set.
            bool known = PostedWarnings.TryGetValue(failureId, out elementIdsForReporting);
            if (elementIdsForReporting.isNull())
                elementIdsForReporting = new System.Collections.Generic.SortedSet<Autodesk.Revit.DB.ElementId>(RvtComparer.ElementIdComparer);
            // Adds into the existing set in place, or into the fresh set that is stored below.
            elementIdsForReporting.Add(elementId);
            if (!known)
            {
                PostedWarnings.Add(failureId, elementIdsForReporting);

            }
        }
        /// <summary>
        /// Extension on a Revit document. It turns each pending entry in PostedWarnings into one
        /// FailureMessage carrying that entry's element ids, posts it to doc, then empties the
        /// dictionary. Example: entries X→{3, 5} and Y→{7} produce two messages, one naming
        /// elements 3 and 5 and one naming 7. Revit reports posted failures when the document's
        /// current transaction ends, so this runs while doc is being modified.
        /// </summary>
        public static void PushFailures(this Autodesk.Revit.DB.Document doc)
        {
            // return true for deactiveate won't show any messages
            if (ItDebug.deactivateAllMessages)
                return;

            // Iterates the shared dictionary directly, so nothing may post or remove failures from
            // inside this loop.
            foreach (var kvp in PostedWarnings)
            {
                var fdi = kvp.Key;
                // The message takes its text and severity from the definition registered for this
                // id in registerFailures.
                var fm = new Autodesk.Revit.DB.FailureMessage(fdi);
                var elements = kvp.Value;
                // The SortedSet serves as the collection of failing elements, so the ids keep the
                // order of RvtComparer.ElementIdComparer.
                fm.SetFailingElements(elements);
                doc.PostFailure(fm);
            }

            // Runs only after every entry is posted. If doc.PostFailure throws part-way through,
            // this is skipped and all entries remain, including those already posted. The early
            // return for deactivated messages also leaves every entry pending for a later call.
            PostedWarnings.Clear();
        }

        /// <summary>
        /// Extension that appends ten of Revit's built-in failure ids to the given list: nine from
        /// AssemblyFailures and one from RebarSystemFailures. It never checks for ids already in
        /// the list, so calling it twice adds each of them twice.
        /// </summary>
        public static void initialize(this System.Collections.Generic.List<Autodesk.Revit.DB.FailureDefinitionId> ignoreList)
        {
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.AssemblyDeleteTypeWarn);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.AssemblyDisassembleInstanceWarn);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.AssemblyInheritTypeWarn);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.AssemblyNewTypeWarn);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.AssemblyRenameTypeWarn);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.IneligibleElementsInAssembly);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.NoElementsAddedtoNewAssembly);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.NoElementsLeftInExistingAssembly);
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.AssemblyFailures.NoEligibleElementsInAssembly);
            // The only non-assembly id added. It is Revit's own AreaReinforcementOutSideOfHost,
            // distinct from this class's ReinforcementOutsideOfHost.
            ignoreList.Add(Autodesk.Revit.DB.BuiltInFailures.RebarSystemFailures.AreaReinforcementOutSideOfHost);
        }
    }
}
