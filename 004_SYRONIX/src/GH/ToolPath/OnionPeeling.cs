/*
 * Builds onion-peel profile curves of Brep A at stations along a section of Brep B. B is cut by
 * the section plane, the first cut curve is divided by Divide Number, and at each division a plane
 * perpendicular to that curve is made. A is split along its silhouette seen along that plane's
 * normal. The non-planar outer edge loops of the pieces are flattened onto the plane and unioned,
 * and each station's curves go into their own branch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace SYRONIX.GH.ToolPath;

public class OnionPeeling : GH_Component
{
    public OnionPeeling() : base("SYRONIX_Component_SYRONIX_Component_ObjProfile", "PExp-Onion",
        "Creates an Onion Toll Path on a target Brep\n⌨ Recommended Keyboard Shortcut: P\n",
        "SYRONIX", "08.ToolPath")
    {
    }
    
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon { get { return Properties.Resources.Onion_Peeling_Icon; } }

    public override Guid ComponentGuid => new Guid("0ff6c037-ef16-4f12-0439-b9afbb955689");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBrepParameter("A", "A", "Main object to compute", GH_ParamAccess.item);
        pManager.AddBrepParameter("B", "B", "Pattern Apply", GH_ParamAccess.item);
        pManager.AddPlaneParameter("Section Plane", "Section Plane", "Onion Peel section orientation", GH_ParamAccess.item, Plane.WorldXY);
        // Defaults to 5 divisions.
        pManager.AddIntegerParameter("Divide Number", "Divide Number", "Divide Number", GH_ParamAccess.item, 5);
    }
    
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddCurveParameter("Profile Curve", "Profile Curve", "ToolPath", GH_ParamAccess.list);
        pManager.AddCurveParameter("Outer Curve", "Outer Curve", "Outer Curve", GH_ParamAccess.list);
        pManager.AddCurveParameter("Target", "Target", "Target planes", GH_ParamAccess.tree);
        pManager.AddPlaneParameter("Section Curve", "Section Curve", "Onion Peel section", GH_ParamAccess.list);
    }
    
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // Input reads are not checked, so an unconnected Brep stays as this empty instance and the
        // plane stays default.
        Brep brepA = new Brep();
        Brep brepB = new Brep();
        Plane sectionPlane = new Plane();
        int divideNumber = 0;
        
        DA.GetData(0, ref brepA);
        DA.GetData(1, ref brepB);
        DA.GetData(2, ref sectionPlane);
        DA.GetData(3, ref divideNumber);
        
        // Tolerances come from the active Rhino document, so results follow its model settings.
        RhinoDoc doc = RhinoDoc.ActiveDoc;
        double tolerance = doc.ModelAbsoluteTolerance;
        double angleTolerance = doc.ModelAngleToleranceRadians;
        
        Intersection.BrepPlane(brepB, sectionPlane, tolerance,
            out Curve[] sectionIntersection, out Point3d[] sectionPoints);

        // Only the first intersection curve is divided; with includeEnds true an open curve yields
        // divideNumber + 1 parameters, for example 6 stations for the default 5, and a closed
        // curve yields divideNumber.
        double[] sectionDivisions = sectionIntersection[0].DivideByCount(divideNumber, true);

        DataTree<Curve> curveTree = new DataTree<Curve>();
        List<Plane> targetPlanes = new List<Plane>();
        
        // Loop index i becomes branch path {i}, giving one branch per station.
        for (int i = 0; i < sectionDivisions.Length; i++)
        {
            // Create a target plane
            sectionIntersection[0].PerpendicularFrameAt(sectionDivisions[i], out Plane targetPlane);
            targetPlanes.Add(targetPlane);
            
            GH_Path outputPath = new GH_Path(i);
            
            // Boundary silhouettes of A viewed along the station plane's normal mark the outline
            // seen from that direction; null curves are skipped.
            Silhouette[] birdGroups = Silhouette.Compute(brepA, SilhouetteType.Boundary, targetPlane.ZAxis, tolerance, angleTolerance);
            List<Curve> birdCurves = new List<Curve>();
            List<Curve> curvesOnPlane = new List<Curve>();
            for (int j = 0; j < birdGroups.Length; j++)
            {
                Curve birdCurve = birdGroups[j].Curve;
                if (birdCurve != null)
                {
                    birdCurves.Add(birdCurve);
                }
            }
            
            // Splitting at the silhouettes separates A into pieces whose open borders become the
            // raw profiles.
            Brep[] splitResults = brepA.Split(birdCurves, tolerance);

            for (int j = 0; j < splitResults.Length; j++)
            {
                // Only outer naked edges are taken, then joined into loops.
                Curve[] borders = splitResults[j].DuplicateNakedEdgeCurves(true, false);
                Curve[] joinedBorders = Curve.JoinCurves(borders, tolerance);

                for (int k = 0; k < joinedBorders.Length; k++)
                {
                    // A loop that lies in a plane is left out; only non-planar loops are projected
                    // flat onto the station plane.
                    bool isExclude = joinedBorders[k].TryGetPlane(out Plane plane, tolerance);
                    if (!isExclude)
                    {
                        Curve curveOnPlane = Curve.ProjectToPlane(joinedBorders[k], targetPlane);
                        curvesOnPlane.Add(curveOnPlane);
                    }
                }
            }
            
            // Overlapping projections are merged by a planar boolean union, so each branch holds
            // outline regions rather than every piece's border.
            Curve[] curveOnPlanesJoin = Curve.CreateBooleanUnion(curvesOnPlane, tolerance);
            List<Curve> listOnPlane = new List<Curve>(curveOnPlanesJoin);
            
            curveTree.AddRange(listOnPlane, outputPath);
        }

        // Output 0 is never set; output 1 gets the section cut curves, output 2 the station
        // profiles and output 3 the station planes.
        DA.SetDataList(1, sectionIntersection);
        DA.SetDataTree(2, curveTree);
        DA.SetDataList(3, targetPlanes);
    }
}
