/*
 * Shows a list of bitmaps one at a time in SeqImage, cycling on a render-priority dispatcher timer
 * every 30 ms. Load swaps in a new list and shows its first frame. Play resets the index and
 * attaches the tick handler, and each tick advances and displays the next frame. Dispose nulls the
 * timer and list, so Load, Play and Stop must not follow it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace dalvilio.PlayerLib.Controls
{
	/// <summary>
	/// Interaktionslogik für ImageSequencer.xaml
	/// </summary>
	public partial class ImageSequencer : IDisposable
	{
		#region Vars

		private int _currentIndex;
		private List<BitmapSource> _images;

		private DispatcherTimer _updateImageTimer;

		#endregion

		public ImageSequencer()
		{
			InitializeComponent();
			_images = new List<BitmapSource>();

			_updateImageTimer = new DispatcherTimer(DispatcherPriority.Render)
			{
				Interval = TimeSpan.FromMilliseconds(30)
			};

		}
		public void Dispose()
		{
			_updateImageTimer.Tick -= UpdateImageTimerTick;
			_updateImageTimer.Stop();
			_updateImageTimer = null;

			_images.Clear();
			_images = null;

			SeqImage.Source = null;
		}

		public void Load(List<BitmapSource> images)
		{
			_updateImageTimer.Stop();

			// This empties the list passed to the previous Load call, unless the same list comes
			// again.
			if (_images != images) _images.Clear();
			_images = null;

			_images = images;
			_currentIndex = 0;

			LoadCurrentIndex();
		}
		private void LoadCurrentIndex()
		{
			if (_images == null ||
				_currentIndex >= _images.Count ||
				_currentIndex < 0)
			{
				return;
			}
			SeqImage.Source = null;

			var currentImage = _images[_currentIndex];
			// Frozen bitmaps cannot change, so WPF needs no change tracking to render them;
			// bitmaps that cannot freeze are shown unfrozen.
			if (currentImage.CanFreeze && !currentImage.IsFrozen)
			{
				currentImage.Freeze();
			}
			SeqImage.Source = currentImage;
		}

		public void Play()
		{
			_currentIndex = 0;
			_updateImageTimer.Tick -= UpdateImageTimerTick;
			_updateImageTimer.Tick += UpdateImageTimerTick;
			_updateImageTimer.Start();
		}
		public void Stop()
		{
			_updateImageTimer.Stop();
			_updateImageTimer.Tick -= UpdateImageTimerTick;
		}

		private void UpdateImageTimerTick(object sender, EventArgs e)
		{
			if (_images == null)
			{
				return;
			}

			// Load already showed frame 0, so with three images the ticks after Play show 1, 2, 0,
			// 1.
			_currentIndex++;
			if (_currentIndex >= _images.Count)
			{
				_currentIndex = 0;
			}
			LoadCurrentIndex();
		}
	}
}
