/*
 * Turns an Advance Steel beam into a Revit family type that matches its cross-section.
 * GetOrCreateSymbol describes the beam with BuildFamilyDescriptor and passes that descriptor and
 * the beam's ProfileType to Create. Create first looks for an existing symbol with the same name.
 * Otherwise it takes the first symbol of a family loaded from the localized template library,
 * duplicates it, and writes the shape dimensions through the Create* method chosen by profile
 * type. Types that IsPSDynamic accepts go to CreateDynamic instead, which extrudes the profile
 * outline in a new family document, saves it to the temp folder, loads it and deletes the file.
 * SetParameters then writes section properties on whatever new symbol came back, and all names,
 * categories and lookups go through SteelModelSyncState.Instance(doc).MappingUtils.
 */
using Autodesk.AdvanceSteel.ASSettings;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.SteelConnectionsDB.FamilyProfile
{
    // The stand-in's native layer has a global ElementType; the host type is meant here.
    using ElementType = Autodesk.Revit.DB.ElementType;

    /// <summary>
    /// Static helpers with no fields of their own, so each result depends only on the arguments,
    /// the families already in the document and the machine settings read by GetLibraryPath.
    /// </summary>
    internal static class SymbolsManager
    {
        /// <summary>
        /// Returns null when doc or beam is null; otherwise returns whatever Create returns. That
        /// is null when no template symbol is found or the profile type reaches no builder. A
        /// symbol already named after the section is returned as it stands, so repeated calls for
        /// one section share one type.
        /// </summary>
        internal static ElementType GetOrCreateSymbol(Document doc, Beam beam)
        {
            if (doc == null || beam == null)
                return null;

            ElementType symbol = null;
            FamilyDescriptor familyDesc = BuildFamilyDescriptor(beam);

            // Create needs the ProfileType itself for the dimension values, while the descriptor
            // only carries names, object type, concrete flag and handle.
            symbol = Create(doc, familyDesc, beam.GetProfType());

            return symbol;
        }

        /// <summary>
        /// Builds the template folder from the machine setting SteelConnectionsDataPath, the UI
        /// language folder and, for English only, a unit subfolder. Trace with setting D, language
        /// folder L and English folder E. D becomes D\L, or stays D if it already ends in L. If
        /// that folder is missing it becomes D\E. "Family Templates" is then appended, and when the
        /// folder in use is E a unit folder follows, giving D\E\Family Templates\English Metric for
        /// a metric document.
        /// </summary>
        private static string GetLibraryPath(Document doc)
        {
            // If language is supported...
            string strLangDir = string.Empty;

            // SupportedLanguages maps Revit's LanguageType to a folder name; a language without an
            // entry uses the English (USA) folder from the start.
            if (ExtensionMethods.SupportedLanguages.ContainsKey(doc.Application.Language))
                strLangDir = ExtensionMethods.SupportedLanguages[doc.Application.Language];
            else // Otherwise it uses english as default
                strLangDir = ExtensionMethods.SupportedLanguages[LanguageType.English_USA];

            // Profiles will be contained in some system variables
            string strProfsFolderPath =
                ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASSettingsPath_MachineEnvironment, "SteelConnectionsDataPath", "").ToString();

            // Starts from the setting itself so that a setting already ending in the language
            // folder is not given it twice: ...\L stays ...\L rather than becoming ...\L\L.
            string strProfileLibraryDir = strProfsFolderPath;

            if (!strProfsFolderPath.EndsWith(strLangDir))
                strProfileLibraryDir = Path.Combine(strProfsFolderPath, strLangDir);

            // A language folder that is not installed falls back to English. In that case
            // strLangDir switches to English too, so the unit-system subfolder below is added.
            if (!Directory.Exists(strProfileLibraryDir))
            {
                strLangDir = ExtensionMethods.SupportedLanguages[LanguageType.English_USA];
                // Rebuilt from the setting root rather than from strProfileLibraryDir, so the
                // missing language folder is replaced, not nested. The English folder's existence
                // is not checked here.
                strProfileLibraryDir = Path.Combine(strProfsFolderPath, strLangDir);
            }

            // Both the regular template families used by Create and the family templates used by
            // CreateDynamic are looked up under this folder.
            strProfileLibraryDir = Path.Combine(strProfileLibraryDir, "Family Templates");

            // Compares folder names, not LanguageType, so a non-English UI that fell back to the
            // English folder also gets the unit subfolder.
            if (strLangDir == ExtensionMethods.SupportedLanguages[LanguageType.English_USA])
            {
                // Chosen per document: an imperial display unit system gives English Imperial, and
                // any other system gives English Metric.
                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                    strProfileLibraryDir = Path.Combine(strProfileLibraryDir, "English Imperial");
                else
                    strProfileLibraryDir = Path.Combine(strProfileLibraryDir, "English Metric");
            }

            // The result has no trailing separator; callers append a backslash and a file name
            // themselves.
            return strProfileLibraryDir;
        }

        /// <summary>
        /// Returns null on any null argument. Otherwise it resolves a symbol in this order: an
        /// existing symbol matching family name and section name, returned without changes; the
        /// family's default symbol already in the document; or the first symbol of the family
        /// loaded from the template file. The chosen builder then duplicates that symbol, or for
        /// dynamic profiles ignores it. When no default symbol can be found, every non-dynamic
        /// builder returns null from its guard.
        /// </summary>
        private static FamilySymbol Create(Document doc, FamilyDescriptor familyDesc, ProfileType profType)
        {
            if (doc == null || familyDesc == null || profType == null)
                return null;

            FamilySymbol symbol = null;
            string filePath = GetLibraryPath(doc) + "\\" + SteelModelSyncState.Instance(doc).MappingUtils.GetDefaultFamilyFileName(familyDesc);
            // Families are matched by the file name without its extension, so the reuse checks
            // below only find a family whose name in the document equals that file name.
            string familyName = Path.GetFileNameWithoutExtension(filePath);
            FamilySymbol defaultSym = null;

            // Return if a symbol with the same name already exists
            symbol = SteelModelSyncState.Instance(doc).MappingUtils.GetSymbol(doc, familyName, familyDesc.ProfSectionName);
            // The early return skips SetParameters, so a type that already exists keeps whatever
            // section values it has.
            if (symbol != null)
                return symbol;

            // This template symbol is what the Create* builders duplicate; the builders only write
            // to the duplicate.
            defaultSym = SteelModelSyncState.Instance(doc).MappingUtils.GetDefaultSymbol(doc, familyName);

            // Try to load load the entire multi-type family
            if (defaultSym == null)
            {
                // Only reached when the family is not yet in the document. LoadEntireFamily loads
                // the file in its own transaction and returns the symbol ids of all matching
                // families, or an empty list when nothing matches and the file is absent.
                List<ElementId> loadedSym = LoadEntireFamily(doc, filePath, familyName, SteelModelSyncState.Instance(doc).MappingUtils.GetCategory(familyDesc.ObjectType));
                if (loadedSym.Count > 0)
                {
                    // The first id that resolves to a FamilySymbol becomes the template; the
                    // family's other types stay loaded but unused.
                    foreach (ElementId elemId in loadedSym)
                    {
                        Element elem = doc.GetElement(elemId);
                        if (elem != null && elem is FamilySymbol)
                        {
                            defaultSym = elem as FamilySymbol;
                            break;
                        }
                    }
                }
            }

            // Order matters. Concrete profile types are tested first and go to CreateR, the
            // dynamic list is tested second, and only the remaining types reach the switch. A type
            // covered by none of these leaves symbol null, and null is returned.
            if (IsConcreteProfile(profType.Type))
                symbol = CreateR(doc, defaultSym, familyDesc.ProfSectionName, profType);
            else if (IsPSDynamic(profType.Type))
                symbol = CreateDynamic(doc, familyDesc.ProfSectionType, familyDesc.ProfSectionName, profType, familyDesc.ObjectType);
            else
            {
                // Build the symbol for each profile type (C++ ProfileSymbIndex)
                switch (profType.Type)
                {
                    // Profile types are dispatched by enum value. ekReg goes to CreateC, and
                    // ekCircular shares CreateR with the concrete profiles.
                    case ProfileType.eProfType.ekReg:
                        symbol = CreateC(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekCEx:
                        symbol = CreateCEx(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekTubeF:
                        symbol = CreateF(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekH:
                        symbol = CreateH(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekI:
                        symbol = CreateI(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekIAsym:
                        symbol = CreateIAsym(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekLA:
                        symbol = CreateLA(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekLZ:
                        symbol = CreateLZ(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekCircular:
                        symbol = CreateR(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekSquare:
                        symbol = CreateS(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekT:
                        symbol = CreateT(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekU:
                        symbol = CreateU(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                    case ProfileType.eProfType.ekW:
                        symbol = CreateW(doc, defaultSym, familyDesc.ProfSectionName, profType);
                        break;
                }
            }

            // Section properties are written on every newly built symbol, including the one
            // CreateDynamic returns.
            if (symbol != null)
                SetParameters(symbol, profType);

            // Callers get the FamilySymbol typed as ElementType through GetOrCreateSymbol.
            return symbol;
        }

        /// <summary>
        /// Duplicates the template under the section name and writes the I-section dimensions, with
        /// lengths passed through ScaleToFeet. If profileType is not a ProfileTypeI, the cast gives
        /// null and the first property read throws. The catch reports that, and the duplicate is
        /// returned with only the values set before the exception.
        /// </summary>
        private static FamilySymbol CreateI(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeI profileTypeI = profileType as ProfileTypeI;
            FamilySymbol symbol = null;

            try
            {
                // The new type starts with every value of the template, so any parameter not
                // written below keeps the template's value. If Duplicate throws, for instance
                // because the name is already used by another type, symbol stays null.
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                // Set params (ex. 100 x 100 x 10 x 6 x 8 x 4 | Unit in feets)
                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Width of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Height 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // Thickness of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS); // Thickness of web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.Tw.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS); // Fillet radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E1); // Flange toe radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.R2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_FILLET); // Fillet length along the web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.W1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_T2); // R3 = Fillet radius at toes 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.W2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_T1); // Length at the top/bottom end for transition from web/flange to tapered area. 
                ParameterUtils.SetParameterValue(paramVal, profileTypeI.W3.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_BEVEL); // Angle 
                // H3 is read as degrees and converted to Revit internal units (radians), so 90
                // becomes about 1.5708.
                ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(profileTypeI.H3, UnitTypeId.Degrees));
            }
            catch (Exception ex)
            {
                // The exception is handed to SCAssert rather than rethrown here. The method then
                // returns symbol, which is null if Duplicate failed, or a partly written duplicate
                // otherwise.
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        private static FamilySymbol CreateIAsym(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeIAsym profileTypeIAsym = profileType as ProfileTypeIAsym;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.Tw.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E2);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.B1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E4);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.B2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.Tf1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E5);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.Tf2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_M_OFFSET);
                ParameterUtils.SetParameterValue(paramVal, profileTypeIAsym.E.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// Channel builder following CreateI's flange, web and fillet layout. Eccentricity E goes
        /// to Z1, and H3 is converted from degrees for the bevel angle.
        /// </summary>
        private static FamilySymbol CreateU(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeU profileTypeU = profileType as ProfileTypeU;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                // NOTE: Columns -> Cee - Tapered flange (S*), Beams -> Channel - Tapered flange (S*)
                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Width of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Height 
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // Thickness of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS); // Thickness of web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.Tw.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS); // Fillet radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E1); // Flange toe radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.R2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_FILLET); // Fillet length along the web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.W1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeU.E.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_BEVEL); // Angle 
                ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(profileTypeU.H3, UnitTypeId.Degrees));

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E5);
                // E5 gets a fixed literal instead of a value from profileTypeU, so every U symbol
                // built here has the same E5 whatever the section size.
                ParameterUtils.SetParameterValue(paramVal, 0.11083333333d);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        private static FamilySymbol CreateC(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeC profileTypeC = profileType as ProfileTypeC;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.H1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B2);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.R.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeC.E.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// Follows CreateC, adding B1 in B3 and writing R1 into B2 where CreateC writes R.
        /// </summary>
        private static FamilySymbol CreateCEx(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeCEx profileTypeCEx = profileType as ProfileTypeCEx;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.H1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.B1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B2);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeCEx.E.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// Builder for ekTubeF. Only width B and height H are written; all other values of the tube
        /// template stay as duplicated.
        /// </summary>
        private static FamilySymbol CreateF(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeF profileTypeF = profileType as ProfileTypeF;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                // Set params (ex. 100 x 100 x 10 x 6 x 8 x 4 | Unit in feets)
                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Width of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeF.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Height 
                ParameterUtils.SetParameterValue(paramVal, profileTypeF.H.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// The field-to-parameter mapping differs from CreateI: S goes to TV, R1 to TS and R2 to
        /// UNIF_FILLET_RADIUS. Flange toe and angle values keep the template's values.
        /// </summary>
        private static FamilySymbol CreateH(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeH profileTypeH = profileType as ProfileTypeH;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Width of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeH.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Height 
                ParameterUtils.SetParameterValue(paramVal, profileTypeH.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // Thickness of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeH.S.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS); // Thickness of web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeH.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS); // Fillet radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeH.R2.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// The fullest builder. It writes radii R1 to R3 into UNIF_FILLET_RADIUS, E1 and T2, and
        /// lengths W1 to W3 into FILLET, H1 and H3. Eccentricity Ey goes to Z1 and Ez to M_OFFSET.
        /// </summary>
        private static FamilySymbol CreateW(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeW profileTypeW = profileType as ProfileTypeW;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.Tw.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.R2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_T2);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.R3.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_FILLET);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.W1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.W2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.W3.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.Ey.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_M_OFFSET);
                ParameterUtils.SetParameterValue(paramVal, profileTypeW.Ez.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////

        private static FamilySymbol CreateLA(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            // Angle builder. It writes leg lengths B and H, thickness Tf, H1, and R placed in H3.
            // Eccentricities go Ex to Z1 and Ey to M_OFFSET.
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeLA profileTypeLA = profileType as ProfileTypeLA;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Length of horizontal leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Length of vertical leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // The thickness of the horizontal leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.H1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H3);
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.R.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.Ex.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_M_OFFSET);
                ParameterUtils.SetParameterValue(paramVal, profileTypeLA.Ey.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// Two of the written values are derived from several profile fields rather than copied
        /// from one.
        /// </summary>
        private static FamilySymbol CreateLZ(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeLZ profileTypeLZ = profileType as ProfileTypeLZ;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Length of horizontal leg 
                // The horizontal extent is Bf1 + Bf2 − Tf, summed before ScaleToFeet. For example,
                // Bf1 = 60, Bf2 = 50 and Tf = 5 give 105 in profile units before scaling.
                ParameterUtils.SetParameterValue(paramVal, (profileTypeLZ.Bf1 + profileTypeLZ.Bf2 - profileTypeLZ.Tf).ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // The thickness of the horizontal leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeLZ.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS);
                ParameterUtils.SetParameterValue(paramVal, profileTypeLZ.R.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Length of vertical leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeLZ.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E2);
                // E2 takes Bf2 alone, so the template sees the second flange width separately from
                // the combined width written to B.
                ParameterUtils.SetParameterValue(paramVal, profileTypeLZ.Bf2.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_FILLET);
                // FILLET receives Dy + Tf; for example, Dy = 20 and Tf = 5 give 25 before scaling.
                ParameterUtils.SetParameterValue(paramVal, (profileTypeLZ.Dy + profileTypeLZ.Tf).ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////

        private static FamilySymbol CreateT(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            // T-section builder. It writes flange, web, fillet, toe radius, height and the H3
            // angle in degrees, and writes the eccentricity only when it is non-zero.
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeT profileTypeT = profileType as ProfileTypeT;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_B); // Width of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.B.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TS); // Thickness of web 
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.Tw.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_UNIF_FILLET_RADIUS); // Fillet radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.R1.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_BEVEL); // Angle 
                ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(profileTypeT.H3, UnitTypeId.Degrees));

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_H); // Length of vertical leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.H.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV);// Thickness of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.Tf.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_E1); // Flange toe radius  
                ParameterUtils.SetParameterValue(paramVal, profileTypeT.R2.ScaleToFeet());

                // E counts as zero within 0.0001, so a value such as 0.00005 leaves Z1 at the
                // template's value instead of writing a near-zero offset.
                if (!HelperMethods.ISEQUAL(profileTypeT.E, 0, 0.0001))
                {
                    paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_Z1);
                    ParameterUtils.SetParameterValue(paramVal, profileTypeT.E.ScaleToFeet());
                }
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////

        private static FamilySymbol CreateR(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            // Round builder shared by ekCircular and every concrete profile type; only D and T are
            // written.
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeR profileTypeR = profileType as ProfileTypeR;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_D); // Length of vertical leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeR.D.ScaleToFeet());

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_TV); // Thickness of flange 
                ParameterUtils.SetParameterValue(paramVal, profileTypeR.T.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        /// <summary>
        /// Square builder. Only H is written, into D, so the template supplies every other value.
        /// </summary>
        private static FamilySymbol CreateS(Document doc, FamilySymbol defaultSymbol, string name, ProfileType profileType)
        {
            if (doc == null || defaultSymbol == null || string.IsNullOrEmpty(name) || profileType == null)
                return null;

            ProfileTypeS profileTypeS = profileType as ProfileTypeS;
            FamilySymbol symbol = null;

            try
            {
                symbol = defaultSymbol.Duplicate(name) as FamilySymbol;
                Parameter paramVal = null;

                paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_D); // Length of vertical leg 
                ParameterUtils.SetParameterValue(paramVal, profileTypeS.H.ScaleToFeet());
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }

            return symbol;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////

        private static FamilySymbol CreateDynamic(Document doc, string familyName, string symbolName, ProfileType profileType, SyncObjectType syncType)
        {
            // Builds a family from the profile's own outline rather than from a parametric
            // template. familyName arrives as the descriptor's ProfSectionType and names the temp
            // file, while symbolName names the type. The template file comes from
            // GetDefaultFamilyTemplateName for the object type, and null is returned when that
            // file does not exist.
            string filePath = GetLibraryPath(doc) + "\\" + SteelModelSyncState.Instance(doc).MappingUtils.GetDefaultFamilyTemplateName(doc, syncType);

            if (!File.Exists(filePath))
                return null;

            // Opens a new, unsaved family document based on the template; SaveFamily saves and
            // closes it below.
            Document familyDoc = doc.Application.NewFamilyDocument(filePath);

            Polyline3d profileRFaPolyline = null;
            // Reads the profile's outer outline into profileRFaPolyline; CreateExtrusion later
            // turns it into the extrusion sketch.
            profileType.GetOuterAugPolygon(true, 0.0001, true, out profileRFaPolyline);

            // The geometry change is committed on the family document with
            // DynamicProfilePreprocessor, which deletes warnings raised while the transaction
            // closes.
            SteelModelUtilities.StartAndCommit(familyDoc, "Create profile", () =>
            {
                CreateExtrusion(familyDoc, profileRFaPolyline, symbolName);
                return true;
            }, new DynamicProfilePreprocessor());

            // Path.GetTempPath ends with a separator, so plain concatenation gives
            // <temp>\<familyName>.rfa. A later call with the same name overwrites that file.
            string familyTmpFilePath = Path.GetTempPath() + familyName + ".rfa";
            SaveFamily(familyDoc, familyTmpFilePath);

            // The filter uses symbolName, not familyName. If a family named symbolName already
            // exists in that category, its symbols are returned and the temp file is not loaded.
            List<ElementId> loadedSymbol = LoadEntireFamily(doc, familyTmpFilePath, symbolName, SteelModelSyncState.Instance(doc).MappingUtils.GetCategory(syncType));
            if (loadedSymbol.Count > 0)
            {
                // The temp file is deleted only when symbol ids came back; otherwise it stays in
                // the temp folder.
                DeleteFamily(familyTmpFilePath);
                // Only the first returned id is used, even when the matched families hold several
                // symbols.
                Element elem = doc.GetElement(loadedSymbol.First());
                if (elem is FamilySymbol)
                {
                    // Fills the two type parameters that CreateExtrusion added: Is Unfolded is set
                    // to 1.
                    ParameterUtils.SetParameterValue(elem.LookupParameter("Is Unfolded"), 1);
                    // Thickness is set to the DSTV TS value passed through ScaleToFeet.
                    ParameterUtils.SetParameterValue(elem.LookupParameter("Thickness"), profileType.GetDSTVValues().TS.ScaleToFeet());

                    return elem as FamilySymbol;
                }
            }

            // Reached when nothing was loaded or the first element is not a FamilySymbol; Create
            // then skips SetParameters.
            return null;
        }

        /// <summary>
        /// Set parameters values for symbol instance.
        /// </summary>
        private static void SetParameters(FamilySymbol symbol, ProfileType profileType)
        {
            // Writes section properties in two passes: first from GetCalcValues (area in mm²,
            // inertias in mm⁴, shear areas in mm², elastic and plastic moduli in mm³), then area,
            // weight and surface from GetStructuralData. Each value is converted to Revit internal
            // units with UnitUtils, and missing parameters are passed to ParameterUtils as they
            // are.
            if (symbol == null || profileType == null)
                return;

            ProfileCalcValues calcVal;
            profileType.GetCalcValues(out calcVal);

            Parameter paramVal = null;
            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_A);
            // Converted from mm² to internal square feet; for example, 1,000,000 mm² (1 m²)
            // becomes about 10.764.
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.A, UnitTypeId.SquareMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_1);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Iy, UnitTypeId.MillimetersToTheFourthPower));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_2);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Iz, UnitTypeId.MillimetersToTheFourthPower));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_8);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Avy, UnitTypeId.SquareMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_9);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Avz, UnitTypeId.SquareMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_3);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Wy, UnitTypeId.CubicMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_4);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Wz, UnitTypeId.CubicMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_5);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Wypl, UnitTypeId.CubicMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_6);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(calcVal.Wzpl, UnitTypeId.CubicMillimeters));

            ProfileSectionValues structuralData = profileType.GetStructuralData();

            // AREAPAR_A is written a second time, from the structural data, and this later value
            // is the one the symbol keeps.
            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_A);
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(structuralData.A, 
                UnitTypeId.SquareMillimeters));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_WEIGHT);
            // G is read as kilograms-force per metre before conversion to internal units.
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(structuralData.G, 
                UnitTypeId.KilogramsForcePerMeter));

            paramVal = symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_AREAPAR_SECTION_OD);
            // U is divided by 1000 before being read as square metres per metre; for example, U =
            // 400 becomes 0.4.
            ParameterUtils.SetParameterValue(paramVal, UnitUtils.ConvertToInternalUnits(structuralData.U / 1000.0, 
                UnitTypeId.SquareMetersPerMeter));
        }

        /// <summary>
        /// Uses the beam to create a family descriptor.
        /// </summary>
        private static FamilyDescriptor BuildFamilyDescriptor(Beam beam)
        {
            // Returns null for a null beam. Names are chosen in three ways: unfolded beams use the
            // handle and thickness, dynamic profiles use the type mark and RunName, and all others
            // copy the beam's section type and name. The object type is Column when Role contains
            // "Column" (an ordinal, case-sensitive match) and Beam otherwise. IsConcrete and
            // Handle are copied from the beam.
            if (beam == null)
                return null;

            FamilyDescriptor familyDesc = new FamilyDescriptor();

            // Set family type, family name and symbol
            if (beam is UnfoldedStraightBeam)
            {
                UnfoldedStraightBeam unfoldedBeam = beam as UnfoldedStraightBeam;

                // The handle is part of the section type, so each unfolded beam gets its own
                // family name.
                familyDesc.ProfSectionType = "Unfolded " + beam.Handle;
                // N2 uses the current culture. Thickness 6 gives "6.00" in en-US, and 1234.5 gives
                // "1,234.50".
                familyDesc.ProfSectionName = unfoldedBeam.Thickness.ToString("N2");
                familyDesc.ProfSectionShape = "Unfolded";
            }
            else
            {
                ProfileType profType = beam.GetProfType();
                // Dynamic profiles take their type from the type mark that GetSectionClass returns
                // and their name from RunName; the description output is not used.
                if (profType.IsDynamic)
                {
                    string strDesc, strTypeMark;
                    profType.GetSectionClass(out strDesc, out strTypeMark);
                    familyDesc.ProfSectionType = strTypeMark;
                    familyDesc.ProfSectionName = profType.RunName;
                }
                else
                {
                    familyDesc.ProfSectionType = beam.ProfSectionType;
                    familyDesc.ProfSectionName = beam.ProfSectionName;
                }

                // The shape comes from the profile type for both dynamic and static sections;
                // unfolded beams get the fixed shape "Unfolded".
                familyDesc.ProfSectionShape = profType.GetSectionShape();
            }

            // Retrieve the beam's type
            familyDesc.ObjectType = beam.Role.Contains("Column") ? SyncObjectType.Column : SyncObjectType.Beam;

            // Check if the beam is concrete
            familyDesc.IsConcrete = beam is ConcreteBeam;

            // Store the beam handle
            familyDesc.Handle = beam.Handle;

            return familyDesc;
        }

        /// <summary>
        /// Create an extrusion for the unfolded beam using the FaPoly as the extrusion profile. 
        /// </summary>
        private static void CreateExtrusion(Document doc, Polyline3d polyline, string name)
        {
            // Runs inside CreateDynamic's "Create profile" transaction and does nothing when doc
            // or polyline is null. It rotates the outline onto the family's sketch plane and adds
            // the type and its two parameters. The extrusion is drawn on the template's reference
            // extrusion, with its faces locked to the Member Left and Member Right planes, and the
            // reference extrusion is then removed.
            if (doc == null || polyline == null)
                return;

            Matrix3d targetCS = new Matrix3d();
            // Maps X to −Y, Y to Z and Z to −X around the origin, so an outline point (a, b, 0)
            // lands at (0, −a, b).
            targetCS = targetCS.SetToAlignCoordSys(Point3d.kOrigin, Vector3d.kXAxis, Vector3d.kYAxis, Vector3d.kZAxis, Point3d.kOrigin, 
                -Vector3d.kYAxis, Vector3d.kZAxis, -Vector3d.kXAxis);
            polyline.TransformBy(targetCS);

            // The new family type is named after symbolName. The two parameters added next are
            // type parameters (isInstance false) in the General group, one integer and one number.
            doc.FamilyManager.NewType(name);

            doc.FamilyManager.AddParameter("Is Unfolded", GroupTypeId.General, SpecTypeId.Int.Integer, false);
            doc.FamilyManager.AddParameter("Thickness", GroupTypeId.General, SpecTypeId.Number, false);

            CurveArrArray outlineProfile = new CurveArrArray();
            outlineProfile.Append(polyline.ToCurveLoop().ToCurveArray());

            // The template's first extrusion serves as a reference: the new extrusion borrows its
            // sketch plane and offsets. If the template has no extrusion, only the type and
            // parameters are created.
            Extrusion refExtrusion = doc.GetElementsFromModel<Extrusion>().FirstOrDefault();
            if (refExtrusion != null)
            {
                // Starts with a depth of 1.0 internal unit, after which the start and end offsets
                // are copied from the reference.
                Extrusion familyExtrusion = doc.FamilyCreate.NewExtrusion(true, outlineProfile, refExtrusion.Sketch.SketchPlane, 1.0);
                if (familyExtrusion != null)
                {
                    familyExtrusion.StartOffset = refExtrusion.StartOffset;
                    familyExtrusion.EndOffset = refExtrusion.EndOffset;

                    // Regenerate gives the new extrusion its geometry before FindFace reads its
                    // faces.
                    doc.Regenerate();

                    // Looks for the view named "Ref. Level". If it is missing, view is null and
                    // both AddDimension calls return without doing anything.
                    View view = doc.GetElementsFromModel<View>().Where(x => x.Name.Equals("Ref. Level")).FirstOrDefault();
                    // The −X face is locked to Member Left and the +X face to Member Right, so the
                    // extrusion's ends follow those reference planes when the family flexes.
                    AddDimension(doc, "Member Left", familyExtrusion, view, XYZ.BasisX.Negate());
                    AddDimension(doc, "Member Right", familyExtrusion, view, XYZ.BasisX);
                }

                // The reference extrusion is deleted even when NewExtrusion returned null.
                doc.Delete(refExtrusion.Id);
            }
        }

        /// <summary>
        /// Find a planar face with the specified normal in the geometry of an extrusion
        /// </summary>
        private static PlanarFace FindFace(Autodesk.Revit.Creation.Application app, Extrusion extrusion, XYZ normal)
        {
            // Returns the first planar face whose normal IsAlmostEqualTo the given vector, or
            // null. Solids are searched in the order GetSolidsFromGeometryElem yields them.
            if (app == null || extrusion == null || normal == null)
                return null;

            // ComputeReferences must be true, or the face's Reference used by AddDimension would
            // not be filled in.
            GeometryElement geomElement = extrusion.get_Geometry(new Options() { ComputeReferences = true });
            if (geomElement == null)
                return null;

            IEnumerable<Solid> solids = geomElement.GetSolidsFromGeometryElem();
            if (solids != null)
            {
                foreach (Solid solid in solids)
                {
                    FaceArray faces = solid.Faces;

                    foreach (Face face in faces)
                    {
                        if (face is PlanarFace)
                        {
                            PlanarFace pFace = face as PlanarFace;
                            {
                                if (pFace.FaceNormal.IsAlmostEqualTo(normal))
                                    return pFace;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a 1st order dimension from normal reference plane to the given face (planar).
        /// </summary>
        private static void AddDimension(Document doc, string refPlaneName, Extrusion extrusion, View view, XYZ normal)
        {
            // Does nothing when any argument except normal is null. The reference plane is matched
            // by exact name and the face by normal, and both references are needed.
            if (doc == null || string.IsNullOrEmpty(refPlaneName) || extrusion == null || view == null)
                return;

            ReferencePlane refPlane = doc.GetElementsFromModel<ReferencePlane>().Where(x => x.Name.Equals(refPlaneName)).FirstOrDefault();
            if (refPlane != null)
            {
                PlanarFace pFace = FindFace(doc.Application.Create, extrusion, normal);
                if (pFace != null)
                {
                    Reference refRefPlane = refPlane.GetReference();
                    Reference refPFace = pFace.Reference;

                    if (refRefPlane != null && refPFace != null)
                    {
                        try
                        {
                            // NewAlignment ties the face to the plane in the given view. Locking
                            // it makes the face move when the plane moves; if locking is not
                            // allowed, the alignment stays unlocked.
                            Dimension dim = doc.FamilyCreate.NewAlignment(view, refRefPlane, refPFace);
                            if (dim != null && dim.CanBeLocked())
                                dim.IsLocked = true;
                        }
                        catch (Exception ex)
                        {
                            // A failed alignment is reported, and the family is kept without that
                            // constraint.
                            SCAssert.Assert(false, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load a family into a document. It's possible to specify a familyName, a category.
        /// </summary>
        private static List<ElementId> LoadEntireFamily(Document doc, string filename, string familyName, BuiltInCategory cat)
        {
            //MemberSection loading issue with more than one type

            if (string.IsNullOrEmpty(familyName))
                return new List<ElementId>();

            // Collect symbols with the given family name and with the given category
            List<ElementId> loadedSymbolsId = new List<ElementId>();
            // Returns an empty list for an empty familyName. Families are matched by exact,
            // case-sensitive name and then by category, unless cat is INVALID. The file is loaded
            // only when nothing matches and the file exists.
            List<Family> families = doc.GetElementsFromModel<Family>()
                .Where(x => x.Name.Equals(familyName)).ToList();

            // With a valid category, a same-named family of another category is ignored and can
            // lead to a second load of the file.
            if (cat != BuiltInCategory.INVALID)
                families = families.Where(x => x.FamilyCategory.BuiltInCategory == cat).ToList();

            // Tries to load the family if symbol doesn't exist
            if (families.Count == 0 && !string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                Family family = null;
                // The plain LoadFamily overload returns false when it does not load the family.
                // The call is then retried with the overload that takes a LoadFamilyOptions
                // handler.
                SteelModelUtilities.StartAndCommit(doc, "Load family", () =>
                {
                    // Try to load EntireFamily
                    if (!doc.LoadFamily(filename, out family))
                        doc.LoadFamily(filename, new LoadFamilyOptions(), out family);

                    return true;
                }, null);

                // family stays null if neither load produced one, and the returned list is then
                // empty.
                if (family != null)
                    families.Add(family);
            }

            // Collect symbol ids
            foreach (Family family in families)
                loadedSymbolsId.AddRange(family.GetFamilySymbolIds());

            // Holds every symbol id of every matched family, in family order; Create and
            // CreateDynamic only use the first usable one.
            return loadedSymbolsId;
        }

        /// <summary>
        /// Saves an opened family document with a specified name.
        /// </summary>
        private static void SaveFamily(Document family, string filePath)
        {
            // OverwriteExistingFile lets a leftover temp file with the same name be replaced.
            SaveAsOptions saveAsOptions = new SaveAsOptions();
            saveAsOptions.OverwriteExistingFile = true;

            try
            {
                family.SaveAs(filePath, saveAsOptions);
                // Closes without saving again. If SaveAs throws, Close is skipped and the family
                // document stays open.
                family.Close(false);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }
        }

        /// <summary>
        /// Delete a family in the path specified. 
        /// </summary>
        private static void DeleteFamily(string filePath)
        {
            // Ignores empty paths. An absent file is left as it is, and a failed delete is
            // reported rather than thrown.
            if (string.IsNullOrEmpty(filePath))
                return;

            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }
        }

        /// <summary>
        /// Returns true only for the 19 listed profile types. Create checks this after
        /// IsConcreteProfile and sends matches to CreateDynamic.
        /// </summary>
        internal static bool IsPSDynamic(ProfileType.eProfType type)
        {
            bool ret = false;
            switch (type)
            {
                case ProfileType.eProfType.ekExtTube:
                case ProfileType.eProfType.ekNPI:
                case ProfileType.eProfType.ekParallelR:
                case ProfileType.eProfType.ekNPU:
                case ProfileType.eProfType.ekParallelLE:
                case ProfileType.eProfType.ekNPZ:
                case ProfileType.eProfType.ekTangentR:
                case ProfileType.eProfType.ekRoundEdge:
                case ProfileType.eProfType.ekNPAR:
                case ProfileType.eProfType.ekLAF:
                case ProfileType.eProfType.ekLAI:
                case ProfileType.eProfType.ekPFC:
                case ProfileType.eProfType.ekTRI1:
                case ProfileType.eProfType.ekTRI2:
                case ProfileType.eProfType.ekTRU:
                case ProfileType.eProfType.ekExtraRect:
                case ProfileType.eProfType.ekSplittedTShape:
                case ProfileType.eProfType.ekIFB:
                case ProfileType.eProfType.ekAngleWithChord:
                    ret = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns true only for ekUnknown, ekArc, ekPolyCurve, ekPolyStraight and ekContour.
        /// </summary>
        internal static bool IsUnsupported(ProfileType.eProfType type)
        {
            bool ret = false;
            if (type == ProfileType.eProfType.ekUnknown || type == ProfileType.eProfType.ekArc ||
                type == ProfileType.eProfType.ekPolyCurve || type == ProfileType.eProfType.ekPolyStraight ||
                type == ProfileType.eProfType.ekContour)
                ret = true;

            return ret;
        }

        /// <summary>
        /// Returns true for ekBeamDeck, the listed ekDT* types and ekHyperRectangular. Create
        /// checks this before any other test, so these types always reach CreateR.
        /// </summary>
        internal static bool IsConcreteProfile(ProfileType.eProfType type)
        {
            if (type == ProfileType.eProfType.ekBeamDeck ||
                type == ProfileType.eProfType.ekDTA0 ||
                type == ProfileType.eProfType.ekDTA1 ||
                type == ProfileType.eProfType.ekDTA2 ||
                type == ProfileType.eProfType.ekDTA3 ||
                type == ProfileType.eProfType.ekDTA4 ||
                type == ProfileType.eProfType.ekDTA5 ||
                type == ProfileType.eProfType.ekDTA6 ||
                type == ProfileType.eProfType.ekDTA7 ||
                type == ProfileType.eProfType.ekDTB1 ||
                type == ProfileType.eProfType.ekDTB2 ||
                type == ProfileType.eProfType.ekDTB3 ||
                type == ProfileType.eProfType.ekDTC1 ||
                type == ProfileType.eProfType.ekDTC2 ||
                type == ProfileType.eProfType.ekDTC3 ||
                type == ProfileType.eProfType.ekDTC4 ||
                type == ProfileType.eProfType.ekDTE1 ||
                type == ProfileType.eProfType.ekDTE2 ||
                type == ProfileType.eProfType.ekDTE3 ||
                type == ProfileType.eProfType.ekDTE4 ||
                type == ProfileType.eProfType.ekDTE5 ||
                type == ProfileType.eProfType.ekDTE6 ||
                type == ProfileType.eProfType.ekDTE7 ||
                type == ProfileType.eProfType.ekDTE8 ||
                type == ProfileType.eProfType.ekDTG1 ||
                type == ProfileType.eProfType.ekDTG3 ||
                type == ProfileType.eProfType.ekDTG4 ||
                type == ProfileType.eProfType.ekDTG5 ||
                type == ProfileType.eProfType.ekDTG6 ||
                type == ProfileType.eProfType.ekDTG7 ||
                type == ProfileType.eProfType.ekDTG8 ||
                type == ProfileType.eProfType.ekDTG9 ||
                type == ProfileType.eProfType.ekDTH1 ||
                type == ProfileType.eProfType.ekDTH2 ||
                type == ProfileType.eProfType.ekDTI1 ||
                type == ProfileType.eProfType.ekDTI2 ||
                type == ProfileType.eProfType.ekDTI3 ||
                type == ProfileType.eProfType.ekDTI4 ||
                type == ProfileType.eProfType.ekDTI5 ||
                type == ProfileType.eProfType.ekDTI6 ||
                type == ProfileType.eProfType.ekDTI7 ||
                type == ProfileType.eProfType.ekDTL1 ||
                type == ProfileType.eProfType.ekDTL2 ||
                type == ProfileType.eProfType.ekDTL3 ||
                type == ProfileType.eProfType.ekDTP1 ||
                type == ProfileType.eProfType.ekDTP2 ||
                type == ProfileType.eProfType.ekDTPI1 ||
                type == ProfileType.eProfType.ekDTPI2 ||
                type == ProfileType.eProfType.ekDTPI3 ||
                type == ProfileType.eProfType.ekDTPI4 ||
                type == ProfileType.eProfType.ekDTPI5 ||
                type == ProfileType.eProfType.ekDTS1 ||
                type == ProfileType.eProfType.ekDTU1 ||
                type == ProfileType.eProfType.ekDTU2 ||
                type == ProfileType.eProfType.ekDTU3 ||
                type == ProfileType.eProfType.ekDTU4 ||
                type == ProfileType.eProfType.ekDTV1 ||
                type == ProfileType.eProfType.ekDTV2 ||
                type == ProfileType.eProfType.ekDTV3 ||
                type == ProfileType.eProfType.ekDTV4 ||
                type == ProfileType.eProfType.ekDTV5 ||
                type == ProfileType.eProfType.ekDTV6 ||
                type == ProfileType.eProfType.ekDTW1 ||
                type == ProfileType.eProfType.ekDTW2 ||
                type == ProfileType.eProfType.ekDTW3 ||
                type == ProfileType.eProfType.ekDTW4 ||
                type == ProfileType.eProfType.ekDTW5 ||
                type == ProfileType.eProfType.ekDTW6 ||
                type == ProfileType.eProfType.ekDTZ1 ||
                type == ProfileType.eProfType.ekHyperRectangular)
                return true;

            return false;
        }

        /// <summary>
        /// Failure preprocessor passed to StartAndCommit in CreateDynamic for the "Create profile"
        /// transaction.
        /// </summary>
        internal class DynamicProfilePreprocessor : IFailuresPreprocessor
        {
            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                // Only warnings are deleted; errors are left for Revit's normal failure handling.
                // Returning Continue lets the commit go on.
                if (failuresAccessor.IsActive())
                    failuresAccessor.DeleteAllWarnings();

                return FailureProcessingResult.Continue;
            }
        }
    }
}
