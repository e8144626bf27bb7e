using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Pathfinding
{
    public class GridsGenerator : MonoBehaviour
    {
        private readonly List<GridGraph> _grids = new List<GridGraph>();

        /// <summary>
        /// Builds a grid from its saved text: a first line "width depth nodeSize", then one line per row of the
        /// grid (z), one character per node (x): '1' walkable, '0' blocked. The grid is centered on the position.
        /// </summary>
        public GridGraph GenerateGridFromSavedFile(TextAsset savedGrid, Vector3 position)
        {
            string[] lines = savedGrid.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] header = lines[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int width = int.Parse(header[0], CultureInfo.InvariantCulture);
            int depth = int.Parse(header[1], CultureInfo.InvariantCulture);
            float nodeSize = float.Parse(header[2], CultureInfo.InvariantCulture);

            var grid = new GridGraph();
            grid.SetDimensions(width, depth, nodeSize);
            for (int z = 0; z < depth && z + 1 < lines.Length; z++)
            {
                string row = lines[z + 1].Trim();
                for (int x = 0; x < width && x < row.Length; x++)
                {
                    grid.nodes[z * width + x].Walkable = row[x] == '1';
                }
            }

            grid.RelocateNodes(position, Quaternion.identity, nodeSize);
            _grids.Add(grid);

            return grid;
        }

        public void RemoveGrid(GridGraph grid)
        {
            _grids.Remove(grid);
        }
    }
}
