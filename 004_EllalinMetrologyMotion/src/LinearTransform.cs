/*
 * Maps position and velocity vectors between virtual and base axes by multiplying them with a
 * square matrix read from a settings section, or with its inverse. The inverse is computed once in
 * the constructor. All four conversions share these two matrices, and each one throws once the
 * object has been disposed.
 */
using System;
using System.Globalization;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion.Interfaces;

using DoubleMatrix2D = Ellalin.Metrology.Analysis.Interop.DoubleMatrix2D;

namespace Ellalin.Metrology.Motion
{
	class LinearTransform : ITransform
	{
		/// <summary>
		/// Element [i,j] comes from the settings key "(i,j)"; a missing key leaves that element at
		/// zero.
		/// </summary>
		readonly DoubleMatrix2D virtualToBase;
		readonly DoubleMatrix2D baseToVirtual;

		public LinearTransform
		(
			int nAxis,
			ConfigurationSection section
		)
		{
			CultureInfo culture = CultureInfo.CurrentCulture;

			this.virtualToBase = new DoubleMatrix2D(nAxis, nAxis);
			for (int i = 0; i < nAxis; i++)
			{
				for (int j = 0; j < nAxis; j++)
				{
					// For nAxis 2 the keys read are (0,0), (0,1), (1,0) and (1,1), with the
					// indexes formatted in the current culture.
					string key = String.Format(culture, "({0},{1})", i, j);
					this.virtualToBase[i, j] = section.GetValue(key, 0.0);
				}
			}

			// The matrix is inverted once here, so each conversion toward virtual axes is a single
			// multiply; the solver is released right after.
			this.baseToVirtual = new DoubleMatrix2D(nAxis, nAxis);
			{
				EquationSolver solver = new EquationSolver();
				solver.Invert(this.virtualToBase, this.baseToVirtual);
				solver.Dispose();
			}
		}

		public double[] VirtualPositionToBase(double[] virtualPosition)
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			// Both matrices are nAxis by nAxis, so the result holds one entry per axis.
			double[] basePosition = new double[this.virtualToBase.Width];
			MatrixMath.Multiply(this.virtualToBase, virtualPosition, basePosition);
			return basePosition;
		}

		public double[] BasePositionToVirtual(double[] basePosition)
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			double[] virtualPosition = new double[this.baseToVirtual.Width];
			MatrixMath.Multiply(this.baseToVirtual, basePosition, virtualPosition);
			return virtualPosition;
		}

		public double[] VirtualVelocityToBase(double[] virtualPosition, double[] virtualVelocity)
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			double[] baseVelocity = new double[this.virtualToBase.Width];
			// Because the map is linear, velocities use the same matrix as positions, whatever the
			// position is.
			MatrixMath.Multiply(this.virtualToBase, virtualVelocity, baseVelocity);
			return baseVelocity;
		}

		public double[] BaseVelocityToVirtual(double[] basePosition, double[] baseVelocity)
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			double[] virtualVelocity = new double[this.baseToVirtual.Width];
			MatrixMath.Multiply(this.baseToVirtual, baseVelocity, virtualVelocity);
			return virtualVelocity;
		}

		#region IDisposable

		public bool IsDisposed { get; private set; }
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposeManaged)
		{
			// Repeat calls return here, so the matrices are released only once.
			if (this.IsDisposed)
			{
				return;
			}

			if (disposeManaged)
			{
				this.baseToVirtual.Dispose();
				this.virtualToBase.Dispose();
			}

			this.IsDisposed = true;
		}

		#endregion
	}
}
