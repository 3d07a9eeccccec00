// Stand-in for RhinoCommon: assembly attributes; the Grasshopper stand-in reads and writes geometry through the internal serializer.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Grasshopper")]
