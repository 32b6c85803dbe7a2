namespace Ixtarex.Util.MetaFileLite {
    //Enums used by the MetaFileReaders
    public enum Endianness {
        /// <summary>
        /// Byte order used when reading multi-byte values.
        /// </summary>
        Little,
        Big,
    };
}
