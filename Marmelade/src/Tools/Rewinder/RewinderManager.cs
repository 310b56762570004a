using System;
using System.Collections.Generic;
using Marmelade.Core;

namespace Marmelade.Tools.Rewinder
{
	/// <summary>
	/// One snapshot of the console, taken at a frame.
	/// </summary>
	public class RewindInfo
	{
		public ulong mFrameIndex;
		public SaveState mSaveState;
	}

	/// <summary>
	/// Keeps the last BufferSize snapshots, one every Frequency frames, oldest first.
	/// </summary>
	public class RewinderManager
	{
		public delegate void ResizeBuffer(int newSize);
		public delegate void FrameChange(ulong frame);

		public event ResizeBuffer OnResizeBuffer;
		public event FrameChange OnFrameChange;

		private List<RewindInfo> mInfos = new List<RewindInfo>();
		private int miBufferSize;

		public RewinderManager(int _iBufferSize, int _iFrequency)
		{
			miBufferSize = _iBufferSize;
			Frequency = _iFrequency;
		}

		/// <summary>
		/// Snapshots kept.
		/// </summary>
		public int BufferSize
		{
			get { return miBufferSize; }
		}

		/// <summary>
		/// Frames between two snapshots.
		/// </summary>
		public int Frequency { get; private set; }

		/// <summary>
		/// Frame of the newest snapshot.
		/// </summary>
		public ulong TopFrame
		{
			get { return mInfos.Count > 0 ? mInfos[mInfos.Count - 1].mFrameIndex : 0; }
		}

		public void Clear()
		{
			mInfos.Clear();
		}

		/// <summary>
		/// Records the console at a frame. Snapshots at or after that frame (left by a rewind) are
		/// dropped first; when the buffer is full the oldest snapshot's state is reused.
		/// </summary>
		public void Record(ulong _ulFrame, EmulatorMgr _Console)
		{
			while (mInfos.Count > 0 && mInfos[mInfos.Count - 1].mFrameIndex >= _ulFrame)
			{
				mInfos.RemoveAt(mInfos.Count - 1);
			}

			RewindInfo info = null;
			if (mInfos.Count >= miBufferSize && mInfos.Count > 0)
			{
				info = mInfos[0];
				mInfos.RemoveAt(0);
				_Console.GetSaveState(info.mSaveState);
			}
			else
			{
				SaveState state = _Console.GetSaveState();
				if (state == null)
					return;
				info = new RewindInfo();
				info.mSaveState = state;
			}

			info.mFrameIndex = _ulFrame;
			mInfos.Add(info);

			// The bar has one position per snapshot kept, the newest at its right end.
			if (OnResizeBuffer != null)
				OnResizeBuffer(mInfos.Count - 1);
			if (OnFrameChange != null)
				OnFrameChange(_ulFrame);
		}

		/// <summary>
		/// The newest snapshot taken at or before the frame, or the oldest one when all are later;
		/// null when there is none.
		/// </summary>
		public RewindInfo GetBefore(ulong _ulFrame)
		{
			for (int iIndex = mInfos.Count - 1; iIndex >= 0; iIndex--)
			{
				if (mInfos[iIndex].mFrameIndex <= _ulFrame)
					return mInfos[iIndex];
			}
			return mInfos.Count > 0 ? mInfos[0] : null;
		}
	}
}
