using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.Collections;

namespace SYRONIX.GH.ToolPathHelper
{
    /// <summary>
    /// Collects the points of one polyline at a time and emits connector polylines between
    /// successive scanline intersections into the caller's list. Vertices and intersections must
    /// arrive in path order, and each polyline must end with registerPolyFinished.
    /// </summary>
    public class ZigZagHelper
    {
        /// <summary>
        /// Points seen before the first intersection, ending with that intersection. They are
        /// appended last in registerPolyFinished, so the closing connector wraps from the end of
        /// the polyline back to its start.
        /// </summary>
        private List<Point3d> point_queue = new List<Point3d>();
        /// <summary>
        /// Points since the most recent intersection, which is always the first entry.
        /// </summary>
        private List<Point3d> scanline_connection_queue = new List<Point3d>();

        /// <summary>
        /// True until the current polyline's first intersection arrives. It decides which queue a
        /// vertex joins.
        /// </summary>
        private bool first_vertex = true;
        private List<PolylineCurve> result_holder;
        private bool add_endpieces;
        private bool cutHorizonalRayParallelPoly_Special;
        private bool add_zag_connector_seam;
        private int horizontal_add_special_case;
        private int start_scanline_index, last_scanline_index, current_scanline_index;

        /// <summary>
        /// To use this helper, add the intersection points initially found on the polyline, in the order the polyline
        /// is defined. Add vertices with the registerVertex() method, intersections with registerScanlineSegmentIntersection().
        /// 
        /// Intersections must be attached to lines perpendicular to the start/end of the polyline, for Zig Zag orientation.
        /// 
        /// At the end of every polyline, remember to call registerPolyFinished().
        /// 
        /// </summary>
        /// <param name="add_end_pieces">Controls whether end pieces are added when the polylines end.</param>
        /// <param name="cutHorizonalRayParallelPoly_Special">If true, horizontal parallel lines are added, otherwise skipped.</param>
        /// <param name="add_zag_connector_seam">The add zag connector seam.</param>
        /// <param name="horizontal_add_special_case">Only has an effect if > 0 . When > 0, pipes that are even numbers and are equal to mulitples of horizontal_add_special_case are added.</param>
        public ZigZagHelper(ref List<PolylineCurve> result_holder, bool add_end_pieces, 
                            bool cutHorizonalRayParallelPoly_Special, bool add_zag_connector_seam, int horizontal_add_special_case)
        {
            // The stored list is the caller's list, so every connector added later appears there
            // directly.
            this.result_holder = result_holder;
            this.add_endpieces = add_end_pieces;
            this.cutHorizonalRayParallelPoly_Special = cutHorizonalRayParallelPoly_Special;
            this.add_zag_connector_seam = add_zag_connector_seam;
            this.horizontal_add_special_case = horizontal_add_special_case;


            this.first_vertex = true;

            this.start_scanline_index = 0;
            this.last_scanline_index  = 0;
        }

        /// <summary>
        /// Add a vertex to the connection queue.
        /// "Vertex" refers to the PolyLine verticies.
        /// </summary>
        /// <param name="vertex">Vertex.</param>
        public void registerVertex(Point3d vertex)
        {
            if (this.first_vertex)
            {
                this.point_queue.Add(vertex);
                return;
            }

            this.scanline_connection_queue.Add(vertex);
        }
        /// <summary>
        /// Default behavior for ZigZag desired connector, 
        // if {(current scanline) - (previous scanline)} == 0, make a zig
        // else,
        //  if the above is N > 0, -> compute the index difference, making sure that the returned indicies are always increasing
        //  else if the above is N < 0 -> also compute the difference, but make sure the indicies are always decrementing
        //              (ex. start index: 10 -> end index: 20 -> compute as normal.
        //                   start index: 10 -> end index:  9 -> end index - 1 and then minus.  
        //                   The second ex. is to mimic the first one)
        // normalized scanline index difference values start to repeat at the number equal to amount of scanlines you have.
        /// </summary>
        public bool shouldAddCurrentConnector(int start_scanline_idx, int end_scanline_idx)
        {
            int check_diff = (end_scanline_idx - start_scanline_idx);
            bool scanlines_have_no_diff = (start_scanline_idx == end_scanline_idx);
            // Only an even start index can produce a middle connector. Going 4 to 5 adds one, and
            // 5 to 6 does not, so connectors alternate between scanline pairs and form the
            // zig-zag.
            bool scanline_index_is_even = (start_scanline_idx % 2 == 0);
            bool every_nth_equal_pipes = false;
            // With horizontal_add_special_case 3, going 6 to 7 gives 6 % 3 == 0, and going 7 to 6
            // gives (7 - 1) % 3 == 0. Both directions between scanlines 6 and 7 are therefore
            // suppressed. Equal indices take the second branch.
            if(add_zag_connector_seam && horizontal_add_special_case > 0) {
                if (check_diff > 0)
                {
                    every_nth_equal_pipes = (start_scanline_idx % horizontal_add_special_case == 0);
                }
                else
                {
                    every_nth_equal_pipes = (((start_scanline_idx - 1) % horizontal_add_special_case == 0));
                }
            }

            // Returns true: For zags
            //  - if the scanline index is even and that the start scanline is not the end scanline (for middle connectors)
            //  - if the difference between the scanline indices are non-zero for higher/lower scanlines (for any connectors)
            bool result = (
                             (scanline_index_is_even && !scanlines_have_no_diff && !every_nth_equal_pipes) 
                             || (this.add_endpieces && scanlines_have_no_diff)
                          );

            return result;
        }

        /// <summary>
        /// Use this method to add the horizontal ray intersections.
        /// </summary>
        /// <param name="intersection">Intersection.</param>
        /// <param name="scanline_index">Scanline index.</param>
        public void registerScanlineSegmentIntersection(Point3d intersection, int scanline_index)
        {
            // The first intersection closes point_queue and fixes the start scanline. No connector
            // is made because nothing precedes it.
            if (this.first_vertex)
            {
                this.point_queue.Add(intersection);

                this.start_scanline_index = scanline_index;

                this.first_vertex = false;
            }
            else
            {
                // If the previous scanline was "seamed pipes", 
                // do not add zag connectors (only stationary connectors on scanline segment intersections).
                // This is idempotent for a new polyline anyway.
                if (shouldAddCurrentConnector(
                     this.last_scanline_index,
                      scanline_index))
                {
                    // Both ends on the same scanline mark the connector as an end piece.
                    // addZagConnector keeps a two-point end piece only when
                    // cutHorizonalRayParallelPoly_Special is set.
                    bool toggle_connector_send = (scanline_index == (this.last_scanline_index));
                    this.scanline_connection_queue.Add(intersection);

                    this.addZagConnector(this.scanline_connection_queue, 
                        toggle_connector_send);
                }
            }

            // The queue restarts from this intersection whether or not a connector was emitted, so
            // vertices between skipped intersections are dropped.
            this.scanline_connection_queue.Clear();
            this.scanline_connection_queue.Add(intersection);

            // Updated only after the check above, which needs the previous scanline.
            this.last_scanline_index = scanline_index;
        }

        /// <summary>
        /// Registers the end of the current Polyline. Remember to call this.
        /// </summary>
        public void registerPolyFinished()
        {
            int scanline_index_end       = this.last_scanline_index;
            int scanline_index_start     = this.start_scanline_index;

            // True when the polyline had no intersection at all, or when it starts and ends on the
            // same scanline.
            bool first_ray_parallel_poly = (this.first_vertex || 
                                            (!this.first_vertex && (scanline_index_end == scanline_index_start))); 

            // The arguments run from the last scanline back to the first, because the closing
            // connector goes against path order.
            if ((first_ray_parallel_poly && this.add_endpieces) 
                 || (!first_ray_parallel_poly && shouldAddCurrentConnector(
                             scanline_index_end, 
                      scanline_index_start)
                   )
               )
            {
                // The resulting order is last intersection, trailing vertices, leading vertices,
                // first intersection. With no intersection the connection queue is empty, and the
                // result is just the vertex list.
                for (int i = 0; i < this.point_queue.Count; i++)
                {
                    this.scanline_connection_queue.Add(this.point_queue[i]);
                }
                this.point_queue.Clear();

                
                addZagConnector(this.scanline_connection_queue, first_ray_parallel_poly);
            }

            // Runs whether or not a connector was added, so the next polyline never inherits
            // points or indices.
            reset();
        }

        /// <summary>
        /// Adds the connector from the whole point set given.
        /// On the first ray, if there only exist on intersection, it will be added
        /// if it follows the logic set in if above.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="is_endpiece">If set to <c>true</c> this is the end piece.</param>
        public void addZagConnector(List<Point3d> points, bool is_endpiece)
        {
            Point3dList lPts = new Point3dList();

            // Add the initial pair of points if there are more than one intersection on the first horizontal ray
            //  or if it is the end piece
            if(points.Count >= 3) 
            {
                lPts.AddRange(points.GetRange(0, points.Count));
            }

            // Add point piece for first ray as well, if we are not adding first horizontal ray and
            // if point count on the first scanline is 2 
            // (because normally the first connector piece was not added in the previous iteration of this else-if block && end piece
            if((!is_endpiece || (is_endpiece && this.cutHorizonalRayParallelPoly_Special)) 
                && points.Count == 2) 
            {
                    lPts.AddRange(points.GetRange(0, 2));
            }


            // Finally, add the polycurve
            if (lPts.Count >= 2)
            {
                PolylineCurve polylineCurve = new PolylineCurve(lPts);
                this.result_holder.Add(polylineCurve);
            }
        }

        /// <summary>
        /// Resert all the settings within the class.
        /// </summary>
        public void reset()
        {
            this.first_vertex = true;

            this.start_scanline_index = 0;
            this.last_scanline_index  = 0;

            this.point_queue.Clear();
            this.scanline_connection_queue.Clear();
        }
    }
}
