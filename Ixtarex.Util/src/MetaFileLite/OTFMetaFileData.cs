using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util.MetaFileLite;

namespace Ixtarex.Util.MetaFileLite {
    //Class returned by FontMetaFileReader giving the table sizes and look tables from a bin font.
    public class OTFMetaFileData : IFontMetaFile {
        //Property associated with size information in bin file
        public MetaFileHeader Header { get; private set; }

        public Dictionary<UInt16, List<CharRange>> LookupTables { get; private set; }

        /// <summary>
        /// This constructor leaves Header unset.
        /// </summary>
        public OTFMetaFileData(Dictionary<UInt16, List<CharRange>> result) {
            LookupTables = result;
        }

        public OTFMetaFileData(MetaFileHeader header, Dictionary<UInt16, List<CharRange>> ranges) {
            Header = header;
            LookupTables = ranges;
        }

        /// <summary>
        /// True when any lookup table has a range holding code.
        /// </summary>
        public bool IsCharInFont(char code) {
            return LookupTables.Values.Any(ranges => ranges.Any(range => range.CompareTo(code) == 0));
        }
    }
}
