// Stand-in for FastWpfGrid: plain cell and block implementations.
using System.Collections.Generic;
using System.Linq;

namespace FastWpfGrid
{
    public class FastGridCellImpl : IFastGridCell
    {
        private readonly List<FastGridBlockImpl> blocks = new List<FastGridBlockImpl>();

        /// <summary>Replaces the cell's blocks.</summary>
        public IEnumerable<FastGridBlockImpl> SetBlocks
        {
            set
            {
                blocks.Clear();
                blocks.AddRange(value ?? Enumerable.Empty<FastGridBlockImpl>());
            }
        }

        public int BlockCount
        {
            get { return blocks.Count; }
        }

        public IFastGridCellBlock GetBlock(int blockIndex)
        {
            return blocks[blockIndex];
        }

        public string ToolTipText { get; set; }

        public TooltipVisibilityMode ToolTipVisibility { get; set; }
    }

    /// <summary>
    /// Unlike FastWpfGrid's block, this stub holds no text, so a Text block here carries no text.
    /// </summary>
    public class FastGridBlockImpl : IFastGridCellBlock
    {
        public FastGridBlockType BlockType { get; set; }

        public string ImageSource { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }
    }
}
