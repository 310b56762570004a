/*
 * Keeps a registry of named commands, each a parameterless delegate, and a separate table that
 * binds keys to those commands so a key press can run one. Add stores each entry in the name
 * table, and SetKey places the same entry object in the key table, so both lookups reach one
 * shared CommandData. ExecuteCommandByKey looks a key up in the key table and invokes the bound
 * delegate when there is one. Add leaves every key unbound: callers bind keys, including a
 * command's DefaultKey, only through SetKey.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Marmelade
{
    /*
     * コマンドを管理するクラス
     */
    public class CommandManager
    {

        /// <summary>
        /// One registered command; the name table and the key table hold references to the same
        /// instance.
        /// </summary>
        public class CommandData
        {

            public string Name;                                             // コマンド名
            public Command Exec;                                            // 実行する処理
            public Keys Key;                                                // 現在設定してあるホットキー
            public Keys DefaultKey;                                         // デフォルトのホットキー

        };

        public delegate void Command();                                     // コマンド実行のデリゲート

        /// <summary>
        /// Several keys may point at one entry, and a key can map to null when SetKey was given an
        /// unknown name.
        /// </summary>
        private Dictionary<Keys, CommandData> mHotKeyCommands;              // ホットキーで実行されるコマンドのリスト
        private Dictionary<string, CommandData> mCommands;                  // 全てのコマンドのリスト

        /*
         * コンストラクタ
         */
        public CommandManager()
        {

            mHotKeyCommands = new Dictionary<Keys, CommandData>();
            mCommands = new Dictionary<string, CommandData>();

        }

        /*
         * コマンドを登録する
         *  _sName:         コマンド名
         *  _Command:       実行する処理(デリゲート)
         */
        public CommandData Add(string _sName, Command _Command)
        {

            return Add(_sName, _Command, Keys.None);

        }

        /*
         * コマンドを登録する(ホットキー指定可能)
         *  _sName:         コマンド名
         *  _Command:       実行する処理(デリゲート)
         *  _DefaultKey:    デフォルトのホットキー
         */
        public CommandData Add(string _sName, Command _Command, Keys _DefaultKey)
        {

            // Looking the name up first makes a repeated Add return the existing entry, where
            // mCommands.Add alone would throw on the duplicate key.
            CommandData cData = FindByName(_sName);

            if (cData == null)
            {

                cData = new CommandData();

                cData.Name = _sName;
                cData.Exec = _Command;
                cData.Key = Keys.None;
                cData.DefaultKey = _DefaultKey;

                mCommands.Add(_sName, cData);

                return cData;

            }

            // For a duplicate name the new delegate and default key are ignored.
            return cData;

        }

        /*
         * コマンドを検索する
         *  _sName:         コマンド名
         *  戻り値          コマンド情報へのポインタ
         */
        public CommandData FindByName(string _sName)
        {

            CommandData cCommand = null;

            if (mCommands.TryGetValue(_sName, out cCommand))
            {

                return cCommand;

            }

            return null;

        }

        /*
         * ホットキーからコマンドを検索する
         *  _Key:           ホットキー
         *  戻り値          コマンド情報へのポインタ
         */
        public CommandData FindByKey(Keys _Key)
        {

            CommandData cCommand = null;

            if (mHotKeyCommands.TryGetValue(_Key, out cCommand))
            {

                return cCommand;

            }

            return null;
        
        }

        /*
         * ホットキーを設定する
         *  _Key:           ホットキー
         *  _sName:         コマンド名
         */
        public void SetKey(Keys _Key, string _sName)
        {
            // An unknown name stores null for the key, which ExecuteCommandByKey then treats as
            // unbound and returns false.
            SetKey(_Key, FindByName(_sName));
        }

        /*
         * ホットキーを設定する
         *  _Key:           ホットキー
         *  _Data:          コマンド情報へのポインタ
         */
        public void SetKey(Keys _Key, CommandData _Data)
        {

            // The indexer replaces any earlier binding of this key; SetKey does not write
            // CommandData.Key.
            mHotKeyCommands[_Key] = _Data;

        }

        /*
         * 登録されているコマンドの数を取得する
         *  戻り値          コマンドの数
         */
        public int GetCommandCount()
        {
            return mCommands.Count;
        }

        /*
         * インデックスからコマンドを取得する
         *  _iIndex:        登録されているコマンドのインデックス
         *  戻り値          コマンド情報へのポインタ
         */
        public CommandData GetCommand(int _iIndex)
        {
            // The index counts positions in the name table's Values enumeration; each call walks
            // from the start, and an index outside 0 to count minus one throws.
            return mCommands.Values.ElementAt(_iIndex);
        }

        /*
         * ホットキーに対応したコマンドを実行する
         */
        public bool ExecuteCommandByKey(Keys _KeyData)
        {

            CommandData cCommand = null;

            if (mHotKeyCommands.TryGetValue(_KeyData, out cCommand))
            {

                if (cCommand != null && cCommand.Exec != null)
                {

                    cCommand.Exec();

                    return true;

                }
            }

            return false;

        }

    }
}
