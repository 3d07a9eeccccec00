using System.Collections.Generic;

using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace SYRONIX
{
    public abstract class PositionerSolver
    {
        protected List<GH_Plane> PositionerJPls_List;
        public GH_Structure<GH_Plane> Positioner_JPlnsGroup_Oriented_at_Targets;
        public ABB_DataTypes.WobjData Pos_WObjData { get; set; }
        public Plane Pos_FCPL { get; set; }
        /// <summary>
        /// Shares, not copies, the positioner's joint-plane list, so later changes to that list are
        /// seen here.
        /// </summary>
        public PositionerSolver(Positioner positioner)
        {
            this.PositionerJPls_List = positioner.PositionerJPls_List;
            // Starts empty; subclasses fill it with joint planes per target path.
            this.Positioner_JPlnsGroup_Oriented_at_Targets = new GH_Structure<GH_Plane>();
        }
        ///<summary>
        /// To get positioner joint planes at robot traget join plane. 
        /// This is used to solve back to Mechanism system.
        ///</summary>
        public abstract GH_Structure<GH_Plane> Get_Robtargets_on_Single_Axis_Positioner(string robTname,
            GH_Structure<GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment);
        ///<summary>
        /// Targets whose positioner angles follow each target; the robtargets go to first, mid or
        /// last by their place in their branch.
        ///</summary>
        public abstract GH_Structure<GH_Plane> Get_Robtargets_on_Multi_Axis_Positioner_Dynamic(string robTname,
            GH_Structure<GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment, ref Grasshopper.DataTree<ABB_DataTypes.RobTarget> first,
            ref Grasshopper.DataTree<ABB_DataTypes.RobTarget> mid, ref Grasshopper.DataTree<ABB_DataTypes.RobTarget> last);
        ///<summary>
        /// Targets whose positioner angles are fixed per main tilting plane, picked by each
        /// branch's first path index.
        ///</summary>
        public abstract GH_Structure<GH_Plane> Get_Robtargets_on_Multi_Axis_Positioner_Static(string robTname,
            GH_Structure<GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment, List<Plane> MainTiltingPl,
            ref Grasshopper.DataTree<ABB_DataTypes.RobTarget> robTs);
    }
}
