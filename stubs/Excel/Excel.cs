// Stand-in for Excel's COM interop (Microsoft.Office.Interop.Excel), which needs Windows and Excel:
// only the members that for_levels calls, reading and writing .xlsx through ClosedXML.
using System.IO;
using ClosedXML.Excel;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3
    }

    public class Application
    {
        public bool Visible;
        public Workbook ActiveWorkbook;
        public Workbooks Workbooks { get; }

        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public void Quit()
        {
            // Only drops the workbook reference, whereas Excel's Quit ends the Excel process.
            ActiveWorkbook = null;
        }
    }

    public class Workbooks
    {
        private readonly Application app;

        internal Workbooks(Application app)
        {
            this.app = app;
        }

        /// <summary>
        /// Only Filename is used; ReadOnly, Password and the other arguments are ignored, whereas
        /// Excel honours them.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            app.ActiveWorkbook = new Workbook(new XLWorkbook(Filename));
            return app.ActiveWorkbook;
        }

        // A new workbook has three sheets, as Excel's had by default.
        public Workbook Add(object Template)
        {
            // Template is ignored, whereas Excel builds the new workbook from a given template.
            XLWorkbook wb = new XLWorkbook();
            for (int i = 1; i <= 3; i++)
            {
                wb.AddWorksheet("Sheet" + i);
            }
            app.ActiveWorkbook = new Workbook(wb);
            return app.ActiveWorkbook;
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook wb;

        internal Workbook(XLWorkbook wb)
        {
            this.wb = wb;
        }

        public Sheets Worksheets { get { return new Sheets(wb); } }
        public Sheets Sheets { get { return new Sheets(wb); } }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            string name = (string)Filename;
            if (!Path.HasExtension(name))
            {
                name += ".xlsx";
            }
            wb.SaveAs(name);
        }

        /// <summary>
        /// SaveChanges and Filename are ignored and nothing is saved, whereas Excel saves on close
        /// when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            wb.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook wb;

        internal Sheets(XLWorkbook wb)
        {
            this.wb = wb;
        }

        // 1-based, as in Excel
        public Worksheet this[object Index] { get { return new Worksheet(wb.Worksheet((int)Index)); } }
    }

    public class _Worksheet
    {
        protected readonly IXLWorksheet ws;

        internal _Worksheet(IXLWorksheet ws)
        {
            this.ws = ws;
        }

        public string Name { get { return ws.Name; } set { ws.Name = value; } }
        public Range Cells { get { return new Range(ws, null); } }
        public Shapes Shapes { get { return new Shapes(ws); } }

        // Makes this the one selected and active sheet.
        public void Select(object Replace)
        {
            foreach (IXLWorksheet other in ws.Workbook.Worksheets)
            {
                other.TabSelected = false;
            }
            ws.SetTabSelected().SetTabActive();
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(IXLWorksheet ws) : base(ws)
        {
        }
    }

    public class Range
    {
        private readonly IXLWorksheet ws;
        private readonly IXLCell cell;

        internal Range(IXLWorksheet ws, IXLCell cell)
        {
            this.ws = ws;
            this.cell = cell;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(ws, ws.Cell((int)RowIndex, (int)ColumnIndex)); }
            set { ws.Cell((int)RowIndex, (int)ColumnIndex).Value = value; }
        }

        // An empty cell reads as null, as in Excel.
        public object Value2 { get { return cell.IsEmpty() ? null : cell.Value; } }
    }

    public class Shapes
    {
        private readonly IXLWorksheet ws;

        internal Shapes(IXLWorksheet ws)
        {
            this.ws = ws;
        }

        public void AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument,
            float Left, float Top, float Width, float Height)
        {
            ws.AddPicture(Filename).MoveTo((int)Left, (int)Top).WithSize((int)Width, (int)Height);
        }
    }
}
