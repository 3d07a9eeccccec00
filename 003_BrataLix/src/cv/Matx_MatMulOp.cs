/*
 * Declares an internal struct whose static Assign takes target and source pointers.
 */
namespace cv
{
    internal struct Matx_MatMulOp
    {
        /// <summary>
        /// The body is empty, so a call leaves both targets unchanged.
        /// </summary>
        public static unsafe void Assign(Matx_MatMulOp* target, Matx_MatMulOp* source)
        {
        }
    }
}
