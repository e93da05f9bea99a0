namespace Ellalin.Metrology.Analysis.Interop
{
	using System;

	public class ImageScalingParameters
	{
		/// <summary>
		/// Every member reads or writes through this native pointer. The private constructor leaves
		/// it null.
		/// </summary>
		private unsafe Ellalin.Metrology.Analysis.Core.ImageScalingParameters* parameters;

		public ImageScalingParameters(IntPtr parameters)
		{
			unsafe
			{
				// The address is turned into a typed pointer without any null check.
				this.parameters = (Ellalin.Metrology.Analysis.Core.ImageScalingParameters*)parameters.ToPointer();
			}
		}

		public unsafe ImageScalingParameters(Ellalin.Metrology.Analysis.Core.ImageScalingParameters* parameters)
		{
			this.parameters = parameters;
		}

		private ImageScalingParameters()
		{
		}

		public ImageScalingParameters.ImageScaleMode ScaleMode
		{
			get
			{
				unsafe
				{
					// The cast works by number, so ImageScaleMode must keep the same values as the
					// native enum.
					return (ImageScalingParameters.ImageScaleMode)ImageScalingParametersmanaged.GetScaleMode(this.parameters);
				}
			}
			set
			{
				unsafe
				{
					ImageScalingParametersmanaged.SetScaleMode(this.parameters, (Ellalin.Metrology.Analysis.Core.ImageScalingParameters.ImageScaleMode)value);
				}
			}
		}

		public unsafe void SetPercentValues(double high, double low)
		{
			ImageScalingParametersmanaged.SetPercentValues(this.parameters, high, low);
			// The native setter reports failure only through the struct's status, so the status is
			// read after the call and turned into an exception.
			if (CUtility.IsFailure(ImageScalingParametersmanaged.GetStatus(this.parameters)))
			{
				throw CUtility.CreateException(ImageScalingParametersmanaged.GetStatus(this.parameters));
			}
		}

		public unsafe double PercentHigh
		{
			get
			{
				return ImageScalingParametersmanaged.GetPercentHigh(this.parameters);
			}
		}

		public unsafe double PercentLow
		{
			get
			{
				return ImageScalingParametersmanaged.GetPercentLow(this.parameters);
			}
		}

		public unsafe void SetFixedValues(double high, double low)
		{
			// Unlike SetPercentValues, the status is not checked here.
			ImageScalingParametersmanaged.SetFixedValues(this.parameters, high, low);
		}

		public unsafe double FixedHigh
		{
			get
			{
				return ImageScalingParametersmanaged.GetFixedHigh(this.parameters);
			}
		}

		public unsafe double FixedLow
		{
			get
			{
				return ImageScalingParametersmanaged.GetFixedLow(this.parameters);
			}
		}

		public unsafe double RmsScale
		{
			get
			{
				return ImageScalingParametersmanaged.GetRmsScale(this.parameters);
			}
			set
			{
				ImageScalingParametersmanaged.SetRmsScale(this.parameters, value);
			}
		}

		public unsafe System.Drawing.Color SaturationColor
		{
			get
			{
				UInt32 colorRef = ImageScalingParametersmanaged.GetSaturationColor(this.parameters);
				// The value is in COLORREF layout, with red in the low byte, then green, then
				// blue. For example, 0x00FF8040 gives R=0x40, G=0x80 and B=0xFF, and alpha is 255.
				return System.Drawing.Color.FromArgb((Byte)colorRef, (Byte)((UInt16)colorRef >> 8), (Byte)(colorRef >> 16));
			}
			set
			{
				unsafe
				{
					UInt32 colorRef, greenBlue;
					// This is the reverse of the getter's packing: green goes to bits 8–15, blue
					// to bits 16–23 and red to the low byte. The color's alpha is dropped.
					UInt32 green = (UInt32)value.G << 8;
					greenBlue = (UInt32)value.B << 16 | green;
					colorRef = value.R | greenBlue;
					ImageScalingParametersmanaged.SetSaturationColor(this.parameters, colorRef);
				}
			}
		}

		public unsafe double LowValue
		{
			get
			{
				return ImageScalingParametersmanaged.GetLowValue(this.parameters);
			}
		}

		public unsafe double HighValue
		{
			get
			{
				return ImageScalingParametersmanaged.GetHighValue(this.parameters);
			}
		}

		public unsafe void CalculateScale(IntWindow2D matrix)
		{
			// A null window is rejected before its native window is fetched.
			if (matrix == null)
			{
				throw new ObjectDisposedException("matrix has already been disposed.");
			}
			ImageScalingParametersmanaged.CalculateScale(this.parameters, matrix.GetInternalWin());
		}

		public unsafe void CalculateScale(DoubleWindow2D matrix)
		{
			if (matrix == null)
			{
				throw new ObjectDisposedException("matrix has already been disposed.");
			}
			ImageScalingParametersmanaged.CalculateScale(this.parameters, matrix.GetInternalWin());
		}

		/// <summary>
		/// The numbers match the native mode values because ScaleMode converts between the two
		/// enums by value.
		/// </summary>
		public enum ImageScaleMode
		{
			Rms = 8,
			Equalize = 7,
			PercentCustom = 5,
			PercentHigh = 4,
			PercentMedium = 3,
			PercentLow = 2,
			PV = 1,
			None = 0,
			Fixed = 6,
		}
	}
}
