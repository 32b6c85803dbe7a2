/*
 * Applies per-vertex colors to mesh components from a file and saves them back. Setting
 * PaintedMesh subscribes to the scene-loaded event, and the handler reads the file and
 * unsubscribes, so colors are applied once every object in the scene exists. The binary layout is
 * big-endian: a magic value, a version, a mesh count, then for each mesh a color count followed by
 * that many RGBA floats. Save gathers the mesh components of this object and all its descendants,
 * keeps those with vertex colors and writes them in that order, while loading hands colors out in
 * paintedMesh order. FillMeshVertexColor reads a separate line-based text layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using RT = Ixtarex.Log;

namespace Ixtarex.Engine
{
	[Component( "Graphics/Vertex Paint", false )]
	public class VertexPaintComponent : Component
	{
		/// <summary>
		/// The path is passed as-is to File calls, so a relative path resolves against the process
		/// working directory.
		/// </summary>
		[FileName( "Vertex color", "*.vc", MustExist = false )]
		public string Filename
		{
			set
			{
				filename = value;
			}
		}

		[TemplateIgnore( true )]
		[Browsable(false)]
		public List<MeshComponent> PaintedMesh
		{
			// Every set adds one subscription, and each run of Scene_LoadedScene removes one.
			set
			{
				paintedMesh = value;

				//load vertex color off disk. 
				//load when the scene is loaded, this ensures all objects in the scene are created
				//so we can really link the vertex color in xml with the component in objects
				Ixtarex.Engine.Scene.LoadedScene += Scene_LoadedScene;
			}
		}

		public override void OnStart()
		{
		}

		/// <summary>
		/// Drops a pending subscription if the scene load has not fired yet; removing a handler
		/// that is not subscribed does nothing.
		/// </summary>
		public override void OnStop()
		{
			Ixtarex.Engine.Scene.LoadedScene -= Scene_LoadedScene;
		}

		/// <summary>
		/// Unsubscribing after applying the colors keeps later scene loads from applying them
		/// again.
		/// </summary>
		public void Scene_LoadedScene( object sender, EventArgs e )
		{
			InitMeshVertexColor();

			Scene.LoadedScene -= Scene_LoadedScene;
		}

		void InitMeshVertexColor()
		{
			// A missing file leaves every mesh's current colors as they are.
			if( !File.Exists( filename ) )
				return;

			byte[] vcData = File.ReadAllBytes( filename );

			using( MemoryStream ms = new MemoryStream( vcData ) )
			{
				using( BinaryReader br = new BinaryReader( ms ) )
				{
					//header
					uint id = br.ReadUInt32();
					Engine.IO.Endian.BigEndianToNative( ref id );
					// A wrong magic value only asserts, and reading carries on with the rest of
					// the data.
					if( id != 0x5643aabb )
						RT.Assert( false, "For debug purpose! (maybe we shouldn't asser here)" );

					// The version is read to move past it but is not checked.
					uint version = br.ReadUInt32();
					Engine.IO.Endian.BigEndianToNative( ref version );

					uint numMesh = br.ReadUInt32();
					Engine.IO.Endian.BigEndianToNative( ref numMesh );

					//construct color list
					// Colors of all meshes are flattened in file order. Each mesh block is a count
					// followed by that many RGBA float quadruples.
					List<Color> vcList = new List<Color>();
					List<uint> meshColorNums = new List<uint>();
					for( int m = 0; m < numMesh; m++ )
					{
						uint meshColorNum = br.ReadUInt32();
						Engine.IO.Endian.BigEndianToNative( ref meshColorNum );
						meshColorNums.Add( meshColorNum );
						// Two blocks of 3 and 5 colors give a vcList of 8 entries and
						// meshColorNums [3, 5].
						for( int nc = 0; nc < meshColorNum; nc++ )
						{
							float r = br.ReadSingle();
							float g = br.ReadSingle();
							float b = br.ReadSingle();
							float a = br.ReadSingle();

							Engine.IO.Endian.BigEndianToNative( ref r );
							Engine.IO.Endian.BigEndianToNative( ref g );
							Engine.IO.Endian.BigEndianToNative( ref b );
							Engine.IO.Endian.BigEndianToNative( ref a );

							vcList.Add( new Color( r, g, b, a ) );
						}
					}

					// nextVertexColorStartIndex is the offset of the next mesh's first color in
					// vcList, and nextMeshBlock indexes meshColorNums.
					uint nextVertexColorStartIndex = 0;
					int nextMeshBlock = 0;
					foreach( MeshComponent mc in paintedMesh )
					{
						//ignore mesh not exist in vertex color
						if( nextVertexColorStartIndex + mc.VertexCount > vcList.Count )
						{
							// A skipped mesh advances neither index, so the next mesh reads from
							// the same offset; with 8 colors and offset 3, a mesh of 6 vertices
							// gives 3 + 6 = 9 > 8 and is skipped.
							Console.WriteLine( "Warning {0} does not match vertexcolor count!", mc.gameObject.Name );
							continue;
						}

						uint vertexCount = (uint)mc.VertexCount;

						// Each painted mesh has its own block in the file, in the order Save wrote them.
						if( nextMeshBlock < meshColorNums.Count && vertexCount != meshColorNums[nextMeshBlock] )
						{
							// A count mismatch only asserts, and the mesh still takes VertexCount
							// colors starting at the current offset.
							Log.Assert( false, string.Format( "vertexs count from vc file {0} does not match v count of mesh {1}!", meshColorNums[nextMeshBlock], vertexCount ) );
						}

						//force to remove existing vertex color
						if( mc.VertexColors != null && mc.VertexColors.Length == 0 )
							mc.VertexColors = null;

						//assign color
						mc.VertexColors = new Color[mc.VertexCount];
						// The bound check above guarantees every index here stays inside vcList.
						for( uint i = 0; i < mc.VertexCount; ++i )
						{
							Color color = vcList[(int)nextVertexColorStartIndex + (int)i];
							mc.VertexColors[i] = color;
						}
						// With blocks [3, 5], after the first mesh the offset is 3 and
						// nextMeshBlock is 1.
						nextVertexColorStartIndex += vertexCount;
						++nextMeshBlock;
						mc.GPUResourceDirty = true;
					}
				}
			}
		}

		
		/// <summary>
		/// Also replaces paintedMesh: this object's own components come first, then each
		/// descendant's in AllChildren order.
		/// </summary>
		[Verb( "Save" )]
		public void Save()
		{
			paintedMesh = GameObject.Components.Concat( GameObject.AllChildren.SelectMany( child => child.Components ) ).OfType<MeshComponent>().ToList();

			//save vertex color data to disk
			byte[] vcData;
			using( MemoryStream ms = new MemoryStream() )
			{
				using( BinaryWriter bw = new BinaryWriter( ms ) )
				{
					//header
					uint id = 0x5643aabb;
					// Every value goes through NativeToBigEndian before writing, matching the
					// BigEndianToNative calls on load.
					Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref id );
					bw.Write( id );  //magic number as ID

					uint version = 1; //version number
					Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref version );
					bw.Write( version );

					// Meshes with null VertexColors write no block and are left out of the mesh
					// count in the header.
					List<MeshComponent> receivers = new List<MeshComponent>();
					foreach( var m in paintedMesh )
					{
						if( m.VertexColors == null )
						{
							continue;
						}
						receivers.Add( m );
					}

					uint numCt = (uint) receivers.Count;
					Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref numCt );
					bw.Write( numCt );

					//save color data
					foreach( var m in receivers )
					{
						uint meshColorCount = (uint)m.VertexCount;
						Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref meshColorCount );
						bw.Write( meshColorCount );

						for( uint index = 0; index < m.VertexCount; index++ )
						{
							// Each channel is divided by 255f, so a channel of 255 is written as
							// 1.0.
							float r = m.VertexColors[index].R / 255f;
							float g = m.VertexColors[index].G / 255f;
							float b = m.VertexColors[index].B / 255f;
							float a = m.VertexColors[index].A / 255f;

							Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref r );
							Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref g );
							Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref b );
							Ixtarex.Engine.IO.Endian.NativeToBigEndian( ref a );

							bw.Write( r );
							bw.Write( g );
							bw.Write( b );
							bw.Write( a );
						}
					}
				}
				// MemoryStream.ToArray still works after the writer has closed the stream, and
				// disposing the writer has already flushed it.
				vcData = ms.ToArray();
			}
			// Any existing file at this path is overwritten.
			File.WriteAllBytes( filename, vcData );
		}

		/// <summary>
		/// One entry of the text layout: the mesh path from the bracketed line and the raw color
		/// line that follows it.
		/// </summary>
		struct VertexColorData
		{
			public string Path { get { return path; } set { path = value; } }
			public string Colors { get { return colors; } set { colors = value; } }

			string path;
			string colors;
		}

		/// <summary>
		/// Entries are matched to paintedMesh by position, not by their path, and each failed check
		/// asserts and either returns or skips that entry.
		/// </summary>
		void FillMeshVertexColor()
		{
			if( !File.Exists( filename ) )
			{
				RT.Assert( false, "Vertex color file does not exist!" );
				return;
			}

			string[] lines = File.ReadAllLines( filename );

			if( lines.Length % 4 != 0 )
			{
				RT.Assert( false, "Vertex color file has an invalid format!" );
				return;
			}

			List<VertexColorData> mList = new List<VertexColorData>();

			int lineIndex = 0;
			while( lineIndex <= lines.Length - 4 )
			{
				var line = lines[lineIndex++];
				if( !line.Contains( '/' ) )
				{
					RT.Assert( false, "Vertex color file has an invalid format!" );
					return;
				}
				// A line such as "[Root/Mesh]" yields "Root/Mesh", the text between the first
				// character and the last ']'.
				var pathMeshName = line.Substring( 1, line.LastIndexOf( ']' ) - 1 );
				mList.Add( new VertexColorData() { Path = pathMeshName, Colors = lines[lineIndex++] } );
			}

			//send colors to un finish mesh
			var meshes = GameObject.Components.Concat( GameObject.AllChildren.SelectMany( child => child.Components ) ).OfType<MeshComponent>().ToArray();
			if( meshes.Length == 0 )
			{
				RT.Assert( false, "No mesh found to receive the vertex colors!" );
				return;
			}

			// The count is taken from the object's meshes, while the colors below go to
			// paintedMesh entries.
			if( meshes.Length != mList.Count )
			{
				RT.Assert( false, "Mesh count does not match the vertex color data count!" );
				return;
			}

			int r = 0;
			foreach( VertexColorData data in mList )
			{
				MeshComponent mesh = r < paintedMesh.Count ? paintedMesh[r] : null;
				++r;
				if( mesh == null )
				{
					RT.Assert( false, string.Format( "Mesh not found for {0}!", data.Path ) );
					continue;
				}
				if( data.Colors.Length % 4 != 0 )
				{
					RT.Assert( false, string.Format( "Invalid vertex color data for {0}!", data.Path ) );
					continue;
				}

				// "[1,0,0,1][0,1,0,1]" splits into "", "1,0,0,1]" and "0,1,0,1]", so the count is
				// the piece count minus one, here 2.
				var colorArray = data.Colors.Split( '[' );
				var vertexCount = mesh.VertexCount;
				if( colorArray.Length - 1 != vertexCount )
				{
					RT.Assert( false, string.Format( "Vertex color count {0} does not match vertex count {1} of {2}!", colorArray.Length - 1, vertexCount, data.Path ) );
					continue;
				}

				mesh.VertexColors = new Color[vertexCount];
				for( int i = 0; i < vertexCount; ++i )
				{
					float red, green, blue, alpha;
					var color = colorArray[i + 1].Substring( 0, colorArray[i + 1].Length - 1 );

					// A channel that fails to parse is left at 0, since TryParse sets its output
					// to 0 on failure.
					float.TryParse( color.Split( ',' )[0], out red );
					float.TryParse( color.Split( ',' )[1], out green );
					float.TryParse( color.Split( ',' )[2], out blue );
					float.TryParse( color.Split( ',' )[3], out alpha );

					mesh.VertexColors[i] = new Color( red, green, blue, alpha );
				}

				mesh.GPUResourceDirty = true;
			}

		}

		string filename;
		List<MeshComponent> paintedMesh;
	}
}
