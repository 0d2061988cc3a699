// Small working replacement of the spreadsheet library XlsIO (not the real library), written from the app's calls: it writes a real .xlsx through ClosedXML.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        void SaveAs(Stream stream);
        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        /// <summary>Range["A1"] or Range["A1:B2"] gives that part of the sheet.</summary>
        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[string address] { get; }
        /// <summary>The first cell's value as text; setting stores text in every cell.</summary>
        string Text { get; set; }
        /// <summary>The first cell's value, a number or text; setting converts the value given.</summary>
        object Value2 { get; set; }
    }

    internal class Workbook : IWorkbook, IWorksheets
    {
        private readonly XLWorkbook _Book;
        private readonly List<Workbook> _Open;

        internal Workbook(XLWorkbook book, List<Workbook> open)
        {
            _Book = book;
            _Open = open;
        }

        public IWorksheets Worksheets => this;

        public IWorksheet this[int index] => new Worksheet(_Book.Worksheet(index + 1));

        public void SaveAs(Stream stream) => _Book.SaveAs(stream);

        public void Close()
        {
            _Book.Dispose();
            _Open.Remove(this);
        }
    }

    internal class Worksheet : IWorksheet, IRange
    {
        private readonly IXLWorksheet _Sheet;
        private readonly IXLRange _Range;

        internal Worksheet(IXLWorksheet sheet, IXLRange range = null)
        {
            _Sheet = sheet;
            _Range = range;
        }

        public IRange Range => this;

        public IRange this[string address] => new Worksheet(_Sheet, _Sheet.Range(address));

        public string Text
        {
            get => _Range.FirstCell().GetString();
            set => _Range.Value = value;
        }

        public object Value2
        {
            get => _Range.FirstCell().Value.IsNumber ? _Range.FirstCell().Value.GetNumber() : _Range.FirstCell().GetString();
            set => _Range.Value = XLCellValue.FromObject(value, CultureInfo.InvariantCulture);
        }
    }
}
