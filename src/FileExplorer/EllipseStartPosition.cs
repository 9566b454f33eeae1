/*
 * Plain pair of float Left and Top coordinates, with no behavior.
 */
namespace WPFUserControlLibrary.FileExplorer
{
    public struct EllipseStartPosition
    {
        public float Left { get; set; }
        public float Top { get; set; }
    }
}
