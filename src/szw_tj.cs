/*
 * Fixed-size, sequential layouts for a levelling project. A point holds its heights and plane
 * coordinates, and a line holds two point indices with a height difference and a length. szw_tj
 * keeps up to 10 points and 13 lines inline as raw double buffers, which the pointer properties
 * reinterpret, so the record has no managed references.
 */
using System.Runtime.InteropServices;
namespace pckcsj_student
{
    // 水准网项目记录：.szw 文件即其原始字节（sizeof(szw_tj)）
    [StructLayout(LayoutKind.Sequential)]
    public struct szw_dian
    {
        public double height;
        public double height_g;
        public double height_pc;
        public double longitude;
        public double latitude;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct szw_line
    {
        public int pn;
        public int rn;
        public double height;
        public double l;
        public double corr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct szw_tj
    {
        public const int max_dcs = 10;
        public const int max_cs = 13;
        public int istype;
        public int cht;
        public int dcs;
        public int cs;
        public int checksum;
        public double s0;
        public double sp;
        public fixed char dt[32];
        public fixed char xh[32];
        public fixed char nm[32];
        private fixed double dian_d[5 * max_dcs];
        /// <summary>
        /// An szw_line is two 4-byte ints plus three doubles, 32 bytes, the size of four doubles,
        /// so 4 * 13 doubles hold 13 lines.
        /// </summary>
        private fixed double lines_d[4 * max_cs];
        /// <summary>
        /// The pointer outlives the fixed block, so it stays valid only while the record does not
        /// move.
        /// </summary>
        public szw_dian* dian { get { fixed (double* p = dian_d) return (szw_dian*)p; } }
        public szw_line* lines { get { fixed (double* p = lines_d) return (szw_line*)p; } }
    }
}
