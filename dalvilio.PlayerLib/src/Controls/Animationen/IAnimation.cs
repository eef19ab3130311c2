/*
 * Contract for a controllable animation: WPF timeline settings, start, stop and pause, and a
 * Completed event.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
	public interface IAnimation
	{
		Duration Duration { get; set; }

		RepeatBehavior RepeatBehavior { get; set; }

		double SpeedRatio { get; set; }

		bool AutoReverse { get; set; }

		event EventHandler Completed;

		void OnCompleted(EventArgs e);
		/// <summary>
		/// Its signature matches EventHandler, so it can subscribe to a storyboard's Completed
		/// event.
		/// </summary>
		void StoryboardCompleted(object sender, EventArgs e);
		void Start();
		void Stop();
		void Pause();

	}
}
