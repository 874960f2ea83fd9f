using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Slab layer: its bar sets are ItRebarAreaSlab, and contours come from the host's top or
    /// bottom faces.
    /// </summary>
    [DataContract]
    public class ItReinfLayerBarsSlab : ItReinfLayerBars
    {
        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: Der Konstruktor, der für das Deserialisieren verwendet wird.
        /// </summary>
        public ItReinfLayerBarsSlab()
        {
            // A slab layer defaults to the bottom position; the constructor that takes parameters
            // uses posLayer instead.
            posReinfLayer = PosReinfLayer.Bottom;
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: Der Konstruktor mit Dokument.
        /// </summary>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayerBarsSlab(Document doc)
            : base(doc)
        {
            // This overrides any position set by the base constructor with Document.
            posReinfLayer = PosReinfLayer.Bottom;
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: Der Kopie-Konstruktor.
        /// </summary>
        /// <param name="other">Die zu kopierende Klasse.</param>
        public ItReinfLayerBarsSlab(ItReinfLayerBarsSlab other)
            : base(other)
        {
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: Der Konstruktor mit übergabe von Parametern.
        /// </summary>
        /// <param name="posLayer">Die Position der Lage.</param>
        /// <param name="ironsInside">Die Innenseite der Lage.</param>
        /// <param name="ironsOutside">Die Außenseite der Lage.</param>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayerBarsSlab(PosReinfLayer posLayer, ItRebarAreaSlab ironsInside, ItRebarAreaSlab ironsOutside,
            Document doc)
            : base(posLayer, ironsInside, ironsOutside, doc)
        {
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Liest die Daten aus dem Config, auf den der Knoten zeigt
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        /// <param name="reinfType">Der Typ der Armierung.</param>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // No slab-specific settings exist; reading and writing are left entirely to the base
            // class.
            return base.readFromConfig(node, reinfType);
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Schreibt die Daten aus diese Objekt in den Knoten.
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        public override bool writeToConfig(ItCfgNode node)
        {
            if (!base.writeToConfig(node))
                return false;

            return true;
        }

        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: Erzeugt die Contour über ein Part.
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
        /// <param name="sideFaces">Wird aus der Unter- bzw. Oberseite des Hosts bestimmt.</param>
        /// <param name="bIgnoreHoles">.</param>
        /// <returns>Das Ergebnis der Erzeugung der Contour.</returns>
        public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
            PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset,
            out List<List<Curve>> contours, ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam,
            SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
        {
            // Any position other than Bottom uses the top faces, so the incoming sideFaces
            // argument is always ignored.
            if (positionReinfLayer == PosReinfLayer.Bottom)
            {
                sideFaces = HostObjectUtils.GetBottomFaces(host);
            }
            else
            {
                sideFaces = HostObjectUtils.GetTopFaces(host);
            }

            return base.reinfContour(host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs,
                horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, bIgnoreHoles);
        }

        /// <summary>
        ///     Klasse ItReinfLayerRebarsSlab: setzt das Dokument auf das übergebene Dokument.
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
            // An area of another type, or null, yields a default slab area and drops the source
            // data, so copying from a wall layer loses its bar settings.
            if (origArea == null || !(origArea is ItRebarAreaSlab))
            {
                return new ItRebarAreaSlab();
            }

            return new ItRebarAreaSlab(origArea as ItRebarAreaSlab);
        }

    }
}
