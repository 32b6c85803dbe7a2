/*
 * Keeps irradiance points in a grid of X–Z cells, one list per cell, with an optional global
 * point, and stores them in a Deflate-compressed binary file. AddCellPoint files a point under a
 * Key built from its position and the cell size, and setting CellSize or GlobalPoint rebuilds the
 * grid through Recell. Save writes a header, the global block when there is one, and 27 floats per
 * point, and Load reads that layout back into a new module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Ixtarex.Engine.Irradiance
{
    public partial class IrradianceModule
    {
        private float cellSize;
        private IrradiancePoint globalPoint;

        private const int Order = 3;
        private const int Channels = 3;

        struct Key : IEquatable<Key>
        {
            public int X;
            public int Z;

            /// <summary>
            /// Each axis is divided by the cell size and rounded down. For example, a cell size of
            /// 2 and X = 3.5, Z = -0.5 give X = floor(1.75) = 1 and Z = floor(-0.25) = -1, where
            /// truncation would give 0. Y plays no part.
            /// </summary>
            public Key(Vector3 position, float cellSize)
            {
                var ratio = 1.0f / cellSize;
                X = (int)System.Math.Floor(position.X * ratio);
                Z = (int)System.Math.Floor(position.Z * ratio);
            }

            public bool Equals(Key other)
            {
                return X == other.X && Z == other.Z;
            }
        }

        #region Version History
        /// <summary>
        /// Save writes this first in its header, and Load checks it first and throws on a mismatch.
        /// </summary>
        private static int fileCode = 1347244374;
        /// <summary>
        /// Marks the global point's block, and LoadCell0 reads that block only when this value
        /// comes next.
        /// </summary>
        private static int cell0Code = 1313689942;
        private static int version = 2;
        #endregion

        /// <summary>
        /// A cell's list exists only once a point has been added to it.
        /// </summary>
        private Dictionary<Key, List<IrradiancePoint>> cells = new Dictionary<Key, List<IrradiancePoint>>();

        public float CellSize { set { cellSize = value; Recell(); } }

        public void AddCellPoint(IrradiancePoint point)
        {
            List<IrradiancePoint> list;
            var key = new Key(point.Position, cellSize);
            if (!cells.TryGetValue(key, out list))
            {
                list = new List<IrradiancePoint>();
                cells[key] = list;
            }
            list.Add(point);
        }

        public IrradiancePoint GlobalPoint { get { return globalPoint; } set { globalPoint = value; Recell(); } }

        public void Save(string fileName)
        {
            // FileMode.Create replaces an existing file. The usings dispose the writer, the
            // compressor and the file in that order, also on the early return.
            using (var dataStream = new FileStream(fileName, FileMode.Create))
            {
                using (var stream = new DeflateStream(dataStream, CompressionMode.Compress))
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        // A name ending in dominant.bin, in any letter case, gets only the global
                        // point's direction and dominant values, with no header and no points.
                        if (fileName.EndsWith("dominant.bin", true, null))
                        {
                            SaveCell0(writer, true);
                            return;
                        }

                        writer.Write(fileCode);
                        writer.Write(version);
                        writer.Write(Order);
                        writer.Write(Channels);
                        writer.Write(cellSize);
                        // This counts points across all cells, not cells. The loop below walks the
                        // same lists.
                        var cellCount = cells.Select(x => x.Value).SelectMany(x => x).Count();
                        writer.Write(cellCount);
                        SaveCell0(writer, false);
                        foreach (var point in cells.Select(x => x.Value).SelectMany(x => x))
                        {
                            WritePoint(writer, point, false);
                        }

                        // A full.bin name appends the global block again after the points, this
                        // time with its dominant values.
                        if (fileName.EndsWith("full.bin", true, null))
                        {
                            SaveCell0(writer, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes 27 floats either way: 3×3 dominant Vector3s, or Order*Order rows of Channels
        /// values from A, or Parameters when it is set.
        /// </summary>
        private void WritePoint(BinaryWriter writer, IrradiancePoint point, bool saveDominant)
        {
            if (saveDominant)
            {
                for (var y = 0; y < Order; ++y)
                    for (var x = 0; x < Order; ++x)
                    {
                        writer.Write(point.DominantA[y, x].X);
                        writer.Write(point.DominantA[y, x].Y);
                        writer.Write(point.DominantA[y, x].Z);
                    }
                return;
            }
            if (point.Parameters == null)
            {
                for (var i = 0; i < Order * Order; ++i)
                {
                    for (var column = 0; column < Channels; ++column)
                    {
                        writer.Write(point.A[i, column]);
                    }
                }
            }
            else
            {
                for (var i = 0; i < 27; ++i)
                {
                    writer.Write(point.Parameters[i]);
                }
            }
        }

        private void SaveCell0(BinaryWriter writer, bool saveDominant)
        {
            if (globalPoint != null)
            {
                writer.Write(cell0Code);
                writer.Write(globalPoint.DominantDirection.X);
                writer.Write(globalPoint.DominantDirection.Y);
                writer.Write(globalPoint.DominantDirection.Z);
                WritePoint(writer, globalPoint, saveDominant);
            }
        }

        static private void LoadCell0(BinaryReader reader, IrradianceModule module, bool loadDominant)
        {
            // The marker int is consumed either way, and the block is read only when it matches.
            if (int.Equals(reader.ReadInt32(), cell0Code))
            {
                var direction = new Vector3
                {
                    X = reader.ReadSingle(),
                    Y = reader.ReadSingle(),
                    Z = reader.ReadSingle()
                };

                var point = new IrradiancePoint { DominantDirection = direction };
                if (loadDominant)
                {
                    for (var y = 0; y < Order; ++y)
                    {
                        for (var x = 0; x < Order; ++x)
                        {
                            point.DominantA[y, x] = new Vector3
                            {
                                X = reader.ReadSingle(),
                                Y = reader.ReadSingle(),
                                Z = reader.ReadSingle()
                            };
                        }
                    }
                }
                else
                {
                    // Without loadDominant, the 27 coefficient floats are read and dropped, so the
                    // global point keeps only its direction.
                    for (var i = 0; i < 27; ++i)
                    {
                        reader.ReadSingle();
                    }
                }

                // This goes through the GlobalPoint setter, so Recell runs. During Load no points
                // have been added yet, so it rebuilds an empty grid.
                module.GlobalPoint = point;
            }
        }

        /// <summary>
        /// Reads a module as Save writes it: the header, the global block, then the points'
        /// coefficients (Save keeps no positions, so the points are read at the origin).
        /// </summary>
        public static IrradianceModule Load(string fileName)
        {
            var module = new IrradianceModule();
            using (var dataStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (var stream = new DeflateStream(dataStream, CompressionMode.Decompress))
                {
                    using (var reader = new BinaryReader(stream))
                    {
                        // The || stops early, so the version is read only when the file code
                        // matches.
                        if (reader.ReadInt32() != fileCode || reader.ReadInt32() != version)
                            throw new InvalidDataException("Not an irradiance module of version " + version + ": " + fileName);

                        int order = reader.ReadInt32();
                        int channels = reader.ReadInt32();
                        module.cellSize = reader.ReadSingle();
                        int count = reader.ReadInt32();
                        LoadCell0(reader, module, false);
                        for (int i = 0; i < count; i++)
                        {
                            // Sized from the header's order and channels. Save writes 3 and 3,
                            // giving 27 floats per point.
                            var coefficients = new float[order * order * channels];
                            for (int c = 0; c < coefficients.Length; c++)
                                coefficients[c] = reader.ReadSingle();
                            module.AddCellPoint(new IrradiancePoint(Vector3.Zero, order, channels, coefficients));
                        }
                    }
                }
            }
            return module;
        }

        /// <summary>
        /// Refiles every point under the current cell size, but only once a global point exists.
        /// Before that, CellSize changes leave points in their old cells.
        /// </summary>
        private void Recell()
        {
            if (globalPoint == null)
            {
                return;
            }
            // ToList copies the points before Clear, because changing the dictionary while a lazy
            // query still walks it would throw.
            var points = cells.Select(x => x.Value).SelectMany(x => x).ToList();
            cells.Clear();
            foreach (var point in points)
            {
                AddCellPoint(point);
            }
        }

        /// <summary>
        /// Each read returns a new flattened list, separate from the cells.
        /// </summary>
        public IEnumerable<IrradiancePoint> AllPoints { get { return cells.Select(x => x.Value).SelectMany(x => x).ToList(); } }
    }
}
