/*
 * Grasshopper component that wraps a procedure name and a list of ABB instructions into one
 * Procedure object for output. Both inputs are required: a missing name or an instruction list
 * that fails to load ends the solve with no output. Unlike the controller components, it performs
 * no license check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.Enum;
using SYRONIX.GH.Params;
using SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.Core
{
    public class ABB_SubProcedure : GH_Component
    {
        public ABB_SubProcedure() : base($"Sub-Procedure", $"SubProc", $"Generating ABB sub-procedure code", $"Builtin", $"ABB Robotics") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid => new Guid($"{{883d76c6-11e6-49b3-bb54-025cbe4a8eb3}}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CA_SubProc;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Procedure Name", "Name", "Proecdure name", GH_ParamAccess.item);
            // Param_ABB_Instruction lets upstream instruction components connect here, and their
            // values arrive as a list.
            pManager.AddParameter(new Param_ABB_Instruction(), "Instructions", "I", "ABB instructions", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Procedure(), "Procedure", "P", "ABB Procedure", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // declaration
            GH_String procedureName = new GH_String();
            List<ABB_Instruction> instructions = new List<ABB_Instruction>();

            // input
            if (!DA.GetData<GH_String>(0, ref procedureName)) return;
            // A false return from GetDataList stops the solve, so no Procedure is built without
            // instructions.
            if (!DA.GetDataList<ABB_Instruction>(1, instructions)) return;

            // The name string and the filled list go to the Procedure constructor; each solve
            // iteration produces one Procedure.
            Procedure procedure = new Procedure(procedureName.Value, instructions);

            // output
            DA.SetData(0, procedure);
        }
    }
}
