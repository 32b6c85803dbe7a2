using System;
using System.Collections.Generic;
using System.IO;

namespace Game
{
    /// <summary>
    /// A binary file written in named sections: each section starts and ends with its name.
    /// </summary>
    public class OutFile : IDisposable
    {
        private readonly BinaryWriter writer;

        public OutFile(string path)
        {
            writer = new BinaryWriter(File.Create(path));
        }

        public void StartSection(string name)
        {
            writer.Write(name);
        }

        public void EndSection(string name)
        {
            writer.Write(name);
        }

        public void Write(VertexFormat format)
        {
            writer.Write((int)format);
        }

        public void Write(string text)
        {
            writer.Write(text);
        }

        public void Write(uint value)
        {
            writer.Write(value);
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Reads a file written by OutFile, given as a file:// address. Buffers filled by Read in a
    /// section are handed back to their surfaces when the section ends.
    /// </summary>
    public class InFile : IDisposable
    {
        private readonly BinaryReader reader;
        private readonly List<byte[]> filled = new List<byte[]>();

        public InFile(string address)
        {
            reader = new BinaryReader(File.OpenRead(new Uri(address).LocalPath));
        }

        public int ReadInt()
        {
            return reader.ReadInt32();
        }

        public void StartSection(string name)
        {
            reader.ReadString();
        }

        public void EndSection(string name)
        {
            reader.ReadString();
            foreach (byte[] buffer in filled)
                SurfaceData.Apply(buffer);
            filled.Clear();
        }

        public VertexFormat ReadVertexFormat()
        {
            return (VertexFormat)reader.ReadInt32();
        }

        public void Read(byte[] buffer, int offset, int count)
        {
            reader.Read(buffer, offset, count);
            if (!filled.Contains(buffer))
                filled.Add(buffer);
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
