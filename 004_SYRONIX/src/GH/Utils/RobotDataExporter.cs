/*
 * Writes a robot's base and link meshes, their origin points, their names and, when supplied, two
 * sets of animation data into a folder as text files with one record per line. All the work
 * happens in SolveInstance. It reads the inputs in index order and stops early when a required
 * input is missing or the mesh or position count is not seven. It then checks, for each animation
 * set, whether its lists line up. Geometry is serialized with GH_Convert and stored as Base64 so
 * each object fits on one line, while integers and names are written as plain text. Nothing is
 * written unless the Write input is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace SYRONIX.GH.Utils {
    /// <summary>
    /// Grasshopper component that exports robot data and preview geometry to files.
    /// </summary>
    public class RobotDataExporter : GH_Component {
        /// <summary>
        /// Initializes a new instance of the <see cref="RobotDataExporter"/> class.
        /// </summary>
        public RobotDataExporter()
            : base(
                "Export SYRONIX Robot Data",
                "SYRONIX>Out",
                "Exports robot structure, preview meshes, and optional animation state to files.",
                "SYRONIX",
                "Output"
            ) {
        }

        /* ******************************
        * * PROPERTIES * *
        * ******************************/

        ///<inheritdoc/>
        public override GH_Exposure Exposure { get => GH_Exposure.secondary; }

        protected override Bitmap Icon => Properties.Resources.RobotDataExporter;

        ///<inheritdoc/>
        public override Guid ComponentGuid => new Guid("{7BFC8AF2-51D6-428D-9E08-79518776452F}");

        /* ******************************
        * * METHODS * *
        * ******************************/

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            // Input indices are fixed by registration order, and SolveInstance reads them by
            // number, so inserting or reordering parameters here shifts every DA.GetData index
            // below.
            pManager.AddTextParameter("Folder Path", "Folder", "Output folder path.", GH_ParamAccess.item);
            pManager.AddTextParameter("File Name", "Name", "Output file name without extension.", GH_ParamAccess.item);
            pManager.AddMeshParameter(
                "Meshes", "Meshes", "Robot meshes in order: Base, Link1...Link7.", GH_ParamAccess.list
            );
            pManager.AddPointParameter(
                "Mesh Positions", "Positions",
                "Origin points in local coordinates per mesh.", GH_ParamAccess.list
            );
            // The default supplies seven names to match the seven meshes and positions, but the
            // name count itself is never checked.
            pManager.AddTextParameter(
                "Mesh Names", "Names", "Mesh names in order.", GH_ParamAccess.list,
                new[] { "Base", "Link1", "Link2", "Link3", "Link4", "Link5", "Link6" }
            );
            pManager.AddMeshParameter("Animation Meshes", "AnimMeshes", "AnimMeshes", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Frame Indices", "Frame Indices", "Robot frame indices.", GH_ParamAccess.list);
            pManager.AddMeshParameter(
                "New Animation Meshes", "NewAnimMeshes", "Animation meshes for linear motion.", GH_ParamAccess.list
            );
            pManager.AddPointParameter(
                "New Mesh Positions", "NewPositions", "Origin points per animation mesh.", GH_ParamAccess.list
            );
            pManager.AddIntegerParameter(
                "Linear Frame Indices", "LinFrames", "Linear Frame Indices", GH_ParamAccess.list
            );
            pManager.AddBooleanParameter("Write", "W", "Write files when true.", GH_ParamAccess.item);
            // Marks inputs 5 through 9, both animation sets, as optional so the component solves
            // without them; the first five inputs and Write at index 10 stay required.
            for (int i = 5; i < 10; i++) {
                pManager[i].Optional = true;
            }
        }

        /// <summary>
        /// There are no outputs: the component's only effect is the files it writes.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
        }

        ///<inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA) {
            GH_String strFilePath = new GH_String();
            GH_String strFileName = new GH_String();
            var inMeshes = new List<GH_Mesh>();
            var inPositions = new List<Point3d>();
            var inMeshNames = new List<string>();
            GH_Boolean boolWrite = new GH_Boolean();
            var inPreMeshes = new List<GH_Mesh>();
            var inPreframes = new List<GH_Integer>();
            var inPreMeshesNew = new List<GH_Mesh>();
            var inPreMeshPositionsNew = new List<GH_Point>();
            var inLinearFramesNew = new List<int>();

            // Each required input is fetched in order, and a failed fetch ends the solve silently
            // before any file is touched.
            if (!DA.GetData(0, ref strFilePath))
                return;

            if (!DA.GetData(1, ref strFileName))
                return;

            if (!DA.GetDataList(2, inMeshes))
                return;

            // Exactly seven meshes are required; any other count stops the solve before anything
            // is written.
            if (inMeshes.Count != 7) {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning, "Must contain exactly 7 Meshes: Base, Link1...Link7."
                );
                return;
            }

            if (!DA.GetDataList(3, inPositions))
                return;

            // Positions must pair one to one with the seven meshes, so the same count is enforced.
            if (inPositions.Count != 7) {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning, "Must contain exactly 7 Mesh Positions: One per Link and Base."
                );
                return;
            }

            if (!DA.GetDataList(4, inMeshNames))
                return;

            GH_Boolean bAnimMeshesConn = new GH_Boolean(false);

            GH_Boolean bFrameDataConn = new GH_Boolean(false);
            // Because && short-circuits, frame indices are read only when the animation meshes
            // were retrieved; the set is exported only with one frame index per mesh, for example
            // 12 meshes with 12 indices.
            if (DA.GetDataList(5, inPreMeshes) && DA.GetDataList(6, inPreframes)) {
                GH_Integer countMeshesPre = new GH_Integer(inPreMeshes.Count);
                GH_Integer countFramesPre = new GH_Integer(inPreframes.Count);

                if (countMeshesPre.Value == countFramesPre.Value) {
                    bAnimMeshesConn = new GH_Boolean(true);
                }
            }

            // The second set needs meshes, positions and linear frame indices of equal length and
            // an even count: 8/8/8 passes, while 7/7/7 or 8/8/6 fails, and then only its three
            // files are skipped while the rest is still written.
            if (DA.GetDataList(7, inPreMeshesNew) && DA.GetDataList(8, inPreMeshPositionsNew)
                                                && DA.GetDataList(9, inLinearFramesNew)) {
                GH_Integer countMeshes = new GH_Integer(inPreMeshesNew.Count);
                GH_Integer countPositions = new GH_Integer(inPreMeshPositionsNew.Count);
                GH_Integer countFrames = new GH_Integer(inLinearFramesNew.Count);

                if (countMeshes.Value == countPositions.Value && countMeshes.Value == countFrames.Value
                                                             && countMeshes.Value % 2 == 0)
                    bFrameDataConn = new GH_Boolean(true);
            }

            if (!DA.GetData(10, ref boolWrite))
                return;

            if (boolWrite.Value) {
                // The file name becomes a subfolder of the folder path, so folder "Out" with name
                // "Robot" gives "Out\Robot", and every file goes inside it.
                strFilePath = new GH_String(strFilePath.Value + @"\" + strFileName.Value);
                DirectoryInfo directoryFolder = new DirectoryInfo(strFilePath.Value);

                // Create also builds missing parent folders; an existing folder is reused, and
                // same-named files in it are overwritten because StreamWriter opens them without
                // append.
                if (!directoryFolder.Exists)
                    directoryFolder.Create();

                // Writing and exporting robot Mesh file.
                using (StreamWriter fileMeshes = new StreamWriter(directoryFolder + @"\RobotData.bin")) {
                    // Each mesh becomes one Base64 line in input order, so line n here matches
                    // line n of the positions and names files; the .bin files are therefore text.
                    for (int i = 0; i < inMeshes.Count; i++) {
                        byte[] meshBytes = GH_Convert.CommonObjectToByteArray(inMeshes[i].Value);
                        string strCmpName = Convert.ToBase64String(meshBytes);
                        fileMeshes.WriteLine(strCmpName);
                    }
                }

                using (StreamWriter filePositions = new StreamWriter(directoryFolder + @"\RobotDataPositionData.bin")) {
                    for (int i = 0; i < inPositions.Count; i++) {
                        // Point3d is a struct, not a CommonObject, so it is wrapped in a
                        // Rhino.Geometry.Point to be serialized the same way as the meshes.
                        byte[] pointBytes = GH_Convert.CommonObjectToByteArray(new Rhino.Geometry.Point(inPositions[i]));
                        string strCmpName = Convert.ToBase64String(pointBytes);
                        filePositions.WriteLine(strCmpName);
                    }
                }

                // Writing and exporting meshName.
                using (StreamWriter fileMeshName = new StreamWriter(directoryFolder + @"\RobotDataNames.txt")) {
                    // Names are written raw, one per line, whatever their count.
                    foreach (string meshName in inMeshNames) {
                        fileMeshName.WriteLine(meshName);
                    }
                }

                // The optional exports depend only on the flags set above; a mismatched set is
                // dropped without any runtime message.
                if (bAnimMeshesConn.Value) {
                    // Writing and exporting inAnimMeshes.
                    using (StreamWriter fileMeshesPre = new StreamWriter(directoryFolder + @"\AnimatedRobotData.bin")) {
                        for (int i = 0; i < inPreMeshes.Count; i++) {
                            byte[] meshBytesPre = GH_Convert.CommonObjectToByteArray(inPreMeshes[i].Value);
                            string strCmpNamePre = Convert.ToBase64String(meshBytesPre);
                            fileMeshesPre.WriteLine(strCmpNamePre);
                        }
                    }

                    // Writing and exporting frame indices.
                    using (StreamWriter fileFramesPre = new StreamWriter(directoryFolder + @"\AnimatedRobot-FrameData.txt")) {
                        foreach (GH_Integer frameIndex in inPreframes) {
                            // Frame indices are written as plain integers, one per line, in the
                            // same order as the animation meshes they pair with.
                            fileFramesPre.WriteLine(frameIndex.Value);
                        }
                    }
                }

                if (bFrameDataConn.Value) {
                    // Writing and exporting inPreMeshesNew.
                    using (StreamWriter fileMeshes = new StreamWriter(directoryFolder + @"\AnimatedRobotNewData.bin")) {
                        for (int i = 0; i < inPreMeshesNew.Count; i++) {
                            byte[] meshBytes = GH_Convert.CommonObjectToByteArray(inPreMeshesNew[i].Value);
                            string strCmpName = Convert.ToBase64String(meshBytes);
                            fileMeshes.WriteLine(strCmpName);
                        }
                    }

                    using (StreamWriter filePositions = new StreamWriter(
                        directoryFolder + @"\AnimatedRobotNewDataPositions.bin"
                    )) {
                        // Each GH_Point is unwrapped through Value to its Point3d and then wrapped
                        // like the base positions.
                        for (int i = 0; i < inPreMeshPositionsNew.Count; i++) {
                            byte[] pointBytes = GH_Convert.CommonObjectToByteArray(
                                new Rhino.Geometry.Point(inPreMeshPositionsNew[i].Value)
                            );
                            string strCmpName = Convert.ToBase64String(pointBytes);
                            filePositions.WriteLine(strCmpName);
                        }
                    }

                    using (StreamWriter fileLinearFrames = new StreamWriter(
                        directoryFolder + @"\AnimatedRobot-LinearFrameData.txt"
                    )) {
                        // Linear frame indices are already ints, so they are written directly.
                        foreach (int frameIndex in inLinearFramesNew) {
                            fileLinearFrames.WriteLine(frameIndex);
                        }
                    }
                }
            }
        }
    }
}
