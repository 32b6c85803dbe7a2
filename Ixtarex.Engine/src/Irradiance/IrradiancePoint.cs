using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Irradiance.Exceptions;
using Ixtarex.Util;

using U = Ixtarex.Util.Util;

namespace Ixtarex.Engine.Irradiance
{
	/// <summary>
	/// A class containing all information of an irradiance data point.
	/// </summary>
	public class IrradiancePoint
	{
		/**
		 * Default IrradiancePoint.
		 */
		public static readonly IrradiancePoint Default = new IrradiancePoint( Vector3.Zero, 3, 1, (float[])null, new Color(0f, 0f, 0f), Vector3.Zero );

		/// <summary>
		/// A small four-float value with public fields, filled in through its constructor.
		/// </summary>
		private struct Vector4 { public float X, Y, Z, W; public Vector4( float x, float y, float z, float w )
								 {	this.X = x;
									this.Y = y;
									this.Z = z;
									this.W = w; } }

		private static float SqrtPi;
		public static float C0;
		private static float C1;
		private static float C2;
		private static float C3;
		private static float C4;

		public static float[] NormalizationConstants = null;
		/// <summary>
		/// Luminance weights that sum to 1, so a sample with three equal channels keeps that value
		/// as its luminance.
		/// </summary>
		private static readonly float[] LumWeights = new float[] { 0.299f, 0.587f, 0.114f };

		/// <summary>
		/// A point at the origin with the fixed order and channels, and no data yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint()
			: this(Vector3.Zero, order, channels)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint(Vector3 position, int order, int channels, Color dominantColor = default(Color), Vector3 dominantDirection = default(Vector3))
			: this(position, order, channels, (float[])null, dominantColor, dominantDirection)
		{
		}

		/// <summary>
		/// With null coefficients, data stays null until the indexer, DominantColor or
		/// DominantDirection setter allocates it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint(Vector3 position, int order, int channels, float[] coefficients, Color dominantColor = default(Color), Vector3 dominantDirection = default(Vector3))
		{
			Position = position;
			Channels = channels;
			if (coefficients != null)
			{
				// The input is copied into a new array, so later in-place edits never change the
				// caller's array.
				data = new float[coefficients.Length];
				Array.Copy(coefficients, data, coefficients.Length);
			}
		}

		/// <summary>
		/// Interleaves the three arrays as r,g,b per coefficient. For example, r=[1,2], g=[3,4],
		/// b=[5,6] gives [1,3,5,2,4,6]. g and b must be at least as long as r.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint(Vector3 position, int order, float[] r, float[] g, float[] b, Color dominantColor = default(Color), Vector3 dominantDirection = default(Vector3))
		{
			Position = position;
			// The right-hand side is the class constant, because this constructor has no channels
			// parameter, so Channels is 3.
			Channels = channels;
			data = new float[r.Length * channels];
			for (int i = 0; i < r.Length; i++)
			{
				data[i * channels] = r[i];
				data[i * channels + 1] = g[i];
				data[i * channels + 2] = b[i];
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint(Vector3 position, int order, int channels, float[] coefficients, int index, Color dominantColor = default(Color), Vector3 dominantDirection = default(Vector3))
		{
			Position = position;
			Channels = channels;
			// Reads one point's block out of a packed array. With order 3 and 3 channels the block
			// is 27 floats, and index 2 starts at offset 54. The source must hold at least
			// (index+1)*length values.
			var length = order * order * channels;
			data = new float[length];
			Array.Copy(coefficients, index * length, data, 0, length);
		}

		/// <summary>
		/// Splits on commas and spaces and drops empty entries, so "1, 2,3" gives three values.
		/// Parsing uses the invariant culture, so '.' is the decimal separator in every locale.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradiancePoint(Vector3 position, int order, int channels, string coefficients, Color dominantColor = default(Color), Vector3 dominantDirection = default(Vector3))
			: this(position, order, channels,
				coefficients == null ? null : Array.ConvertAll(coefficients.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture)),
				dominantColor, dominantDirection)
		{
		}

		/// <summary>
		/// The destination array is allocated only when it is null. An existing shorter array
		/// throws, and a longer one keeps its tail values. The source must have data.
		/// </summary>
		public void CopyDataTo (IrradiancePoint dest) {
			dest.Position = this.Position;
			dest.Channels = this.Channels;
			if(dest.data == null) {
				dest.data = new float[this.data.Length];
			}
			for(int i = 0; i < this.data.Length; i++) {
				dest.data[i] = this.data[i];
			}
		}
		/**
		 *	Harmonics order as in our representation.
		 */
		public int Order {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
			get { return order; }
		}

		/**
		 *	Number of channels (colors) in our representation.
		 */
		public int Channels {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
			get;

			private set;
		}

		/**
		 *	IrradiancePoint position.
		 */
		public Vector3 Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			
			get;
			
			private set;
		}

		//
		//	o) PUBLIC METHODS

		/**
		 *	Pre-multiply by convolution constants. Applies convolution so that values are ready to reconstruct.
		 *	Note, that data accesed by this[index] will remain with original values (non-prod).
		 *
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void PremultiplyConstants()
		{
			if(data == null) {
				Log.Error("Irradiance data is null");
				return;
			}
		}
		/**
		 *	Computes the dominant color and dominant direction fields.
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void ComputeDominant()
		{
			// Use the first order (usually the first 4)
			var red = new float[4];
			// Needs at least 4*Channels coefficients and at least 3 channels.
			var green = new float[4];
			var blue = new float[4];
			for (int i = 0; i < 4; i++)
			{
				red[i] = data[i * Channels];
				green[i] = data[i * Channels + 1];
				blue[i] = data[i * Channels + 2];
			}

			// The direction is built only from the blue channel's first four coefficients.
			var direction = new Vector3 { X = blue[3] - blue[1], Y = blue[0] - blue[2], Z = blue[3] };
			direction.Normalize();
			// Both setters write into the coefficient array: direction into 3..5, color into
			// 0..Channels-1. The inputs were already copied to locals, so these writes don't
			// affect this computation.
			DominantDirection = direction;

			DominantColor = new Color(red[3] - red[1], green[3] - green[1], blue[3] - blue[1], 1);
		}

		/**
		 *	
		 *	@param order
		 *	@param array
		 *
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void GetFoldedParameters(int order, float[] array)
		{
			// order must lie in [0, Order).
			if( order < 0 || order >= this.Order ) {
				throw new InvalidParameterException("Invalid order of SH parameters");
			}
			// Example with order 2 and 3 channels: start 4, end 12, step 4, which reads indices 4
			// and 8. array must hold (end-start)/step values.
			int start = order * order;
			int end = Channels*order*order;
			if(order == 0) end += (order+1)*(order+1);

			int arrIndex = 0;
			for(int i = start; i < end; i+= Math.Max(1, order*order)) {
				array[arrIndex++] = data[i];
			}
		}

		/**
		 *	Returns a range [0,1] in-place saturation
		 *	@param saturation .
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void InPlaceSaturate(float factor)
		{
			if (data == null)
			{
				Log.Error("Saturation applied to an empty IrradiancePoint.");
				return;
			}
			var lum = 0f;
			// Assumes three interleaved channels and a length that is a multiple of 3.
			for (int i = 0; i < data.Length; i += 3)
			{
				lum = data[i] * LumWeights[0] + data[i+1] * LumWeights[1] + data[i+2] * LumWeights[2];
				// A triple whose luminance is zero or negative is cleared entirely.
				if(lum <= 0) {
					data[i] = data[i+1] = data[i+2] = 0;
					continue;
				}

				// factor 1 keeps each channel and 0 replaces it with luminance. Non-positive
				// channels become 0. For example, (1,0,0) with factor 0.5 gives r = 0.1495 + 0.5 =
				// 0.6495, and g and b stay 0.
				for (int j = 0; j < 3; j++)
				{
					if(data[i+j] > 0)
						data[i+j] = (lum * (1-factor) + data[i+j]*factor);
					else
						data[i+j] = 0;
				}
			}
		}
		
		/**
		 *	Returns a uniform float4 in-place scale
		 *	@param scale .
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void InPlaceScale(float factor)
		{
			if (data == null)
			{
				Log.Error("Scaled applied to an empty IrradiancePoint.");
				return;
			}
			for (int i = 0; i < data.Length; i++)
			{
				data[i] *= factor;
			}
		}

		/**
		 *	Returns a uniform float4 in-place linear completion
		 *	@param a
		 *	@param b
		 *	@param f
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void InPlaceLerp(IrradiancePoint a, IrradiancePoint b, float f)
		{
			if (data == null)
			{
				// With no data of its own, this takes a copy of b, or of a when only b is empty,
				// and this call does no blending.
				if(a.Data == null)
				{
					b.CopyDataTo(this); // copy b to this
				}
				else if(b.Data == null)
				{
					a.CopyDataTo(this); // copy a to this
				}
				else b.CopyDataTo(this);
				return;
			}
			// a and b must have at least as many coefficients as this point.
			for (int i = 0; i < this.Data.Length; i++)
			{
				this[i] = U.Lerp(a.Data[i], b.Data[i], f);
			}
		}

		/**
		 *	Returns a uniform float4 in-place bilinear completion
		 *	@param a
		 *	@param b
		 *	@param c
		 *	@param d
		 *	@param mx
		 *	@param mz
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public void InPlaceSquareLerp(IrradiancePoint a, IrradiancePoint b, IrradiancePoint c, IrradiancePoint d, float mx, float mz)
		{
			if (data == null)
			{
				if(a.Data == null)
				{
					b.CopyDataTo(this); // copy b to this
				}
				else if(b.Data == null)
				{
					a.CopyDataTo(this); // copy a to this
				}
				else b.CopyDataTo(this);
				return;
			}
			// a, b, c and d must each have at least as many coefficients as this point.
			for (int i = 0; i < this.Data.Length; i++)
			{
				this[i] = U.SquareLerp(a.Data[i], b.Data[i], c.Data[i], d.Data[i], mx, mz);
			}
		}

		//
		// Properties
		//
		public float this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			
			set
			{
				if (data == null)
				{
					// Allocates Order*Order*Channels floats, which is 27 for order 3 and
					// three channels.
					data = new float[Order * Order * Channels];
				}
				data[index] = value;
			}
		}
		/// <summary>
		/// All coefficients at once, each set through the indexer in order.
		/// </summary>
		public float[] Coefficients
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				for (int i = 0; i < value.Length; i++)
					this[i] = value[i];
			}
		}
		public Color DominantColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return data == null ? new Color(0f, 0f, 0f) : new Color(data[0], data[1], data[2]); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
			set
			{
				if (data == null)
				{
					data = new float[Order * Order * Channels];
				}
				// Overwrites the first Channels coefficients.
				Array.Copy(value.ToArray(), data, Channels);
			}
		}
		public Vector3 DominantDirection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return data == null ? Vector3.Zero : new Vector3(data[3], data[4], data[5]); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (data == null)
				{
					data = new float[Order * Order * Channels];
				}
				// Overwrites coefficients 3 to 5.
				data[3] = value.X;
				data[4] = value.Y;
				data[5] = value.Z;
			}
		}
		public float[] Data {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return data; }
		}

		/// <summary>
		/// The coefficients as the shaders take them, channels interleaved: coefficient i, channel
		/// c at i * Channels + c. Null while the point has no data.
		/// </summary>
		public float[] Parameters {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return data; }
		}

		/// <summary>
		/// The coefficients as a matrix, one row a coefficient and one column a channel; zeros
		/// while the point has no data.
		/// </summary>
		public float[,] A {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var a = new float[Order * Order, Channels];
				for (int i = 0; data != null && i < Order * Order; i++)
					for (int c = 0; c < Channels; c++)
						a[i, c] = data[i * Channels + c];
				return a;
			}
		}

		/// <summary>
		/// The dominant directions of the point's cells, Order by Order.
		/// </summary>
		public Vector3[,] DominantA {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		} = new Vector3[order, order];
		//
		// Variables
		//
		
		private float[] data;
		//
		// Fixed constants for now (could change later)
		//
		const int order = 3;
		const int channels = 3;
	}





}
