/*
 * Keeps the Revit ControlledApplication in static fields between startup and shutdown so journal
 * comments can be written from anywhere. onStartup stores it once, onShutdown calls Module1.apa
 * and then clears it, and writeJournalComment does nothing outside that window or for an empty
 * comment.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;



namespace FittingAndAccessoryCalculationManaged
{
    public class AppServices
    {
        internal static Autodesk.Revit.ApplicationServices.ControlledApplication s_application = null;
        internal static bool s_bInitialized = false;

        public static void onStartup(Autodesk.Revit.ApplicationServices.ControlledApplication application)
        {
            // A repeated startup call keeps the first application it stored.
            if (!s_bInitialized)
            {
                s_application = application;
                s_bInitialized = true;
            }
        }

        public static void onShutdown(Autodesk.Revit.ApplicationServices.ControlledApplication application)
        {
            if (s_bInitialized)
            {
                // This runs while the application reference is still set.
                Module1.apa();
                s_application = null;
                s_bInitialized = false;
            }
        }

        public static  void writeJournalComment(string comment)
        {
            if (!object.ReferenceEquals(s_application, null) && !String.IsNullOrEmpty(comment))
            {
                s_application.WriteJournalComment(comment, true);
            }
        }
    }


}
