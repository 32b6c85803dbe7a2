using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util.MetaFileLite;

namespace Ixtarex.Util.MetaFileLite {
    //Class returned by FontMetaFileReader giving the table sizes and look tables from a bin font.
    public class TTFMetaFileData : IFontMetaFile {
        //Property associated with size information in bin file
        MetaFileHeader _Header;
        /// <summary>
        /// The header can be set and read back through this class.
        /// </summary>
        public MetaFileHeader Header {
            set { _Header = value; }
            get { return _Header; }
        }

        public Dictionary<UInt16, List<CharRange>> LookupTables { get; private set; }

        public TTFMetaFileData(MetaFileHeader header, Dictionary<UInt16, List<CharRange>> lookupTables) {
            Header = header;
            LookupTables = lookupTables;
        }

        /// <summary>
        /// This constructor leaves the header unset.
        /// </summary>
        public TTFMetaFileData(Dictionary<UInt16, List<CharRange>> lookupTables) {
            LookupTables = lookupTables;
        }

        /// <summary>
        /// True when any lookup table has a range holding code.
        /// </summary>
        public bool IsCharInFont(char code) {
            return LookupTables.Values.Any(ranges => ranges.Any(range => range.CompareTo(code) == 0));
        }
    }
}
