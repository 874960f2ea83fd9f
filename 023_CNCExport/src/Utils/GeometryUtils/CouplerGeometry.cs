/*
 * Models a coupler as a box centred on a given point and oriented by forward, right and up
 * vectors, kept twice: once in whole millimetres and once in Revit's feet. The constructor stores
 * the sizes and centre, then calls InitVertices before InitBBox and InitBBoxFT, because both read
 * the four corners it fills. minZ is read last, from the millimetre box. Each box is a rectangle
 * extruded along up by the width, so the section across up is width by length and the height
 * equals the width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Element = Autodesk.Revit.DB.Element;
using Autodesk.Revit.UI;

namespace CNCExport.Utils.GeometryUtils
{
    public class CouplerGeometry
    {
        //face BEFORE pouring

        public Element coupler;//no parameters,only the type is needed
        public XYZ forwardDirection;
        public XYZ rightDirection;
        public XYZ upDirection;
        public int width;
        public double width_ft;
        public int length;
        public double length_ft;
        public double area;
        public double area_ft;
        public List<XYZ> vertices;
        public List<XYZ> vertices_ft;
        public Solid couplerSolid;
        public BoundingBoxXYZ couplerBBox;
        public Solid couplerSolid_ft;
        public BoundingBoxXYZ couplerBBox_ft;
        public double minZ;
        public XYZ center;
        public XYZ center_ft;

        public CouplerGeometry(Element coupler, XYZ fore, XYZ right, XYZ up, double w, double l, XYZ centerPt)
        {
            this.coupler = coupler;
            this.forwardDirection = fore;
            this.rightDirection = right;
            this.upDirection = up;
            Document revitDoc = coupler.Document;
            // Sizes arrive in feet and are rounded to whole millimetres: for w = 0.5 ft, 152.4 mm
            // becomes 152.
            this.width = (int)Math.Round(Util.FootToMm(w));
            this.width_ft = w;
            this.length = (int)Math.Round(Util.FootToMm(l));
            this.length_ft = l;
            // Area multiplies the rounded millimetre sizes: w = 0.5 ft and l = 1 ft give 152 × 305
            // = 46360 mm², while area_ft stays 0.5 ft².
            this.area = this.width * this.length;
            this.area_ft = w * l;
            this.center = Util.ConvertPointToMM(centerPt);//snap to mm value
            this.center_ft = centerPt;
            //init the vertices and the solid
            this.InitVertices();
            this.InitBBox();
            this.InitBBoxFT();

            this.minZ = this.couplerBBox.Min.Z;
        }

        public void InitVertices()
        {
            // Corners go around the rectangle in order (−right−forward, +right−forward,
            // +right+forward, −right+forward), so consecutive pairs and the closing pair trace its
            // edges. All four lie half a width below the centre along up. Sides equal width and
            // length only if the direction vectors have unit length.
            this.vertices = new List<XYZ>();
            this.vertices.Add(this.center - rightDirection * width / 2 - forwardDirection * length / 2 - upDirection * width / 2);
            this.vertices.Add(this.center + rightDirection * width / 2 - forwardDirection * length / 2 - upDirection * width / 2);
            this.vertices.Add(this.center + rightDirection * width / 2 + forwardDirection * length / 2 - upDirection * width / 2);
            this.vertices.Add(this.center - rightDirection * width / 2 + forwardDirection * length / 2 - upDirection * width / 2);

            this.vertices_ft = new List<XYZ>();
            this.vertices_ft.Add(this.center_ft - rightDirection * width_ft / 2 - forwardDirection * length_ft / 2 - upDirection * width_ft / 2);
            this.vertices_ft.Add(this.center_ft + rightDirection * width_ft / 2 - forwardDirection * length_ft / 2 - upDirection * width_ft / 2);
            this.vertices_ft.Add(this.center_ft + rightDirection * width_ft / 2 + forwardDirection * length_ft / 2 - upDirection * width_ft / 2);
            this.vertices_ft.Add(this.center_ft - rightDirection * width_ft / 2 + forwardDirection * length_ft / 2 - upDirection * width_ft / 2);



        }

        public void InitBBox()
        {
            // create a top face
            List<Curve> topFaceCurves = new List<Curve>();
            // Each line joins a corner to the next and the last line returns to the first, so the
            // curves form the closed loop that CurveLoop.Create needs.
            topFaceCurves.Add(Line.CreateBound(vertices[0], vertices[1]));
            topFaceCurves.Add(Line.CreateBound(vertices[1], vertices[2]));
            topFaceCurves.Add(Line.CreateBound(vertices[2], vertices[3]));
            topFaceCurves.Add(Line.CreateBound(vertices[3], vertices[0]));

            CurveLoop curveLoop1 = CurveLoop.Create(topFaceCurves);

            // Extruding by width along up carries the rectangle from half a width below the centre
            // to half a width above it.
            this.couplerSolid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { curveLoop1 }, upDirection, this.width);
            this.couplerBBox = this.couplerSolid.GetBoundingBox();
            // Both corners of the solid's bounding box are shifted by the centre vector; the
            // constructor's minZ comes from this shifted Min.
            this.couplerBBox.Min = Transform.CreateTranslation(center).OfPoint(this.couplerBBox.Min);
            this.couplerBBox.Max = Transform.CreateTranslation(center).OfPoint(this.couplerBBox.Max);

        }

        public void InitBBoxFT()
        {
            // create a top face
            List<Curve> topFaceCurves = new List<Curve>();
            topFaceCurves.Add(Line.CreateBound(vertices_ft[0], vertices_ft[1]));
            topFaceCurves.Add(Line.CreateBound(vertices_ft[1], vertices_ft[2]));
            topFaceCurves.Add(Line.CreateBound(vertices_ft[2], vertices_ft[3]));
            topFaceCurves.Add(Line.CreateBound(vertices_ft[3], vertices_ft[0]));

            CurveLoop curveLoop1 = CurveLoop.Create(topFaceCurves);

            // Built the same way as InitBBox but from the foot corners and foot width, matching
            // Revit's internal length unit.
            this.couplerSolid_ft = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { curveLoop1 }, upDirection, this.width_ft);
            this.couplerBBox_ft = this.couplerSolid_ft.GetBoundingBox();
            this.couplerBBox_ft.Min = Transform.CreateTranslation(center_ft).OfPoint(this.couplerBBox_ft.Min);
            this.couplerBBox_ft.Max = Transform.CreateTranslation(center_ft).OfPoint(this.couplerBBox_ft.Max);

        }




    }
}
