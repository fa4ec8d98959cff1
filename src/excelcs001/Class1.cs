/*
 * Wraps ClosedXML so that callers passing null-terminated character pointers and integer codes can
 * open or create a workbook, choose or add a sheet, read and write cells, style and merge them,
 * set the print layout, save, and close. The workbook, worksheet and cell fields carry state
 * between calls. opnbook must succeed before opnsheet, and opnsheet before any cell or print
 * method, because those methods all act on the worksheet field. Most methods catch exceptions and
 * return -1, or 0 on success, while the read methods return an empty string on failure.
 */
using ClosedXML.Excel;
using System;
using System.IO;
using System.Text;

namespace excelcs001
{
    /// <summary>
    /// One instance holds at most one workbook and one current worksheet at a time, and every cell
    /// method works on that current worksheet.
    /// </summary>
    public class excelcs001
    {
        //workbookを保持する変数
        private XLWorkbook workbook;
        //worksheetを保持する変数
        private IXLWorksheet worksheet;
        //cellを保持する変数
        private IXLCell cell;

        //excelファイルを開く
        public unsafe int opnbook(char* str01) 
            //str01:excelファイル名
            //返り値（int型）：0正常
            //                 -1異常
        { 
            //unsafe ポインタ型使用の宣言
            //char* str01 ポインタ型、文字列

            string filename = new string(str01);//ポインタ型のままでは処理できないので、文字列型に変換
            
            //ファイルパスをチェックしLiabraryを呼ぶ
            try
            {
                // When the file is missing, an empty workbook is built in memory only. Nothing
                // reaches the disk until savebook, and the path is not kept, so savebook needs it
                // again.
                if (File.Exists(filename))//ファイルパスチェック
                {
                    //新しいインスタンスであることを保証する
                    workbook = new XLWorkbook(filename);//ファイルを開く
                }
                else
                {
                    //新しいインスタンスであることを保証する
                    workbook = new XLWorkbook();//新しいExcelファイル
                }
            }
            catch (Exception)
            {
                // If the constructor throws, for example on a file that is not a readable
                // workbook, the assignment never happens and the workbook field keeps its earlier
                // value.
                return -1;
            }

            //正常終了
            return 0;
        }

        //sheetを開く
        public unsafe int opnsheet(char* str01)
        //str01:worksheet名
        {
            // This method has no try block. opnbook must have succeeded first, and any exception
            // from Worksheets.Add, such as one for a rejected sheet name, reaches the caller
            // instead of becoming -1.
            string sheetname = new string(str01);//ポインタ型のままでは処理できないので、文字列型に変換

            //workbookにworksheetがあるかチェック
            if (!workbook.TryGetWorksheet(sheetname, out worksheet))
            {
                //なければ追加
                worksheet = workbook.Worksheets.Add(sheetname);
            }
            
            //worksheetが取得できたかチェック
            if (worksheet == null)
            {
                //worksheetが取得できなかったとき
                return -1;
            }
            
            //正常終了
            return 0;
        }

        //cellを読み取る
        public string rcell(int y1, int x1)
            //y1:行番号
            //x1:列番号
            //返り値：セルの値
        {
            try
            {
                // Rows and columns start at 1, so rcell(2, 3) reads cell C2 and returns its value
                // as text.
                return worksheet.Cell(y1, x1).GetString();
            }
            catch (Exception)
            {
                // An empty string is also returned when no sheet is open or the position is out of
                // range, so the caller cannot tell a failure from an empty cell.
                return "";
            }
        }

        //cellの式を読み取る
        public string rcellfx(int y1, int x1)
            //y1:行番号
            //x1:列番号
            //返り値：セルの式
        {
            try
            {
                // Returns the A1-style formula text of the cell; the catch below maps any failure
                // to an empty string.
                return worksheet.Cell(y1, x1).FormulaA1;
            }
            catch (Exception)
            {
                return "";
            }
        }

        //cellに値を数値で入力
        public int wcellval(int y1, int x1, int val01)
            //y1:セルの行番号
            //x1:セルの列番号
            //val01:入力値
        {
            try
            {
                // The cell field is only a working reference; each write or style call overwrites
                // it.
                cell = worksheet.Cell(y1, x1);
                // Assigning an int stores a number, so Excel treats the cell as numeric rather
                // than as text.
                cell.Value = val01;
            }
            catch (Exception)
            {
                return -1;
            }

            //正常終了
            return 0;
        }

        //cellに文字列で入力
        public unsafe int wcellstr(int y1, int x1, char* str01)
            //y1:セルの行番号
            //x1:セルの列番号
            //str01:入力値
        {
            //ポインタ型のままでは処理できないので、文字列型に変換
            string str = new string(str01);

            try
            {
                cell = worksheet.Cell(y1, x1);
                // The string is stored as a text value even when it looks like a number or a
                // formula.
                cell.Value = str;
            }
            catch (Exception)
            {
                return -1;
            }

            //正常終了
            return 0;
        }

        //cellに表記式で入力
        public unsafe int wcellfx(int y1, int x1, char* str01)
            //y1:セルの行番号
            //x1:セルの列番号
            //str01:入力値
        {
            //ポインタ型のままでは処理できないので、文字列型に変換
            string str = new string(str01);

            try
            {
                cell = worksheet.Cell(y1, x1);
                // The text is stored as a formula, so wcellfx(1, 4, "SUM(A1:C1)") puts the sum of
                // A1 to C1 into D1.
                cell.FormulaA1 = str;
            }
            catch (Exception)
            {
                return -1;
            }

            //正常終了
            return 0;
        }

        //cellの設定を変更する
        public unsafe int cellattr(int y1, int x1, 
                            int h1, int w1, char* font1, int size1, 
                            int r1, int g1, int b1, int r2, int g2, int b2, int valign, int halign
                        )
            //y1: 行番号
            //x1: 列番号
            //h1: 行の高さ
            //w1: 列の幅
            //font1: 文字のフォント名
            //size1: 文字のサイズ
            //r1 g1 b1: 文字色
            //r2 g2 b2: 背景色
            //valign: 縦位置 1:TOP 2:CENTER 3:BOTTOM
            //halign: 横位置 1:LEFT 2:CENTER 3:RIGHT
        {
            // 0, an empty font name and -1 colour parts mean leave unchanged. Steps run in order,
            // so if a later step throws, the earlier changes stay and -1 is returned.
            try
            {
                //指定するセルを決める
                cell = worksheet.Cell(y1, x1);

                //行の高さを指定
                if (h1 != 0)
                {
                    // Height and width apply to the whole row and the whole column, not only to
                    // this cell.
                    worksheet.Row(y1).Height = h1;
                }

                //列の幅を指定
                if (w1 != 0)
                {
                    worksheet.Column(x1).Width = w1;
                }

                //ポインタ型のままでは処理できないので、文字列型に変換
                string font = new string(font1);

                //セル内文字のフォントを指定
                if (font != "")
                {
                    // Passing an empty string skips the font change, for example to set only a
                    // colour.
                    cell.Style.Font.FontName = font;
                }

                //セル内文字のサイズを指定
                if (size1 != 0)
                {
                    cell.Style.Font.FontSize = size1;
                }

                //セル内文字の色を指定
                if (r1 != -1 && g1 != -1 && b1 != -1)
                {
                    // All three parts must be other than -1; cellattr(..., 255, 0, 0, -1, -1, -1,
                    // ...) sets red text and keeps the background.
                    cell.Style.Font.FontColor = XLColor.FromArgb(r1, g1, b1);
                }

                //セルの背景色を指定
                if (r2 != -1 && g2 != -1 && b2 != -1)
                {
                    cell.Style.Fill.BackgroundColor = XLColor.FromArgb(r2, g2, b2);
                }

                //セル内文字の縦位置指定
                if (valign == 1)
                {
                    // Values other than 1, 2 or 3, such as 0, leave the alignment as it is; the
                    // same holds for halign below.
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
                }
                else if (valign == 2)
                {
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                }
                else if (valign == 3)
                {
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                }

                //セル内文字の横位置指定
                if (halign == 1)
                {
                    cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                }
                else if (halign == 2)
                {
                    cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                }
                else if (halign == 3)
                {
                    cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                }
            }
            catch (Exception)
            {
                return -1;
            }

            //正常終了
            return 0;
        }

        //cellを結合する
        public int cellmrg(int y1, int x1, int y2, int x2)
            //y1: 行番号(起点)
            //x1: 列番号(起点)
            //y2: 行番号(終点)
            //x2: 列番号(終点)
        {
            // Any two corners work; cellmrg(1, 1, 2, 3) merges A1:C2 into one cell.
            try
            {
                //(y1,x1)から(y2,x2)の範囲を指定し、Merge()で結合
                worksheet.Range(y1, x1, y2, x2).Merge();
            }
            catch (Exception)
            {
                return -1;
            }

            //正常終了
            return 0;
        }

        //印刷範囲を設定
        public int setprint(int y1, int x1, int y2, int x2, 
            int size1, int orient1, int top1, int bottom1, int left1, int right1, int header1, int footer1)
            //y1: 行番号(起点)
            //x1: 列番号(起点)
            //y2: 行番号(終点)
            //x2: 列番号(終点)
            //size1: 用紙サイズ 8:A3 9:A4 12:B4 13:B5
            //orient1: 印刷向き 1:縦 2:横
            //top1,bottom1,left1,right1,header1,footer1: ミリ単位 (0～)1インチ=25.4mm
        {
            // PrintAreas.Add appends, so calling setprint again on the same sheet adds another
            // print area instead of replacing the first.
            try
            {
                //印刷範囲の指定(行列単位)
                worksheet.PageSetup.PrintAreas.Add(y1, x1, y2, x2);

                //用紙サイズの指定
                if (size1 == 8)
                {
                    worksheet.PageSetup.PaperSize = XLPaperSize.A3Paper;
                }

                // These are separate checks, and a code other than 8, 9, 12 or 13 leaves the paper
                // size unchanged.
                if (size1 == 9)
                {
                    worksheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                }

                if (size1 == 12)
                {
                    worksheet.PageSetup.PaperSize = XLPaperSize.B4Paper;
                }

                if (size1 == 13)
                {
                    worksheet.PageSetup.PaperSize = XLPaperSize.B5Paper;
                }

                //印刷向きの指定
                if (orient1 == 1)
                {
                    // An orientation code other than 1 or 2 keeps the current orientation.
                    worksheet.PageSetup.PageOrientation = XLPageOrientation.Portrait;//縦
                }
                else if (orient1 == 2)
                {
                    worksheet.PageSetup.PageOrientation = XLPageOrientation.Landscape;//横
                }

                //マージンの設定(ミリをインチに変換)値が大きくなるほど余白が広くなる
                worksheet.PageSetup.Margins.Top = top1 / 25.4;
                // Each margin is an int divided by the double 25.4, so there is no integer
                // truncation: 20 mm becomes about 0.787 inch, and 0 gives no margin.
                worksheet.PageSetup.Margins.Bottom = bottom1 / 25.4;
                worksheet.PageSetup.Margins.Left = left1 / 25.4;
                worksheet.PageSetup.Margins.Right = right1 / 25.4;
                worksheet.PageSetup.Margins.Header = header1 / 25.4;
                worksheet.PageSetup.Margins.Footer = footer1 / 25.4;
            }
            catch (Exception)
            {
                //失敗
                return -1;
            }

            //正常終了
            return 0;
        }

        //excelファイルを保存
        public unsafe int savebook(char* str01)
        //str01:エクセルファイルパス
        {
            string filename = new string(str01);//ポインタ型のままでは処理できないので、文字列型に変換

            try
            {
                // The path may differ from the one given to opnbook. The workbook stays open
                // afterwards, so further edits and saves are possible.
                workbook.SaveAs(filename);
            }
            catch (Exception)
            {
                return -1;
            }
            //正常終了
            return 0;
        }

        //sheetを閉める
        public int clssheet()
        {
            // Only the reference is dropped; the sheet and its edits remain in the workbook, and
            // cell methods return -1 until opnsheet is called again.
            try
            {
                //worksheetを保存せず閉じる
                worksheet = null;
            }
            catch (Exception)
            {
                return -1;
            }
            //正常終了
            return 0;
        }

        //bookを閉める
        public int clsbook()
        {
            try
            {
                //workbookを保存せず閉じる
                workbook.Dispose();
                // Unsaved edits are lost here. Setting the field to null makes later cell and save
                // calls return -1 until opnbook is called again.
                workbook = null;
            }
            catch (Exception)
            {
                return -1;
            }
            //正常終了
            return 0;
        }
    }
}
