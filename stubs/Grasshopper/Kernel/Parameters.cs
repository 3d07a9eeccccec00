// Stand-in for Grasshopper's built-in parameters (Grasshopper.Kernel.Parameters): the kinds of
// input and output that components add through their parameter managers.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>A built-in parameter; this host picks nothing from a viewport, so prompts cancel.</summary>
    public abstract class GH_StandardParam<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {
        private readonly Guid guid;

        /// <summary>
        /// Every parameter here is filed under Params &gt; Primitive. Grasshopper files its
        /// geometry parameters (point, vector, plane, curve, surface, Brep, box, mesh, geometry)
        /// under Params &gt; Geometry instead.
        /// </summary>
        protected GH_StandardParam(string name, string nickname, string description, string guid)
            : base(name, nickname, description, "Params", "Primitive")
        {
            this.guid = new Guid(guid);
        }

        public override Guid ComponentGuid => guid;
        /// <summary>
        /// Grasshopper's parameters ask the user for a value here. This stub returns cancel without
        /// asking.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
    }

    public class Param_Number : GH_StandardParam<GH_Number>
    {
        public Param_Number() : base("Number", "Num", "Contains a collection of numbers", "9db64d3e-3264-4c66-9707-31dd6ef90213") { }

        /// <summary>Marks the numbers as angles; components read UseDegrees to convert them.</summary>
        public bool AngleParameter { get; set; }
        public bool UseDegrees { get; set; }
    }

    public class Param_Integer : GH_StandardParam<GH_Integer>
    {
        public Param_Integer() : base("Integer", "Int", "Contains a collection of integers", "c2ce955f-3993-4d27-87fe-1b87f4150578") { }
    }

    public class Param_String : GH_StandardParam<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Contains a collection of text fragments", "b2a501b5-54f5-485e-833d-d03430249f11") { }
    }

    public class Param_Boolean : GH_StandardParam<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "Contains a collection of booleans", "c608ac5e-c43d-4c3b-bda2-2bd1f1ef85e7") { }
    }

    public class Param_Time : GH_StandardParam<GH_Time>
    {
        public Param_Time() : base("Time", "Time", "Contains a collection of dates and times", "79ea0299-23ca-4f36-a9ca-51aa43644477") { }
    }

    public class Param_Point : GH_StandardParam<GH_Point>
    {
        public Param_Point() : base("Point", "Pt", "Contains a collection of points", "28adfe14-784a-4757-8f23-c519013aeb39") { }
    }

    public class Param_Vector : GH_StandardParam<GH_Vector>
    {
        public Param_Vector() : base("Vector", "Vec", "Contains a collection of vectors", "d00224e3-bced-400a-b155-d9bac17f4dc1") { }
    }

    public class Param_Plane : GH_StandardParam<GH_Plane>
    {
        public Param_Plane() : base("Plane", "Pln", "Contains a collection of planes", "6a536532-cdcb-4718-9c41-c98d1d4dfc78") { }
    }

    public class Param_Curve : GH_StandardParam<GH_Curve>
    {
        public Param_Curve() : base("Curve", "Crv", "Contains a collection of curves", "a0b42c0c-ead8-4a57-bb67-5bcba4fa66f3") { }
    }

    public class Param_Surface : GH_StandardParam<GH_Surface>
    {
        public Param_Surface() : base("Surface", "Srf", "Contains a collection of surfaces", "b90e7b6f-ca7a-4ae1-b2ae-46b15a79724d") { }
    }

    public class Param_Brep : GH_StandardParam<GH_Brep>
    {
        public Param_Brep() : base("Brep", "Brep", "Contains a collection of Breps", "5b6644e9-c0cb-47f9-a62a-2bf2abb43032") { }
    }

    public class Param_Box : GH_StandardParam<GH_Box>
    {
        public Param_Box() : base("Box", "Box", "Contains a collection of boxes", "41272147-4b1f-450c-b022-f67cc2b8b0b9") { }
    }

    public class Param_Mesh : GH_StandardParam<GH_Mesh>
    {
        public Param_Mesh() : base("Mesh", "Mesh", "Contains a collection of meshes", "81b54e46-5e7a-4031-a138-42078c968a53") { }
    }

    public class Param_Geometry : GH_StandardParam<IGH_GeometricGoo>
    {
        public Param_Geometry() : base("Geometry", "Geo", "Contains a collection of geometry", "ab310284-9106-4737-93fd-45655c9d6f88") { }
    }

    public class Param_GenericObject : GH_StandardParam<IGH_Goo>
    {
        public Param_GenericObject() : base("Generic Data", "Data", "Contains a collection of any data", "db1349f0-6393-4310-a88b-f509c251c7d1") { }
    }
}
