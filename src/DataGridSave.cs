using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// A level as stored in its JSON file: the grid size and the colour of each cell, rows first.
    /// </summary>
    public class DataGridSave
    {
        public int lineCount;
        public int columnCount;
        public List<List<Color>> cellsColors;
    }
}
