// Stand-in for the instrument's host program: its table editor for element rows (IArrayEditEntryHandler).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.Utility;

namespace GpsaHost
{
    // A modal grid: one line per row, separator rows read-only, data rows with one or two value
    // columns. An edited cell is parsed by its element and applied through the row's command.
    class TableEditor : IArrayEditEntryHandler
    {
        public void EditList(string title, List<CdfListElementGroup> rows, SessionId session, bool newTable, string itemName)
        {
            if (newTable)
            {
                foreach (CdfListElementGroup r in rows)
                    if (r.tableGroupCommandAction != null) r.tableGroupCommandAction.Execute(session);
            }
            using (var form = new Form { Text = title + " (" + itemName + ")", ClientSize = new Size(520, 420), StartPosition = FormStartPosition.CenterParent })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
                grid.Columns.Add("label", "");
                grid.Columns.Add("v0", "");
                grid.Columns.Add("v1", "");
                grid.Columns[0].ReadOnly = true;
                grid.Columns[0].Width = 160;
                grid.Columns[1].Width = 160;
                grid.Columns[2].Width = 160;
                var shown = new List<CdfListElementGroup>();
                bool addRowShown = false;
                foreach (CdfListElementGroup r in rows)
                {
                    bool isData = r.numberOfDataColumns > 1;
                    if (isData && !r.bLineIsEnabled)
                    {
                        if (addRowShown) continue;  // one empty line to add an entry
                        addRowShown = true;
                    }
                    shown.Add(r);
                    grid.Rows.Add();
                }
                Action refresh = () =>
                {
                    for (int i = 0; i < shown.Count; i++)
                    {
                        CdfListElementGroup r = shown[i];
                        DataGridViewRow row = grid.Rows[i];
                        bool enabled = r.IsEnabled == null || r.IsEnabled();
                        if (r.numberOfDataColumns > 1)
                        {
                            row.Cells[0].Value = (rows.IndexOf(r) - r.dataTableOffset + 1).ToString();
                            row.Cells[1].Value = r.bLineIsEnabled ? r.doubleDataElement2[0]?.FormatValue() : "";
                            row.Cells[2].Value = r.bLineIsEnabled ? r.doubleDataElement2[1]?.FormatValue() : "";
                        }
                        else
                        {
                            row.Cells[0].Value = r.label ?? "";
                            row.Cells[1].Value = r.bIsLineSeparator ? r.label2[0] : Element(r, 0)?.FormatValue();
                            row.Cells[2].Value = r.bIsLineSeparator ? r.label2[1] : "";
                            row.Cells[1].ReadOnly = r.bIsLineSeparator || Element(r, 0) == null || !enabled;
                            row.Cells[2].ReadOnly = true;
                        }
                        if (r.bIsLineSeparator) row.DefaultCellStyle.BackColor = Color.Gainsboro;
                    }
                };
                refresh();
                grid.CellEndEdit += (s, e) =>
                {
                    CdfListElementGroup r = shown[e.RowIndex];
                    int col = e.ColumnIndex - 1;
                    DataElement element = Element(r, col);
                    if (element == null) return;
                    string text = Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    object old = element.ObjectValue;
                    try
                    {
                        element.ParseValue(text);
                        object value = element.ObjectValue;
                        GroupCommandUIAction action = r.numberOfDataColumns > 1 ? r.commandUIAction2[col] : r.commandUIAction;
                        if (action != null)
                        {
                            element.ObjectValue = old;
                            action.Execute(session, new[] { element }, value);
                        }
                        r.bLineIsEnabled = true;
                    }
                    catch (FormatException)
                    {
                        element.ObjectValue = old;
                    }
                    grid.BeginInvoke(refresh);
                };
                var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(grid);
                form.Controls.Add(close);
                form.AcceptButton = close;
                form.ShowDialog(Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
            }
        }

        static DataElement Element(CdfListElementGroup r, int column)
        {
            if (r.numberOfDataColumns > 1) return column >= 0 && column < 2 ? r.doubleDataElement2[column] : null;
            if (column != 0) return null;
            if (r.doubleDataElement != null) return r.doubleDataElement;
            if (r.enumDataElement != null) return r.enumDataElement;
            return r.stringDataElement;
        }
    }
}
