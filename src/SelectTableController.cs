/*
 * The table of entries on the selection screen: one cell, cloned from the cell prefab, per entry,
 * laid out in rows of columns cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectTableController : MonoBehaviour {
    [SerializeField]
    private SelectTableCell cellPrefab;

    public int columns = 4;
    public float cellWidth = 120f;
    public float cellHeight = 120f;

    private List<SelectTableCell> cells = new List<SelectTableCell>();

    /// <summary>
    /// Fits a row of columns cells into the width of the screen, which the slide panel spans.
    /// </summary>
    public void CalculateTableWidth() {
        cellWidth = (float)Screen.width / columns;
    }

    public void AddCells(SelectionTab tab, List<Definition> defs, SelectTableCell.ClickCellHandler clickHandler) {
        foreach (SelectTableCell cell in cells) {
            Destroy(cell.gameObject);
        }
        cells.Clear();
        for (int i = 0; i < defs.Count; i++) {
            SelectTableCell cell = (SelectTableCell)Instantiate(cellPrefab);
            cell.gameObject.SetActive(true);
            cell.transform.parent = transform;
            cell.transform.localPosition = new Vector3(i % columns * cellWidth, -(i / columns) * cellHeight, 0f);
            cell.SetupCell(tab, defs[i], clickHandler);
            cells.Add(cell);
        }
    }

    public void LockAllCells() {
        foreach (SelectTableCell cell in cells) {
            cell.LockCell(true);
        }
    }

    public void UnlockAllUnselectedCells() {
        foreach (SelectTableCell cell in cells) {
            if (!cell.selectInSlot) {
                cell.LockCell(false);
            }
        }
    }

    /// <summary>
    /// Null when no cell shows the definition.
    /// </summary>
    public SelectTableCell FindCellWithDef(Definition def) {
        foreach (SelectTableCell cell in cells) {
            if (cell.Def == def) {
                return cell;
            }
        }
        return null;
    }
}
