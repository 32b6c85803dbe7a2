using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ixtarex.Util.MetaFileLite {
    /// <summary>
    /// Reads the character map (cmap) of a TrueType or OpenType font: for each platform ID, the
    /// ranges of characters the font maps. Subtables of formats 4 and 12 are read; characters past
    /// U+FFFF are left out. Font files are big-endian.
    /// </summary>
    public class FontMetaFileReader {
        byte[] data;

        public FontMetaFileReader(Stream stream) {
            using (var memory = new MemoryStream()) {
                stream.CopyTo(memory);
                data = memory.ToArray();
            }
        }

        /// <summary>
        /// OTFMetaFileData for a CFF font (tag "OTTO"), TTFMetaFileData otherwise. The header
        /// holds the font revision from the head table and the format.
        /// </summary>
        public IFontMetaFile Read() {
            var format = ReadTag(0) == "OTTO" ? MetaFileFormats.OTF : MetaFileFormats.TTF;
            var header = new MetaFileHeader { Format = (ushort)format };
            var lookupTables = new Dictionary<ushort, List<CharRange>>();
            int numTables = ReadUInt16(4);

            for (int i = 0; i < numTables; i++) {
                var record = 12 + 16 * i;
                var offset = (int)ReadUInt32(record + 8);

                if (ReadTag(record) == "head")
                    header.Version = (int)ReadUInt32(offset + 4) / 65536f;
                else if (ReadTag(record) == "cmap")
                    ReadCharacterMap(offset, lookupTables);
            }

            if (format == MetaFileFormats.OTF)
                return new OTFMetaFileData(header, lookupTables);

            return new TTFMetaFileData(header, lookupTables);
        }

        void ReadCharacterMap(int cmap, Dictionary<ushort, List<CharRange>> lookupTables) {
            int numSubtables = ReadUInt16(cmap + 2);

            for (int i = 0; i < numSubtables; i++) {
                var record = cmap + 4 + 8 * i;
                var platformID = ReadUInt16(record);
                var subtable = cmap + (int)ReadUInt32(record + 4);
                List<CharRange> ranges;

                if (!lookupTables.TryGetValue(platformID, out ranges))
                    lookupTables[platformID] = ranges = new List<CharRange>();

                switch (ReadUInt16(subtable)) {
                    case 4:
                        // Segments: endCode[], a pad, startCode[]; the last segment ends at 0xFFFF
                        // and maps nothing.
                        int segCount = ReadUInt16(subtable + 6) / 2;
                        for (int s = 0; s < segCount; s++) {
                            var end = ReadUInt16(subtable + 14 + 2 * s);
                            var start = ReadUInt16(subtable + 16 + 2 * segCount + 2 * s);
                            if (start != 0xFFFF)
                                ranges.Add(new CharRange((char)start, (char)end));
                        }
                        break;

                    case 12:
                        // Groups of startCharCode, endCharCode, startGlyphID.
                        var numGroups = ReadUInt32(subtable + 12);
                        for (int g = 0; g < numGroups; g++) {
                            var start = ReadUInt32(subtable + 16 + 12 * g);
                            var end = Math.Min(ReadUInt32(subtable + 20 + 12 * g), 0xFFFF);
                            if (start <= end)
                                ranges.Add(new CharRange((char)start, (char)end));
                        }
                        break;
                }
            }
        }

        ushort ReadUInt16(int offset) {
            return BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(offset));
        }

        uint ReadUInt32(int offset) {
            return BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(offset));
        }

        string ReadTag(int offset) {
            return Encoding.ASCII.GetString(data, offset, 4);
        }
    }
}
