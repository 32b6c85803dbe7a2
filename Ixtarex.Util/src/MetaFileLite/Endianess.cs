namespace Ixtarex.Util.MetaFileLite {
    //Enums used by the MetaFileReaders
    public enum Endianess {
        /// <summary>
        /// Byte order used when reading multi-byte values.
        /// </summary>
        Little,
        Big,
    };
}
