/*
 * Converts selected fabric sheets or assemblies into rebar inside one transaction, which is
 * committed only on success. The current selection is filtered to those two classes, and the user
 * is prompted when it yields none. An assembly with any non-Rebar member posts a failure and
 * empties the whole selection. The selection must share one category; the first element's category
 * picks the RebarConversionHelper method. Success needs at least one returned element id, which
 * also raises a CFS ADP event.
 */
using RalraNia;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.RebarConversion;
using MivoVel;
using MivoVel.ADP;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Jalranix.ZALRERIO.Commands
{
   [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    internal class CmdConvertRebar : IItExternalCommand

    {
        private static readonly string _lclToggleRebarCFSTrGr = Localisation.Localise("transNameToggleRebarCFS");
        private static readonly string _lclSelectStructuralReinforcement = Localisation.Localise("messageSelectStructuralReinforcement");
        private static readonly string _lclError = Localisation.Localise("error");
        private static readonly string _lclNotHomogenousSelection = Localisation.Localise("errSelectionHasMultipleTypes");
        private const string _errNotImplementedConversion = "{0} conversion is not implemented, but somehow passed filtering.";
        private static readonly string _errTitle = Localisation.Localise("error");
       
        /// <summary>
        /// These two classes drive both the pre-selection filter and the selection prompt.
        /// </summary>
        readonly IEnumerable<Type> _allowedElementTypes = new List<Type>
        {
            typeof(AssemblyInstance),
             typeof(FabricSheet),
        };

        /// <summary>
        /// One class filter per allowed type, combined with OR, so an element passes if it is of
        /// any listed class.
        /// </summary>
        private LogicalOrFilter GetAllowedElements()
        {
            List<ElementFilter> list = new List<ElementFilter>();
            foreach (Type allowedElementType in _allowedElementTypes)
            {
                list.Add(new ElementClassFilter(allowedElementType));
            }
            return new LogicalOrFilter(list);
        }

        private List<Element> GetSelectedElements()
        {
            CanvasDocument document = CanvasDocument.GetInstance(CmdData);
            // List to store elements that were selected
            List<Element> selection = document?.RequestSelection(GetAllowedElements()).ToList();
            // The prompt appears only when the current selection holds no allowed element.
            if (selection.none())
            {
                selection = document?.RequestSelection(_lclSelectStructuralReinforcement, _allowedElementTypes, CheckFor.Assembly);
            }
            var assemblies = selection.OfType<AssemblyInstance>();
            if (assemblies.none()) return selection;


            // An assembly is rejected when its member count differs from its Rebar count; for
            // example, 5 members with 4 Rebar gives 5 != 4.
            assemblies = assemblies.Where(assembly =>
            {
                Element[] elements = assembly.GetMemberIds().ToElements(CmdData.ActiveDocument).ToArray();
                Rebar[] rebars = elements.OfType<Rebar>().ToArray();
                return elements.Count() != rebars.Count();
            });

            // One rejected assembly clears the whole selection, fabric sheets included, and
            // ExecuteEx then returns Cancelled.
            if (assemblies.any())
            {
                ItFailures.postFailure(ItFailures.DirtyAssemblyForRebarConversion, assemblies.ToElementIds());
                selection.Clear();
            }

            return selection;
        }

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.ToggleRebarCFS;

        public override string TransactionName => _lclToggleRebarCFSTrGr;

        private CmdResult ExecuteEx(CommandData commandData, ref string message, ElementSet elements)
        {
            List<Element> selection = GetSelectedElements();
            if (selection.none())
            {
                return CmdResult.Cancelled;
            }

            // Every element is compared with the first one's category, so mixing assemblies and
            // fabric sheets shows an error and cancels.
            bool homogeniousCategory = selection.All((Element element) => element.Category.Id == selection.First().Category.Id);
            if (!homogeniousCategory)
            {
                ModalDialog.Show(_lclError, _lclNotHomogenousSelection, ModalDialogButtons.Close, ModalDialogResult.Close);
                
                return CmdResult.Cancelled;
            }
         
            Element firstElement = selection.FirstOrDefault();
            if (firstElement.isNull())
            { 
                return CmdResult.Failed;
            }
               
            IList<ElementId> appendedElementIds = null;
            RebarConversionHelper helper = new RebarConversionHelper();
            // The category picks the converter; any category other than fabric reinforcement or
            // assemblies throws NotImplementedException.
            switch ((BuiltInCategory)firstElement.Category.BuiltInCategory)
            {
                case BuiltInCategory.OST_FabricReinforcement:
                    {
                        appendedElementIds = helper.ConvertFabricSheetToRebar(selection);
                        break;
                    }
                case BuiltInCategory.OST_Assemblies:
                    {
                        appendedElementIds = helper.ConvertAssemblyToRebarSets(selection);
                        break;
                    }
                default:
                    {
                        string errText = string.Format(_errNotImplementedConversion, (BuiltInCategory)firstElement.Category.BuiltInCategory);
                        throw new NotImplementedException(errText);
                    }
            }

            // The event is recorded only when the conversion created elements.
            if (appendedElementIds.any())
            {
                ADPUtils.AddCFSEvent();
            }

            // No returned ids means Failed, and execute then rolls back the transaction.
            return appendedElementIds.any() ? CmdResult.Succeeded : CmdResult.Failed;
        }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // Selection, conversion and the event all run inside this transaction; only Succeeded
            // commits it.
            using (ItTransaction transaction = TransactionManager.start(Document, _lclToggleRebarCFSTrGr, null))
            {
                CmdResult result = ExecuteEx(commandData, ref message, elements);
                if (result != CmdResult.Succeeded)
                {
                    transaction.rollback();
                }
                else
                {
                    transaction.commit();
                }
                return result;
            }
        }
    }    
}
