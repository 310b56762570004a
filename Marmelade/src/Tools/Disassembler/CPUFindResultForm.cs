/*
 * Lists a disassembler's find results and moves that disassembler to the row the user selects. The
 * find dialog raises OnRefreshResults, which reloads the list from the dialog's last results,
 * selects the given instance and shows the window. Choosing a row passes that row's Position to
 * SetSelectedPos.
 */
using System;
using System.Windows.Forms;
using Marmelade;
using Marmelade.Tools.Disassembler.Dialog;
using BrightIdeasSoftware;

namespace Marmelade.Tools.Disassembler
{
    public partial class CPUFindResultForm : Marmelade.Tools.ToolForm
    {
        private CPUDisassemblerForm mDisasmForm;
        private FindDiag mFindDiag;

        public CPUFindResultForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, CPUDisassemblerForm _DisasmForm)
            :base( _ParentWindow, _StripMenu) {
            mFindDiag = _DisasmForm.GetFindDialog();
            mFindDiag.OnRefreshResults += RefreshResults;
            mDisasmForm = _DisasmForm;

            // The CPU's name is part of the layout key, so each CPU's results window is saved
            // separately.
            DockHandler.GetPersistStringCallback += SaveLayoutInfo;

            InitializeComponent();
            Text = "Find results for " + mDisasmForm.GetCPU().GetName();
        }

        string SaveLayoutInfo() {
            return ("CPUFindResult." + mDisasmForm.GetCPU().GetName());
        }

        public void LoadLayoutInfo(string _sLayoutData) {


        }

        public void RefreshResults(FindDiag.Instance _SelectInstance) {
            listFind.Objects = mFindDiag.GetLastResults();
            listFind.SelectedObject = _SelectInstance;
            ShowToolForm();
        }

        private void listFind_SelectedIndexChanged(object sender, EventArgs e) {
            if (listFind.SelectedObject == null) {
                return;
            }

            // Rows that are not a FindDiag.Instance are ignored.
            if (!(listFind.SelectedObject is FindDiag.Instance)) {
                return;
            }

            FindDiag.Instance inst = (FindDiag.Instance)listFind.SelectedObject;
            mDisasmForm.SetSelectedPos(inst.Position);

        }


    }
}
