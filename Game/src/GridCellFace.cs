using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A cell of the GridComponent, addressed by the cell coordinates that GridComponent.WorldToCell
    /// gives (the fraction kept).
    /// </summary>
    struct Cell
    {
        public readonly Vector2 Coordinates;

        public Cell(Vector2 coordinates)
        {
            Coordinates = coordinates;
        }
    }

    /// <summary>
    /// Where on a cell a grid value is read.
    /// </summary>
    enum CellEdge
    {
        Center,
    }

    /// <summary>
    /// A point of a cell (its centre or an edge) at which GridComponent.GetValue reads the grid.
    /// </summary>
    struct CellFace
    {
        public readonly Cell Cell;
        public readonly CellEdge Edge;

        public CellFace(Vector2 cell, CellEdge edge)
        {
            Cell = new Cell(cell);
            Edge = edge;
        }
    }
}
