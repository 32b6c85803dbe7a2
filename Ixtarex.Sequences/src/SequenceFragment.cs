/*
 * Holds blocks and links separately from any Sequence. The second constructor copies the given
 * sequences into new lists, so later changes to the sources don't show here.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    public class SequenceFragment
    {
        List<Block> blocks;
        List<Link> links;

        public SequenceFragment()
        {
            blocks = new List<Block>();
            links = new List<Link>();
        }
		
		public SequenceFragment(IEnumerable<Block> blocks, IEnumerable<Link> links)
		{
			this.blocks = new List<Block>(blocks);
			this.links = new List<Link>(links);
		}
		
        public void RemoveDanglingLinks()
        {
        }

        public void RemoveBlocks(IEnumerable<Block> blocksToRemove)
        {
            // Only blocks are removed; links that touch them stay in links. blocksToRemove is
            // enumerated again for each block checked.
            blocks.RemoveAll(b => blocksToRemove.Contains(b));
        }

        public IEnumerable<Block> Blocks
        {
            get { return blocks; }
        }

        public IEnumerable<Link> Links
        {
            get { return links; }
        }
    }
}
