/*
 * Keeps a most-recent-first list of opened files, each with a console and emulator name, and
 * persists it as lines of the form console|emulator|path in Settings\LastFiles.txt beside the
 * executable. LastFiles loads the list on first use; Add reloads it from disk, moves a matching
 * entry to the front or inserts a new one there, then writes the whole list back. Loading keeps
 * only lines with three fields whose emulator ConsoleMgr.GetEmulator finds and whose file still
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Marmelade.Core;

namespace Marmelade.Settings
{
    /*
     * 最後に開いたファイルを保持しておくクラス
     */
    public class RecentFileMgr
    {
        public class ConsoleFile
        {

            public string Console;                  // コンソール名
            public string Emulator;                 // エミュレータ名
            public string File;                     // ファイル名

            /*
             * 引数付きのコンストラクタ
             *  _sConsole:      コンソール名
             *  _sEmulator:     エミュレータ名
             *  _sFile:         ファイル名
             */
            public ConsoleFile(string _sConsole, string _sEmulator, string _sFile)
            {

                Console = _sConsole;
                Emulator = _sEmulator;
                File = _sFile;

            }

        };

        /// <summary>
        /// Null until the first Load; after that Load always leaves an array, empty on any read or
        /// parse failure.
        /// </summary>
        private static RecentFileMgr.ConsoleFile[] mLastFiles;             // 最後に開いたファイルのリスト

        /*
         * 最後に開いたファイルのリスト(プロパティ)
         */
        public static RecentFileMgr.ConsoleFile[] LastFiles
        {
            get {
                if ( mLastFiles == null ) Load();
                return mLastFiles;
            }
        }

        /*
         * ファイルを追加する
         *  _sConsole:      コンソール名
         *  _sEmulator:     エミュレータ名
         *  _sFile:         ファイル名
         */
        public static void Add(string _sConsole, string _sEmulator, string _sFile)
        {

            Load();

            List<ConsoleFile> aFiles = new List<ConsoleFile>(mLastFiles);

            bool bFileNotFound = true;

            foreach (ConsoleFile cFile in aFiles)
            {

                // Entries match on console and path, ignoring case; the emulator is not compared,
                // so reopening a file with another emulator moves the old entry and keeps its old
                // emulator name.
                if (string.Compare(cFile.Console, _sConsole, true) == 0 &&
                    string.Compare(cFile.File, _sFile, true) == 0)
                {

                    aFiles.Remove(cFile);
                    aFiles.Insert(0, cFile);

                    bFileNotFound = false;
                    // The break is required: the list was just changed, and letting the foreach
                    // continue would throw InvalidOperationException.
                    break;

                }

            }

            if (bFileNotFound)
            {

                aFiles.Insert(0, new ConsoleFile(_sConsole, _sEmulator, _sFile));

            }

            mLastFiles = aFiles.ToArray();

            Save();

        }

        /*
         * 最後に開いたファイルを読み込む
         */
        private static void Load()
        {

            string sPath = Path.GetDirectoryName(Application.ExecutablePath) + @"\Settings\LastFiles.txt";

            try
            {

                string[] aLines = File.ReadAllLines(sPath);

                List<ConsoleFile> aFiles = new List<ConsoleFile>(20);

                for (int iIndex = 0; iIndex < aLines.Length; iIndex++)
                {

                    // A path containing '|' splits into more than three fields, so that line is
                    // dropped.
                    string[] aValues = aLines[iIndex].Split('|');

                    if (aValues.Length == 3 && ConsoleMgr.GetEmulator(aValues[0], aValues[1]) != null && File.Exists(aValues[2]))
                    {

                        aFiles.Add(new ConsoleFile(aValues[0], aValues[1], aValues[2]));
                    
                    }

                }

                mLastFiles = aFiles.ToArray();

            }
            catch (Exception)
            {

                // Any exception, including a missing file, leaves an empty list.
                mLastFiles = new ConsoleFile[0];

            }

        }

        /*
         * 最後に開いたファイルを保存する
         */
        private static void Save()
        {

            string sPath = Path.GetDirectoryName(Application.ExecutablePath) + @"\Settings\";

            // The directory is created outside the try, so a failure here reaches Add's caller,
            // while write failures below are swallowed and leave only the in-memory list updated.
            if (!Directory.Exists(sPath))
            {

                Directory.CreateDirectory(sPath);

            }

            try
            {

                string sFileName = sPath + "LastFiles.txt";

                StringBuilder cOut = new StringBuilder();

                foreach (ConsoleFile cFile in mLastFiles)
                {

                    cOut.Append(cFile.Console);
                    cOut.Append("|");
                    cOut.Append(cFile.Emulator);
                    cOut.Append("|");
                    cOut.AppendLine(cFile.File);

                }

                File.WriteAllText(sFileName, cOut.ToString());

            }
            catch (Exception)
            {
            }

        }

    }
}
