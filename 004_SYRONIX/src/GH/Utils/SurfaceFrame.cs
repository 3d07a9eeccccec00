/*
 * Evaluates an oriented plane on the first face of a Brep at a U and V position chosen with two
 * sliders on the component. CreateAttributes stores the slider group in grps, and SolveInstance
 * reads the two sliders back by position. Before evaluating, it reparameterizes a copy of the face
 * to the unit square so the slider values act as fractions of the face's parameter range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;

namespace SYRONIX.GH.Utils {
    /// <summary>
    /// Grasshopper component that calculates a frame on a surface
    /// at the U and V parameters set by the component's sliders.
    /// </summary>
    public class SurfaceFrame : GH_Component {
        /// <summary>
        /// Filled by CreateAttributes and read by SolveInstance: element 0 drives U and element 1
        /// drives V.
        /// </summary>
        private List<Builtin_UI_Group> grps;

        /// <summary>
        /// Initializes a new instance of the <see cref="SurfaceFrame"/> class.
        /// </summary>
        public SurfaceFrame()
            : base(
                "Surface Frame",
                "SurfaceFrame",
                " Calculate Frame on Passed Surface",
                "SYRONIX",
                "Surface"
            ) {
        }

        /* ******************************
        * * PROPERTIES * *
        * ******************************/

        ///<inheritdoc/>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        ///<inheritdoc/>
        public override Guid ComponentGuid => new Guid("{454C9AFF-86AF-4C6B-AB9A-25E70D78F628}");

        protected override Bitmap Icon => Properties.Resources.SurfaceFrame;

        /* ******************************
        * * METHODS * *
        * ******************************/

        ///<inheritdoc/>
        public override void CreateAttributes() {
            grps = new List<Builtin_UI_Group>() {
                new Builtin_UI_Group(
                    "Planar Surface Frame",
                    new List<UI_Element>() {
                        new Builtin_Slider_UI(
                            "Frame U", 0, 1, 0.5, 1, false
                        ),
                        new Builtin_Slider_UI(
                            "Frame V", 0, 1, 0.5, 1, false
                        )
                    },
                    true
                )
            };

            m_attributes = new Builtin_UI_Attributes(this, grps);
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            pManager.AddBrepParameter("Surface", "Surface", "Surface to Evaluate the frame on :D", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
            pManager.AddPlaneParameter(
                "Frame", "Frame", "Preview Mesh to drive the robot with.", GH_ParamAccess.item
            );
        }

        ///<inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA) {
            Brep compSurface = null;
            if (!DA.GetData(0, ref compSurface))
                return;

            // The Brep is duplicated so the domain changes below do not alter the input geometry;
            // only the first face is used, so any other faces of a polysurface are ignored.
            BrepFace planarSurface = compSurface.DuplicateBrep().Faces[0];

            // Setting both domains to 0 to 1 means a slider value of 0.5 evaluates the middle of
            // the face's parameter range, whatever its original domain was.
            planarSurface.SetDomain(0, new Interval(0.0, 1.0));
            planarSurface.SetDomain(1, new Interval(0.0, 1.0));

            Builtin_Slider_UI sdDistance = grps[0].UIElements[0] as Builtin_Slider_UI;
            Builtin_Slider_UI sdRotation = grps[0].UIElements[1] as Builtin_Slider_UI;

            // FrameAt gives a plane at the evaluated point with its Z axis along the surface
            // normal; sdDistance supplies U and sdRotation supplies V.
            planarSurface.FrameAt(sdDistance.CurrentValue, sdRotation.CurrentValue, out Plane framePlane);

            DA.SetData(0, framePlane);
        }
    }
}
