using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using GalviDex.Base;

namespace GalviDex.Controls {
    /// <summary>
    /// A read-only grid of the rows of a query, one row selectable at a time, identified by the
    /// column ValueMember names.
    /// </summary>
    public class WTDataBoundDataGridViewBase : DataGridView {
        /// <summary>
        /// Loading slower than this raises LowPerformanceDetected.
        /// </summary>
        private const long LowPerformanceMilliseconds = 2000;
        private DataView _view;
        private bool _suspended;

        public WTDataBoundDataGridViewBase() {
            ReadOnly = true;
            AllowUserToAddRows = AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
        }

        public event EventHandler LowPerformanceDetected;
        public event EventHandler CounterChanged;

        /// <summary>
        /// The query whose rows LoadData shows.
        /// </summary>
        public string SQL { get; set; }
        public string ValueMember { get; set; }
        /// <summary>
        /// Filter() shows only the rows matching this DataView.RowFilter expression.
        /// </summary>
        public string RowFilter { get; set; }
        /// <summary>
        /// The number of rows shown.
        /// </summary>
        public int Counter { get; private set; }

        public object SelectedValue {
            get { return SelectedRows.Count == 0 ? null : ((DataRowView)SelectedRows[0].DataBoundItem)[ValueMember]; }
            set {
                ClearSelection();
                foreach (DataGridViewRow row in Rows) {
                    if (Equals(((DataRowView)row.DataBoundItem)[ValueMember], value)) {
                        SelectRow(row.Index);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// While suspended, LoadData and Filter do nothing.
        /// </summary>
        public void SuspendDataOperations() {
            _suspended = true;
        }

        public void ResumeDataOperations() {
            _suspended = false;
        }

        public void LoadData(WTDataProvider wtdp) {
            if (_suspended) return;
            Stopwatch watch = Stopwatch.StartNew();
            _view = wtdp.OpenDataTable(SQL).DefaultView;
            DataSource = _view;
            SetCounter();
            if (watch.ElapsedMilliseconds > LowPerformanceMilliseconds && LowPerformanceDetected != null)
                LowPerformanceDetected(this, EventArgs.Empty);
        }

        public void Filter() {
            if (_suspended || _view == null) return;
            _view.RowFilter = RowFilter;
            SetCounter();
        }

        private void SetCounter() {
            if (Counter == _view.Count) return;
            Counter = _view.Count;
            if (CounterChanged != null) CounterChanged(this, EventArgs.Empty);
        }

        public bool IsItemSelected() {
            return SelectedRows.Count > 0;
        }

        public void goNext() {
            if (CurrentRow != null) SelectRow(CurrentRow.Index + 1);
        }

        public void goPrev() {
            if (CurrentRow != null) SelectRow(CurrentRow.Index - 1);
        }

        /// <summary>
        /// Makes the row current and selected; an index outside the rows changes nothing.
        /// </summary>
        private void SelectRow(int index) {
            if (index < 0 || index >= Rows.Count) return;
            CurrentCell = Rows[index].Cells[CurrentCell == null ? 0 : CurrentCell.ColumnIndex];
            Rows[index].Selected = true;
        }

        /// <summary>
        /// Scrolls the current row into view.
        /// </summary>
        public void DisplayCurrentCell() {
            if (CurrentRow != null) FirstDisplayedScrollingRowIndex = CurrentRow.Index;
        }
    }
}
