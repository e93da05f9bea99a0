/*
 * Wraps a native frame buffer pointer, exposing its sharing state and allocation limit, and picks
 * a serialization form by context: a shared name, the raw pointer across app domains, or the data
 * itself. Disposal on either path calls ReleaseUnmanaged before base disposal.
 */
using System;
using System.Runtime.ExceptionServices;
namespace Ellalin.Metrology.Analysis.Interop
{
	[Serializable]
	public partial class FrameBuffer : Window2D
	{
		/// <summary>
		/// Native buffer that both properties and the cross-domain serialization path dereference.
		/// </summary>
		private unsafe Core.FrameBuffer* frameBuffer;

		public bool IsDataShared
		{
			get
			{
				unsafe
				{
					return frameBuffer->IsShared();
				}
			}
		}

		public ulong MaxAllocSize
		{
			get
			{
				unsafe
				{
					return frameBuffer->MaxAllocSize();
				}
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override unsafe void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info != null)
			{
				// Shared-memory buffers write only their name in Other contexts; other contexts
				// fall through to the next checks.
				if (IsSharedMemory && context.State == System.Runtime.Serialization.StreamingContextStates.Other)
				{
					info.AddValue("SharedName", SharedName);
				}
				else if (context.State == System.Runtime.Serialization.StreamingContextStates.CrossAppDomain)
				{
					// Across app domains the pointer address itself is stored, so the receiving
					// side refers to the same native buffer.
					IntPtr value = new IntPtr(frameBuffer);
					info.AddValue("UnmanagedPTR", value);
				}
				else
				{
					SerializeData(info);
				}
			}
		}

		protected void DeserializeData(System.Runtime.Serialization.SerializationInfo info)
		{
			throw new NotSupportedException("Serialization of FrameBuffer by value is not supported at this time");
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseUnmanaged();
				}
				finally
				{
					// Base disposal runs even if ReleaseUnmanaged throws.
					base.Dispose(disposing: true);
				}
				return;
			}
			try
			{
				ReleaseUnmanaged();
			}
			finally
			{
				base.Dispose(disposing: false);
			}
		}

		private void ReleaseResources()
		{
			ReleaseUnmanaged();
		}
	}
}
