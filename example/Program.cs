/*
 * Writes a title, a column of integers from the command line and their SUM formula into a sheet,
 * saves and closes the book, then reopens it and prints each cell and the formula. Every library
 * call reports failure as -1, and Check ends the process at the first failing step with its name.
 * A book must be opened before a sheet, and the book is closed before it is reopened for reading.
 */
using System;

namespace example
{
    class Program
    {
        //-1が返ったら呼び出し名を表示して終了
        static void Check(int ret, string name)
        {
            if (ret == -1)
            {
                Console.WriteLine(name + " failed");
                Environment.Exit(1);
            }
        }

        //使い方: FILE SHEET TITLE NUMBER...
        static unsafe int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: FILE SHEET TITLE NUMBER...");
                return 1;
            }
            // For args FILE SHEET TITLE 5 7, Length is 5: the numbers go to rows 2 and 3 (arg i
            // goes to row i-1), sumrow is 4 and fx becomes SUM(A2:A3).
            int sumrow = args.Length - 1;//数値は2行目から、その下にSUM
            var xl = new excelcs001.excelcs001();

            // The library takes char pointers, which stay valid only inside this fixed block, so
            // every call that passes a string stays in here.
            fixed (char* file = args[0], sheet = args[1], title = args[2], font = "Arial",
                   fx = "SUM(A2:A" + (sumrow - 1) + ")")
            {
                Check(xl.opnbook(file), "opnbook");
                Check(xl.opnsheet(sheet), "opnsheet");
                Check(xl.wcellstr(1, 1, title), "wcellstr");
                // Zero height and width keep the defaults; the font is white (255,255,255) on a
                // fill of 0,0,128.
                Check(xl.cellattr(1, 1, 0, 0, font, 14, 255, 255, 255, 0, 0, 128, 2, 2), "cellattr");
                // Arguments are first row, first column, last row, last column, so the title spans
                // A1:B1.
                Check(xl.cellmrg(1, 1, 1, 2), "cellmrg");
                for (int i = 3; i < args.Length; i++)
                {
                    Check(xl.wcellval(i - 1, 1, int.Parse(args[i])), "wcellval");
                }
                Check(xl.wcellfx(sumrow, 1, fx), "wcellfx");
                // Print area is A1:B{sumrow}; 9 and 2 give A4 landscape, and the margins are in
                // millimetres.
                Check(xl.setprint(1, 1, sumrow, 2, 9, 2, 20, 20, 15, 15, 10, 10), "setprint");
                Check(xl.savebook(file), "savebook");
                Check(xl.clssheet(), "clssheet");
                Check(xl.clsbook(), "clsbook");

                //保存したbookを開き直して読む
                Check(xl.opnbook(file), "opnbook");
                Check(xl.opnsheet(sheet), "opnsheet");
            }
            // Prints the title and the numbers, stopping above the sum row.
            for (int y = 1; y < sumrow; y++)
            {
                Console.WriteLine(xl.rcell(y, 1));
            }
            // The sum row shows its computed value, then the formula text.
            Console.WriteLine(xl.rcell(sumrow, 1) + " " + xl.rcellfx(sumrow, 1));
            Check(xl.clsbook(), "clsbook");
            return 0;
        }
    }
}
