/*
 * Tests drive the excelcs001 wrapper through pinned char pointers, save the book into a temporary
 * folder and check the result either by reopening it with the wrapper or by loading the file with
 * ClosedXML. xUnit builds a new instance for each test, so each test gets its own folder and
 * Dispose removes it. Calls are expected to return 0 on success, -1 on failure, and reads return
 * an empty string when they fail.
 */
using ClosedXML.Excel;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace excelcs001.Tests
{
    public unsafe class excelcs001Tests : IDisposable
    {
        //テスト毎の一時フォルダ
        private readonly string dir = Directory.CreateTempSubdirectory("excelcs001").FullName;

        public void Dispose()
        {
            // Recursive delete, since the folder still holds the saved books.
            Directory.Delete(dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(dir, name);
        }

        //bookとsheetを開く
        private static excelcs001 Open(string filename, string sheetname)
        {
            var book = new excelcs001();
            // The pointers are valid only inside this block, so both open calls must happen here.
            fixed (char* f = filename)
            fixed (char* s = sheetname)
            {
                // The first Open of a test runs on a path that does not exist yet, so opnbook must
                // succeed there as well.
                Assert.Equal(0, book.opnbook(f));
                Assert.Equal(0, book.opnsheet(s));
            }
            return book;
        }

        //保存してbookを閉める
        private static void SaveAndClose(excelcs001 book, string filename)
        {
            fixed (char* f = filename)
            {
                Assert.Equal(0, book.savebook(f));
            }
            Assert.Equal(0, book.clsbook());
        }

        //保存されたsheetをClosedXMLで開く
        private static IXLWorksheet Reopen(string filename)
        {
            // Always reads Sheet1, so tests using this must open that sheet name.
            return new XLWorkbook(filename).Worksheet("Sheet1");
        }

        [Fact]
        public void OpnbookCreatesThenOpensTheSavedBook()
        {
            string file = PathOf("book.xlsx");
            var book = Open(file, "Sheet1");
            fixed (char* s = "kept")
            {
                Assert.Equal(0, book.wcellstr(1, 1, s));
            }
            SaveAndClose(book, file);

            book = Open(file, "Sheet1");
            // A string written before saving must survive a close and a reopen.
            Assert.Equal("kept", book.rcell(1, 1));
        }

        [Fact]
        public void WrittenValuesStringsAndFormulasReadBack()
        {
            string file = PathOf("book.xlsx");
            var book = Open(file, "Sheet1");
            Assert.Equal(0, book.wcellval(1, 1, 3));
            fixed (char* s = "abc")
            fixed (char* fx = "A1*2")
            {
                Assert.Equal(0, book.wcellstr(1, 2, s));
                Assert.Equal(0, book.wcellfx(1, 3, fx));
            }
            SaveAndClose(book, file);

            book = Open(file, "Sheet1");
            // Numbers read back as text; A1*2 with A1 = 3 reads as the value "6", while rcellfx
            // returns the formula without an equals sign.
            Assert.Equal("3", book.rcell(1, 1));
            Assert.Equal("abc", book.rcell(1, 2));
            Assert.Equal("6", book.rcell(1, 3));
            Assert.Equal("A1*2", book.rcellfx(1, 3));
        }

        [Fact]
        public void CellattrSetsGivenAttributesAndKeepsDefaults()
        {
            string file = PathOf("book.xlsx");
            var book = Open(file, "Sheet1");
            fixed (char* font = "Arial")
            fixed (char* empty = "")
            {
                // Order is row, column, height, width, font, size, font RGB, fill RGB, vertical,
                // horizontal; codes 1 and 3 map to Top and Right, checked below.
                Assert.Equal(0, book.cellattr(2, 2, 30, 20, font, 14, 255, 0, 0, 0, 0, 255, 1, 3));
                // Zero, the empty string and -1 stand for leave unchanged.
                Assert.Equal(0, book.cellattr(4, 4, 0, 0, empty, 0, -1, -1, -1, -1, -1, -1, 0, 0));
            }
            SaveAndClose(book, file);

            var ws = Reopen(file);
            var style = ws.Cell(2, 2).Style;
            Assert.Equal(30, ws.Row(2).Height);
            Assert.Equal(20, ws.Column(2).Width);
            Assert.Equal("Arial", style.Font.FontName);
            Assert.Equal(14, style.Font.FontSize);
            Assert.Equal(XLColor.FromArgb(255, 0, 0), style.Font.FontColor);
            Assert.Equal(XLColor.FromArgb(0, 0, 255), style.Fill.BackgroundColor);
            Assert.Equal(XLAlignmentVerticalValues.Top, style.Alignment.Vertical);
            Assert.Equal(XLAlignmentHorizontalValues.Right, style.Alignment.Horizontal);

            //0,空文字,-1を渡したセルは何も指定していないセルと同じ
            Assert.Equal(ws.Row(5).Height, ws.Row(4).Height);
            Assert.Equal(ws.Column(5).Width, ws.Column(4).Width);
            // E5 is never touched, so it serves as the default style to compare D4 with.
            var plain = ws.Cell(5, 5).Style;
            style = ws.Cell(4, 4).Style;
            Assert.Equal(plain.Font.FontName, style.Font.FontName);
            Assert.Equal(plain.Font.FontSize, style.Font.FontSize);
            Assert.Equal(plain.Font.FontColor, style.Font.FontColor);
            Assert.Equal(plain.Fill.BackgroundColor, style.Fill.BackgroundColor);
            Assert.Equal(plain.Alignment.Vertical, style.Alignment.Vertical);
            Assert.Equal(plain.Alignment.Horizontal, style.Alignment.Horizontal);
        }

        [Fact]
        public void CellmrgMergesTheRange()
        {
            string file = PathOf("book.xlsx");
            var book = Open(file, "Sheet1");
            Assert.Equal(0, book.cellmrg(2, 1, 3, 2));
            SaveAndClose(book, file);

            // Arguments (2,1,3,2) are first row, first column, last row, last column, giving
            // A2:B3.
            Assert.Equal("A2:B3", Reopen(file).MergedRanges.Single().RangeAddress.ToString());
        }

        [Fact]
        public void SetprintSetsAreaPaperOrientationAndMargins()
        {
            string file = PathOf("book.xlsx");
            var book = Open(file, "Sheet1");
            // Area (1,1,3,2) is A1:B3, 9 is A4 and 2 is landscape; margins 20,25,15,10,5,8 are
            // millimetres for top, bottom, left, right, header and footer.
            Assert.Equal(0, book.setprint(1, 1, 3, 2, 9, 2, 20, 25, 15, 10, 5, 8));
            SaveAndClose(book, file);

            var page = Reopen(file).PageSetup;
            Assert.Equal("A1:B3", page.PrintAreas.Single().RangeAddress.ToStringRelative());
            Assert.Equal(XLPaperSize.A4Paper, page.PaperSize);
            Assert.Equal(XLPageOrientation.Landscape, page.PageOrientation);
            // ClosedXML reports margins in inches, so 20 mm is 20/25.4 ≈ 0.787, compared to six
            // decimal places.
            Assert.Equal(20 / 25.4, page.Margins.Top, 6);
            Assert.Equal(25 / 25.4, page.Margins.Bottom, 6);
            Assert.Equal(15 / 25.4, page.Margins.Left, 6);
            Assert.Equal(10 / 25.4, page.Margins.Right, 6);
            Assert.Equal(5 / 25.4, page.Margins.Header, 6);
            Assert.Equal(8 / 25.4, page.Margins.Footer, 6);
        }

        [Fact]
        public void ClssheetAndClsbookCloseOnce()
        {
            var book = Open(PathOf("book.xlsx"), "Sheet1");
            Assert.Equal(0, book.clssheet());
            Assert.Equal(0, book.clsbook());
            // A second clsbook on an already closed book must fail.
            Assert.Equal(-1, book.clsbook());
        }

        [Fact]
        public void FailingCallsReturnMinusOneOrEmpty()
        {
            string notxlsx = PathOf("text.xlsx");
            // The name ends in .xlsx but the content is plain text, so opening must fail.
            File.WriteAllText(notxlsx, "not a book");
            var book = new excelcs001();
            fixed (char* f = notxlsx)
            {
                Assert.Equal(-1, book.opnbook(f));
            }

            book = Open(PathOf("book.xlsx"), "Sheet1");
            // Row 0 lies outside the sheet: reads give an empty string and writes give -1.
            Assert.Equal("", book.rcell(0, 1));
            Assert.Equal("", book.rcellfx(0, 1));
            Assert.Equal(-1, book.wcellval(0, 1, 1));
            fixed (char* f = PathOf("book.txt"))
            {
                // Saving under a .txt name must fail.
                Assert.Equal(-1, book.savebook(f));
            }
        }
    }
}
