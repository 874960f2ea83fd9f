using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Wall layer: its bar sets are ItRebarAreaWall, and contours come from the host's interior or
    /// exterior side faces.
    /// </summary>
    [DataContract]
    public class ItReinfLayersBarsWall : ItReinfLayerBars
    {
        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Der Konstruktor, der für das Deserialisieren verwendet wird.
        /// </summary>
        public ItReinfLayersBarsWall()
        {
            // Unlike the slab layer, no default position is set here; the base default stays in
            // place.
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Der Konstruktor mit Dokument.
        /// </summary>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayersBarsWall(Document doc)
            : base(doc)
        {
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Der Kopie-Konstruktor.
        /// </summary>
        /// <param name="other">Die zu kopierende Klasse.</param>
        public ItReinfLayersBarsWall(ItReinfLayersBarsWall other)
            : base(other)
        {
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Der Konstruktor mit übergabe von Parametern.
        /// </summary>
        /// <param name="posLayer">Die Position der Lage.</param>
        /// <param name="ironsInside">Die Innenseite der Lage.</param>
        /// <param name="ironsOutside">Die Außenseite der Lage.</param>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayersBarsWall(PosReinfLayer posLayer, ItRebarAreaWall ironsInside, ItRebarAreaWall ironsOutside,
            Document doc)
            : base(posLayer, ironsInside, ironsOutside, doc)
        {
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Liest die Daten aus dem Config, auf den der Knoten zeigt
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        /// <param name="reinfType">Der Typ der Armierung.</param>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // No wall-specific settings exist; reading and writing are left entirely to the base
            // class.
            return base.readFromConfig(node, reinfType);
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Schreibt die Daten aus diese Objekt in den Knoten.
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        public override bool writeToConfig(ItCfgNode node)
        {
            if (!base.writeToConfig(node))
                return false;

            return true;
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: Erzeugt die Contour über ein Part.
        /// </summary>
        /// <param name="host">Das Host-Objekt, für das die Contour erzeugt werden soll.</param>
        /// <param name="solids">Die Solids des Parts.</param>
        /// <param name="positionReinfLayer">Die Position der Lage.</param>
        /// <param name="dConcreteCover">Die Obwehrschicht des Betons.</param>
        /// <param name="offset">Die Position der Anfangs- bzw. Endpunkte der Stäbe.</param>
        /// <param name="contours">Die Liste mit den 2 Rändern der Contour, die erzeugt werden soll.</param>
        /// <param name="matPartToWcs">.</param>
        /// <param name="horizontalSpDiam">Abstand und Durchmesser der horizontalen Armierung.</param>
        /// <param name="verticalSpDiam">Abstand und Durchmesser der vertikalen Armierung.</param>
        /// <param name="bIronHorizontal"> Die Stäbe sind horizontal angeordnet.</param>
        /// <param name="sideFaces">Wird aus der Innen- bzw. Außenseite des Hosts bestimmt.</param>
        /// <param name="bIgnoreHoles">.</param>
        /// <returns>Das Ergebnis der Erzeugung der Contour.</returns>
        public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
            PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset,
            out List<List<Curve>> contours, ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam,
            SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
        {
            // Every position except Outside maps to the interior shell faces.
            var type = ShellLayerType.Interior;
            if (positionReinfLayer == PosReinfLayer.Outside)
            {
                type = ShellLayerType.Exterior;
            }
            // Replaces any sideFaces passed by the caller with the faces taken from the host.
            sideFaces = HostObjectUtils.GetSideFaces(host, type);

            return base.reinfContour(host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs,
                horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, bIgnoreHoles);
        }

        /// <summary>
        ///     Klasse ItReinfLayersAreaRebarsWall: setzt das Dokument auf das übergebene Dokument.
        /// </summary>
        /// <param name="doc">Das zu setzende Dokument.</param>
        public override void setDocument(Document doc)
        {
            base.setDocument(doc);
        }

        #region Member initializing

        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            init();
        }

        /// <summary>
        /// Left empty on purpose: the base init already creates the areas through createRebarArea.
        /// </summary>
        void init()
        {
        }

        #endregion

        public override ItRebarArea createRebarArea(ItRebarArea origArea = null)
        {
            // An area of another type, or null, yields a default wall area and drops the source
            // data instead of converting it.
            if (origArea == null || !(origArea is ItRebarAreaWall))
            {
                return new ItRebarAreaWall();
            }

            return new ItRebarAreaWall(origArea as ItRebarAreaWall);
        }
    }
}
