// Stand-in for Excel's COM interop (Microsoft.Office.Core), which needs Windows and Office: only what for_levels calls.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}
