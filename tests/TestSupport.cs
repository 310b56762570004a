using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// What the UI tests share: ROMs written to temp files, a main window with a game open, calls
	/// of a form's private handlers, and answering a modal window.
	/// </summary>
	static class TestSupport
	{
		public const int SNES = 0;
		public const int MEGADRIVE = 1;

		/// <summary>
		/// A ROM of _iSize bytes counting up (byte i = i &amp; 0xFF), with _Patch written at _iPatchAt.
		/// </summary>
		public static string WriteRom(string _sExt, int _iSize, int _iPatchAt = 0, params byte[] _Patch)
		{
			byte[] data = new byte[_iSize];
			for (int i = 0; i < _iSize; i++)
				data[i] = (byte)i;
			Array.Copy(_Patch, 0, data, _iPatchAt, _Patch.Length);
			string sDir = Path.Combine(Path.GetTempPath(), "marmelade-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sDir);
			string sFile = Path.Combine(sDir, "game" + _sExt);
			File.WriteAllBytes(sFile, data);
			return sFile;
		}

		/// <summary>
		/// A shown main window with the ROM open on the console at that index of ConsoleMgr.Consoles.
		/// </summary>
		public static MainForm OpenGame(int _iConsole, string _sRom)
		{
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			Assert.True(form.OpenGame(ConsoleMgr.Consoles[_iConsole], _sRom));
			Application.DoEvents();
			return form;
		}

		public static void Close(MainForm _Form)
		{
			_Form.Close();
			_Form.Dispose();
			Application.DoEvents();
		}

		/// <summary>
		/// Calls a private method (an event handler, say) of an object.
		/// </summary>
		public static object Call(object _Target, string _sMethod, params object[] _Args)
		{
			MethodInfo method = _Target.GetType().GetMethod(_sMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			Assert.NotNull(method);
			try
			{
				return method.Invoke(_Target, _Args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Reads a private field of an object.
		/// </summary>
		public static T Field<T>(object _Target, string _sField)
		{
			for (Type type = _Target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(_sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(_Target);
			}
			throw new MissingFieldException(_Target.GetType().Name, _sField);
		}

		/// <summary>
		/// Runs _Open, which shows a modal window (a dialog or a message box) and waits for it;
		/// _OnShown gets each modal window that opens meanwhile and must close it (set
		/// DialogResult or call Close). Returns how many modal windows came up.
		/// </summary>
		public static int WhileModal(Action _Open, Action<Form> _OnShown)
		{
			HashSet<Form> before = new HashSet<Form>();
			foreach (Form f in Application.OpenForms)
				before.Add(f);

			int iCount = 0;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (!before.Contains(f) && f.Visible && f.Modal)
					{
						before.Add(f);
						iCount++;
						_OnShown(f);
						break;
					}
				}
			};
			timer.Start();
			try
			{
				_Open();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			return iCount;
		}
	}
}
