/*
 * Extension methods that read and write Revit element parameters, looked up either by
 * shared-parameter GUID or by name, and that add missing shared parameters to the document on
 * demand. A GUID lookup checks the element or its type element. If nothing is found and binding is
 * allowed, it points the application at SharedParameters.txt beside the executing assembly and
 * scans that text file for the GUID to get the parameter's name. It then takes the definition from
 * the "Jalranix Inc." group, binds it to the element's category and looks again. The static fields
 * defFile, oldFile and _app carry state between calls, so resetSharedParameterFile can restore the
 * previous file later. The typed getters and setters swallow exceptions and fall back to defaults,
 * and the getParam* family checks the storage type before converting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using RalraNia;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Shared Parameter information class
    /// </summary>
    public static class ItParameter
    {
        /// <summary>
        /// File name without extension; getSharedParameterFileName appends strTextExtension and
        /// puts it in the assembly's folder.
        /// </summary>
        private const string FileNameSharedParameters = @"SharedParameters";
        /// <summary>
        /// Shared parameter file lines are tab separated; getGuidName uses the next tab to find
        /// where the parameter name ends.
        /// </summary>
        private const char chTab = '\t';
        private const string strTextExtension = @".txt";
        /// <summary>
        /// Group that must exist in the opened definition file, or getIdatParam throws
        /// ItNoOrBadSharedParameterFileException.
        /// </summary>
        private const string strGroupName = @"Jalranix Inc.";
        /// <summary>
        /// Set only by setSharedParameterFile. While it is null, getIdatParam and getGuidName
        /// return null, so no binding can happen.
        /// </summary>
        private static DefinitionFile defFile = null;
        /// <summary>
        /// The application's shared parameter file name from before the first switch; non-null
        /// means a restore is pending.
        /// </summary>
        private static string oldFile = null;
        /// <summary>
        /// Application whose SharedParametersFilename was switched, kept so
        /// resetSharedParameterFile can write the old name back.
        /// </summary>
        private static Application _app = null;

        /// <summary>
        /// Undoes setSharedParameterFile; does nothing unless a switch was recorded, so calling it
        /// twice is harmless.
        /// </summary>
        public static void resetSharedParameterFile()
        {
            if (oldFile != null)
            { 
                _app.SharedParametersFilename = oldFile;
                // Clearing oldFile lets the next switch record the then-current file again.
                // defFile stays open; the next setSharedParameterFile reopens it when the name
                // differs.
                oldFile = null;
                _app = null;
            }
        }

        /// <summary>
        /// Revit API parameter function by guid.
        /// </summary>
        public static Parameter getParameter(this Element element,
            Guid guid,
            bool bindIfNecessary = true, bool instanceParam = true)
        {
            CheckHelper.notNull(element, guid);
            Parameter param;
            // Instance lookups query the element itself; type lookups go through the element's
            // type element.
            if (instanceParam)
            {
                param = getInstanceParameter(element, guid, bindIfNecessary);
            
            }
            else
            {
                param = getTypeParameter(element, guid, bindIfNecessary);
            }
            return param;
        }

        /// <summary>
        /// Revit API build in parameter function by name.
        /// </summary>
        public static Parameter getParameter(this Element element, string sName, bool instanceParam = true)
        {
            CheckHelper.notNull(element, sName);
            Parameter param;
            // Unlike the GUID overload, name lookups never bind anything, so an unknown name
            // yields null.
            if (instanceParam)
            {
                param = getInstanceParameter(element, sName);
            }
            else
            {
                param = getTypeParameter(element, sName);
            }

            return param;
        }
        /// <summary>
        /// Revit API parameter function.
        /// </summary>
        private static Parameter getTypeParameter(Element element, string sName)
        {
            Document document = element.Document;
            ElementId elementTypeId = element.GetTypeId();
            // Elements without a type give an invalid id here, GetElement returns null, and the
            // method returns null.
            Element elementType = document.GetElement(elementTypeId);
            Parameter param = null;
            if (elementType != null)
            {
                // LookupParameter matches by display name, so it can hit any parameter with that
                // name, shared or built-in.
                param = elementType.LookupParameter(sName);
            }
            return param;
        }

        /// <summary>
        /// Revit API build-in parameter function.
        /// </summary>
        private static Parameter getInstanceParameter(Element element, string sName)
        {
            Document document = element.Document;
            Parameter param = element.LookupParameter(sName);
            return param;
        }

        /// <summary>
        /// Revit API parameter function by guid.
        /// </summary>
        private static Parameter getTypeParameter(Element element, Guid guid,
            bool bindIfNecessary)
        {
            Document document = element.Document;
            ElementId elementTypeId = element.GetTypeId();
            Element elementType = document.GetElement(elementTypeId);
            Parameter param = null;
            if (elementType != null)
            {
                // The first lookup is on the type element; binding is attempted only if this fails
                // and bindIfNecessary is true.
                param = elementType.get_Parameter(guid);
                if (param == null && bindIfNecessary)
                {
                    // The file must be switched and opened before getIdatParam, which reads the
                    // cached defFile.
                    setSharedParameterFile(document.Application);
                    Definition parameterDefinition = getIdatParam(guid);
                    if (parameterDefinition == null)
                    {
                        // The GUID is not in the file, or no file is open: nothing is bound and
                        // null is returned.
                        return null;
                    }
                    // The binding uses the instance's category, and the type element is queried
                    // again afterwards. That second lookup can still return null if binding did
                    // not make the parameter appear.
                    createTypeBinding(parameterDefinition, document, element.Category);
                    param = elementType.get_Parameter(guid);
                }
                
            }
            return param;
        }

        /// <summary>
        /// Revit API parameter function by guid.
        /// </summary>
        private static Parameter getInstanceParameter(Element element, Guid guid,
            bool bindIfNecessary)
        {
            Document document = element.Document;
            // Same flow as the type version, but the lookup and the rebinding target the element
            // itself.
            Parameter param = element.get_Parameter(guid);
            if (param == null && bindIfNecessary)
            {
                setSharedParameterFile(document.Application);
                Definition parameterDefinition = getIdatParam(guid);
                if (parameterDefinition == null)
                {
                    return null;
                }
                // Adds an instance binding for element.Category; throws ItSharedParameterException
                // if the definition is already bound as a type parameter.
                createInstanceBinding(parameterDefinition, document, element.Category);
                param = element.get_Parameter(guid);
            }
            return param;
        }


        /// <summary>
        /// Revit API create type binding function.
        /// </summary>
        private static void createTypeBinding(Definition parameterDefinition,
            Document document, Category category)
        {
            // Three cases follow: no binding yet, a type binding missing this category, or a
            // binding of the wrong kind, which throws.
            BindingMap map = document.ParameterBindings;
            // The indexer yields null when the definition is not bound in this document yet.
            Binding binding = map[parameterDefinition];
            TypeBinding typeBinding = binding as TypeBinding;

            if (binding == null)
            {
                // The new binding starts with only this category; other categories are added later
                // through the ReInsert branch.
                CategorySet categorySet = document.Application.Create.NewCategorySet();
                categorySet.Insert(category);
                typeBinding = document.Application.Create.NewTypeBinding(categorySet);
                // All bindings made here are placed in the Data parameter group.
                bool bInserted = map.Insert(parameterDefinition, typeBinding, GroupTypeId.Data);
                if (!bInserted)
                {
                    // Inserting param definition failed
                    throw new ItSharedParameterException(
                    Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToType",
                    parameterDefinition.Name, category.Name));
                }
            }
            else if (typeBinding != null)
            {
                // Categories are added in place on the existing set, then re-inserted, so earlier
                // categories stay bound. For example, a binding for Walls used on a Floor ends up
                // covering Walls and Floors.
                if (!typeBinding.Categories.Contains(category))
                {
                    typeBinding.Categories.Insert(category);
                    bool bOk = map.ReInsert(parameterDefinition, typeBinding, GroupTypeId.Data);
                    if (!bOk)
                    {
                        // ReInserting param definition failed
                        throw new ItSharedParameterException(
                        Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToType",
                        parameterDefinition.Name, category.Name));
                    }
                }
            }
            else
            {
                // Definition exists, but is not of type type binding
                throw new ItSharedParameterException(
                Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToType",
                parameterDefinition.Name, category.Name));
            }
        }

        /// <summary>
        /// Revit API create instance binding function.
        /// </summary>
        private static void createInstanceBinding(Definition parameterDefinition,
            Document document, Category category)
        {
            // Mirror of createTypeBinding for instance bindings, with the same three cases and the
            // same failure message pattern.
            BindingMap map = document.ParameterBindings;
            Binding binding = map[parameterDefinition];
            InstanceBinding instanceBinding = binding as InstanceBinding;

            if (binding == null)
            {
                CategorySet categorySet = document.Application.Create.NewCategorySet();
                categorySet.Insert(category);
                instanceBinding = document.Application.Create.NewInstanceBinding(categorySet);
                bool bInserted = map.Insert(parameterDefinition, instanceBinding, GroupTypeId.Data);
                if (!bInserted)
                {
                    // Inserting param definition failed
                    throw new ItSharedParameterException(
                    Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToInstance",
                    parameterDefinition.Name, category.Name));
                }
            }
            else if (instanceBinding != null)
            {
                // An instance binding that already covers the category is left untouched, with no
                // ReInsert call.
                if (!instanceBinding.Categories.Contains(category))
                {
                    instanceBinding.Categories.Insert(category);
                    bool bOk = map.ReInsert(parameterDefinition, instanceBinding, GroupTypeId.Data);
                    if (!bOk)
                    {
                        // ReInserting param definition failed
                        throw new ItSharedParameterException(
                        Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToInstance",
                        parameterDefinition.Name, category.Name));

                    }
                }
            }
            else
            {
                // Definition exists, but is not of type instance binding
                throw new ItSharedParameterException(
                Localisation.LocaliseFormat("errorMessageSharedParamCanNotBindToInstance",
                parameterDefinition.Name, category.Name));
            }
        }

        /// <summary>
        /// Get shared definition by guid
        /// </summary>
        public static Definition getIdatParam(Guid guid)
        {
            // Resolves GUID, then name via a text scan of the file, then the definition by name
            // inside the group. The result is null when no file is open or the GUID is absent. The
            // Definitions indexer also yields null for an unknown name.
            Definition definition = null;

            if ( defFile.isNull()) return definition;

            // The name comes from scanning the raw file text rather than from the definition
            // objects.
            string guidName = getGuidName(guid);
            if (string.IsNullOrEmpty(guidName))
            {
                return null;
            }

            // A file that opens but lacks this group is treated as wrong and raises an exception
            // rather than returning null.
            DefinitionGroup group = defFile.Groups[strGroupName];
            if (group == null)
            {
                throw new ItNoOrBadSharedParameterFileException();
            }

            definition = group.Definitions[guidName];
            return definition;
        }
        
        /// <summary>
        /// Reads defFile's file line by line and returns the field after the GUID on the first line
        /// that contains it, or null if no line does.
        /// </summary>
        private static string getGuidName(Guid guid)
        {
            string name = null;

            if (defFile.isNull()) return name;

            // "D" gives the 36-character hyphenated lowercase form. The match is ordinal, so the
            // file must hold the GUID in exactly that form.
            string strGuid = guid.ToString("D");
            FileInfo fileInfo = new FileInfo(defFile.Filename);
            using (StreamReader reader = fileInfo.OpenText())
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (!String.IsNullOrWhiteSpace(line))
                    {
                        int ipos = line.IndexOf(strGuid, StringComparison.Ordinal);
                        if (ipos > -1)
                        {
                            // Skips the GUID and the tab after it. Example: GUID at index 6, so
                            // ipos = 6 + 36 + 1 = 43; with the next tab at 48, the name is 5
                            // characters long.
                            ipos += strGuid.Length + 1;
                            int istart = line.IndexOf(chTab, ipos);
                            // A line with no tab after the name makes istart -1 and ilen negative,
                            // so Substring throws.
                            int ilen = istart - ipos;
                            name = line.Substring(ipos, ilen);
                            // Only the first matching line is used, even if the GUID appears again
                            // later.
                            break;
                        }
                    }
                }
            }
            return name;
        }

        public static void setSharedParameterFile(Application app, string filename = null)
        {
            // With no explicit file, the default is SharedParameters.txt beside the executing
            // assembly, or an empty string if that location is not found.
            string strSharedParamFile = filename ?? getSharedParameterFileName();
            // Exact string comparison; the same path written differently counts as a different
            // file and triggers a switch.
            bool bSameFile = app.SharedParametersFilename == strSharedParamFile;

            if (!bSameFile)
            {
                _app = app;
                // oldFile is recorded only on the first switch, so after several switches
                // resetSharedParameterFile restores the original file.
                if (oldFile == null)
                    oldFile = app.SharedParametersFilename;
                app.SharedParametersFilename = strSharedParamFile;
            }

            // open shared parameter file
            if (!bSameFile || defFile.isNull())
            {
                // Reopens after a switch, or when nothing has been opened yet; a matching file
                // that is already open is reused.
                defFile = app.OpenSharedParameterFile();
            }
        }

        internal static string getSharedParameterFileName()
        {
            // The path is the folder of this assembly, the directory separator,
            // FileNameSharedParameters and ".txt".
            FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            if (fileInfo.isNull() || !fileInfo.Exists)
            {
                return string.Empty;
            }
            return $"{fileInfo.DirectoryName}{System.IO.Path.DirectorySeparatorChar}{FileNameSharedParameters}{strTextExtension}";
        }

        /// <summary>
        /// The GUID getters always pass bindIfNecessary = true, so a read can add a binding to the
        /// document. A missing parameter makes param.HasValue throw; the catch swallows that, and
        /// sDefault is returned.
        /// </summary>
        public static string getParameter_Str(this Element elem, Guid guid, string sDefault = "", bool bIsInstance = true)
        {
            string ret;
            ret = sDefault;
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                // The storage type is not checked here; AsString on a non-string parameter decides
                // the result itself.
                if (param.HasValue)
                    ret = param.AsString();
            }
            catch(Exception ex) { ex.unused(); }
            return ret;
        }

        /// <summary>
        /// Same pattern as getParameter_Str; the default is returned on any exception or when the
        /// parameter has no value.
        /// </summary>
        public static double getParameter_Dbl(this Element elem, Guid guid, double dDefault = 0, bool bIsInstance = true)
        {
            double ret;
            ret = dDefault;
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                if (param.HasValue)
                    ret = param.AsDouble();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }
        public static int getParameter_Int(this Element elem, Guid guid, int iDefault = 0, bool bIsInstance = true)
        {
            int ret;
            ret = iDefault;
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                if (param.HasValue)
                    ret = param.AsInteger();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }

        /// <summary>
        /// The stored integer is turned into a bool through the int asBool extension.
        /// </summary>
        public static bool getParameter_Bool(this Element elem, Guid guid, bool bDefault = false, bool bIsInstance = true)
        {
            bool ret;
            ret = bDefault;
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                if (param.HasValue)
                    ret = param.AsInteger().asBool();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }

        /// <summary>
        /// The name-based getters never bind; an unknown name throws inside the try, and the
        /// default comes back.
        /// </summary>
        public static string getParameter_Str(this Element elem, string sName, string sDefault = "", bool bIsInstance = true)
        {
            string ret;
            ret = sDefault;
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                if (param.HasValue)
                    ret = param.AsString();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }

        public static double getParameter_Dbl(this Element elem, string sName, double dDefault = 0, bool bIsInstance = true)
        {
            double ret;
            ret = dDefault;
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                if (param.HasValue)
                    ret = param.AsDouble();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }
        public static int getParameter_Int(this Element elem, string sName, int iDefault = 0, bool bIsInstance = true)
        {
            int ret;
            ret = iDefault;
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                if (param.HasValue)
                    ret = param.AsInteger();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }

        public static bool getParameter_Bool(this Element elem, string sName, bool bDefault = false, bool bIsInstance = true)
        {
            bool ret;
            ret = bDefault;
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                if (param.HasValue)
                    ret = param.AsInteger().asBool();
            }
            catch (Exception ex) { ex.unused(); }
            return ret;
        }

        /// <summary>
        /// The GUID setters may bind the parameter first. A null parameter is skipped, Set's bool
        /// result is ignored and exceptions are swallowed, so callers get no sign when nothing was
        /// written.
        /// </summary>
        public static void setParameter_Dbl(this Element elem, Guid guid, double value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }
        public static void setParameter_Int(this Element elem, Guid guid, int value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }

        public static void setParameter_Str(this Element elem, Guid guid, string value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }

        public static void setParameter_Bool(this Element elem, Guid guid, bool value, bool bIsInstance = true)
        {
            // Bools are written as integers: true becomes 1 and false becomes 0.
            int intValue = Convert.ToInt32(value);
            try
            {
                Parameter param = getParameter(elem, guid, true, bIsInstance);
                param?.Set(intValue);
            }
            catch (Exception ex) { ex.unused(); }
        }

        /// <summary>
        /// The name-based setters never bind; a name that does not resolve is skipped without
        /// error.
        /// </summary>
        public static void setParameter_Str(this Element elem, string sName, string value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }

        public static void setParameter_Dbl(this Element elem, string sName, double value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }
        public static void setParameter_Int(this Element elem, string sName, int value, bool bIsInstance = true)
        {
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                param?.Set(value);
            }
            catch (Exception ex) { ex.unused(); }
        }

        public static void setParameter_Bool(this Element elem, string sName, bool value, bool bIsInstance = true)
        {
            int intValue = Convert.ToInt32(value);
            try
            {
                Parameter param = getParameter(elem, sName, bIsInstance);
                param?.Set(intValue);
            }
            catch (Exception ex) { ex.unused(); }
        }

        /// <summary>
        /// No null or storage-type check; it relies on AsInteger of the given parameter.
        /// </summary>
        public static bool asBool(this Parameter param)
        {
            return param.AsInteger().asBool();
        }

        /// <summary>
        /// The getParam* family reads by name through LookupParameter, by GUID without binding, or
        /// by BuiltInParameter. Each variant funnels into a *Impl helper that checks null, HasValue
        /// and the storage type.
        /// </summary>
        public static string getParamString(this Element elem, string paramName, string defValue = null)
        {
            Parameter param = elem.LookupParameter(paramName);
            return getParamStringImpl(param, defValue);
        }

        public static string getParamString(this Element elem, Guid guid, string defValue = null)
        {
            // bindIfNecessary is false and instanceParam is true, so this read never changes the
            // document's bindings.
            Parameter param = elem.getParameter(guid,false, true);
            return getParamStringImpl(param, defValue);
        }

        public static string getParamString(this Element elem, BuiltInParameter param, string defValue = null)
        {
            Parameter parameter = elem.get_Parameter(param);
            return getParamStringImpl(parameter, defValue);
        }

        public static int getParamInt(this Element elem, string paramName, int defValue = 0)
        {
            Parameter param = elem.LookupParameter(paramName);
            return getParamIntImpl(param, defValue);
        }

        public static int getParamInt(this Element elem, Guid guid, int defValue = 0)
        {
            Parameter param = elem.getParameter(guid,false, true);
            return getParamIntImpl(param, defValue);
        }

        public static int getParamInt(this Element elem, BuiltInParameter param, int defValue = 0)
        {
            Parameter parameter = elem.get_Parameter(param);
            return getParamIntImpl(parameter, defValue);
        }

        /// <summary>
        /// NaN as the default lets callers tell a missing or non-double parameter apart from a real
        /// 0 with double.IsNaN.
        /// </summary>
        public static double getParamDouble(this Element elem, string paramName, double defValue = double.NaN)
        {
            Parameter param = elem.LookupParameter(paramName);
            return getParamDoubleImpl(param, defValue);
        }

        public static double getParamDouble(this Element elem, Guid guid, double defValue = double.NaN)
        {
            Parameter param = elem.getParameter(guid, false, true);
            return getParamDoubleImpl(param, defValue);
        }

        public static double getParamDouble(this Element elem, BuiltInParameter param, double defValue = double.NaN)
        {
            Parameter parameter = elem.get_Parameter(param);
            return getParamDoubleImpl(parameter, defValue);
        }

        public static ElementId getParamId(this Element elem, string paramName, ElementId defValue = null)
        {
            Parameter param = elem.LookupParameter(paramName);
            return getParamIdImpl(param, defValue);
        }

        public static ElementId getParamId(this Element elem, Guid guid, ElementId defValue = null)
        {
            Parameter param = elem.getParameter(guid, false, true);
            return getParamIdImpl(param, defValue);
        }

        public static ElementId getParamId(this Element elem, BuiltInParameter param, ElementId defValue = null)
        {
            Parameter parameter = elem.get_Parameter(param);
            return getParamIdImpl(parameter, defValue);
        }

        /// <summary>
        /// No conversion between storage types: an integer parameter read through getParamString
        /// returns defValue, not its number as text.
        /// </summary>
        private static string getParamStringImpl(Parameter param, string defValue)
        {
            if (param.isNull() || !param.HasValue) return defValue;
            if (param.StorageType != StorageType.String) return defValue;
            return param.AsString();
        }

        private static int getParamIntImpl(Parameter param, int defValue)
        {
            if (param.isNull() || !param.HasValue) return defValue;
            if (param.StorageType != StorageType.Integer) return defValue;
            return param.AsInteger();
        }

        private static double getParamDoubleImpl(Parameter param, double defValue)
        {
            if (param.isNull() || !param.HasValue) return defValue;
            if (param.StorageType != StorageType.Double) return defValue;
            return param.AsDouble();
        }

        private static ElementId getParamIdImpl(Parameter param, ElementId defValue)
        {
            if (param.isNull() || !param.HasValue) return defValue;
            if (param.StorageType != StorageType.ElementId) return defValue;
            return param.AsElementId();
        }

        /// <summary>
        /// Fill the existing key-value parameterMap with parameter values found in the given element
        /// </summary>
        /// <param name="parameterMap">key-value container, key=parameter name, value=list of parameter values for this parameter</param>
        /// <param name="element">element to get parameters from</param>
        public static void FillParameterMap(Dictionary<string, List<string>> parameterMap, Element element)
        {
            // Filters out null parameters and those with StorageType.None, so the None case in
            // GetParamValueAsString is never reached from the loop below.
            bool ParameterIsValid(Parameter param)
            {
                if (param == null)
                    return false;

                // Parameter has no value
                if (param.StorageType == StorageType.None)
                    return false;

                return true;
            }

            string GetParamValueAsString(Parameter param)
            {
                // A parameter without a value still adds an entry (an empty string), so each
                // qualifying parameter adds exactly one list item.
                if (!param.HasValue)
                    return string.Empty;

                switch (param.StorageType)
                {
                    case StorageType.String:
                        return param.AsString();
                    case StorageType.Integer:
                    case StorageType.Double:
                        // AsValueString should work for commen case (double) but also for ints if they represent an enum
                        return param.AsValueString();
                    case StorageType.None:
                        ItDebug.assert(false, "this method must not be called for parameters with storage type none");
                        throw new InvalidOperationException();
                    case StorageType.ElementId:
                        // The raw id number is written with invariant culture, so the text does
                        // not change with the user's locale.
                        return param.AsElementId().Value.ToString(CultureInfo.InvariantCulture);
                    default:
                        ItDebug.assert(false, "a new storage type was found and must be handled accordingly.");
                        return string.Empty;
                }
            }

            ItDebug.assert(null != parameterMap, "parameterMap can not be null");
            ItDebug.assert(null != element, "element can not be null");
            // The asserts report the problem in debug runs; here a null argument just returns
            // without changing the map.
            if (null == parameterMap || null == element)
                return;

            foreach (var parameter in element.Parameters.Cast<Parameter>().Where(ParameterIsValid))
            {
                List<string> paramValueList;
                // Values are keyed by Definition.Name. Two parameters with the same name, on one
                // element or across calls, add to the same list.
                if (!parameterMap.TryGetValue(parameter.Definition.Name, out paramValueList))
                {
                    paramValueList = new List<string>();
                    parameterMap[parameter.Definition.Name] = paramValueList;
                }
                paramValueList.Add(GetParamValueAsString(parameter));
            }
        }

        /// <summary>
        /// Revit API parameter function.
        /// </summary>
        public static bool IsTypeParameter(this Parameter parameter, ElementId elementTypeId, Document document)
        {
            // Checks whether a parameter with the same Id is among the type element's parameters.
            // It returns false when the id does not resolve to an ElementType.
            Autodesk.Revit.DB.ElementType type = document.GetElement(elementTypeId) as Autodesk.Revit.DB.ElementType;
            if(type is null)
            {
                return false;
            }

            ParameterSetIterator setIterator = type.Parameters.ForwardIterator();
            while (setIterator.MoveNext())
            {
                if(setIterator.Current != null)
                {
                    var param = setIterator.Current as Autodesk.Revit.DB.Parameter;
                    // Matching is by parameter Id only, not by value or by object identity.
                    if (param is not null && param.Id == parameter.Id)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
