// Small working replacement of the spreadsheet library XlsIO (not the real library), written from the app's calls: it writes a real .xlsx through ClosedXML.
using System;
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Excel2013
    }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create(int worksheetCount);
    }

    /// <summary>
    /// Entry point: Excel gives the application whose Workbooks creates workbooks. Dispose closes
    /// any workbook still open.
    /// </summary>
    public class ExcelEngine : IDisposable
    {
        private readonly Application _Application = new Application();

        public IApplication Excel => _Application;

        public void Dispose()
        {
            foreach (Workbook workbook in _Application.Open.ToArray())
                workbook.Close();
        }

        private class Application : IApplication, IWorkbooks
        {
            internal readonly List<Workbook> Open = new List<Workbook>();

            // Every version given is written as .xlsx, the format of Excel 2007 and later.
            public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2013;

            public IWorkbooks Workbooks => this;

            public IWorkbook Create(int worksheetCount)
            {
                var book = new XLWorkbook();
                for (int i = 1; i <= worksheetCount; i++)
                    book.AddWorksheet("Sheet" + i);
                var workbook = new Workbook(book, Open);
                Open.Add(workbook);
                return workbook;
            }
        }
    }
}
