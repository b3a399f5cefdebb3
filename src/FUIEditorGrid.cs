/*
 * Editor grid that places active children in name order, filling rows of _Columns cells left to
 * right and downwards, or a single row when _Columns is not positive. It then records the occupied
 * area in _Dimensions before handing over to the base layout. NameItems renames all children with
 * a two-digit index after the first child's name so that the name sort keeps their order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FUIEditorGrid : FUILayout
{
    public float _CellWidth;
    public float _CellHeight;
    public int _Columns;

    [ContextMenu("Name Items")]
    public void NameItems()
    {
        string name = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (name == null)
                name = child.name;
            child.name = string.Format("{0} {1:00}", name, i);
        }
    }

    [ContextMenu("Layout")]
    public override void Layout()
    {
        var objects = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            objects.Add(child);
        }

        // Sorting is by string, so "Item 10" sorts before "Item 9" unless names are zero-padded as
        // NameItems does.
        objects.Sort((x, y) => x.name.CompareTo(y.name));

        int currentIndex = 0;
        for (int i = 0; i < objects.Count; i++)
        {
            var child = objects[i];
            // Inactive children keep their position and take no cell.
            if (!child.gameObject.activeSelf)
                continue;

            if (_Columns > 0)
            {
                int row = currentIndex / _Columns;
                int column = currentIndex % _Columns;
                child.localPosition = new Vector3(_CellWidth * column, -_CellHeight * row, 0f);
            }
            else
                child.localPosition = new Vector3(_CellWidth * currentIndex, 0f, 0f);
            currentIndex++;
        }

        // Rows round up: 7 active children with 3 columns give 3 rows and a width of 3 cells,
        // while 2 children give 1 row and 2 cells; without columns the height is always one cell.
        float height = _CellHeight * (_Columns > 0 ? currentIndex / _Columns + (currentIndex > 0 && currentIndex % _Columns != 0 ? 1 : 0) : 1);
        _Dimensions = new Rect(0f,
            -height,
            _CellWidth * (_Columns > 0 && currentIndex >= _Columns ? _Columns : currentIndex),
            height);
        base.Layout();
    }
}
